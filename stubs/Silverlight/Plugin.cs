// Stand-in for the Silverlight 1.1 plug-in: loads a page, routes the user's mouse actions to its elements, and prints the
// screen as text instead of drawing it.
using System.Globalization;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace System.Windows.Interop
{
    public class Plugin
    {
        public readonly UIElement Page;
        readonly string _dir;
        /// <summary>The element under the pointer and its parents.</summary>
        List<UIElement> _over = new();

        /// <summary>Creates the root's x:Class, reads the page into it and raises Loaded on every element.</summary>
        public Plugin(string path)
        {
            _dir = Path.GetDirectoryName(Path.GetFullPath(path));
            UIElement.Captured = null;
            var root = XElement.Load(path);
            var cls = ((string)root.Attribute(Xaml.X + "Class")).Split(";assembly=");
            Page = (UIElement)Xaml.Library(cls[1]).CreateInstance(cls[0]);
            Xaml.Fill(Page, root, new(), Page);
            // Only the elements in the tree at this point get Loaded, whereas Silverlight also
            // raises Loaded for elements added to the live tree later.
            foreach (var element in Tree(Page).ToList())
                element.RaiseLoaded();
        }

        static IEnumerable<UIElement> Tree(UIElement e) => e.Kids.SelectMany(Tree).Prepend(e);

        static IEnumerable<UIElement> Ancestors(UIElement e)
        {
            for (; e != null; e = e.Parent)
                yield return e;
        }

        public void Resize(double width, double height)
        {
            BrowserHost.ActualWidth = width;
            BrowserHost.ActualHeight = height;
            BrowserHost.OnResize();
        }

        public void Down(double x, double y) => Mouse("MouseLeftButtonDown", new Point(x, y));
        public void Move(double x, double y) => Mouse("MouseMove", new Point(x, y));
        public void Up(double x, double y) => Mouse("MouseLeftButtonUp", new Point(x, y));

        public void Click(double x, double y)
        {
            Move(x, y);
            Down(x, y);
            Up(x, y);
        }

        /// <summary>Raises leave and enter, then the action on the capturing element, or the one under the point,
        /// bubbling up through its parents.</summary>
        void Mouse(string name, Point point)
        {
            var e = new MouseEventArgs(point);
            var over = Ancestors(Hit(Page, point)).ToList();
            foreach (var left in _over.Except(over))
                left.Raise("MouseLeave", e);
            foreach (var entered in over.Except(_over))
                entered.Raise("MouseEnter", e);
            _over = over;
            foreach (var element in Ancestors(UIElement.Captured ?? over.FirstOrDefault()).ToList())
                element.Raise(name, e);
        }

        /// <summary>The last drawn element whose box holds the point, skipping those not hit-test visible.</summary>
        static UIElement Hit(UIElement e, Point point)
        {
            if (!e.IsHitTestVisible)
                return null;
            foreach (var kid in e.Kids.Reverse())
                if (Hit(kid, point) is UIElement hit)
                    return hit;
            var place = e.Place();
            // Any point inside the Width by Height box counts as a hit, even on an Ellipse's
            // corners or a Canvas with no Background. Silverlight tests the drawn shape and lets
            // such points through.
            bool inside = point.X >= place.X && point.X < place.X + e.Width && point.Y >= place.Y && point.Y < place.Y + e.Height;
            return inside ? e : null;
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            Print(Page, "", screen);
            return screen.ToString();
        }

        void Print(UIElement e, string indent, StringBuilder screen)
        {
            var place = e.Place();
            screen.Append($"{indent}{e.GetType().Name}{(e.Name == null ? "" : " " + e.Name)} at {N(place.X)},{N(place.Y)} size {N(e.Width)}x{N(e.Height)}");
            if (e.Opacity != 1)
                screen.Append(" opacity " + N(e.Opacity));
            if (!e.IsHitTestVisible)
                screen.Append(" no hit");
            if (e is Shape { Fill: SolidColorBrush fill })
                screen.Append(" fill " + fill.Color);
            if (e is Canvas { Background: SolidColorBrush background })
                screen.Append(" background " + background.Color);
            if (e is Canvas { Background: ImageBrush image })
                screen.Append(" background " + image.ImageSource + (File.Exists(Path.Combine(_dir, image.ImageSource.ToString())) ? "" : " missing"));
            if (e is TextBlock text)
                screen.Append($" text \"{text.Text}\"");
            if (e is InkPresenter ink)
                screen.Append(" strokes " + ink.Strokes.Count);
            screen.AppendLine();
            foreach (var stroke in (e as InkPresenter)?.Strokes ?? [])
            {
                var attributes = stroke.DrawingAttributes;
                var points = stroke.StylusPoints.Select(p => N(p.X) + "," + N(p.Y));
                screen.AppendLine($"{indent}  stroke {attributes.Color} {N(attributes.Width)}x{N(attributes.Height)} points {string.Join(" ", points)}");
            }
            foreach (var kid in e.Kids)
                Print(kid, indent + "  ", screen);
        }

        static string N(double d) => d.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
