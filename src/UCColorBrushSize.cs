/*
 * Builds a brush-size and color picker from an embedded XAML resource: a preview ellipse with a
 * numeric label, a color set, and an embedded HFSlider. The stroke size is kept at half the slider
 * value, so the slider's integer range of 2 to 40 gives sizes from 1 to 20 in steps of 0.5. Drag
 * and click events from the slider update the preview through the StrokeSize setter, and only
 * ValueChanged also raises SizeChanged. In Toggle style, clicking the preview shows or hides the
 * color set with storyboards, and picking a color hides it again.
 */
using System;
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
    public class UCColorBrushSize : Control
    {
        private Canvas _cvMyself;
        private Canvas _cvCurSize;
        private Ellipse _elSize;
        private TextBlock _tbSize;
        private Canvas _cvColorSet;

        private Rectangle _rcPalette;
        private HFSlider _oSizeSlider;

        private Storyboard _sbToggleShow, _sbToggleHide;

        private double _dStrokeSize;

        /// <summary>
        /// The field starts at AlwaysShow without going through the setter, so ShowPalette does not
        /// run at construction.
        /// </summary>
        private Style _style = Style.AlwaysShow;
        private Style Style
        {
            get { return _style; }
            set
            {
                _style = value;
                switch (_style)
                {
                    case Style.AlwaysShow:
                        ShowPalette();
                        break;
                    case Style.Toggle:
                        // Toggle starts hidden by zeroing the opacity directly rather than running
                        // the hide storyboard.
                        _cvColorSet.Opacity = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Tracks whether the color set is shown; ShowPalette and HidePalette keep it current.
        /// </summary>
        private bool _bToggleShow = false;

        private Color _color = Colors.White;
        public Color Color
        {
            set
            {
                _color = value;
                SetColor(_color);
            }

        }

        public double StrokeSize
        {
            get { return _dStrokeSize; }
            set
            {

                _dStrokeSize = value;
                // Writes back into the slider at twice the size; this raises no slider events, so
                // the slider handlers that call this setter do not loop. A size whose double falls
                // outside 2 to 40 is ignored by the slider but still shown in the preview.
                _oSizeSlider.CurrentValue = _dStrokeSize * 2;

                // The preview diameter is the size plus 4, so size 6 gives a 10-unit circle,
                // centered in its canvas and lifted 3 units.
                _elSize.Width = _dStrokeSize + 4;
                _elSize.Height = _dStrokeSize + 4;

                _elSize.SetValue(Canvas.LeftProperty, (_cvCurSize.Width - _elSize.Width) / 2);
                _elSize.SetValue(Canvas.TopProperty, (_cvCurSize.Height - _elSize.Height) / 2 - 3);

                // One decimal place, so 6 shows as 6.0 and 2.5 as 2.5, and the label is then
                // centered horizontally.
                _tbSize.Text = String.Format("{0:F1}", _dStrokeSize);
                _tbSize.SetValue(Canvas.LeftProperty, (_cvCurSize.Width - _tbSize.ActualWidth) / 2);

            }
        }

        #region Event
        public event EventHandler SizeChanged;
        #endregion

        public UCColorBrushSize()
        {
            Stream stream = GetType().Assembly.GetManifestResourceStream("InkPresentationSample_StrokeSize.UCBrushSize.xaml");
            using (StreamReader oReader = new StreamReader(stream))
                _cvMyself = this.InitializeFromXaml(oReader.ReadToEnd()) as Canvas;

            _elSize = _cvMyself.FindName("_elSize") as Ellipse;

            _rcPalette = _cvMyself.FindName("_rcPalette") as Rectangle;

            _tbSize = _cvMyself.FindName("_tbSize") as TextBlock;
            _cvCurSize = _cvMyself.FindName("_cvCurSize") as Canvas;
            _cvColorSet = _cvMyself.FindName("_cvColorSet") as Canvas;
            _oSizeSlider = _cvMyself.FindName("_oSizeSlider") as HFSlider;

            // Integer slider values from 2 to 40 map to stroke sizes 1 to 20 through the halving
            // in GetStrokeSizeFromSlider.
            _oSizeSlider.NumberType = NumberType.Integer;
            _oSizeSlider.MinValue = 2;
            _oSizeSlider.MaxValue = 40;
            _oSizeSlider.ValueChanging += new EventHandler(_oSizeSlider_ValueChanging);
            _oSizeSlider.ValueChanged += new EventHandler(_oSizeSlider_ValueChanged);

            _sbToggleShow = _cvMyself.FindName("ToggleShow") as Storyboard;
            _sbToggleHide = _cvMyself.FindName("ToggleHide") as Storyboard;

            _cvCurSize.MouseLeftButtonUp += new MouseEventHandler(_btnCurColor_MouseLeftButtonUp);

            Loaded += new EventHandler(UCColorBrushSize_Loaded);
        }

        private double GetStrokeSizeFromSlider()
        {
            // Halves the slider value, so slider value 13 gives stroke size 6.5.
            return _oSizeSlider.CurrentValue / 2d;
        }

        private void _oSizeSlider_ValueChanged(object sender, EventArgs e)
        {
            StrokeSize = GetStrokeSizeFromSlider();
            OnSizeChanged();
        }

        private void _oSizeSlider_ValueChanging(object sender, EventArgs e)
        {
            StrokeSize = GetStrokeSizeFromSlider();
        }


        private void UCColorBrushSize_Loaded(object sender, EventArgs e)
        {
            // These sizes depend on the control's width, so they are set on Loaded; a 300-wide
            // control gets a 220 track and a 255 palette. Setting StrokeSize to 6 afterwards puts
            // the slider at 12 on the new track length.
            _oSizeSlider.SliderLength = (int)(this.Width - 80);
            _rcPalette.Width = this.Width - 45;
            _cvColorSet.Width = _rcPalette.Width;
            StrokeSize = 6;
        }

        #region Mouse Event



        public bool IsToggle()
        {
            switch (Style)
            {
                case Style.Toggle:
                    return true;
                case Style.AlwaysShow:
                    return false;
            }
            return false;
        }

        private void _btnCurColor_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Clicks on the preview toggle the color set only in Toggle style.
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

        public void ShowPalette()
        {
            _sbToggleShow.Begin();
            // Hit testing follows visibility, so the shown color set accepts clicks and
            // HidePalette turns them off.
            _cvColorSet.IsHitTestVisible = true;
            _bToggleShow = true;
        }

        public void HidePalette()
        {
            _sbToggleHide.Begin();
            _cvColorSet.IsHitTestVisible = false;
            _bToggleShow = false;
        }

        private void el_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (sender == null)
                return;

            // Expects the sender to be an ellipse filled with a solid color brush; that color
            // becomes the preview fill.
            Ellipse el = sender as Ellipse;
            SolidColorBrush oBrush = el.Fill as SolidColorBrush;

            SetColor(oBrush.Color);


            if (Style == Style.Toggle)
            {
                HidePalette();
            }
        }



        #endregion

        #region Event
        private void OnSizeChanged()
        {
            if (SizeChanged != null)
            {
                // Listeners receive null in place of event args.
                SizeChanged(this, null);
            }
        }

        private void UpdateUI()
        {

        }

        #endregion

        private void SetColor(Color color)
        {
            _color = color;
            _elSize.Fill = new SolidColorBrush(_color);

        }

        public void Position(Point pt)
        {
            // Places the control through the attached Canvas properties, which take effect when
            // its parent is a Canvas.
            SetValue(Canvas.LeftProperty, pt.X);
            SetValue(Canvas.TopProperty, pt.Y);
        }
    }
}
