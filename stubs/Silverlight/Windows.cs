// Stand-in for the Silverlight 1.1 plug-in runtime: the element base the page's code builds on. It draws nothing.
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
    public struct Point
    {
        public double X, Y;
        public Point(double x, double y) { X = x; Y = y; }
    }

    public struct Size
    {
        public double Width, Height;
        public Size(double width, double height) { Width = width; Height = height; }
    }

    public class DependencyProperty
    {
        internal readonly Type Type;
        internal DependencyProperty(Type type) { Type = type; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new();
        /// <summary>The names of the view this object was read from.</summary>
        internal Dictionary<string, object> Scope;
        public string Name { get; internal set; }

        public void SetValue(DependencyProperty property, object value) => _values[property] = value;
        public object GetValue(DependencyProperty property) => _values.GetValueOrDefault(property);
        public object FindName(string name) => Scope?.GetValueOrDefault(name);
    }

    public class UIElement : DependencyObject
    {
        /// <summary>The element holding mouse capture, if any.</summary>
        internal static UIElement Captured;
        internal UIElement Parent;

        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>
        /// This just mirrors Width, whereas Silverlight reports the size that its layout produced.
        /// </summary>
        public double ActualWidth => Width;
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;
        public Cursor Cursor { get; set; }
        /// <summary>
        /// Only a translation fits here, whereas Silverlight's RenderTransform takes any Transform,
        /// such as a scale or a rotation.
        /// </summary>
        public TranslateTransform RenderTransform { get; set; }

        public event EventHandler Loaded;
        public event MouseEventHandler MouseLeftButtonDown, MouseLeftButtonUp, MouseMove, MouseEnter;
        public event EventHandler MouseLeave;

        public void CaptureMouse() => Captured = this;
        public void ReleaseMouseCapture()
        {
            if (Captured == this)
                Captured = null;
        }

        /// <summary>The elements drawn inside this one.</summary>
        internal virtual IEnumerable<UIElement> Kids => [];

        /// <summary>The place on the page: Canvas.Left/Top and the translation of this element and its parents.</summary>
        internal Point Place()
        {
            double x = 0, y = 0;
            for (UIElement e = this; e != null; e = e.Parent)
            {
                x += (e.GetValue(Canvas.LeftProperty) as double? ?? 0) + (e.RenderTransform?.X ?? 0);
                y += (e.GetValue(Canvas.TopProperty) as double? ?? 0) + (e.RenderTransform?.Y ?? 0);
            }
            return new Point(x, y);
        }

        internal void RaiseLoaded() => Loaded?.Invoke(this, EventArgs.Empty);

        internal void Raise(string name, MouseEventArgs e)
        {
            if (name == nameof(MouseLeave))
                MouseLeave?.Invoke(this, e);
            else
                (name == nameof(MouseLeftButtonDown) ? MouseLeftButtonDown : name == nameof(MouseMove) ? MouseMove
                    : name == nameof(MouseLeftButtonUp) ? MouseLeftButtonUp : MouseEnter)?.Invoke(this, e);
        }
    }
}
