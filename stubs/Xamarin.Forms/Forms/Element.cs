// Stand-in for Xamarin.Forms (not served here): the element tree, name scopes and the base of every view.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates the Xamarin.Forms element tree. Setting Parent hands down the BindingContext, and
    /// child collections set or clear the Parent of views they gain or lose. Unlike Xamarin.Forms,
    /// a Parent change makes no OnParentSet call here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class Element : BindableObject
    {
        Element parent;

        // The x:Name given in XAML.
        public string StyleId { get; set; }

        public Element Parent
        {
            get { return parent; }
            set
            {
                if (parent == value)
                    return;
                parent = value;
                SetInheritedBindingContext(parent?.BindingContext);
            }
        }

        // Names registered by the XAML loader when this element is the root of a XAML file.
        internal Dictionary<string, object> NameScope { get; set; }

        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var child in LogicalChildren.Where(c => c != null).ToList())
                child.SetInheritedBindingContext(BindingContext);
        }

        internal void Adopt(Element old, Element child)
        {
            if (old != null && old.Parent == this)
                old.Parent = null;
            if (child != null)
                child.Parent = this;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            for (var current = element; current != null; current = current.Parent)
            {
                if (current.NameScope == null)
                    continue;
                return current.NameScope.TryGetValue(name, out var found) ? (T)found : default(T);
            }
            return default(T);
        }
    }

    // A list of child elements: adding sets the child's Parent (a view moves from the layout it was in).
    sealed class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        internal ElementCollection(Element owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            if (item.Parent is Layout<View> old && old != owner && item is View view)
                old.Children.Remove(view);
            base.InsertItem(index, item);
            item.Parent = owner;
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            owner.Adopt(old, item);
        }

        protected override void RemoveItem(int index)
        {
            var old = this[index];
            base.RemoveItem(index);
            if (old.Parent == owner)
                old.Parent = null;
        }

        protected override void ClearItems()
        {
            var old = this.ToList();
            base.ClearItems();
            foreach (var item in old)
                if (item.Parent == owner)
                    item.Parent = null;
        }
    }
}
