/*
 * Implements a horizontal slider whose only stored position is the X offset of a translate
 * transform on the handle, measured along a track rectangle. The numeric value is always computed
 * from that offset and the Min/Max range, and writing a value maps it back to an offset. The
 * visual tree comes from an embedded XAML resource, and its named parts are looked up once in the
 * constructor. Dragging the captured handle, or releasing the mouse over the slider zone, moves
 * the offset and snaps it to the value's position. Either action then raises ValueChanging and,
 * when the value differs from the last one reported, ValueChanged. Setting the value or the length
 * from code raises no events.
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
    /// <summary>
    /// Selects whether GetCurrentValue rounds the computed value to the nearest whole number
    /// (Integer) or returns it unrounded (Double).
    /// </summary>
    public enum NumberType
    {
        Double, Integer
    }

    public class HFSlider : Control
    {
        private Canvas _cvMyself;
        private Canvas _cvSliderZone;
        private Canvas _cvSliderHandle;

        private Rectangle _rcSliderTrack;

        private TranslateTransform _tfTranslate;

        /// <summary>
        /// True between a left-button press on the handle and its release; MouseMove does nothing
        /// while this is false.
        /// </summary>
        private bool _bPickHandle = false;

        private double _dMax = 100;
        private double _dMin = 0;

        public double MaxValue
        {
            get { return _dMax; }
            set
            {
                SetMaxValue(value);
            }
        }
        public double MinValue
        {
            get { return _dMin; }
            set
            {
                SetMinValue(value);
            }
        }

        /// <summary>
        /// Last value passed to ValueChanged listeners; it starts at 0, so a first change that
        /// lands on 0 is not reported.
        /// </summary>
        private double _dOldValue = 0;

        public double CurrentValue
        {
            get
            {
                return GetCurrentValue();
            }
            set
            {
                SetCurrentValue(value);
            }
        }

        public NumberType NumberType = NumberType.Integer;

        private bool _bIsIgnoreMouseMove;
        /// <summary>
        /// When true, dragging raises only ValueChanging, while a click on the slider zone still
        /// raises ValueChanged.
        /// </summary>
        public bool IsIgnoreMouseMove
        {
            get { return _bIsIgnoreMouseMove; }
            set { _bIsIgnoreMouseMove = value; }
        }

        private int _nSliderLength = 0;

        public int SliderLength
        {
            get { return _nSliderLength; }
            set
            {
                SetSliderLength(value);
            }
        }

        #region Event
        public event EventHandler ValueChanged;
        public event EventHandler ValueChanging;
        #endregion

        public HFSlider()
        {

            // The element names looked up below must exist in this embedded XAML, otherwise the
            // casts yield null.
            Stream stream = GetType().Assembly.GetManifestResourceStream("InkPresentationSample_StrokeSize.HFSlider.xaml");
            using (StreamReader oReader = new StreamReader(stream))
                _cvMyself = this.InitializeFromXaml(oReader.ReadToEnd()) as Canvas;

            _cvSliderHandle = _cvMyself.FindName("_cvSliderHandle") as Canvas;
            _cvSliderZone = _cvMyself.FindName("_cvSliderZone") as Canvas;

            _tfTranslate = _cvMyself.FindName("_tfTranslate") as TranslateTransform;
            _rcSliderTrack = _cvMyself.FindName("_rcSliderTrack") as Rectangle;

            IsIgnoreMouseMove = false;

            // The control takes its size from the root canvas declared in the XAML.
            Width = _cvMyself.Width;
            Height = _cvMyself.Height;

            _cvSliderHandle.MouseLeftButtonDown += new MouseEventHandler(_cvSliderHandle_MouseLeftButtonDown);
            _cvSliderHandle.MouseLeftButtonUp += new MouseEventHandler(_cvSliderHandle_MouseLeftButtonUp);
            _cvSliderHandle.MouseMove += new MouseEventHandler(_cvSliderHandle_MouseMove);

            _cvSliderZone.MouseLeftButtonUp += new MouseEventHandler(_cvSliderZone_MouseLeftButtonUp);

        }

        private void _cvSliderZone_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(_rcSliderTrack);
            double dOffsetX = pt.X;
            // Clamps to the track: a click left of it gives 0, and a click past its end gives the
            // track width.
            _tfTranslate.X = Math.Min(Math.Max(0, dOffsetX), _rcSliderTrack.Width);
            // Round-trips through the value so the handle snaps to the rounded value's position;
            // with Min 2, Max 40 and a 190-wide track, X 52 gives 12.4, which rounds to 12 and
            // puts the handle back at X 50.
            SetCurrentValue(CurrentValue);
            // Releases any mouse capture the handle took when it was pressed.
            _cvSliderHandle.ReleaseMouseCapture();

            OnValueChanged();
            OnValueChanging();
        }

        private void _cvSliderHandle_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            _bPickHandle = false;
        }

        private void _cvSliderHandle_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_bPickHandle)
                return;

            Point pt = e.GetPosition(_rcSliderTrack);
            double dOffsetX = pt.X;
            _tfTranslate.X = Math.Min(Math.Max(0, dOffsetX), _rcSliderTrack.Width);
            SetCurrentValue(CurrentValue);

            if (!IsIgnoreMouseMove)
            {
                OnValueChanged();


            }

            OnValueChanging();
        }

        private void _cvSliderHandle_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            _bPickHandle = true;
            // Capture keeps MouseMove events coming to the handle while the pointer moves off it
            // during a drag.
            _cvSliderHandle.CaptureMouse();
        }

        #region Slider Interface
        /// <summary>
        /// Set the max value.
        /// </summary>
        /// <param name="value"></param>
        private void SetMaxValue(double value)
        {
            _dMax = value;
        }

        /// <summary>
        /// Set the min value.
        /// </summary>
        /// <param name="value"></param>
        private void SetMinValue(double value)
        {
            _dMin = value;
        }

        /// <summary>
        /// Get the current value
        /// </summary>
        /// <returns></returns>
        private double GetCurrentValue()
        {
            // Linear map from offset to range: with Min 2, Max 40, track width 190 and X 95, the
            // value is 2 + 0.5 × 38 = 21.
            double dValue = MinValue + (_tfTranslate.X / _rcSliderTrack.Width) * (MaxValue - MinValue);
            if (NumberType == NumberType.Integer)
            {
                dValue = Math.Round(dValue);
            }
            return dValue;
        }

        private void OnValueChanged()
        {
            if (ValueChanged == null)
                return;

            // Drops repeats, so a drag that stays on the same rounded value reports it only once.
            if (_dOldValue == CurrentValue)
                return;

            ValueChanged(this, new EventArgs());
            _dOldValue = CurrentValue;

        }

        /// <summary>
        /// Set current value.
        /// </summary>
        /// <param name="dValue"></param>
        private void SetCurrentValue(double dValue)
        {
            // Values outside the range are ignored without notice, and the handle stays where it
            // was.
            if (dValue < MinValue || dValue > MaxValue)
                return;

            // An empty range would divide by zero, so the handle is placed at the start of the
            // track.
            if (MaxValue - MinValue == 0)
            {
                _tfTranslate.X = 0;
            }
            else
            {
                // Inverse of GetCurrentValue: value 12 with Min 2, Max 40 and width 190 gives X =
                // 10 / 38 × 190 = 50.
                _tfTranslate.X = (dValue - MinValue) / (MaxValue - MinValue) * _rcSliderTrack.Width;
            }

        }

        private void OnValueChanging()
        {
            if (ValueChanging == null)
                return;

            ValueChanging(this, new EventArgs());
        }

        /// <summary>
        /// Set hslider length.
        /// </summary>
        /// <param name="value"></param>
        private void SetSliderLength(int value)
        {
            if (value < 0)
                return;

            // The control is 6 units wider than the track, and the clickable zone spans the whole
            // control.
            _rcSliderTrack.Width = value;
            this.Width = _rcSliderTrack.Width + 6;
            _cvSliderZone.Width = this.Width;
        }
        #endregion
    }
}
