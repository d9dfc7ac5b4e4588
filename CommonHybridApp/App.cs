/*
 * Sets up the Xamarin.Forms application. The constructor fixes the culture, creates the shared
 * static models and data senders, and picks the first page. On start it subscribes to Firebase
 * push notifications, stores the device token in GlobalVars.TOKEN_STR and, once a shop number is
 * saved in the app properties, sends notice settings through NoticeSettingData. Two SQLite
 * databases open lazily on first access through static properties and stay open for the app's
 * lifetime. Most state lives in static fields, so any page can reach the current models, pages and
 * databases through App.
 */
using CommonHybridApp.Data;
using CommonHybridApp.Helper;
using CommonHybridApp.Model;
using CommonHybridApp.Resource;
using CommonHybridApp.Vars;
using Plugin.FirebasePushNotification;
using Plugin.Messaging;
using Plugin.Multilingual;
using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CommonHybridApp
{
    public partial class App : Application
    {
        private static DatabaseService database;
        private static PushDelDb pushDelDb;

        /// <summary>
        /// Reference screen size, 768 by 1280, kept alongside the runtime Width and Height below.
        /// </summary>
        public static int StandardWidth = 768;
        public static int StandardHeight = 1280;

        public static SplashPage mSplash;
        public static MainPage mPage;
        public static TestConfigPage tPage;
        public static MemberInfoModel mMemberModel;
        public static AppInfoModel mAppModel;

        public static ShopSnoData mShopsnoData;
        public static AppInfoData mAppInfoData;
        public static IRunHelper runHelper { get; set; }
        //px 단위, runtime에 값셋팅
        public static int Width { get; set; }
        public static int Height { get; set; }

        public App()
        {
            InitializeComponent();
            // On Android, the page resizes when the soft keyboard opens instead of panning, so
            // inputs near the bottom stay visible.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(this, Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            // Get the names of all the embedded Resources
            var allResources = typeof(App).GetTypeInfo().Assembly.GetManifestResourceNames();
            foreach (var res in allResources)
            {
            }

            // The plugin's current culture is set to Korean, while AppResources follows the device
            // culture, so resource strings come in the device language.
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("ko");
            AppResources.Culture = CrossMultilingual.Current.DeviceCultureInfo;

            // These instances must exist before InitApp runs, because InitApp calls Send on
            // mShopsnoData and mAppInfoData.
            mMemberModel = new MemberInfoModel();
            mAppModel = new AppInfoModel();
            mShopsnoData = new ShopSnoData();
            mAppInfoData = new AppInfoData();
            // When GlobalVars.TEST_MODE is true, "testmode" is passed so SetMainPage can show the
            // test configuration page first.
            SetMainPage(GlobalVars.TEST_MODE ? "testmode" : "");
        }

        /// <summary>
        /// Because this is async void, callers can't await it. GlobalVars.SHOPSNO and mAppModel are
        /// filled only after the two requests finish, one after the other.
        /// </summary>
        public static async void InitApp()
        {
            GlobalVars.SHOPSNO = (await mShopsnoData.Send()).shopsno;
            mAppModel = await mAppInfoData.Send();
        }

        /// <summary>
        /// Any string other than "testmode" goes straight to MainPage. In test mode,
        /// TestConfigPage.bypass decides whether the test page is skipped. Each page is wrapped in
        /// a NavigationPage so it can push further pages.
        /// </summary>
        public static void SetMainPage(string type)
        {
            if (type == "testmode")
            {
                tPage = new TestConfigPage();
                if (!tPage.bypass)
                {
                    App.Current.MainPage = new NavigationPage(tPage);
                }
                else
                {
                    mPage = new MainPage();
                    App.Current.MainPage = new NavigationPage(mPage);
                }
            }
            else
            {
                mPage = new MainPage();
                App.Current.MainPage = new NavigationPage(mPage);
            }
        }

        /// <summary>
        /// On first read, creates the DatabaseService from UserInfoSQLite.db3 at the path given by
        /// the platform IFileHelper. Every later read returns that same instance.
        /// </summary>
        public static DatabaseService Database
        {
            get
            {
                if (database == null)
                {
                    database = new DatabaseService(DependencyService.Get<IFileHelper>().GetLocalFilePath("UserInfoSQLite.db3"));
                }
                return database;
            }
        }

        /// <summary>
        /// Same lazy pattern as Database, for PushDelSQLite.db3.
        /// </summary>
        public static PushDelDb PushDelDatabase
        {
            get
            {
                if (pushDelDb == null)
                {
                    pushDelDb = new PushDelDb(DependencyService.Get<IFileHelper>().GetLocalFilePath("PushDelSQLite.db3"));
                }
                return pushDelDb;
            }
        }

        /// <summary>
        /// Builds an email whose body is the current push token and hands it to the platform email
        /// messenger. Exceptions are caught so the app keeps running.
        /// </summary>
        private void SendEmail()
        {
            try
            {
                var email = SamplesExtensions.BuildSampleEmail("CalvenorMangerApp - Token", GlobalVars.TOKEN_STR, false).Build();
                SamplesExtensions.SendSampleEmail(CrossMessaging.Current.EmailMessenger, email);
            }
            catch (Exception ex)
            {

            }
        }

        protected override void OnStart()
        {
            // Token registration comes before the notification handlers. Both attach handlers to
            // the plugin's static Current instance.
            PushToken();
            PushEvent();
        }

        public void PushToken()
        {
            bool isRefresh = false;

            // Subscribes to the GlobalVars.Subscribe_Group topic, then registers a handler that
            // stores each refreshed token.
            CrossFirebasePushNotification.Current.Subscribe(GlobalVars.Subscribe_Group);
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
            {
                if (p != null)
                {
                    if (p.Token != null)
                    {
                        GlobalVars.TOKEN_STR = p.Token;
                        // A refreshed token counts only if it is longer than 10 characters, and
                        // only then are notice settings sent.
                        if (GlobalVars.TOKEN_STR != "" && GlobalVars.TOKEN_STR.Length > 10)
                        {
                            isRefresh = true;
                            CallNoticeSetting();
                        }
                    }
                }
            };

            // If the handler hasn't set isRefresh, the plugin's current token, when present, is
            // stored and sent right away.
            if (!isRefresh)
            {
                if (CrossFirebasePushNotification.Current.Token != null)
                {
                    GlobalVars.TOKEN_STR = CrossFirebasePushNotification.Current.Token;
                    CallNoticeSetting();
                }
            }
        }

        /// <summary>
        /// Runs on the main thread and does nothing until a shop number is saved under
        /// GlobalVars.Prop_ShopSno.
        /// </summary>
        public static void RefreshToken()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!App.Current.Properties.ContainsKey(GlobalVars.Prop_ShopSno))
                {
                    return;
                }

                NoticeSettingData noticeSettingData = new NoticeSettingData();
                var settingData = await noticeSettingData.Send();
            });
        }

        public static void PushEvent()
        {
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                try
                {
                }
                catch (Exception ex)
                {
                }
            };

            // Sets GlobalVars.openPushFlag when the user opens a notification whose data carries a
            // Firebase or GCM message id key.
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                if (p != null)
                {
                    if (p.Data.ContainsKey("google.message_id") || p.Data.ContainsKey("gcm.message_id"))
                    {
                        GlobalVars.openPushFlag = true;
                    }
                }
            };
        }
        /// <summary>
        /// Uses the same guard as RefreshToken, so without a saved shop number nothing is sent.
        /// </summary>
        private async void CallNoticeSetting()
        {
            if (!App.Current.Properties.ContainsKey(GlobalVars.Prop_ShopSno))
            {
                return;
            }
            NoticeSettingData noticeSettingData = new NoticeSettingData();
            var setResult = await noticeSettingData.Send();
        }
        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }
    }
}
