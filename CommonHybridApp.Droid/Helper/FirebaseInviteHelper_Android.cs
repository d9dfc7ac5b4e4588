/*
 * Opens the app-invite screen with a title, a message and a deep link parsed from the given URL.
 */
using Android.App;
using Android.Content;
using Android.Gms.AppInvite;
using CommonHybridApp.Helper;
using Android.Net;

namespace CommonHybridApp.Droid.Helper
{
    public class FirebaseInviteHelper_Android : IFirebaseInviteHelper
    {
        public FirebaseInviteHelper_Android() { }
        public void SendMessage(string title, string message, string url)
        {
            Intent intent = new AppInviteInvitation.IntentBuilder(title)
                .SetMessage(message) 
                .SetDeepLink(Uri.Parse(url)) 
                .Build();
            // NewTask is required here because the activity is started from the application
            // context rather than from an activity.
            intent.SetFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}
