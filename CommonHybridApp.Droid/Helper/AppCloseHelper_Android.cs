/*
 * Closes the app abruptly by killing the current Android process, which skips the normal activity
 * shutdown steps.
 */
using Android.OS;
using Android.Util;
using CommonHybridApp.Helper;
using Xamarin.Forms;

namespace CommonHybridApp.Droid.Helper
{
    public class AppCloseHelper_Android : IAppCloseHelper
    {
        public void CloseApp()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
