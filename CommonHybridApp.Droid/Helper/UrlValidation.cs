using Android.Content;
using Android.Util;
using Android.Webkit;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;

namespace CommonHybridApp.Droid.Helper
{
    /// <summary>
    /// 웹뷰가 열려는 주소 검사
    /// </summary>
    public class UrlValidation
    {
        /// <summary>
        /// 앱이 직접 처리하면 true (웹뷰는 불러오지 않는다), 웹뷰가 불러올 주소면 false.
        /// http(s) 가 아닌 주소 (tel:, mailto:, sms:, market:, intent:) 는 안드로이드에 넘기고,
        /// 외부 도메인 팝업 사용 시 쇼핑몰 밖의 주소는 OpenWindow 로 연다.
        /// </summary>
        public bool CheckUrl(WebView view, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            Android.Net.Uri uri = Android.Net.Uri.Parse(url);
            if (uri.Scheme != "http" && uri.Scheme != "https")
            {
                try
                {
                    view.Context.StartActivity(new Intent(Intent.ActionView, uri));
                }
                catch (ActivityNotFoundException)
                {
                    Log.Debug("UrlValidation", "no app for " + url);
                }
                return true;
            }

            if (GlobalVars.DOMAIN_OUTSOURCE && uri.Host != Android.Net.Uri.Parse(GlobalVars.BASE_DOMAIN).Host)
            {
                GlobalVars.POPUP_URL = url;
                OpenWindow openWindow = new OpenWindow();
                openWindow.SetUrl();
                App.mPage.Navigation.PushModalAsync(openWindow);
                return true;
            }

            return false;
        }
    }
}
