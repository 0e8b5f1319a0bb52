// Stand-in for Xamarin.Forms (not served here): views, list cells, gestures and their event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Xamarin.Forms
{
    /// <summary>
    /// A plain property in this stub is not bindable, so setting it raises no property change.
    /// </summary>
    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);

        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public Color BackgroundColor { get; set; } = Color.Default;
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public event EventHandler Tapped;

        internal void SendTapped(View sender)
        {
            // Handlers get EventArgs.Empty in this stub, while Xamarin.Forms passes a
            // TappedEventArgs carrying the CommandParameter.
            Tapped?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Label), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    // What Entry and SearchBar share: the text the user types, which raises TextChanged.
    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
            (bindable, oldValue, newValue) => ((InputView)bindable).TextChanged?.Invoke(bindable,
                new TextChangedEventArgs((string)oldValue, (string)newValue)));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Placeholder { get; set; }
        public double FontSize { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public Color PlaceholderColor { get; set; } = Color.Default;
        public Color TextColor { get; set; } = Color.Default;
        public FontAttributes FontAttributes { get; set; }
        public Keyboard Keyboard { get; set; }
        public bool IsPassword { get; set; }
    }

    public class SearchBar : InputView
    {
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        // The image file shown on the button.
        public string Image { get; set; }
        public int BorderRadius { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }

        public event EventHandler Clicked;

        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Image : View
    {
        // The image file.
        public string Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate)
        {
            OldDate = oldDate;
            NewDate = newDate;
        }

        public DateTime OldDate { get; }
        public DateTime NewDate { get; }
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Create(
            nameof(Date), typeof(DateTime), typeof(DatePicker), null, BindingMode.TwoWay,
            (bindable, oldValue, newValue) => ((DatePicker)bindable).DateSelected?.Invoke(bindable,
                new DateChangedEventArgs((DateTime)oldValue, (DateTime)newValue)));

        public DatePicker()
        {
            Date = DateTime.Today;
        }

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value.Date); }
        }

        public string Format { get; set; } = "d";
        public double FontSize { get; set; }

        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(
            nameof(IsToggled), typeof(bool), typeof(Switch), false, BindingMode.TwoWay,
            (bindable, oldValue, newValue) => ((Switch)bindable).Toggled?.Invoke(bindable, new ToggledEventArgs((bool)newValue)));

        public bool IsToggled
        {
            get { return (bool)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class DataTemplate
    {
        readonly Func<object> loadTemplate;

        public DataTemplate(Type type)
        {
            loadTemplate = () => Create(type);
        }

        public DataTemplate(Func<object> loadTemplate)
        {
            this.loadTemplate = loadTemplate;
        }

        public object CreateContent()
        {
            return loadTemplate();
        }

        // Activator's wrapping taken off, so the app's own exception shows.
        internal static object Create(Type type)
        {
            try
            {
                // Xamarin.Forms calls Activator.CreateInstance without unwrapping, so there a
                // failing constructor arrives as a TargetInvocationException.
                return Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public abstract class Cell : Element
    {
    }

    public class ViewCell : Cell
    {
        View view;

        public View View
        {
            get { return view; }
            set
            {
                Adopt(view, value);
                view = value;
            }
        }

        internal override IEnumerable<Element> LogicalChildren => view == null ? Enumerable.Empty<Element>() : new Element[] { view };
    }

    public class ListView : View
    {
        IEnumerable itemsSource;
        DataTemplate itemTemplate;
        object selectedItem;

        // The rows as the list shows them: each item and the cell made for it (null without a template).
        internal List<object> Items { get; } = new List<object>();
        internal List<Cell> Cells { get; } = new List<Cell>();

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                // A new source clears the selection, and ItemSelected tells it, as every change of SelectedItem
                SelectedItem = null;
                Realize();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                Realize();
            }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value))
                    return;
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value, Items.IndexOf(value)));
            }
        }

        public int RowHeight { get; set; } = -1;
        public bool HasUnevenRows { get; set; }
        public Color SeparatorColor { get; set; } = Color.Default;
        public ListViewSelectionMode SelectionMode { get; set; } = ListViewSelectionMode.Single;

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        internal override IEnumerable<Element> LogicalChildren => Cells.Where(c => c != null);

        // A touch on row index: it becomes the selected item, then the tap is told.
        internal void TapRow(int index)
        {
            var item = Items[index];
            if (SelectionMode != ListViewSelectionMode.None)
                SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }

        void Realize()
        {
            foreach (var cell in Cells.Where(c => c != null))
                cell.Parent = null;
            Items.Clear();
            Cells.Clear();
            if (itemsSource == null)
                return;
            foreach (var item in itemsSource)
            {
                Items.Add(item);
                Cells.Add(MakeCell(item));
            }
        }

        Cell MakeCell(object item)
        {
            // Without a template this stub gives a null cell, while Xamarin.Forms makes a TextCell
            // whose text is the item's ToString().
            if (itemTemplate == null)
                return null;
            var content = itemTemplate.CreateContent();
            // A template that yields a View is wrapped in a ViewCell here, while Xamarin.Forms
            // casts the content to a Cell and throws for a plain View.
            var cell = content as Cell ?? (content is View view ? new ViewCell { View = view } : null);
            if (cell == null)
                return null;
            cell.BindingContext = item;
            cell.Parent = this;
            return cell;
        }
    }
}
