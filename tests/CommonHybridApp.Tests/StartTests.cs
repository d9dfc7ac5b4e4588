using Android.App;
using CommonHybridApp.Vars;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>Job 1: MainActivity loads App, MainPage fetches the shop and app info and loads the shop.</summary>
    public class StartTests
    {
        [Fact]
        public void StartColoursTheBarAndLoadsTheShopWithTheMemberQuery()
        {
            using var host = AppHost.WithServer().StartLoaded();

            Assert.Equal(GlobalVars.BASE_DOMAIN + GlobalVars.PAGE_ADDRESS + "&member_seq=0&channel=&key=&auto_login=", host.WebView.Url);
            var bar = host.Find<Grid>(host.Main, "navigationBar");
            Assert.Equal(Color.FromHex("#2E3A59"), host.Thread.Run(() => bar.BackgroundColor));
            Assert.Equal("156668", GlobalVars.SHOPSNO);
        }

        [Fact]
        public void AppInfoFailureShowsTheServersMessageAndCloses()
        {
            using var host = AppHost.WithServer(data => data["app_info"].AsObject().Remove("ANDROID"));
            host.Start();

            Assert.True(host.Thread.Looper.Join(10000));
            Assert.True(host.Thread.Looper.Killed);
            Assert.Equal("등록된 앱 정보가 없습니다. 쇼핑몰 관리자에게 문의하세요.", host.Thread.Alerts.Single().Message);
            Assert.Null(host.WebView?.Url);
        }
    }
}
