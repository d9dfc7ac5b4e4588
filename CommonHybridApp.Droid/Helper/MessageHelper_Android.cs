/*
 * Shows toast popups over the application context; the two methods differ only in how long the
 * text stays on screen.
 */
using Android.App;
using Android.Widget;
using CommonHybridApp.Helper;

namespace CommonHybridApp.Droid.Helper
{
    public class MessageHelper_Android: IMessageHelper
    {
        public void LongAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Long).Show();
        }

        public void ShortAlert(string message)
        {
            Toast.MakeText(Application.Context, message, ToastLength.Short).Show();
        }
    }
}
