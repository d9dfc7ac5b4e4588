/*
 * Opens the main page's menu modal and checks its items, the login label, the version and update
 * rows, the push switch and the test-mode title against the app's state and the shop server's
 * data. Server data is varied per test through WithServer's edit callback. Member and shop values
 * are set through properties stored before the first start.
 */
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The menu.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Taps the main page's menu button and expects the menu to be the top modal.
        /// </summary>
        static MenuBarPage OpenMenu(AppHost host)
        {
            host.Tap(host.Main, "btnMenuBar");
            return Assert.IsType<MenuBarPage>(host.TopModal);
        }

        [Fact]
        public void ItemsOpenTheirPagesInTheWebView()
        {
            using var host = AppHost.WithServer().StartLoaded();
            var items = new Dictionary<string, string>
            {
                ["lblJoin"] = GlobalVars.MEMBER_AGREEMENT,
                ["lblLogin"] = GlobalVars.MEMBER_LOGIN,
                ["lblNotice"] = GlobalVars.BOARD_NOTICE,
                ["lblInquiry"] = GlobalVars.MYQNA_CATALOG,
            };
            foreach (var (item, address) in items)
            {
                host.Tap(OpenMenu(host), item);
                // Picking an item closes the menu, so each pass of the loop reopens it before the
                // next tap.
                Assert.True(host.Thread.WaitFor(() => host.TopModal == null));
                Assert.Equal(GlobalVars.BASE_DOMAIN + address, host.WebView.Url);
            }
        }

        [Fact]
        public void LoginLabelFollowsTheMemberAndLogsOut()
        {
            using var host = AppHost.WithServer();
            // A stored member sequence makes the app start logged in, so the menu offers logout
            // and hides join.
            host.Stored[GlobalVars.Prop_Member_Seq] = 77;
            host.Stored[GlobalVars.Prop_Channel] = "web";
            host.StartLoaded();

            var menu = OpenMenu(host);
            Assert.Equal("로그아웃", host.Find<Label>(menu, "lblLogin").Text);
            Assert.False(host.Find<Label>(menu, "lblJoin").IsVisible);

            host.Tap(menu, "lblLogin");
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null));
            // Only the prefix up to trnd= is checked, which leaves the trailing value free; the
            // channel comes from the stored property.
            Assert.StartsWith(GlobalVars.BASE_DOMAIN + GlobalVars.MEMBER_LOGOUT + "?channel=web&direct=1&trnd=", host.WebView.Url);
            Assert.Equal(0, App.mMemberModel.member_seq);

            menu = OpenMenu(host);
            Assert.Equal("로그인", host.Find<Label>(menu, "lblLogin").Text);
            Assert.True(host.Find<Label>(menu, "lblJoin").IsVisible);
        }

        [Fact]
        public void VersionsAndUpdateOpenTheStore()
        {
            using var host = AppHost.WithServer(data => data["app_info"]["ANDROID"]["version"] = "1.2.0");
            // This is set after WithServer, whose device reset accepts alerts, so alerts raised
            // during this start are declined.
            Android.App.ActivityThread.AlertAnswer = false;
            host.StartLoaded();

            var menu = OpenMenu(host);
            // Server version 1.2.0 is newer than the installed 1.0.0, so both versions show and
            // the update row is visible.
            Assert.Equal("1.0.0", host.Find<Label>(menu, "lblCurrentVer").Text);
            Assert.Equal("1.2.0", host.Find<Label>(menu, "lblNewVer").Text);
            Assert.True(host.Find<Label>(menu, "lblUpdate").IsVisible);

            host.Tap(menu, "lblUpdate");
            Assert.Equal("market://details?id=com.commonhybridapp.app", host.Thread.Intents.Single().Data.ToString());
        }

        [Fact]
        public void OlderServerVersionShowsTheInstalledOneAndNoUpdate()
        {
            using var host = AppHost.WithServer(data => data["app_info"]["ANDROID"]["version"] = "0.9.0").StartLoaded();
            var menu = OpenMenu(host);
            // With the server at 0.9.0, the new-version label falls back to the installed 1.0.0
            // and no update is offered.
            Assert.Equal("1.0.0", host.Find<Label>(menu, "lblNewVer").Text);
            Assert.False(host.Find<Label>(menu, "lblUpdate").IsVisible);
        }

        [Fact]
        public void PushSwitchStoresConsentOnlyWhileTheDeviceAllowsNotifications()
        {
            using var host = AppHost.WithServer();
            host.Stored[GlobalVars.Prop_ShopSno] = "156668";
            host.StartLoaded();
            var menu = OpenMenu(host);
            var toggle = host.Find<Switch>(menu, "tgNoti");

            host.Thread.Run(() => toggle.IsToggled = true);
            // Single holds across toggles because the server replaces a device's earlier
            // registration.
            Assert.True(host.Thread.WaitFor(() => (string)host.Registrations().Single()["recv_notice"] == "y"));
            Assert.True((bool)host.Thread.Run(() => Xamarin.Forms.Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok]));

            host.Thread.Run(() => toggle.IsToggled = false);
            Assert.True(host.Thread.WaitFor(() => (string)host.Registrations().Single()["recv_notice"] == "n"));

            // With notifications off for the device, turning the switch on is undone, consent
            // stays false, and the earlier n registration is not replaced by a y.
            AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled = false;
            host.Thread.Run(() => toggle.IsToggled = true);
            host.Thread.Settle();
            Assert.False(host.Thread.Run(() => toggle.IsToggled));
            Assert.False((bool)host.Thread.Run(() => Xamarin.Forms.Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok]));
            Assert.Equal("n", (string)host.Registrations().Single()["recv_notice"]);
        }

        [Fact]
        public void TitleOpensTheTestConfigurationOnlyInTestMode()
        {
            using (var host = AppHost.WithServer().StartLoaded())
            {
                var menu = OpenMenu(host);
                host.Tap(menu, "lblSettingTitle");
                host.Thread.Settle();
                // Outside test mode the title tap opens nothing, so after settling the menu is
                // still on top.
                Assert.Same(menu, host.TopModal);
            }
            using (var host = AppHost.WithServer())
            {
                // Saved test settings with "use cache" start the main page.
                host.Stored["TEST_MODE"] = true;
                host.Stored["TEST_UseCache"] = true;
                host.Start(testMode: true);
                // StartLoaded would start without test mode, so this waits for the first load
                // directly.
                Assert.True(host.Thread.WaitFor(() => host.WebView?.Url != null));
                host.Tap(OpenMenu(host), "lblSettingTitle");
                Assert.True(host.Thread.WaitFor(() => host.TopModal is TestConfigPage));
            }
        }
    }
}
