// Stand-in for Rg.Plugins.Popup (not served here): popup pages shown over the app's pages.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        static readonly PopupStackNavigation instance = new PopupStackNavigation();

        public static IPopupNavigation Instance => instance;
        public static IReadOnlyList<PopupPage> PopupStack => instance.PopupStack;

        public static Task PushAsync(PopupPage page, bool animate = true) => instance.PushAsync(page, animate);
        public static Task PopAsync(bool animate = true) => instance.PopAsync(animate);

        // A new app process starts with no popup.
        internal static void Reset() => instance.Clear();
    }

    // The pushed popup appears; the page under it is neither told it disappears nor, at the pop, that it appears.
    sealed class PopupStackNavigation : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack.ToArray();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (stack.Contains(page))
                throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("No Page in PopupStack");
            var page = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }

        internal void Clear() => stack.Clear();
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    // The app names this namespace in a using only; a namespace exists for other assemblies through a type in it.
    static class NamespacePlaceholder
    {
    }
}
