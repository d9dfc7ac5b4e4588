/*
 * Tests what the shop page can make the app do, through the bridge and through navigation. This
 * covers messages posted to the "CSharp" interface, tapped links with other schemes or other
 * domains, window.open popups, file inputs, downloads, and pausing the web view. Post plays the
 * page's script: it calls postMessage with a "command?argument" string. Each test then reads the
 * effects the host records: URLs, intents, dialogs, console output and registrations on the test
 * server.
 */
using Android.App;
using Android.Content;
using Android.Webkit;
using CommonHybridApp.Droid.Views;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The page talking to the app, and links, windows, files and downloads.</summary>
    public class WebPageTests
    {
        /// <summary>
        /// The message names a command, optionally followed by ? and an argument, e.g.
        /// "progress?50".
        /// </summary>
        static void Post(AppHost host, string message) =>
            host.Thread.Run(() => host.WebView.PageCallInterface("CSharp", "postMessage", message));

        [Fact]
        public void ProgressMessagesShowMoveAndHideTheBar()
        {
            using var host = AppHost.WithServer().StartLoaded();
            var bar = host.Find<ProgressBar>(host.Main, "progressBar");
            var stack = host.Find<StackLayout>(host.Main, "stProgress");

            // progress?N shows the progress stack with the bar at N/100, so 50 gives 0.5.
            // progress?100 hides the stack.
            Post(host, "progress?0");
            Assert.True(host.Thread.WaitFor(() => stack.IsVisible && bar.Progress == 0));
            Post(host, "progress?50");
            Assert.True(host.Thread.WaitFor(() => stack.IsVisible && bar.Progress == 0.5));
            Post(host, "progress?100");
            Assert.True(host.Thread.WaitFor(() => !stack.IsVisible));

            // A page load sends 0 when it starts and 100 when it finishes.
            host.Thread.Run(() => host.WebView.PageTapLink(GlobalVars.BASE_DOMAIN + GlobalVars.BOARD_NOTICE));
            // The page load shows the bar and then hides it again.
            Assert.True(host.Thread.WaitFor(() => stack.IsVisible));
            Assert.True(host.Thread.WaitFor(() => !stack.IsVisible));
        }

        [Fact]
        public void MemberInfoLogsInAndLogoutClearsBothSentToTheServer()
        {
            using var host = AppHost.WithServer().StartLoaded();

            // memberinfo carries the member as JSON. The app stores it as the current member,
            // saves the user id in Properties, and registers with the server including group_seq
            // and the shop number.
            Post(host, "memberinfo?{\"member_seq\":77,\"group_seq\":3,\"user_id\":\"kim\",\"user_name\":\"김철수\",\"channel\":\"web\",\"key\":\"k1\"}");
            Assert.True(host.Thread.WaitFor(() => host.Registrations().Any(r => (string)r["member_seq"] == "77")));
            Assert.Equal(77, App.mMemberModel.member_seq);
            Assert.Equal("kim", host.Thread.Run(() => Xamarin.Forms.Application.Current.Properties[GlobalVars.Prop_User_Id]));
            var registration = host.Registrations().Single();
            Assert.Equal("3", (string)registration["group_seq"]);
            Assert.Equal("156668", (string)registration["shopsno"]);

            // logout resets the member to 0 and sets auto-login to "n". It also re-registers, and
            // the server still holds a single registration, now with member_seq 0.
            Post(host, "logout");
            Assert.True(host.Thread.WaitFor(() => (string)host.Registrations().Single()["member_seq"] == "0"));
            Assert.Equal(0, App.mMemberModel.member_seq);
            Assert.Equal("n", host.Thread.Run(() => Xamarin.Forms.Application.Current.Properties[GlobalVars.Prop_Auto_Login]));
        }

        [Fact]
        public void UnknownCommandsChangeNothing()
        {
            using var host = AppHost.WithServer().StartLoaded();
            // An unknown command leaves the member unchanged, sends nothing to the server and does
            // not end the app.
            Post(host, "basket?3");
            host.Thread.Settle();
            Assert.Equal(0, App.mMemberModel.member_seq);
            Assert.Empty(host.Registrations());
            Assert.False(host.Thread.Ended);
        }

        [Fact]
        public void OtherSchemesGoToAndroidAndAreNotLoaded()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string main = host.WebView.Url;
            var links = new[] { "tel:0212345678", "mailto:shop@example.com", "market://details?id=x", "intent://scan/#Intent;scheme=zxing;end" };
            var log = new StringWriter();
            var console = Console.Out;
            // Console output is captured while the links are tapped. The finally block restores it
            // even if a tap throws.
            Console.SetOut(TextWriter.Synchronized(log));
            try
            {
                foreach (var link in links)
                    host.Thread.Run(() => host.WebView.PageTapLink(link));
            }
            finally { Console.SetOut(console); }

            // The device's push token is not written to the log.
            Assert.NotEmpty(GlobalVars.TOKEN_STR);
            // The token is set, so the DoesNotContain check is a real one.
            Assert.DoesNotContain(GlobalVars.TOKEN_STR, log.ToString());

            // Each non-http link becomes an ActionView intent with the link as its data, in tap
            // order. The web view keeps its URL, but WEBVIEW_CURRENT_URL still moves to the last
            // tapped link.
            Assert.Equal(links, host.Thread.Intents.Select(i => i.Data.ToString()));
            Assert.All(host.Thread.Intents, i => Assert.Equal(Intent.ActionView, i.Action));
            Assert.Equal(main, host.WebView.Url);
            Assert.Equal(links.Last(), GlobalVars.WEBVIEW_CURRENT_URL);
        }

        [Fact]
        public void OutsourcePopupOpensOtherDomainsInOpenWindow()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string main = host.WebView.Url;
            // A link on the shop's own domain loads in the main web view.
            host.Thread.Run(() => host.WebView.PageTapLink(GlobalVars.BASE_DOMAIN + GlobalVars.BOARD_NOTICE));
            Assert.Equal(GlobalVars.BASE_DOMAIN + GlobalVars.BOARD_NOTICE, host.WebView.Url);

            // With DOMAIN_OUTSOURCE on, a link to another domain opens an OpenWindow modal, and
            // its "Popup" web view loads the link. The main view stays on the notice page.
            GlobalVars.DOMAIN_OUTSOURCE = true;
            host.Thread.Run(() => host.WebView.PageTapLink("https://pay.example.com/checkout"));
            var window = Assert.IsType<OpenWindow>(host.TopModal);
            Assert.Equal("https://pay.example.com/checkout", ((UrlWebViewSource)host.Find<Xamarin.Forms.WebView>(window, "Popup").Source).Url);
            Assert.Equal(GlobalVars.BASE_DOMAIN + GlobalVars.BOARD_NOTICE, host.WebView.Url);

            host.Tap(window, "lblClose");
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null));
        }

        [Fact]
        public void WindowOpenShowsADialogWithItsOwnWebView()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string url = GlobalVars.BASE_DOMAIN + "/m/event/popup.php";
            // PageOpenWindow returns the new popup view, which the app places in a
            // WindowOpenDialog with the app's user agent.
            var popupView = host.Thread.Run(() => host.WebView.PageOpenWindow(url));

            var dialog = Assert.IsType<WindowOpenDialog>(host.Thread.Dialogs.Single());
            Assert.Same(popupView, dialog.webView);
            Assert.True(host.Thread.WaitFor(() => popupView.Url == url));
            Assert.Contains(GlobalVars.USER_AGENT, popupView.Settings.UserAgentString);

            // window.open inside the popup: the same dialog with popup redirect, else a new one.
            GlobalVars.USE_POPUP_REDIRECT = true;
            // With popup redirect on, a window.open from inside the popup reuses that dialog and
            // loads the new URL in it.
            host.Thread.Run(() => popupView.PageOpenWindow(url + "?step=2"));
            Assert.Single(host.Thread.Dialogs);
            Assert.True(host.Thread.WaitFor(() => popupView.Url == url + "?step=2"));
            // ... also when a script opens it, with no link tapped.
            host.Thread.Run(() => popupView.PageOpenWindow(url + "?step=2b", tapped: false));
            Assert.True(host.Thread.WaitFor(() => popupView.Url == url + "?step=2b"));
            Assert.Single(host.Thread.Dialogs);
            GlobalVars.USE_POPUP_REDIRECT = false;
            // With redirect off, the same call opens a second dialog.
            host.Thread.Run(() => popupView.PageOpenWindow(url + "?step=3"));
            Assert.Equal(2, host.Thread.Dialogs.Count);
            var child = (WindowOpenDialog)host.Thread.Dialogs.Last();

            // The popup closes itself by script: its own dialog goes, the one it opened stays.
            host.Thread.Run(() => popupView.PageCloseWindow());
            // Only the child dialog is left, and the closed popup's view is destroyed.
            Assert.Equal(new Dialog[] { child }, host.Thread.Dialogs);
            Assert.True(popupView.IsDestroyed);

            // The close button runs window.close() in the child's page, then destroys its view and
            // dismisses the dialog.
            host.Thread.Run(() => child.FindViewById(CommonHybridApp.Droid.Resource.Id.btnClose).PerformClick());
            Assert.Empty(host.Thread.Dialogs);
            Assert.Contains("window.close()", child.webView.Scripts);
            Assert.True(child.webView.IsDestroyed);
        }

        [Fact]
        public void FileInputOpensTheChooserAndHandsThePickBack()
        {
            using var host = AppHost.WithServer().StartLoaded();
            var picked = new List<Java.Lang.Object>();

            host.Thread.Run(() => host.WebView.PageChooseFile(picked.Add));
            var chooser = host.Thread.Intents.Last();
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            Assert.Equal("image/*", chooser.Target.Type);
            var photo = Android.Net.Uri.Parse("content://media/external/images/1");
            // An Ok result hands the picked URI back as a one-item Java array.
            host.Thread.DeliverResult(Result.Ok, new Intent().SetData(photo));
            Assert.Same(photo, ((Java.Lang.Object.JavaArray)picked.Single()).Items.Single());

            host.Thread.Run(() => host.WebView.PageChooseFile(picked.Add));
            // A cancelled pick still calls back, with null, so the callback runs once for each
            // chooser.
            host.Thread.DeliverResult(Result.Canceled, null);
            Assert.Null(picked.Last());
            Assert.Equal(2, picked.Count);
        }

        [Fact]
        public void DownloadGoesToAndroid()
        {
            using var host = AppHost.WithServer().StartLoaded();
            string file = GlobalVars.BASE_DOMAIN + "/data/guide.pdf";
            // The app hands the download to Android as an ActionView intent on the file URL.
            host.Thread.Run(() => host.WebView.PageDownload(file, "application/pdf"));

            var intent = host.Thread.Intents.Single();
            Assert.Equal(Intent.ActionView, intent.Action);
            Assert.Equal(file, intent.Data.ToString());
        }

        [Fact]
        public void TheWebViewPausesWhileAPageCoversTheMainPage()
        {
            using var host = AppHost.WithServer().StartLoaded();
            Assert.False(host.WebView.IsPaused);

            // Opening the menu page over the main page pauses the web view. Pressing back closes
            // it and resumes the web view.
            host.Tap(host.Main, "btnMenuBar");
            Assert.True(host.WebView.IsPaused);
            host.Thread.PressBack();
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null && !host.WebView.IsPaused));
        }
    }
}
