// Stand-in for Rg.Plugins.Popup (not served here): popup pages on a working popup stack above
// the application's main page.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>True closes the popup when the user taps outside it.</summary>
        protected virtual bool OnBackgroundClicked() => true;

        /// <summary>The back button closes the popup unless the page handles it.</summary>
        protected override bool OnBackButtonPressed() => false;

        protected virtual void OnAppearingAnimationEnd() { }

        protected virtual void OnDisappearingAnimationBegin() { }

        internal void SendAppearingAnimationEnd() => OnAppearingAnimationEnd();
        internal void SendDisappearingAnimationBegin() => OnDisappearingAnimationBegin();
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page)
        {
            page.Parent = Application.Current;
            // The popup navigates through the application, as a page shown above it does.
            ((NavigationProxy)page.Navigation).Inner = Application.Current.NavigationProxy;
            stack.Add(page);
            System.Console.WriteLine("[Popup] shown: " + page.GetType().Name);
            page.SendAppearing();
            page.SendAppearingAnimationEnd();
            return Task.CompletedTask;
        }

        public Task PopAsync()
        {
            if (stack.Count > 0)
            {
                var page = stack[stack.Count - 1];
                stack.Remove(page);
                System.Console.WriteLine("[Popup] closed: " + page.GetType().Name);
                page.SendDisappearingAnimationBegin();
                page.SendDisappearing();
            }
            return Task.CompletedTask;
        }

        /// <summary>Drops every popup, as a new activity starts with none.</summary>
        public void Clear() => stack.Clear();
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page)
        {
            return PopupNavigation.Instance.PushAsync(page);
        }
    }
}
