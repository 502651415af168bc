/*
 * Provides a row of round color swatches loaded from embedded XAML. AddColor appends a swatch and
 * widens the backing rectangle to fit. Clicking a swatch or calling SelectColor sets the current
 * color, fills the current-color rectangle and raises ColorChanged. In the Toggle style, clicking
 * the current-color rectangle shows or hides the swatch row through storyboards, and picking a
 * color hides it again; in AlwaysShow that click does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace InkPresentationSample_StrokeSize
{
    public class UCColorPalette : Control
    {
        Canvas _cvMyself;
        Canvas _cvCurColor;
        Rectangle _btnCurColor;
        Canvas _cvColorSet;
        Rectangle _rcPalette;
        Storyboard _sbToggleShow;
        Storyboard _sbToggleHide;

        
        /// <summary>
        /// The setter applies the style at once: AlwaysShow runs the show animation, while Toggle
        /// makes the swatch row transparent without changing its hit testing.
        /// </summary>
        Style _style = Style.AlwaysShow;
        Style Style {
            get {return _style;}
            set {
                _style = value;
                switch (_style)
                {
                    case Style.AlwaysShow:
                        ShowPalette();
                        break;
                    case Style.Toggle:
                        _cvColorSet.Opacity = 0;                        
                        break;
                }
            }
        }

        /// <summary>
        /// Tracks whether the swatch row is shown; ShowPalette and HidePalette keep it in step even
        /// when called directly.
        /// </summary>
        bool _bToggleShow = false;
        int _nColor = 0;
        Size _szMargin = new Size(10, 10);
        Size _szColor = new Size(20, 20);
        double _dSpace = 5;
        
        public int Count {
            get {return _nColor;}
        }

        List<Color> _oColorList = new List<Color>();
        
        /// <summary>
        /// Returned by Color until a swatch is picked or selected; it changes only through
        /// SetColor.
        /// </summary>
        Color _color = Colors.White; // default

        public Color Color {
            get { return _color; }
        }

        public event PaletteEventHandler ColorChanged;

        public UCColorPalette()
        {
            Stream oStream = GetType().Assembly.GetManifestResourceStream("InkPresentationSample_StrokeSize.UCColorPalette.xaml");
            using (StreamReader oReader = new StreamReader(oStream))
                _cvMyself = this.InitializeFromXaml(oReader.ReadToEnd()) as Canvas;
            _btnCurColor = _cvMyself.FindName("_btnCurColor") as Rectangle;
            _rcPalette = _cvMyself.FindName("_rcPalette") as Rectangle;
            _cvCurColor = _cvMyself.FindName("_cvCurColor") as Canvas;
            _cvColorSet = _cvMyself.FindName("_cvColorSet") as Canvas;
            _sbToggleShow = _cvMyself.FindName("ToggleShow") as Storyboard;
            _sbToggleHide = _cvMyself.FindName("ToggleHide") as Storyboard;

            _btnCurColor.MouseLeftButtonUp += new MouseEventHandler(_btnCurColor_MouseLeftButtonUp);
        }

        public bool IsToggle()
        {
            switch (this.Style)
            {
                case Style.Toggle:
                    return true;                
            }
            return false;
        }

        void _btnCurColor_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (this.Style != Style.Toggle)
                return;

            _bToggleShow = !_bToggleShow;
            if (_bToggleShow)
            {
                ShowPalette();
            }
            else
            {
                HidePalette();
            }
        }

        /// <summary>
        /// Hit testing is switched along with the animation, so hidden swatches cannot be clicked.
        /// </summary>
        public void ShowPalette()
        {
            _sbToggleShow.Begin();
            _cvColorSet.IsHitTestVisible = true;
            _bToggleShow = true;
        }
        public void HidePalette()
        {
            _sbToggleHide.Begin();
            _cvColorSet.IsHitTestVisible = false;
            _bToggleShow = false;
        }

        public void AddColor(Color color)
        {
            _oColorList.Add(color);

            Ellipse el = new Ellipse();
            el.Width = _szColor.Width;
            el.Height = _szColor.Height;
            el.Fill = new SolidColorBrush(color);
            el.Cursor = System.Windows.Input.Cursors.Hand;

            el.MouseLeftButtonUp += new MouseEventHandler(el_MouseLeftButtonUp);
            // Swatch n sits at 10 + n × 25 from the left; the tenth, n = 9, sits at 235.
            el.SetValue(Canvas.LeftProperty, _szMargin.Width + _nColor * (_szColor.Width + _dSpace));
            el.SetValue(Canvas.TopProperty, _szMargin.Height);
           
            _cvColorSet.Children.Add(el);
            _nColor++;

            UpdateUI();
        }
        void el_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (sender == null)
                return;

            Ellipse el = sender as Ellipse;
            // The color is read back from the swatch's own brush rather than from _oColorList.
            SolidColorBrush oBrush = el.Fill as SolidColorBrush;
            SetColor(oBrush.Color);

            if (this.Style == Style.Toggle)
            {
                HidePalette();
            }
        }

        void OnColorChanged()
        {
            if (ColorChanged != null)
            {
                ColorChanged(_color);
            }   
        }

        void UpdateUI()
        {
            // Two margins plus one 25-pixel step per swatch, minus the trailing space. For 18
            // swatches that is 20 + 450 − 5 = 465, which is the last swatch's right edge at 455
            // plus the 10-pixel margin.
            _rcPalette.Width = _szMargin.Width * 2 + ((_szColor.Width + _dSpace) * _nColor) - _dSpace;
            _cvColorSet.Width = _rcPalette.Width;
        }

        void SetColor( Color color )
        {
            _color = color;
            _btnCurColor.Fill = new SolidColorBrush(_color);
            OnColorChanged();
        }
        /// <summary>
        /// An out-of-range index is ignored and raises no event.
        /// </summary>
        public void SelectColor( int nIndex )
        {
            if (nIndex < 0 || nIndex >= _oColorList.Count)
                return;

            SetColor(_oColorList[nIndex]);
        }

        /// <summary>
        /// Sets the Canvas attached position, which takes effect only when the parent is a Canvas.
        /// </summary>
        public void Position(Point pt)
        {
            this.SetValue(Canvas.LeftProperty, pt.X);
            this.SetValue(Canvas.TopProperty, pt.Y);
        }
        
    }
}
