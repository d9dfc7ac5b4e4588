/*
 * Reports whether the user currently allows notifications for this app, as read through the compat
 * notification manager, and logs the result before returning it.
 */
using CommonHybridApp.Helper;
using AndroidX.Core.App;
using Xamarin.Forms;
using Android.Util;

namespace CommonHybridApp.Droid.Helper
{
    public class RegisterNotification_Android : IRegisterNotification
    {

        public bool GetSettingNotification()
        {
            bool isNoti = NotificationManagerCompat.From(Forms.Context).AreNotificationsEnabled();
            Log.Debug("MainActivity", "OnCreate isNoti = " + isNoti);
            return isNoti;
        }

    }
}
