// Stand-in for the Silverlight 1.1 plug-in runtime: colours, brushes, transforms, storyboards and ink. It draws nothing
// and runs no clock.
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Media
{
    public struct Color
    {
        readonly byte _a, _r, _g, _b;
        Color(byte a, byte r, byte g, byte b) { _a = a; _r = r; _g = g; _b = b; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new(a, r, g, b);
        public static Color FromRgb(byte r, byte g, byte b) => new(255, r, g, b);
        public override string ToString() => $"#{_a:X2}{_r:X2}{_g:X2}{_b:X2}";
    }

    public static class Colors
    {
        public static Color White => Color.FromRgb(255, 255, 255);
        public static Color Black => Color.FromRgb(0, 0, 0);
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class ImageBrush : Brush
    {
        public Uri ImageSource { get; set; }
    }

    public class TranslateTransform : DependencyObject
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
        public static readonly DependencyProperty TargetNameProperty = new(typeof(string)), TargetPropertyProperty = new(typeof(string));

        public List<DoubleAnimation> Children { get; } = new();

        /// <summary>Sets each animation's target property to its To value at once.</summary>
        public void Begin()
        {
            foreach (var animation in Children)
            {
                var target = FindName((string)animation.GetValue(TargetNameProperty));
                // TargetProperty is read as a plain property name, so a path such as
                // (Canvas.Left), which Silverlight accepts, fails here. Silverlight also moves the
                // value over the animation's duration rather than at once.
                target.GetType().GetProperty((string)animation.GetValue(TargetPropertyProperty)).SetValue(target, animation.To);
            }
        }
    }

    public class DoubleAnimation : DependencyObject
    {
        public double To { get; set; }
    }
}

namespace System.Windows.Ink
{
    public class DrawingAttributes
    {
        public Color Color { get; set; }
        public Color OutlineColor { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class Stroke
    {
        public DrawingAttributes DrawingAttributes { get; } = new();
        public StylusPointCollection StylusPoints { get; } = new();
    }

    public class StrokeCollection : List<Stroke> { }
}
