/*
 * Drives the app from a first start with no stored properties through the permission popup, the
 * terms modal and the consent notice. Each step is checked for what it stores in the app's
 * properties, what registration reaches the shop server, and which popup or modal is on top. Each
 * test starts its own server and app through AppHost, and WithServer resets the device, so device
 * changes such as the language must be made after WithServer and before the app starts.
 */
using System.Globalization;
using CommonHybridApp.Util;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Plugin.Multilingual;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The first-run permission popup, the terms agreement and consent notice, and languages.</summary>
    public class FirstRunTests
    {
        /// <summary>
        /// Reads the app's properties on the app thread and gives null for a key that was never
        /// stored, so a test can tell a missing key from false.
        /// </summary>
        static object Stored(AppHost host, string key) =>
            host.Thread.Run(() => Xamarin.Forms.Application.Current.Properties.TryGetValue(key, out var value) ? value : null);

        static AppPermissionPage FirstStart(AppHost host)
        {
            // Stored is written to the property store only on a host's first Start, so clearing it
            // here makes the app find nothing and show the permission popup; later starts keep
            // what the app itself saved.
            host.Stored.Clear();
            host.StartLoaded();
            return Assert.IsType<AppPermissionPage>(PopupNavigation.Instance.PopupStack.Single());
        }

        [Fact]
        public void ConfirmAsksPermissionsStoresTheInstallAndOpensTheTerms()
        {
            using var host = AppHost.WithServer();
            var popup = FirstStart(host);

            host.Tap(popup, "confirm");
            Assert.True(host.Thread.WaitFor(() => Stored(host, GlobalVars.Prop_AppPermissionPage) is true));
            Assert.Equal(DateUtils.Date(""), Stored(host, GlobalVars.Prop_InstallDate));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.IsType<TermsAgreement>(host.TopModal);
            Assert.True(host.Thread.WaitFor(() =>
                CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera).Result == PermissionStatus.Granted
                && CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage).Result == PermissionStatus.Granted));

            // A restart resets the app's statics but keeps its saved properties, so an empty popup
            // stack shows that the confirmation was stored in the property store.
            host.StartLoaded();
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void TermsOpenOnlyUntilAnswered()
        {
            using var host = AppHost.WithServer();
            host.Stored.Clear();
            // Here the consent notice counts as seen but the permission page does not, so after
            // confirm neither the terms modal nor any popup follows.
            host.Stored[GlobalVars.Prop_NotiReceiveAgreePage] = true;
            host.StartLoaded();

            host.Tap(PopupNavigation.Instance.PopupStack.Single(), "confirm");
            host.Thread.Settle();
            Assert.Null(host.TopModal);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Theory]
        [InlineData("lblAgree", true)]
        [InlineData("lblDisagree", false)]
        public void AnsweringTheTermsStoresSendsAndShowsTheConsentNotice(string answer, bool agreed)
        {
            using var host = AppHost.WithServer();
            host.Tap(FirstStart(host), "confirm");
            var terms = Assert.IsType<TermsAgreement>(host.TopModal);
            // The registration that confirm sends has landed before the user answers.
            Assert.True(host.Thread.WaitFor(() => host.Registrations().Count == 1));

            host.Tap(terms, answer);
            Assert.True(host.Thread.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 1));
            Assert.Null(host.TopModal);
            Assert.Equal(agreed, Stored(host, GlobalVars.Prop_Terms_Push_Ok));
            Assert.Equal(true, Stored(host, GlobalVars.Prop_NotiReceiveAgreePage));
            // The server keeps one registration per shop and device, so the answer replaces the
            // one that confirm sent and Single still holds.
            Assert.Equal(agreed ? "y" : "n", (string)host.Registrations().Single()["recv_notice"]);

            var notice = Assert.IsType<NotiReceiveAgreePage>(PopupNavigation.Instance.PopupStack.Single());
            Assert.Equal(DateUtils.Date(""), host.Find<Label>(notice, "lblDate").Text);
            Assert.Equal(GlobalVars.APP_NAME, host.Find<Label>(notice, "lblSender").Text);
            Assert.Equal(agreed ? "푸시 알림을 향후에 푸시 수신 동의 및 푸시 메시지를 보내드리기 위해 사용됩니다. ( 동의 하지 않아도 사용 시 문제점 없이 앱 이용이 가능 하며 향후 설정 하실 수 있습니다. )"
                : "향후 수신 동의를 팝업으로 띄워줌", host.Find<Label>(notice, "lblPushAgree").Text);

            host.Tap(notice, "confirm");
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void OnAJapaneseDeviceTheNoticeIsJapaneseWhileTheUiStaysKorean()
        {
            using var host = AppHost.WithServer();
            CrossMultilingual.Current.DeviceCultureInfo = new CultureInfo("ja-JP");
            host.Tap(FirstStart(host), "confirm");
            host.Tap(Assert.IsType<TermsAgreement>(host.TopModal), "lblAgree");
            Assert.True(host.Thread.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 1));

            // The notice text follows the device culture set before the start, while the UI
            // culture read on the app thread stays ko.
            Assert.Equal("購読する", host.Find<Label>(PopupNavigation.Instance.PopupStack.Single(), "lblPushAgree").Text);
            Assert.Equal("ko", host.Thread.Run(() => CultureInfo.CurrentUICulture.Name));
        }
    }
}
