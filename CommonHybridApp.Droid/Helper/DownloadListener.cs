using Android.Content;
using Android.Webkit;

namespace CommonHybridApp.Droid.Helper
{
    /// <summary>
    /// 웹뷰 파일 다운로드: 안드로이드에 주소를 넘긴다
    /// </summary>
    public class DownloadListener : Java.Lang.Object, IDownloadListener
    {
        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            // The file is not fetched in the app: the URL goes to whichever app handles
            // ACTION_VIEW.
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            // Needed because the application context, not an activity, starts it.
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }
    }
}
