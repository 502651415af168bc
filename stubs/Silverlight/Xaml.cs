// Stand-in for the Silverlight 1.1 plug-in runtime: the XAML reader that InitializeFromXaml and the page loader share.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string Client = "http://schemas.microsoft.com/client/2007";

        internal static object Load(string xaml) => Make(XElement.Parse(xaml), new(), null);

        /// <summary>The assembly of a "ClientBin/Name.dll" path, found by its file name.</summary>
        internal static Assembly Library(string path) => Assembly.Load(Path.GetFileNameWithoutExtension(path));

        static Type StandIn(string name) => typeof(Xaml).Assembly.GetExportedTypes().Single(t => t.Name == name);

        /// <summary>Creates the element's object and reads it; event handlers are the root's methods.</summary>
        static object Make(XElement element, Dictionary<string, object> scope, object root)
        {
            var ns = element.Name.NamespaceName;
            object made;
            if (ns == Client)
            {
                made = Activator.CreateInstance(StandIn(element.Name.LocalName));
            }
            else
            {
                var clr = ns.Substring("clr-namespace:".Length).Split(";assembly=");
                // A clr-namespace with no ;assembly= part throws here, whereas XAML then looks in
                // the page's own assembly.
                made = Library(clr[1]).CreateInstance(clr[0] + "." + element.Name.LocalName);
            }
            Fill(made, element, scope, root ?? made);
            return made;
        }

        /// <summary>Reads the element's attributes and children into the object.</summary>
        internal static void Fill(object target, XElement element, Dictionary<string, object> scope, object root)
        {
            var type = target.GetType();
            var dependencyObject = (DependencyObject)target;
            dependencyObject.Scope = scope;
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    dependencyObject.Name = attribute.Value;
                    scope[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace == X)
                {
                    // x:Class is the page loader's.
                }
                else if (name.Contains('.'))
                {
                    var owner = name.Split('.');
                    var property = (DependencyProperty)StandIn(owner[0]).GetField(owner[1] + "Property").GetValue(null);
                    dependencyObject.SetValue(property, Convert(attribute.Value, property.Type));
                }
                else if (type.GetEvent(name) is EventInfo ev)
                {
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, root, attribute.Value));
                }
                else
                {
                    var property = type.GetProperty(name);
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }
            foreach (var child in element.Elements())
            {
                var owner = child.Name.LocalName.Split('.');
                if (owner.Length == 1)
                {
                    ((IList)type.GetProperty("Children").GetValue(target)).Add(Make(child, scope, root));
                    continue;
                }
                // A property element, such as Canvas.Resources or Canvas.RenderTransform.
                var property = type.GetProperty(owner[1]);
                foreach (var item in child.Elements())
                {
                    var made = Make(item, scope, root);
                    if (property.GetValue(target) is IList list)
                        list.Add(made);
                    else
                        property.SetValue(target, made);
                }
            }
        }

        /// <summary>Numbers, text, and colours as #AARRGGBB for a brush.</summary>
        static object Convert(string value, Type type)
        {
            if (type != typeof(Brush))
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            // Only eight hex digits read correctly here. "#FF0000" becomes 0x00FF0000, which gives
            // alpha 0, and a name such as Red throws. Silverlight reads #RRGGBB as opaque and
            // accepts colour names.
            var argb = System.Convert.ToUInt32(value.TrimStart('#'), 16);
            return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
        }
    }
}
