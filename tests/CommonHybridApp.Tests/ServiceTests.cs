/*
 * Tests services outside the page flow: permission checks through MainPage, restoring the stored
 * member from the local database, the remaining server calls, and helpers MainActivity registers
 * with DependencyService. Each test starts a fresh AppHost with the test server. Toasts, alerts
 * and intents recorded on host.Thread are what the assertions read. Permission dialogs are
 * answered by CrossPermissions.Current, whose DialogAnswer the test sets and whose SettingsOpened
 * count it reads.
 */
using Android.App;
using Android.Gms.AppInvite;
using CommonHybridApp.Data;
using CommonHybridApp.Helper;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>Permissions, the local member store, the other server calls and the Android helpers.</summary>
    public class ServiceTests
    {
        [Fact]
        public void CheckPermissionRequestsAndOnRefusalOffersTheSettings()
        {
            using var host = AppHost.WithServer().StartLoaded();

            // By default the request is granted. The main page then shows a toast asking to try
            // again, and the status reads Granted afterwards.
            host.Thread.Run(() => host.Main.CheckPermission("Camera"));
            Assert.True(host.Thread.WaitFor(() => host.Thread.Toasts.Contains("승인 되었습니다. 다시 시도 하여 주세요.")));
            Assert.Equal(PermissionStatus.Granted, host.Thread.Run(() => host.Main.StatusPermission("Camera")).Result);

            // With the dialog answering Denied, CheckPermission shows an alert titled with the
            // permission name and opens the app settings. It shows no second toast.
            CrossPermissions.Current.DialogAnswer = PermissionStatus.Denied;
            host.Thread.Run(() => host.Main.CheckPermission("Storage"));
            Assert.True(host.Thread.WaitFor(() => CrossPermissions.Current.SettingsOpened == 1));
            Assert.Equal("Storage 권한", host.Thread.Alerts.Last().Title);
            Assert.Single(host.Thread.Toasts);

            // Across the next two status calls the settings open once more, bringing the count to
            // 2. "Settings" is not a recognised name, so its status is Unknown.
            Assert.Equal(PermissionStatus.Denied, host.Thread.Run(() => host.Main.StatusPermission("Storage")).Result);
            Assert.Equal(PermissionStatus.Unknown, host.Thread.Run(() => host.Main.StatusPermission("Settings")).Result);
            Assert.Equal(2, CrossPermissions.Current.SettingsOpened);

            // The result is keyed by each requested permission, in the order requested.
            var requested = host.Thread.Run(() => host.Main.RequestPermissions(Permission.Phone, Permission.Sms)).Result;
            Assert.Equal(new[] { Permission.Phone, Permission.Sms }, requested.Keys);
        }

        [Fact]
        public void StoredMemberIsRestoredThroughTheDatabaseAndFlagsCleared()
        {
            using var host = AppHost.WithServer().StartLoaded();
            var member = new MemberInfoModel { member_seq = 42, channel = "kakao", user_id = "lee", auto_login = "", key = "secret" };
            // Saves a row with member_seq 9 that is not the current user, next to the member saved
            // after it.
            App.Database.SaveModelAsync(new DatabaseModel { member_seq = 9, CURRENT_USER = 0 }).Wait();
            App.Database.SaveModelAsync(MemberInfoModel.ToDataBase(member)).Wait();

            // GetCurrentUser builds the member query from the stored member and also sets
            // App.mMemberModel. The expected query sends an empty key although one was stored, and
            // auto_login y for the stored empty value.
            string query = DatabaseManager.GetCurrentUser();
            Assert.Equal("&member_seq=42&channel=kakao&key=&auto_login=y", query);
            Assert.Equal("lee", App.mMemberModel.user_id);

            // Clearing CURRENT_USER on every row is not awaited, hence the wait. Afterwards the
            // query gives member_seq 0 and auto_login n but keeps channel kakao.
            DatabaseManager.CurrentUserAllFalse();
            Assert.True(host.Thread.WaitFor(() => App.Database.GetModelAsync().Result.All(m => m.CURRENT_USER == 0)));
            Assert.Equal("&member_seq=0&channel=kakao&key=&auto_login=n", DatabaseManager.GetCurrentUser());
        }

        [Fact]
        public void OtherServerCallsReachTheServer()
        {
            using var host = AppHost.WithServer().StartLoaded();
            // ReadPushData sends GlobalVars.PUSH_IDX. The server records it with os_type android
            // and answers Result 1.
            GlobalVars.PUSH_IDX = 31;
            Assert.Equal(1, host.Thread.Run(() => new ReadPushData().Send()).Result.Result);
            var read = host.Reads().Single();
            Assert.Equal("31", (string)read["push_idx"]);
            Assert.Equal("android", (string)read["os_type"]);

            // AppFirstInstallData1 posts to whatever path it is given. On the read_push endpoint
            // the server records first_install y. An unknown path gives a null response.
            Assert.Equal(1, new AppFirstInstallData1().Send(host.ServerUrl, "/_gcs_api/read_push").Result.Result);
            Assert.Equal("y", (string)host.Reads().Last()["first_install"]);
            Assert.Null(new AppFirstInstallData1().Send(host.ServerUrl, "/no/such/api").Result);

            // The synchronous calls return the fixture's shop number and version, and
            // DataService.GetData returns the raw JSON.
            Assert.Equal("156668", new ShopSnoData().SyncSend().shopsno);
            Assert.Equal("1.0.0", new AppInfoData().SyncSend().version);
            Assert.Equal("156668", (string)DataService.GetData(host.ServerUrl + GlobalVars.SHOPSNO_ADDRESS).Result["shopsno"]);
        }

        [Fact]
        public void HelpersRegisteredByMainActivityReachAndroid()
        {
            using var host = AppHost.WithServer().StartLoaded();
            // Runs on the app thread because these helpers touch the activity.
            host.Thread.Run(() =>
            {
                DependencyService.Get<IMessageHelper>().LongAlert("long");
                DependencyService.Get<IMessageHelper>().ShortAlert("short");
                DependencyService.Get<IFirebaseInviteHelper>().SendMessage("초대", "앱을 받아보세요", GlobalVars.BASE_DOMAIN + "/invite");
                DependencyService.Get<IGoToStoreHelper>().LauncherStore();
            });
            // Both alerts become toasts, in call order.
            Assert.Equal(new[] { "long", "short" }, host.Thread.Toasts);
            // The invite helper starts an intent with the invite action, carrying title, message
            // and deep link as string extras.
            var invite = host.Thread.Intents[0];
            Assert.Equal(AppInviteInvitation.ActionInvite, invite.Action);
            Assert.Equal("초대 / 앱을 받아보세요 / " + GlobalVars.BASE_DOMAIN + "/invite",
                invite.GetStringExtra("title") + " / " + invite.GetStringExtra("message") + " / " + invite.GetStringExtra("deepLink"));
            // The store helper's intent comes second and opens the app's market: page.
            Assert.Equal("market://details?id=com.commonhybridapp.app", host.Thread.Intents[1].Data.ToString());

            // Local files resolve to a Documents folder under the app's data directory.
            Assert.Equal(Path.Combine(host.DataDir, "Documents", "x.db3"), DependencyService.Get<IFileHelper>().GetLocalFilePath("x.db3"));
            Assert.Equal(Android.OS.Build.Model, DependencyService.Get<IDeviceModelHelper>().GetModel());
            // With notifications turned off in NotificationManagerCompat, GetSettingNotification
            // reports false. In this host the token manager returns an empty string.
            AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled = false;
            Assert.False(DependencyService.Get<IRegisterNotification>().GetSettingNotification());
            Assert.Equal("", DependencyService.Get<ITokenManger>().GetToken());
            Assert.True(App.runHelper.RunMyWebView(GlobalVars.BASE_DOMAIN));

            // CloseApp ends the process, seen here as the looper being killed.
            host.Thread.Run(() => DependencyService.Get<IAppCloseHelper>().CloseApp());
            Assert.True(host.Thread.Looper.Killed);
        }
    }
}
