// Stand-in for Xamarin.Forms.Xaml (not served here): the attributes the code-behind names and the XAML runtime loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Only Compile is declared here; Xamarin.Forms also has Skip, which turns compilation off.
    /// </summary>
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is discarded in this stub, while the Xamarin.Forms attribute keeps it in its
        /// XamlCompilationOptions property.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "")
        {
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }

        public XamlParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public static class Extensions
    {
        // Reads the XAML of view's class and applies it to view (the generated InitializeComponent calls this).
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            new XamlLoader(view).Load(xaml);
            return view;
        }
    }

    sealed class XamlLoader
    {
        const string FormsNamespace = "http://xamarin.com/schemas/2014/forms";
        /// <summary>
        /// Only this x: namespace is recognized; Xamarin.Forms also accepts the 2006 one, whose
        /// attributes, x:Name included, are skipped here as attributes of a foreign namespace.
        /// </summary>
        const string XNamespace = "http://schemas.microsoft.com/winfx/2009/xaml";

        readonly object root;
        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        internal XamlLoader(object root)
        {
            this.root = root;
        }

        internal void Load(string xaml)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                throw new XamlParseException(e.Message, e);
            }
            if (root is Element element)
                element.NameScope = names;
            Fill(root, document.Root);
        }

        // Attributes first, then property elements and content, in document order.
        void Fill(object target, XElement node)
        {
            foreach (var attribute in node.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                    continue;
                if (attribute.Name.NamespaceName == XNamespace)
                {
                    if (attribute.Name.LocalName == "Name")
                        RegisterName(target, attribute.Value, attribute);
                    // Every other x: attribute, such as x:Key, x:Arguments or x:TypeArguments, is
                    // skipped, whereas Xamarin.Forms uses them to key resource entries and to
                    // construct objects.
                    continue;
                }
                if (attribute.Name.Namespace != System.Xml.Linq.XNamespace.None)
                    continue;
                SetAttribute(target, attribute.Name.LocalName, attribute.Value, attribute);
            }
            foreach (var child in node.Elements())
            {
                if (child.Name.LocalName.Contains("."))
                    SetPropertyElement(target, child);
                else
                    AddContent(target, node, CreateObject(child), child);
            }
        }

        void RegisterName(object target, string name, IXmlLineInfo where)
        {
            if (names.ContainsKey(name))
                throw Error(where, $"An element with the name \"{name}\" already exists in this NameScope");
            names[name] = target;
            if (target is Element element)
                element.StyleId = name;
        }

        void SetAttribute(object target, string name, string text, IXmlLineInfo where)
        {
            // Xamarin.Forms applies these through the owner's static bindable property, so values
            // like Grid.Row reach the layout there but have no effect here.
            if (name.Contains("."))
                return; // attached properties (Grid.Row, RelativeLayout.YConstraint …) are passed over
            var type = target.GetType();
            var eventInfo = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (eventInfo != null)
            {
                WireEvent(target, eventInfo, text.Trim(), where);
                return;
            }
            var property = FindProperty(type, name);
            if (text.StartsWith("{") && !text.StartsWith("{}"))
            {
                ApplyMarkup(target, name, property, Markup.Parse(text, where), where);
                return;
            }
            if (text.StartsWith("{}"))
                text = text.Substring(2);
            if (property == null || !property.CanWrite)
                return;
            if (TryFromString(text, property.PropertyType, out var value))
                SetProperty(target, property, value);
        }

        void ApplyMarkup(object target, string name, PropertyInfo property, Markup markup, IXmlLineInfo where)
        {
            switch (markup.Name)
            {
                case "StaticResource":
                    {
                        var value = StaticResource(markup, where);
                        if (property != null)
                            Assign(target, property, value);
                        break;
                    }
                case "DynamicResource":
                    {
                        var resources = Application.Current?.Resources;
                        // The value is copied once, whereas Xamarin.Forms keeps the property
                        // following the resource and updates it when the dictionary entry is
                        // replaced.
                        if (property != null && resources != null && resources.TryGetValue(markup.Argument("Key") ?? "", out var value))
                            Assign(target, property, value);
                        break;
                    }
                case "Binding":
                    {
                        var bindable = FindBindableProperty(target.GetType(), name);
                        if (bindable != null && target is BindableObject bindableObject)
                            bindableObject.SetBinding(bindable, MakeBinding(markup, where));
                        break;
                    }
                // Xamarin.Forms also evaluates x:Static, x:Reference, OnPlatform and other
                // extensions; here any name other than the three cases above leaves the property
                // unchanged.
                default:
                    break; // {ConstraintExpression …} and the like are passed over
            }
        }

        object StaticResource(Markup markup, IXmlLineInfo where)
        {
            var key = markup.Argument("Key");
            // Only the application's dictionary is searched, while Xamarin.Forms first looks in
            // the resources of the element and of its parents.
            var resources = Application.Current?.Resources;
            if (key == null || resources == null || !resources.TryGetValue(key, out var value))
                throw Error(where, $"StaticResource not found for key {key}");
            return value;
        }

        Binding MakeBinding(Markup markup, IXmlLineInfo where)
        {
            var binding = new Binding(markup.Argument("Path") ?? "");
            // Named arguments other than the five handled below, such as FallbackValue,
            // TargetNullValue or UpdateSourceEventName, are ignored, though the Xamarin.Forms
            // Binding extension supports them.
            foreach (var pair in markup.Named)
            {
                switch (pair.Key)
                {
                    case "Path":
                        break;
                    case "Mode":
                        binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), pair.Value.Trim(), true);
                        break;
                    case "StringFormat":
                        binding.StringFormat = pair.Value;
                        break;
                    case "Source":
                        binding.Source = Evaluate(pair.Value, where);
                        break;
                    case "Converter":
                        binding.Converter = Evaluate(pair.Value, where) as IValueConverter;
                        break;
                    case "ConverterParameter":
                        binding.ConverterParameter = Evaluate(pair.Value, where);
                        break;
                }
            }
            return binding;
        }

        // A markup argument: a nested {StaticResource …} or {DynamicResource …}, else the text itself.
        object Evaluate(string text, IXmlLineInfo where)
        {
            if (!text.StartsWith("{") || text.StartsWith("{}"))
                return text.StartsWith("{}") ? text.Substring(2) : text;
            var markup = Markup.Parse(text, where);
            switch (markup.Name)
            {
                case "StaticResource":
                    return StaticResource(markup, where);
                case "DynamicResource":
                    var resources = Application.Current?.Resources;
                    return resources != null && resources.TryGetValue(markup.Argument("Key") ?? "", out var value) ? value : null;
                // An {x:Reference …} argument and any other extension give null here, whereas
                // Xamarin.Forms resolves x:Reference to the named element.
                default:
                    return null;
            }
        }

        void WireEvent(object target, EventInfo eventInfo, string handlerName, IXmlLineInfo where)
        {
            var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters();
            MethodInfo handler = null;
            for (var type = root.GetType(); type != null && handler == null; type = type.BaseType)
            {
                handler = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == handlerName && Fits(m, invoke.ReturnType, parameters));
            }
            if (handler == null)
                throw Error(where, $"No method {handlerName} with correct signature found on type {root.GetType().FullName}");
            eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, handler));
        }

        static bool Fits(MethodInfo method, Type returnType, ParameterInfo[] parameters)
        {
            var own = method.GetParameters();
            if (method.ReturnType != returnType || own.Length != parameters.Length || method.IsGenericMethodDefinition)
                return false;
            for (int i = 0; i < own.Length; i++)
                if (!own[i].ParameterType.IsAssignableFrom(parameters[i].ParameterType))
                    return false;
            return true;
        }

        object CreateObject(XElement node)
        {
            var type = ResolveType(node.Name);
            if (type == null)
                throw Error(node, $"Type {node.Name.LocalName} not found in xmlns {node.Name.NamespaceName}");
            var created = DataTemplate.Create(type);
            Fill(created, node);
            return created;
        }

        Type ResolveType(XName name)
        {
            var ns = name.NamespaceName;
            if (ns == FormsNamespace)
                return typeof(Element).Assembly.GetType("Xamarin.Forms." + name.LocalName);
            const string clr = "clr-namespace:";
            if (!ns.StartsWith(clr))
                return null;
            // Whatever the assembly part says ("assembly=A", or the malformed "assembly:A"), the type is looked up
            // in the loaded assemblies.
            var clrNamespace = ns.Substring(clr.Length);
            var semicolon = clrNamespace.IndexOf(';');
            if (semicolon >= 0)
                clrNamespace = clrNamespace.Substring(0, semicolon);
            var fullName = clrNamespace.Trim() + "." + name.LocalName;
            var assemblies = new[] { root.GetType().Assembly, typeof(Element).Assembly }
                .Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct();
            foreach (var assembly in assemblies)
            {
                var type = assembly.GetType(fullName);
                if (type != null)
                    return type;
            }
            return null;
        }

        void SetPropertyElement(object target, XElement node)
        {
            var local = node.Name.LocalName;
            var property = FindProperty(target.GetType(), local.Substring(local.LastIndexOf('.') + 1));
            if (property == null)
                return; // an attached property or one the stand-in does not have: passed over
            var values = node.Elements().Select(CreateObject).ToList();
            if (values.Count == 0)
            {
                if (property.CanWrite && TryFromString(node.Value, property.PropertyType, out var converted))
                    SetProperty(target, property, converted);
                return;
            }
            var current = property.CanRead ? property.GetValue(target) : null;
            var single = values.Count == 1 && property.CanWrite && property.PropertyType.IsInstanceOfType(values[0]);
            if (current is IList list && !single)
            {
                foreach (var value in values)
                    list.Add(value);
                return;
            }
            if (values.Count > 1)
                throw Error(node, $"Property {local} takes one value, not {values.Count}");
            if (values[0] is BindingBase binding)
            {
                var bindable = FindBindableProperty(target.GetType(), property.Name);
                if (bindable != null && target is BindableObject bindableObject)
                    bindableObject.SetBinding(bindable, binding);
                return;
            }
            Assign(target, property, values[0]);
        }

        void AddContent(object parent, XElement parentNode, object child, IXmlLineInfo where)
        {
            var name = parent.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;
            var property = name == null ? null : FindProperty(parent.GetType(), name);
            if (property == null)
                throw Error(where, $"Can not set the content of {parentNode.Name.LocalName} as it doesn't have a ContentPropertyAttribute");
            if (property.GetValue(parent) is IList list && !property.PropertyType.IsInstanceOfType(child))
                list.Add(child);
            else
                Assign(parent, property, child);
        }

        static void Assign(object target, PropertyInfo property, object value)
        {
            if (!property.CanWrite)
                return;
            if (value == null || property.PropertyType.IsInstanceOfType(value))
                SetProperty(target, property, value);
            else if (value is string text && TryFromString(text, property.PropertyType, out var converted))
                SetProperty(target, property, converted);
            else if (ValueConversion.TryConvert(value, property.PropertyType, CultureInfo.InvariantCulture, out converted))
                SetProperty(target, property, converted);
        }

        static void SetProperty(object target, PropertyInfo property, object value)
        {
            try
            {
                property.SetValue(target, value);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name == name && p.GetIndexParameters().Length == 0)
                .OrderByDescending(p => Depth(p.DeclaringType))
                .FirstOrDefault();
        }

        static int Depth(Type type)
        {
            int depth = 0;
            for (; type != null; type = type.BaseType)
                depth++;
            return depth;
        }

        static BindableProperty FindBindableProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field != null && field.FieldType == typeof(BindableProperty))
                    return (BindableProperty)field.GetValue(null);
            }
            return null;
        }

        // The XAML text of a value, for the types the stand-in's properties have; false: passed over.
        static bool TryFromString(string text, Type type, out object value)
        {
            value = null;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            var trimmed = text.Trim();
            var invariant = CultureInfo.InvariantCulture;
            if (t == typeof(string) || t == typeof(object))
            {
                value = text;
                return true;
            }
            if (t.IsEnum)
                return Enum.TryParse(t, trimmed, true, out value);
            if (t == typeof(bool))
            {
                if (!bool.TryParse(trimmed, out var b)) return false;
                value = b;
                return true;
            }
            if (t == typeof(int))
            {
                if (!int.TryParse(trimmed, NumberStyles.Integer, invariant, out var i)) return false;
                value = i;
                return true;
            }
            if (t == typeof(double))
            {
                if (!double.TryParse(trimmed, NumberStyles.Float, invariant, out var d)) return false;
                value = d;
                return true;
            }
            if (t == typeof(Color))
            {
                if (!Color.TryParse(trimmed, out var color)) return false;
                value = color;
                return true;
            }
            if (t == typeof(Thickness))
            {
                if (!Thickness.TryParse(trimmed, out var thickness)) return false;
                value = thickness;
                return true;
            }
            if (t == typeof(GridLength))
            {
                if (!GridLength.TryParse(trimmed, out var length)) return false;
                value = length;
                return true;
            }
            // A static member of the type by name: LayoutOptions.Center …
            var field = t.GetField(trimmed, BindingFlags.Public | BindingFlags.Static);
            if (field != null && t.IsAssignableFrom(field.FieldType))
            {
                value = field.GetValue(null);
                return true;
            }
            var staticProperty = t.GetProperty(trimmed, BindingFlags.Public | BindingFlags.Static);
            if (staticProperty != null && t.IsAssignableFrom(staticProperty.PropertyType))
            {
                value = staticProperty.GetValue(null);
                return true;
            }
            // Types with no case above, such as ImageSource from a file name or a named font size
            // for a double property, give false and the property stays unset, whereas
            // Xamarin.Forms converts such text through TypeConverters.
            return false;
        }

        static XamlParseException Error(IXmlLineInfo where, string message)
        {
            if (where != null && where.HasLineInfo())
                message = $"Position {where.LineNumber}:{where.LinePosition}. {message}";
            return new XamlParseException(message);
        }
    }

    // A markup extension: {Name positional, Key=Value, Key={Nested …}}.
    sealed class Markup
    {
        public string Name;
        public string Positional;
        public readonly Dictionary<string, string> Named = new Dictionary<string, string>();

        // The named argument, else (for the first argument's usual name) the positional one.
        public string Argument(string key)
        {
            return Named.TryGetValue(key, out var value) ? value : Positional;
        }

        public static Markup Parse(string text, IXmlLineInfo where)
        {
            text = text.Trim();
            if (!text.StartsWith("{") || !text.EndsWith("}"))
                throw new XamlParseException($"Position {where?.LineNumber}:{where?.LinePosition}. Bad markup extension: {text}");
            var body = text.Substring(1, text.Length - 2).Trim();
            var space = 0;
            while (space < body.Length && !char.IsWhiteSpace(body[space]))
                space++;
            var markup = new Markup { Name = body.Substring(0, space) };
            foreach (var part in Split(body.Substring(space)))
            {
                var equals = TopLevelEquals(part);
                if (equals < 0)
                    markup.Positional = Unquote(part.Trim());
                else
                    markup.Named[part.Substring(0, equals).Trim()] = Unquote(part.Substring(equals + 1).Trim());
            }
            return markup;
        }

        static IEnumerable<string> Split(string arguments)
        {
            var current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (var c in arguments)
            {
                if (c == '\'' && depth == 0)
                    quoted = !quoted;
                else if (!quoted && c == '{')
                    depth++;
                else if (!quoted && c == '}')
                    depth--;
                if (c == ',' && depth == 0 && !quoted)
                {
                    if (current.ToString().Trim().Length > 0)
                        yield return current.ToString();
                    current.Clear();
                }
                else
                    current.Append(c);
            }
            if (current.ToString().Trim().Length > 0)
                yield return current.ToString();
        }

        static int TopLevelEquals(string part)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = 0; i < part.Length; i++)
            {
                var c = part[i];
                if (c == '\'' && depth == 0) quoted = !quoted;
                else if (!quoted && c == '{') depth++;
                else if (!quoted && c == '}') depth--;
                else if (c == '=' && depth == 0 && !quoted) return i;
            }
            return -1;
        }

        // 'quoted' loses its quotes; a leading {} (the escape of a value that starts with a brace) is dropped.
        static string Unquote(string value)
        {
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                value = value.Substring(1, value.Length - 2);
            return value.StartsWith("{}") ? value.Substring(2) : value;
        }
    }
}
