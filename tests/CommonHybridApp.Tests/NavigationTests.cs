/*
 * Exercises the main page's bottom-bar buttons and the hardware back key, checking the web view's
 * URL and load count, the modal stack, toasts and the looper's end state. Links are followed with
 * PageTapLink on the app thread, so each one adds a history step that back can undo.
 */
using Android.App;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The bottom bar and the hardware back button.</summary>
    public class NavigationTests
    {
        [Fact]
        public void BackRefreshAndHomeReachTheWebView()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string main = host.WebView.Url;
            string goods = GlobalVars.BASE_DOMAIN + "/m/goods/view.php?goodsno=1001";
            host.Thread.Run(() => host.WebView.PageTapLink(goods));
            // The followed link becomes the current URL at once, which gives back a step to return
            // to.
            Assert.Equal(goods, host.WebView.Url);

            host.Tap(host.Main, "btnBack");
            Assert.Equal(main, host.WebView.Url);

            int loads = host.WebView.Navigations;
            host.Tap(host.Main, "btnRefresh");
            // Refresh reloads in place, with exactly one more navigation and the same URL.
            Assert.Equal(loads + 1, host.WebView.Navigations);
            Assert.Equal(main, host.WebView.Url);

            host.Tap(host.Main, "btnHome");
            // Home loads the bare base domain, which AppHost set to the server's address.
            Assert.Equal(GlobalVars.BASE_DOMAIN, host.WebView.Url);
        }

        [Fact]
        public void BellBadgeAndMenuOpenTheirPages()
        {
            using var host = AppHost.WithServer().StartLoaded();

            host.Tap(host.Main, "btnShowNotification");
            Assert.IsType<PushListPage>(host.TopModal);
            host.Thread.PressBack();
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null));

            // The badge label opens the same push list as the bell.
            host.Tap(host.Main, "lblNew");
            Assert.IsType<PushListPage>(host.TopModal);
            host.Thread.PressBack();
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null));

            host.Tap(host.Main, "btnMenuBar");
            Assert.IsType<MenuBarPage>(host.TopModal);
        }

        [Fact]
        public void ShareHandsTheCurrentUrlToEssentials()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string main = host.WebView.Url;
            Assert.Equal(main, GlobalVars.WEBVIEW_CURRENT_URL);
            host.Thread.Run(() => host.WebView.PageTapLink(GlobalVars.BASE_DOMAIN + "/m/goods/view.php?goodsno=1002"));
            host.Tap(host.Main, "btnBack");
            host.Thread.Settle();
            // After going back, the shared global URL follows the web view's current page.
            Assert.Equal(main, GlobalVars.WEBVIEW_CURRENT_URL);

            // Marks the looper's crash as expected so that Dispose does not rethrow it.
            host.CrashExpected = true;
            host.Tap(host.Main, "btnShare");
            // Waits on the looper so that its crash is recorded before it is read.
            host.Thread.Looper.Join(5000);

            // Essentials took the request (an empty one fails its check with an ArgumentException)
            // and went on to the share sheet, which is the Android host's and not here.
            var crash = host.Thread.Looper.Crash;
            Assert.IsType<Xamarin.Essentials.NotImplementedInReferenceAssemblyException>(crash);
            Assert.Contains("Share.PlatformRequestAsync", crash.StackTrace);
        }

        [Fact]
        public void HardwareBackGoesBackThenWarnsThenCloses()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string main = host.WebView.Url;
            host.Thread.Run(() => host.WebView.PageTapLink(GlobalVars.BASE_DOMAIN + GlobalVars.BOARD_NOTICE));

            host.Thread.PressBack();
            Assert.Equal(main, host.WebView.Url);
            Assert.Empty(host.Thread.Toasts);

            // With no history left, back shows the close message once but keeps the app running; a
            // third press kills the looper.
            host.Thread.PressBack();
            Assert.Equal(new[] { ResourceVars.CLOSE_MESSAGE }, host.Thread.Toasts);
            Assert.False(host.Thread.Ended);

            host.Thread.PressBack();
            Assert.True(host.Thread.Looper.Killed);
        }
    }
}
