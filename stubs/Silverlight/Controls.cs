// Stand-in for the Silverlight 1.1 plug-in runtime: panels, controls, text, ink and shapes. It draws nothing.
using System.Collections.ObjectModel;
using System.Windows.Ink;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement _owner;
        internal UIElementCollection(UIElement owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            // An element that already has a parent is re-parented here without a check, whereas
            // Silverlight throws when an element is added to a second parent.
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    public class Canvas : UIElement
    {
        public static readonly DependencyProperty LeftProperty = new(typeof(double)), TopProperty = new(typeof(double));

        public UIElementCollection Children { get; }
        public List<DependencyObject> Resources { get; } = new();
        public Brush Background { get; set; }

        public Canvas() { Children = new UIElementCollection(this); }

        internal override IEnumerable<UIElement> Kids => Children;
    }

    public class Control : UIElement
    {
        UIElement _content;

        /// <summary>Reads the view, makes it this control's content and returns its root.</summary>
        protected UIElement InitializeFromXaml(string xaml)
        {
            _content = (UIElement)Xaml.Load(xaml);
            _content.Parent = this;
            return _content;
        }

        internal override IEnumerable<UIElement> Kids => _content == null ? [] : [_content];
    }

    public class TextBlock : UIElement
    {
        public string Text { get; set; }
    }

    public class InkPresenter : Canvas
    {
        public StrokeCollection Strokes { get; } = new();
    }
}

namespace System.Windows.Shapes
{
    public class Shape : UIElement
    {
        public Brush Fill { get; set; }
    }

    public class Ellipse : Shape { }

    public class Rectangle : Shape { }
}
