using System;
using Android.App;
using Android.Content;
using Android.OS;
using CommonHybridApp.Droid.Helper;
using CommonHybridApp.Helper;
using Plugin.CurrentActivity;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace CommonHybridApp.Droid
{
    [Activity(Label = "CommonHybridApp", Theme = "@style/MainTheme", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        // 파일 선택 등 결과를 받을 곳
        private Action<int, Result, Intent> resultCallback;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Forms must be set up before DependencyService, pages or plugins are used, so this
            // comes first.
            Forms.Init(this, savedInstanceState);
            // Lets plugins that need the current activity find this one.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // 공통 코드가 쓰는 안드로이드 기능 등록
            DependencyService.Register<IAppCloseHelper, AppCloseHelper_Android>();
            // All registrations must come before LoadApplication, because App may resolve them as
            // soon as it is built.
            DependencyService.Register<IDeviceModelHelper, DeviceModelHelper_Android>();
            DependencyService.Register<IFileHelper, FileHelper_Android>();
            DependencyService.Register<IFirebaseInviteHelper, FirebaseInviteHelper_Android>();
            DependencyService.Register<IGoToStoreHelper, GoToStoreHelper_Android>();
            DependencyService.Register<IMessageHelper, MessageHelper_Android>();
            DependencyService.Register<IRegisterNotification, RegisterNotification_Android>();
            DependencyService.Register<ITokenManger, TokenManger_Android>();
            // Holds this activity, so it stays tied to the activity created here.
            App.runHelper = new RunHelper_Android(this);

            LoadApplication(new App());

            // 알림을 눌러 시작한 경우
            FirebasePushNotificationManager.ProcessIntent(this, Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // A notification tapped while the activity already exists arrives here rather than in
            // OnCreate.
            FirebasePushNotificationManager.ProcessIntent(this, intent);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // 알림으로 열린 경우 PUSH 목록 (테스트 설정 화면에서는 MainPage 가 없다)
            App.mPage?.OpenNotificationPopup();
        }

        /// <summary>
        /// 결과를 돌려받는 화면 시작 (웹뷰의 파일 선택)
        /// </summary>
        public void StartActivity(Intent intent, int requestCode, Action<int, Result, Intent> resultCallback)
        {
            // Only one pending callback is kept. Starting another before the first returns
            // replaces it.
            this.resultCallback = resultCallback;
            StartActivityForResult(intent, requestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cleared before invoking, so the callback runs at most once and may start another
            // activity with a new callback. It gets every request code, not just its own.
            var callback = resultCallback;
            resultCallback = null;
            callback?.Invoke(requestCode, resultCode, data);
        }
    }
}
