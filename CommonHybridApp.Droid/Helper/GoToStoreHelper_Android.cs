/*
 * Opens this app's own store listing: first through the store app's market link, and through the
 * web store page if that fails.
 */
using Android.Content;
using Android.Net;
using Android.Widget;
using CommonHybridApp.Helper;
using Plugin.CurrentActivity;

namespace CommonHybridApp.Droid.Helper
{
    public class GoToStoreHelper_Android : IGoToStoreHelper
    {
        public void LauncherStore()
        {
            var appPackageName = Android.App.Application.Context.PackageName;
            Intent intent = null;

            try
            {
                intent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + appPackageName));
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                intent = new Intent(Intent.ActionView, Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            }
        }
    }
}
