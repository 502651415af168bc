// Stand-in for the Silverlight 1.1 plug-in runtime: mouse input and the browser host.
namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseEventArgs : EventArgs
    {
        readonly Point _point;
        internal MouseEventArgs(Point point) { _point = point; }

        /// <summary>The point relative to the element's place.</summary>
        public Point GetPosition(UIElement element)
        {
            // A null element throws here, whereas Silverlight takes null to mean the whole
            // plug-in.
            var place = element.Place();
            return new Point(_point.X - place.X, _point.Y - place.Y);
        }

        public StylusPointCollection GetStylusPoints(UIElement element)
        {
            var point = GetPosition(element);
            return new StylusPointCollection { new StylusPoint { X = point.X, Y = point.Y } };
        }
    }

    public struct StylusPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class StylusPointCollection : List<StylusPoint>
    {
        public void AddStylusPoints(StylusPointCollection points) => AddRange(points);
    }

    public class Cursor { }

    public static class Cursors
    {
        public static readonly Cursor Hand = new();
    }
}

namespace System.Windows.Interop
{
    public static class BrowserHost
    {
        public static double ActualWidth { get; internal set; }
        public static double ActualHeight { get; internal set; }
        public static event EventHandler Resize;

        internal static void OnResize() => Resize?.Invoke(null, EventArgs.Empty);
    }
}
