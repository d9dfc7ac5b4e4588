/*
 * Tests start-up. MainActivity loads App. MainPage then fetches the shop number and app info from
 * the test server and loads the shop page into the web view. The installed version is compared
 * with the server's: a newer server version brings an update alert, and a missing ANDROID entry
 * shows the server's message and closes the app. The member query on the shop URL is plain at the
 * default version and encrypted when both versions are 2.7.0.
 */
using Android.App;
using Android.Webkit;
using CommonHybridApp.Droid.Views.Controls;
using CommonHybridApp.Util;
using CommonHybridApp.Vars;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The start: MainActivity loads App, MainPage fetches the shop and app info and loads the shop.</summary>
    public class StartTests
    {
        [Fact]
        public void StartColoursTheBarAndLoadsTheShopWithTheMemberQuery()
        {
            using var host = AppHost.WithServer().StartLoaded();

            // With no stored member, every member field in the query is empty except member_seq 0.
            Assert.Equal(GlobalVars.BASE_DOMAIN + GlobalVars.PAGE_ADDRESS + "&member_seq=0&channel=&key=&auto_login=", host.WebView.Url);
            var bar = host.Find<Grid>(host.Main, "navigationBar");
            Assert.Equal(Color.FromHex("#2E3A59"), host.Thread.Run(() => bar.BackgroundColor));
            Assert.Equal("156668", GlobalVars.SHOPSNO);
            Assert.Empty(host.Thread.Alerts);
        }

        [Fact]
        public void RendererSetsUpTheWebViewForTheShop()
        {
            using var host = AppHost.WithServer().StartLoaded();

            var settings = host.WebView.Settings;
            // The renderer turns on scripts, DOM storage and multiple windows, turns off the
            // cache, and appends USER_AGENT to the default agent string.
            Assert.True(settings.JavaScriptEnabled && settings.DomStorageEnabled && settings.SupportMultipleWindows);
            Assert.Equal(CacheModes.NoCache, settings.CacheMode);
            Assert.EndsWith(" " + GlobalVars.USER_AGENT, settings.UserAgentString);
            Assert.Equal("domain", CookieManager.Instance.GetCookie(GlobalVars.BASE_DOMAIN));
            // The HybridWebView renderer's native Control is the same WebView the host records.
            Assert.Same(host.WebView, host.Thread.Run(() => ((HybridWebViewRenderer)host.Find<Views.Controls.HybridWebView>(host.Main, "hybridWebView").renderer).Control));
        }

        [Fact]
        public void VersionAboveEightEncryptsTheMemberQuery()
        {
            // Server and installed version are both 2.7.0, so no update is offered and the
            // security page address is used.
            using var host = AppHost.WithServer(data => data["app_info"]["ANDROID"]["version"] = "2.7.0");
            host.StartLoaded(versionName: "2.7.0");

            string url = host.WebView.Url;
            Assert.StartsWith(GlobalVars.BASE_DOMAIN + GlobalVars.PAGE_ADDRESS_SECURITY + "&mq=", url);
            // mq carries the encrypted member_seq "0" and al the encryption of an empty string; no
            // plain member_seq appears.
            Assert.Contains("&mq=" + AppSecurity.AESEncrypt("0") + "&", url);
            Assert.Contains("&al=" + AppSecurity.AESEncrypt("") , url);
            Assert.DoesNotContain("member_seq=", url);
        }

        [Fact]
        public void AppInfoFailureShowsTheServersMessageAndCloses()
        {
            // Removing the ANDROID entry makes the app info lookup fail.
            using var host = AppHost.WithServer(data => data["app_info"].AsObject().Remove("ANDROID"));
            host.Start();

            // Join waits up to ten seconds for the looper to end. The only alert holds the
            // server's message, and no URL was loaded.
            Assert.True(host.Thread.Looper.Join(10000));
            Assert.True(host.Thread.Looper.Killed);
            Assert.Equal("등록된 앱 정보가 없습니다. 쇼핑몰 관리자에게 문의하세요.", host.Thread.Alerts.Single().Message);
            Assert.Null(host.WebView?.Url);
        }

        [Fact]
        public void NewerStoreVersionOffersTheUpdateAndOpensTheStore()
        {
            using var host = AppHost.WithServer(data => data["app_info"]["ANDROID"]["version"] = "1.1.0");
            // No activity answers market: intents in this run.
            ActivityThread.Unanswered.Add("market");
            host.Start();

            Assert.True(host.Thread.WaitFor(() => host.WebView?.Url != null));
            Assert.Equal(ResourceVars.NEW_VERSION_TITLE, host.Thread.Alerts.Single().Title);
            // No store app answers market:, so the store's web page opens.
            Assert.Equal("http://play.google.com/store/apps/details?id=com.commonhybridapp.app", host.Thread.Intents.Single().Data.ToString());
        }

        [Fact]
        public void DecliningTheUpdateKeepsStarting()
        {
            using var host = AppHost.WithServer(data => data["app_info"]["ANDROID"]["version"] = "1.1.0");
            // The update alert is answered no, so start-up goes on and no store intent is sent.
            ActivityThread.AlertAnswer = false;
            host.Start();

            Assert.True(host.Thread.WaitFor(() => host.WebView?.Url != null));
            Assert.Empty(host.Thread.Intents);
        }
    }
}
