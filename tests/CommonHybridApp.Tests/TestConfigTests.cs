/*
 * Tests TestConfigPage, which a test-mode start shows before MainPage. The flow is: enter a
 * domain, look up its shop number, enter the second domain, then start. Each missing step raises
 * an alert instead of going on. Helpers find buttons by their exact text and entries by position.
 * Typing the server URL into entry 0 and looking it up fills entry 1 with the shop number. After a
 * successful run the settings are kept, so the next test-mode start skips the page.
 */
using CommonHybridApp.Vars;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The test configuration (GlobalVars.TEST_MODE on).</summary>
    public class TestConfigTests
    {
        /// <summary>
        /// Starts in test mode and expects the navigation page to show TestConfigPage first.
        /// </summary>
        static TestConfigPage Start(AppHost host)
        {
            host.Start(testMode: true);
            return Assert.IsType<TestConfigPage>(host.Thread.Run(() => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage));
        }

        /// <summary>
        /// Single throws if no button, or more than one, has the given text.
        /// </summary>
        static void Click(AppHost host, TestConfigPage page, string text) => host.Thread.Run(() =>
            AppHost.All<Button>(page).Single(b => b.Text == text).SendClicked());

        static void Type(AppHost host, TestConfigPage page, int entry, string text) => host.Thread.Run(() =>
            AppHost.All<Entry>(page).ElementAt(entry).Text = text);

        /// <summary>
        /// Gives null before any alert, so WaitFor keeps polling.
        /// </summary>
        static string LastAlert(AppHost host) => host.Thread.Run(() => host.Thread.Alerts.LastOrDefault()?.Message);

        [Fact]
        public void EmptyDomainAndMissingStepsAlert()
        {
            using var host = AppHost.WithServer();
            var page = Start(host);

            // A lookup with an empty domain only raises an alert.
            Click(host, page, "샵번호 조회");
            Assert.True(host.Thread.WaitFor(() => LastAlert(host) == "도메인을 입력하세요."));

            // Starting before a lookup raises a different alert.
            Click(host, page, "테스트 시작");
            Assert.True(host.Thread.WaitFor(() => LastAlert(host) == "도메인을 조회하세요."));

            // The default shop number button fills entry 1 without a server call.
            Click(host, page, "기본 샵번호");
            Assert.Equal("156668", host.Thread.Run(() => AppHost.All<Entry>(page).ElementAt(1).Text));
        }

        [Fact]
        public void RunValidatesSavesAndStartsAndTheCacheSkipsThePageNextTime()
        {
            using var host = AppHost.WithServer();
            var page = Start(host);

            Type(host, page, 0, host.ServerUrl);
            Click(host, page, "샵번호 조회");
            Assert.True(host.Thread.WaitFor(() => LastAlert(host) == "샵번호 조회완료."));
            Assert.Equal("156668", host.Thread.Run(() => AppHost.All<Entry>(page).ElementAt(1).Text));

            // After a lookup, starting with entry 2 still empty raises the next alert.
            Click(host, page, "테스트 시작");
            Assert.True(host.Thread.WaitFor(() => LastAlert(host) == "API 도메인을 입력하세요."));

            Type(host, page, 2, host.ServerUrl);
            host.Thread.Run(() => AppHost.All<Switch>(page).Last().IsToggled = true);
            Click(host, page, "테스트 시작");
            Assert.True(host.Thread.WaitFor(() => host.WebView?.Url != null));
            Assert.Equal("테스트모드 시작.", host.Thread.Alerts.Last().Message);
            Assert.IsType<MainPage>(host.Thread.Run(() => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage));

            // The second test-mode start goes straight to MainPage and restores BASE_DOMAIN and
            // TEST_SHOPSNO from the saved run.
            host.Start(testMode: true);
            Assert.IsType<MainPage>(host.Thread.Run(() => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage));
            Assert.Equal(host.ServerUrl, GlobalVars.BASE_DOMAIN);
            Assert.Equal("156668", GlobalVars.TEST_SHOPSNO);
        }

        [Fact]
        public void RunWithAnUnregisteredShopAlerts()
        {
            // Without the ANDROID app info, the lookup still succeeds but the run rejects the shop
            // and stays on the page.
            using var host = AppHost.WithServer(data => data["app_info"].AsObject().Remove("ANDROID"));
            var page = Start(host);
            Type(host, page, 0, host.ServerUrl);
            Click(host, page, "샵번호 조회");
            Assert.True(host.Thread.WaitFor(() => LastAlert(host) == "샵번호 조회완료."));
            Type(host, page, 2, host.ServerUrl);

            Click(host, page, "테스트 시작");
            Assert.True(host.Thread.WaitFor(() => LastAlert(host) == "등록 된 샵번호가 아닙니다."));
            Assert.Same(page, host.Thread.Run(() => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage));
        }
    }
}
