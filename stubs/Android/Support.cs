// Stand-ins for the AndroidX, Google Play services and plugin parts the Android code names:
// AppCompatActivity, NotificationManagerCompat, AppInviteInvitation, CrossCurrentActivity and the
// Android side of Plugin.FirebasePushNotification.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace AndroidX.Core.App
{
    public class NotificationManagerCompat
    {
        /// <summary>Whether the user allows the app's notifications in the device settings (a setting of the stand-in).</summary>
        public static bool NotificationsEnabled { get; set; } = true;

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => NotificationsEnabled;
    }
}

namespace Android.Gms.AppInvite
{
    public static class AppInviteInvitation
    {
        public const string ActionInvite = "com.google.android.gms.appinvite.ACTION_APP_INVITE";

        /// <summary>Builds the intent that opens the invitation screen.</summary>
        public class IntentBuilder
        {
            private readonly Intent intent = new Intent(ActionInvite);

            public IntentBuilder(string title) { intent.PutExtra("title", title); }

            public IntentBuilder SetMessage(string message) { intent.PutExtra("message", message); return this; }
            public IntentBuilder SetDeepLink(Android.Net.Uri deepLink) { intent.PutExtra("deepLink", deepLink.ToString()); return this; }
            public Intent Build() => intent;
        }
    }
}

namespace Plugin.CurrentActivity
{
    public class CurrentActivity
    {
        public Activity Activity { get; set; }

        public void Init(Activity activity, Bundle bundle) { Activity = activity; }
    }

    public static class CrossCurrentActivity
    {
        public static CurrentActivity Current { get; } = new CurrentActivity();
    }
}

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        /// <summary>An intent from a tapped notification carries its data as extras: reports it as opened.</summary>
        public static void ProcessIntent(Activity activity, Intent intent)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.KeySet().Count == 0) return;
            var data = new Dictionary<string, object>();
            foreach (var key in extras.KeySet())
                data[key] = extras.Get(key);
            CrossFirebasePushNotification.Current.HandleNotification(data, true);
        }
    }
}
