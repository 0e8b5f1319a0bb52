// Stand-in for Xamarin.Forms (not served here): the application, pages, navigation and toolbar items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Console;

namespace Xamarin.Forms
{
    public class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                if (items.TryGetValue(key, out var value))
                    return value;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set { items[key] = value; }
        }

        public int Count => items.Count;

        public void Add(string key, object value)
        {
            items.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return items.ContainsKey(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            return items.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Application : Element
    {
        Page mainPage;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        // True while the console platform makes the app: its first page appears once it is shown.
        internal static bool DeferAppearing { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public Page MainPage
        {
            get { return mainPage; }
            set
            {
                if (mainPage == value)
                    return;
                var old = mainPage;
                mainPage = value;
                Adopt(old, value);
                if (DeferAppearing)
                    return;
                old?.SendDisappearing();
                value?.SendAppearing();
            }
        }

        internal override IEnumerable<Element> LogicalChildren => mainPage == null ? Enumerable.Empty<Element>() : new Element[] { mainPage };
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PopToRootAsync();
    }

    // A page's Navigation: that of the NavigationPage it was pushed on (kept after a pop).
    sealed class NavigationProxy : INavigation
    {
        internal NavigationPage Owner { get; set; }

        NavigationPage Target(string action)
        {
            return Owner ?? throw new InvalidOperationException(action + " is not supported globally on Android, please use a NavigationPage.");
        }

        public IReadOnlyList<Page> NavigationStack => Owner?.Stack ?? new List<Page>();
        public Task PushAsync(Page page) => Target("PushAsync").PushAsync(page);
        public Task<Page> PopAsync() => Target("PopAsync").PopAsync();
        public Task PopToRootAsync() => Target("PopToRootAsync").PopToRootAsync();
    }

    public class ToolbarItem : Element
    {
        readonly Action activated;

        public ToolbarItem()
        {
        }

        public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
        {
            Text = name;
            Icon = icon;
            this.activated = activated;
            Order = order;
            Priority = priority;
        }

        public string Text { get; set; }

        public string Name
        {
            get { return Text; }
            set { Text = value; }
        }

        // The icon file.
        public string Icon { get; set; }
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }

        public event EventHandler Clicked;

        internal void Activate()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            activated?.Invoke();
        }
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);

        public Page()
        {
            ToolbarItems = new ElementCollection<ToolbarItem>(this);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        // The background image file.
        public string BackgroundImage { get; set; }
        public Thickness Padding { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; }

        internal NavigationProxy NavigationProxy { get; } = new NavigationProxy();
        public INavigation Navigation => NavigationProxy;

        internal bool HasAppeared { get; private set; }

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// Prints the alert through ConsolePlatform.ShowAlert and returns a task that is already
        /// finished, whereas in Xamarin.Forms the task ends only when the user dismisses the
        /// dialog.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            ConsolePlatform.ShowAlert(title, message);
            return Task.CompletedTask;
        }

        // Once per showing: a page already shown is not told again.
        internal void SendAppearing()
        {
            if (HasAppeared)
                return;
            HasAppeared = true;
            OnAppearing();
            AppearChildren();
        }

        internal void SendDisappearing()
        {
            if (!HasAppeared)
                return;
            HasAppeared = false;
            DisappearChildren();
            OnDisappearing();
        }

        internal virtual void AppearChildren()
        {
        }

        internal virtual void DisappearChildren()
        {
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View content;

        public View Content
        {
            get { return content; }
            set
            {
                Adopt(content, value);
                content = value;
            }
        }

        internal override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
    }

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new List<Page>();

        public NavigationPage()
        {
            NavigationProxy.Owner = this;
        }

        public NavigationPage(Page root) : this()
        {
            PushAsync(root);
        }

        public Color BarBackgroundColor { get; set; } = Color.Default;
        public Page CurrentPage => stack.Count > 0 ? stack[stack.Count - 1] : null;

        internal IReadOnlyList<Page> Stack => stack.ToList();

        internal override IEnumerable<Element> LogicalChildren => stack.ToList();

        /// <summary>
        /// The task returned here is already complete and no Pushed event is raised, unlike
        /// Xamarin.Forms, whose task finishes once the platform has shown the page.
        /// </summary>
        public Task PushAsync(Page page)
        {
            if (stack.Contains(page)) throw new InvalidOperationException("Page must not already be on the navigation stack.");
            var covered = CurrentPage;
            stack.Add(page);
            page.Parent = this;
            page.NavigationProxy.Owner = this;
            if (HasAppeared)
            {
                covered?.SendDisappearing();
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The task is finished when returned and no Popped event is raised, unlike Xamarin.Forms,
        /// whose task waits for the platform's pop.
        /// </summary>
        public Task<Page> PopAsync()
        {
            if (stack.Count <= 1)
                return Task.FromResult<Page>(null);
            var popped = CurrentPage;
            stack.RemoveAt(stack.Count - 1);
            if (HasAppeared)
            {
                popped.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            popped.Parent = null;
            return Task.FromResult(popped);
        }

        public Task PopToRootAsync()
        {
            if (stack.Count <= 1)
                return Task.CompletedTask;
            var top = CurrentPage;
            var popped = stack.Skip(1).ToList();
            stack.RemoveRange(1, stack.Count - 1);
            if (HasAppeared)
            {
                top.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            foreach (var page in popped)
                page.Parent = null;
            return Task.CompletedTask;
        }

        internal override void AppearChildren()
        {
            CurrentPage?.SendAppearing();
        }

        internal override void DisappearChildren()
        {
            CurrentPage?.SendDisappearing();
        }
    }

    public class MasterDetailPage : Page
    {
        Page master;
        Page detail;

        public Page Master
        {
            get { return master; }
            // Takes null and a page without a Title, whereas Xamarin.Forms' Master setter throws
            // ArgumentNullException for null and InvalidOperationException when the Title is not
            // set.
            set
            {
                Adopt(master, value);
                master = value;
            }
        }

        public Page Detail
        {
            get { return detail; }
            // Takes null here, whereas Xamarin.Forms' Detail setter throws ArgumentNullException.
            set
            {
                Adopt(detail, value);
                detail = value;
            }
        }

        public bool IsPresented { get; set; }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { master, detail }.Where(p => p != null);

        internal override void AppearChildren()
        {
            master?.SendAppearing();
            detail?.SendAppearing();
        }

        internal override void DisappearChildren()
        {
            master?.SendDisappearing();
            detail?.SendDisappearing();
        }
    }
}
