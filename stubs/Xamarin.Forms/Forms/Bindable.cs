// Stand-in for Xamarin.Forms (not served here): bindable objects, bindable properties and bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates Xamarin.Forms bindable properties and bindings. Values live in a per-object
    /// dictionary, and a BindingExpression reads the source path by reflection, converts the value
    /// and sets it through SetValueFromBinding. It writes target changes back for TwoWay and
    /// OneWayToSource. It covers less than Xamarin.Forms, as noted below.
    /// </summary>
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode, BindingPropertyChangedDelegate propertyChanged)
        {
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode;
            PropertyChanged = propertyChanged;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType,
            object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
            BindingPropertyChangedDelegate propertyChanged = null)
        {
            if (defaultValue == null && returnType.IsValueType)
                defaultValue = Activator.CreateInstance(returnType);
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, propertyChanged);
        }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(
            nameof(BindingContext), typeof(object), typeof(BindableObject), null, BindingMode.OneWay,
            (bindable, oldValue, newValue) => bindable.OnBindingContextChanged());

        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression>();
        bool bindingContextSetHere;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return GetValue(BindingContextProperty); }
            set { SetValue(BindingContextProperty, value); }
        }

        public object GetValue(BindableProperty property)
        {
            return values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == BindingContextProperty)
                bindingContextSetHere = true;
            SetValueCore(property, value, false);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (bindings.TryGetValue(targetProperty, out var old))
                old.Detach();
            // A BindingBase that is not a Binding fails this cast with InvalidCastException,
            // whereas Xamarin.Forms applies other binding kinds too.
            var expression = new BindingExpression(this, targetProperty, (Binding)binding);
            bindings[targetProperty] = expression;
            expression.Apply();
        }

        protected virtual void OnBindingContextChanged()
        {
            foreach (var expression in bindings.Values.ToList())
                if (expression.UsesBindingContext)
                    expression.Apply();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void SetValueFromBinding(BindableProperty property, object value)
        {
            if (property == BindingContextProperty)
                bindingContextSetHere = true;
            SetValueCore(property, value, true);
        }

        // The context handed down by the parent, unless this object has its own.
        internal void SetInheritedBindingContext(object context)
        {
            if (bindings.TryGetValue(BindingContextProperty, out var expression))
            {
                expression.Apply();
                return;
            }
            if (!bindingContextSetHere)
                SetValueCore(BindingContextProperty, context, true);
        }

        /// <summary>
        /// Raises only PropertyChanged; Xamarin.Forms also raises PropertyChanging before a change,
        /// and this stub has no such event.
        /// </summary>
        void SetValueCore(BindableProperty property, object value, bool fromBinding)
        {
            var old = GetValue(property);
            values[property] = value;
            if (Equals(old, value))
                return;
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
            if (!fromBinding && bindings.TryGetValue(property, out var expression))
                expression.WriteBack(value);
        }
    }

    /// <summary>
    /// Has no FallbackValue or TargetNullValue, unlike the Xamarin.Forms class.
    /// </summary>
    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    // One binding applied to one property of one object. A path the source lacks gives nothing.
    sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly Binding binding;
        INotifyPropertyChanged watched;

        internal BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        internal bool UsesBindingContext => binding.Source == null && property != BindableObject.BindingContextProperty;

        BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        object Source()
        {
            if (binding.Source != null)
                return binding.Source;
            if (property == BindableObject.BindingContextProperty)
                return (target as Element)?.Parent?.BindingContext;
            return target.BindingContext;
        }

        internal void Apply()
        {
            Detach();
            // Nothing is pushed here; Xamarin.Forms writes the target's current value to the
            // source when the binding is applied, but this stub writes it only on a later change.
            if (Mode == BindingMode.OneWayToSource)
                return;
            var source = Source();
            // A null source, or a path that fails below, keeps the target's previous value,
            // whereas Xamarin.Forms sets the fallback or default value.
            if (source == null)
                return;
            var parts = Parts();
            object owner = null;
            var value = source;
            foreach (var part in parts)
            {
                owner = value;
                if (owner == null || !TryGet(owner, part, out value))
                    return;
            }
            if (parts.Length > 0 && Mode != BindingMode.OneTime)
                Watch(owner, parts[parts.Length - 1]);
            if (TryConvertToTarget(value, out var converted))
                target.SetValueFromBinding(property, converted);
        }

        internal void WriteBack(object value)
        {
            if (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource)
                return;
            var owner = Source();
            var parts = Parts();
            if (owner == null || parts.Length == 0)
                return;
            for (int i = 0; i < parts.Length - 1; i++)
                if (owner == null || !TryGet(owner, parts[i], out owner))
                    return;
            if (owner == null)
                return;
            var sourceProperty = FindProperty(owner.GetType(), parts[parts.Length - 1]);
            if (sourceProperty == null || !sourceProperty.CanWrite)
                return;
            try
            {
                if (binding.Converter != null)
                    value = binding.Converter.ConvertBack(value, sourceProperty.PropertyType, binding.ConverterParameter, CultureInfo.CurrentCulture);
                if (ValueConversion.TryConvert(value, sourceProperty.PropertyType, CultureInfo.CurrentCulture, out var converted))
                    sourceProperty.SetValue(owner, converted);
            }
            catch (Exception)
            {
                // As on a phone: a value the source does not take is not written.
            }
        }

        internal void Detach()
        {
            if (watched != null)
                watched.PropertyChanged -= OnSourceChanged;
            watched = null;
        }

        string[] Parts()
        {
            var path = (binding.Path ?? "").Trim();
            if (path.Length == 0 || path == ".")
                return new string[0];
            // Indexer paths such as Items[0] are not parsed and resolve to nothing, though
            // Xamarin.Forms supports them.
            return path.Split('.').Select(p => p.Trim()).ToArray();
        }

        void Watch(object owner, string name)
        {
            if (owner is INotifyPropertyChanged notifier)
            {
                watched = notifier;
                watchedName = name;
                notifier.PropertyChanged += OnSourceChanged;
            }
        }

        string watchedName;

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == watchedName)
                Apply();
        }

        bool TryConvertToTarget(object value, out object result)
        {
            result = null;
            try
            {
                if (binding.Converter != null)
                    value = binding.Converter.Convert(value, property.ReturnType, binding.ConverterParameter, CultureInfo.CurrentCulture);
                if (binding.StringFormat != null && (property.ReturnType == typeof(string) || property.ReturnType == typeof(object)))
                    value = string.Format(CultureInfo.CurrentCulture, binding.StringFormat, value);
                return ValueConversion.TryConvert(value, property.ReturnType, CultureInfo.CurrentCulture, out result);
            }
            catch (Exception)
            {
                return false;
            }
        }

        static bool TryGet(object owner, string name, out object value)
        {
            value = null;
            var info = FindProperty(owner.GetType(), name);
            if (info == null)
                return false;
            try
            {
                value = info.GetValue(owner);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Public properties of any class, anonymous types and System.Linq's groupings included.
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            foreach (var info in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (info.Name == name && info.CanRead && info.GetIndexParameters().Length == 0)
                    return info;
            foreach (var face in type.GetInterfaces())
            {
                var info = face.GetProperty(name);
                if (info != null && info.CanRead && info.GetIndexParameters().Length == 0)
                    return info;
            }
            return null;
        }
    }

    static class ValueConversion
    {
        internal static bool TryConvert(object value, Type type, CultureInfo culture, out object result)
        {
            result = null;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                    result = Activator.CreateInstance(type);
                return true;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            try
            {
                if (underlying == typeof(string))
                {
                    result = Convert.ToString(value, culture);
                    return true;
                }
                if (underlying.IsEnum)
                {
                    if (value is string text)
                        return Enum.TryParse(underlying, text, true, out result);
                    result = Enum.ToObject(underlying, value);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
                {
                    result = Convert.ChangeType(value, underlying, culture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
