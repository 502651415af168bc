/*
 * Wraps an InkPresenter loaded from embedded XAML and turns mouse input into strokes. A button
 * press captures the mouse and starts a stroke, moves append points to it, and release ends the
 * drag. Leaving the presenter ends the current stroke but keeps the drag flag, so re-entering
 * while still dragging starts a new stroke. Stroke color, outline and size are read when each
 * stroke starts, so changing them affects only later strokes. Undo and Redo shuttle strokes
 * between the presenter and an undo buffer, and starting a stroke or clearing empties that buffer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace InkPresentationSample_StrokeSize
{
    public class UCInk : Control
    {
        public bool Editable { get; set; }

        /// <summary>
        /// The setter ignores null, so the getter keeps returning the last image set; only
        /// Clear(true) resets it.
        /// </summary>
        public Uri BackImage
        {
            set { SetBackgroundImage(value); }
            get { return _BackImage; }
        }
        public Color StrokeColor { get; set; }
        public Color OutlineColor { get; set; }
        public Size StrokeSize { get; set; }

        Uri _BackImage = null;
        Stroke _strokeCurrent = null;
        /// <summary>
        /// A stack of undone strokes; Redo takes the last one added.
        /// </summary>
        StrokeCollection _oUndoBuffer = new StrokeCollection();

        InkPresenter _ink; // 가장 중요한 InkPresenter
        Canvas _cvMyself;
        /// <summary>
        /// True from a permitted button press until release, even while the pointer is outside the
        /// presenter.
        /// </summary>
        bool _bDrawContinue = false;

        public UCInk(Size sz, bool bEditable)
        {
            // The resource name must match the embedded XAML's manifest name, or no stream is
            // found.
            System.IO.Stream oStream = GetType().Assembly.GetManifestResourceStream("InkPresentationSample_StrokeSize.UCInk.xaml");
            using (System.IO.StreamReader oReader = new System.IO.StreamReader(oStream))
                _cvMyself = this.InitializeFromXaml(oReader.ReadToEnd()) as Canvas;
            _ink = _cvMyself.FindName("ink") as InkPresenter;
 
            UpdateSize(sz);

            this.Editable = bEditable;                        
            this.StrokeColor = Colors.White;            
            this.OutlineColor = Colors.Black;
            this.StrokeSize = new Size(2, 2);
                                  
            _ink.MouseLeftButtonDown += new MouseEventHandler(ink_MouseLeftButtonDown);
            _ink.MouseMove += new MouseEventHandler(ink_MouseMove);
            _ink.MouseEnter += new MouseEventHandler(_ink_MouseEnter);
            _ink.MouseLeftButtonUp += new MouseEventHandler(ink_MouseLeftButtonUp);
            _ink.MouseLeave += new EventHandler(ink_MouseLeave);
        }

        /// <summary>
        /// This check lets a drag that leaves and returns to the presenter continue as a separate
        /// stroke, starting at the point of re-entry.
        /// </summary>
        void _ink_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_bDrawContinue)
            {
                StartNewStroke(e.GetStylusPoints(_ink));
            }
        }
        void ink_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (!this.Editable)
                return;

            _ink.CaptureMouse();

            StartNewStroke(e.GetStylusPoints(_ink));

            _bDrawContinue = true;
        }
        void ink_MouseMove(object sender, MouseEventArgs e)
        {
            // Null when no drag is active or after the pointer left, so stray moves add nothing.
            if (_strokeCurrent == null)
                return;

            _strokeCurrent.StylusPoints.AddStylusPoints(e.GetStylusPoints(_ink));
        }
        void ink_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _ink.ReleaseMouseCapture();

            _strokeCurrent = null;

            _bDrawContinue = false;
        }
        /// <summary>
        /// Only the stroke is dropped; the drag flag stays set for _ink_MouseEnter.
        /// </summary>
        void ink_MouseLeave(object sender, EventArgs e)
        {
            _strokeCurrent = null;
        }

        /// <summary>
        /// Copies the current properties into the new stroke, so later property changes don't alter
        /// it.
        /// </summary>
        Stroke AllocStroke()
        {
            var oStroke = new Stroke();

            oStroke.DrawingAttributes.Color = this.StrokeColor;
            oStroke.DrawingAttributes.OutlineColor = this.OutlineColor;
            oStroke.DrawingAttributes.Width = this.StrokeSize.Width;
            oStroke.DrawingAttributes.Height = this.StrokeSize.Height;
            return oStroke;
        }
        void StartNewStroke(StylusPointCollection oPoints)
        {
            _strokeCurrent = AllocStroke();
            _strokeCurrent.StylusPoints.AddStylusPoints(oPoints);
            _ink.Strokes.Add(_strokeCurrent);

            // New ink invalidates redo history, so undone strokes can no longer be restored.
            FlushUndoBuffer();
        }
        void FlushUndoBuffer()
        {
            _oUndoBuffer.Clear();
        }

        void SetBackgroundImage( Uri uri )
        {
            if(uri == null)
                return;
            
            _BackImage = uri;
            ImageBrush oBrush = new ImageBrush();
            oBrush.ImageSource = _BackImage;
            _ink.Background = oBrush;
        }
        /// <summary>
        /// The control, its root canvas and the presenter are all given the same size.
        /// </summary>
        void UpdateSize( Size sz )
        {
            this.Width = sz.Width;
            this.Height = sz.Height;
            
            _cvMyself.Width = this.Width;
            _cvMyself.Height = this.Height;

            _ink.Width = this.Width;
            _ink.Height = this.Height;
        }

        /// <summary>
        /// Moves the newest stroke to the undo buffer. With strokes A, B and C, two undos leave A
        /// with buffer C, B, and a redo then restores B.
        /// </summary>
        public void Undo()
        {
            int nCount = _ink.Strokes.Count;
            if (nCount == 0)
                return;

            var stroke = _ink.Strokes[nCount - 1];
            _oUndoBuffer.Add( stroke );

            _ink.Strokes.RemoveAt(nCount - 1);
        }

        public void Redo()
        {
            int nCount = _oUndoBuffer.Count;
            if (nCount == 0)
                return;

            var stroke = _oUndoBuffer[nCount - 1];
            _ink.Strokes.Add(stroke);

            _oUndoBuffer.RemoveAt(nCount - 1);
        }
        /// <summary>
        /// Always empties the strokes and the redo history; the background goes only when asked.
        /// </summary>
        public void Clear(bool bClearBackImage)
        {
            _ink.Strokes.Clear();
            if (bClearBackImage)
            {
                _ink.Background = null;
                _BackImage = null;
            }
            FlushUndoBuffer();
        }

    }
}
