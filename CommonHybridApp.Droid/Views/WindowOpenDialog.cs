/*
 * Shows a web popup in a dialog. The constructor inflates the dialog's layout, and setWebView then
 * places a WebView handed over by a window.open handler into that layout and configures it like
 * the main view. Its chrome client opens further window.open calls either in a child dialog or,
 * when USE_POPUP_REDIRECT is set, inside this same popup through a throwaway WebView and
 * RedirectWebViewClient. Closing, whether from the close button or the page's window.close(), goes
 * through Dismiss, which also destroys the WebView. File input is answered through an image
 * chooser, in the same way as in the main renderer.
 */
using System;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CommonHybridApp.Droid.Helper;
using CommonHybridApp.Vars;
using Java.Interop;
using Java.Lang;
using Exception = System.Exception;

namespace CommonHybridApp.Droid.Views
{
    /// <summary>
    /// The creator must call setWebView before Show, so the dialog holds a configured WebView.
    /// </summary>
    public class WindowOpenDialog : Dialog
    {
        public WebView webView;
        public static string mHomeUrl = GlobalVars.BASE_DOMAIN + GlobalVars.PAGE_ADDRESS;
        public static string mAutoLoginUrl = GlobalVars.BASE_DOMAIN + "/_gcs_api/api_login";
        public Context mContext;
        private View transView = null;
        private TextView textViewTitle = null;
        private ImageButton btnClose = null;
        private RelativeLayout layout = null;
        /// <summary>
        /// Static, and shared by all dialogs.
        /// </summary>
        public static CookieManager cookieManager = null;

        /// <summary>
        /// Inflates the dialog's layout and finds its views; the WebView shown is set later by
        /// setWebView.
        /// </summary>
        public WindowOpenDialog(Context context) : base(context)
        {
            mContext = context;
            SetContentView(Resource.Layout.view_window_open_dialog);
            initApp();
            initView();
        }

        private void initApp()
        {
        }

        private void initView()
        {
            layout = (RelativeLayout) FindViewById(Resource.Id.layoutBox);
            transView = FindViewById(Resource.Id.transView);
            textViewTitle = (TextView) FindViewById(Resource.Id.textViewTitle);
            btnClose = (ImageButton) FindViewById(Resource.Id.btnClose);

            // Only a default; setWebView replaces this reference with the WebView that it adds to
            // the layout.
            webView = (WebView) FindViewById(Resource.Id.webView);
            btnClose.Click += (s, e) => { Dismiss(); };
        }

        /// <summary>
        /// Applies the same settings as the main renderer's WebView, then attaches the bridge and
        /// clients, so navigation and file input inside the popup go through the classes below.
        /// </summary>
        private void initWebView()
        {
            webView.Settings.JavaScriptEnabled = true; //js 지원여부 설정
            webView.Settings.DomStorageEnabled = true; //localstorage 지원여부 설정
            webView.Settings.SetAppCacheEnabled(true); //appcache 지원여부 설정
            webView.Settings.JavaScriptCanOpenWindowsAutomatically = true; //window.open() 여부 설정, 필수적 설정 아님
            webView.Settings.SetSupportMultipleWindows(true); //새창 띄우기 여부 설정
            webView.Settings.CacheMode = CacheModes.NoCache; //캐시 사용여부 설정
            webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);

            webView.Settings.UserAgentString = webView.Settings.UserAgentString + " " + GlobalVars.USER_AGENT;

            CookieSyncManager.CreateInstance(mContext);
            cookieManager = CookieManager.Instance;
            CookieSyncManager.Instance.StartSync();

            cookieManager.SetAcceptCookie(true);
            cookieManager.SetCookie(GlobalVars.BASE_DOMAIN, "domain"); //쿠키 설정

            webView.SetDownloadListener(new DownloadListener()); //파일 다운로드

            // Third-party cookies and mixed content are set only above KitKat.
            if (Build.VERSION.SdkInt > BuildVersionCodes.Kitkat)
            {
                cookieManager.SetAcceptThirdPartyCookies(webView, true);
                webView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
            }

            // The bridge in this dialog only logs what it receives.
            webView.AddJavascriptInterface(new MyJSInterface(), "CSharp");
            webView.SetWebViewClient(new MyWebViewClient());
            webView.SetWebChromeClient(new MyWebChromeClient(this));
        }

        /// <summary>
        /// Order matters: the views are found again, the given WebView becomes the field used by
        /// Dismiss and the chrome client, and it is added to the layout before being configured.
        /// </summary>
        public void setWebView(WebView webview)
        {
            Log.Debug("WindowOpenDialog", "layout = " + layout);
            initView();

            this.webView = webview;
            layout.AddView(webView);
            initWebView();
        }

        /// <summary>
        /// Runs window.close() in the page, hides the dialog and then destroys the WebView, which
        /// cannot be used after this.
        /// </summary>
        public override void Dismiss()
        {
            webView.LoadUrl("javascript:window.close()");
            base.Dismiss();
            webView.Destroy(); // 닫힌 팝업의 웹뷰 해제
        }

        /// <summary>
        /// Exposed to popup script as CSharp; postMessage calls are logged and go no further.
        /// </summary>
        private class MyJSInterface : Java.Lang.Object
        {
            private Context context;

            [Export("postMessage")]
            [JavascriptInterface]
            public void PostMessage(Java.Lang.String data)
            {
                Log.Debug("WindowOpenDialog", "postMessage = " + data);
            }
        }

        /// <summary>
        /// Like the main view's client, but it neither records the current URL nor reports
        /// progress.
        /// </summary>
        public class MyWebViewClient : WebViewClient
        {
            /// <summary>
            /// A true result from CheckUrl stops the popup from loading the URL itself.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                Log.Debug("WindowOpenDialog", "****************popup shouldOverrideUrlLoading************");
                Log.Debug("WindowOpenDialog", "url = " + url);

                UrlValidation uv = new UrlValidation();
                return uv.CheckUrl(view, url);
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                Log.Debug("WindowOpenDialog", "OnPageStarted = " + url);
                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                Log.Debug("WindowOpenDialog", "OnPageFinished = " + url);
                base.OnPageFinished(view, url);

                // Persists cookies after each popup page, so sessions are shared with the main
                // view.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    CookieManager.Instance.Flush();
                else
                    CookieSyncManager.Instance.Sync();

                Log.Debug("WindowOpenDialog", "OnPageFinished ~~~");
            }
        }

        /// <summary>
        /// 팝업 재사용(USE_POPUP_REDIRECT) 시 새 창이 불러오려는 주소를 받아 기존 팝업 웹뷰에서 연다.
        /// </summary>
        private class RedirectWebViewClient : WebViewClient
        {
            /// <summary>
            /// The popup WebView that receives the redirected address.
            /// </summary>
            private WebView target;

            public RedirectWebViewClient(WebView target)
            {
                this.target = target;
            }

            /// <summary>
            /// The throwaway WebView's first page start shows which URL the new window wanted. That
            /// view is stopped and destroyed, and the URL is loaded into the target unless CheckUrl
            /// took it. For example, window.open of a page inside the popup loads that page in the
            /// same popup, with no new dialog.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                view.StopLoading();
                view.Destroy();
                UrlValidation uv = new UrlValidation();
                if (!uv.CheckUrl(target, url))
                {
                    target.LoadUrl(url);
                }
            }
        }

        /// <summary>
        /// Handles nested windows, file input and window.close() for the popup.
        /// </summary>
        public class MyWebChromeClient : WebChromeClient
        {
            private static string TYPE_IMAGE = "image/*";
            private static int INPUT_FILE_REQUEST_CODE = 1;
            /// <summary>
            /// The dialog that this client closes and redirects into.
            /// </summary>
            private WindowOpenDialog openDialog;
            private MainActivity activity;
            private IValueCallback mUploadMessage;
            private IValueCallback mFilePathCallback;
            private string mCameraPhotoPath;

            public MyWebChromeClient(WindowOpenDialog openDialog)
            {
                this.openDialog = openDialog;
                // The cast throws if the current activity is not a MainActivity.
                activity = (MainActivity)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            }

            public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
            {
                // With the redirect option, no new dialog is made: the engine's new window is a
                // hidden WebView that passes its URL to this dialog's WebView.
                if (GlobalVars.USE_POPUP_REDIRECT)
                {
                    // 스크립트로 연 창은 탭한 링크 주소가 없으므로, 새 창의 주소는 넘겨준 웹뷰가 불러올 때 받는다
                    WebView redirectWebView = new WebView(Xamarin.Forms.Forms.Context);
                    // The target is the WebView currently shown in this dialog.
                    redirectWebView.SetWebViewClient(new RedirectWebViewClient(openDialog.webView));
                    ((WebView.WebViewTransport) resultMsg.Obj).WebView = redirectWebView;
                    resultMsg.SendToTarget();
                }
                else
                {
                    // Without the redirect option, the focused link's URL decides whether a child
                    // dialog is opened on top of this one.
                    Message msg = view.Handler.ObtainMessage();
                    view.RequestFocusNodeHref(msg);
                    string url = msg.Data.GetString("url");
                    UrlValidation uv = new UrlValidation();
                    if (!uv.CheckUrl(view, url))
                    {
                        WebView popupWebView = new WebView(Xamarin.Forms.Forms.Context); //webview 다이얼로그에 태우기
                        // Fills the child dialog's layout in both directions.
                        popupWebView.LayoutParameters = new ActionBar.LayoutParams(ActionBar.LayoutParams.MatchParent, ActionBar.LayoutParams.MatchParent);
                        WindowOpenDialog childDialog = new WindowOpenDialog(Xamarin.Forms.Forms.Context);
                        childDialog.setWebView(popupWebView);
                        childDialog.Show();
                        ((WebView.WebViewTransport) resultMsg.Obj).WebView = popupWebView;
                        resultMsg.SendToTarget();
                    }
                    else
                    {
                        return false; // 앱이 직접 처리한 주소는 새 창을 만들지 않는다
                    }
                }

                // Reached after either path has handed a WebView to the engine, so the engine
                // treats the window as created.
                return true;
            }

            /// <summary>
            /// As in the main renderer, the chooser is limited to images, and the callback is kept
            /// until OnActivityResult.
            /// </summary>
            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback,
                FileChooserParams fileChooserParams)
            {
                mFilePathCallback = filePathCallback;
                var i = fileChooserParams.CreateIntent();
                i.AddCategory(Intent.CategoryOpenable);
                i.SetType(TYPE_IMAGE);
                activity.StartActivity(Intent.CreateChooser(i, "File Chooser"), INPUT_FILE_REQUEST_CODE, OnActivityResult);
                return true;
            }

            /// <summary>
            /// Exported for older WebView versions that call this method by name.
            /// </summary>
            [Export]
            public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
            {
                mUploadMessage = uploadMsg;
                var i = new Intent(Intent.ActionGetContent);
                i.AddCategory(Intent.CategoryOpenable);
                i.SetType(TYPE_IMAGE);
                activity.StartActivity(Intent.CreateChooser(i, "File Chooser"), INPUT_FILE_REQUEST_CODE, OnActivityResult);
            }

            /// <summary>
            /// A picked file becomes a one-item array; a cancel passes null so the input can open
            /// again. Both callbacks are cleared afterwards.
            /// </summary>
            public void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                if (requestCode == INPUT_FILE_REQUEST_CODE)
                {
                    if (mUploadMessage == null && mFilePathCallback == null)
                        return;

                    Android.Net.Uri[] results = null;

                    // check that the response is a good one
                    if (resultCode == Result.Ok && data != null)
                        results = new[] {data.Data};

                    try
                    {
                        // OnShowFileChooser 는 배열을, 예전 openFileChooser 는 Uri 하나를 받는다
                        if (mFilePathCallback != null)
                            mFilePathCallback.OnReceiveValue(results);
                        else
                            mUploadMessage.OnReceiveValue(results?[0]);
                    }
                    catch (Exception e)
                    {
                    }

                    mUploadMessage = null;
                    mFilePathCallback = null;
                }
            }

            /// <summary>
            /// The page's window.close() closes the dialog through Dismiss, which also destroys its
            /// WebView.
            /// </summary>
            public override void OnCloseWindow(WebView window)
            {
                base.OnCloseWindow(window);
                openDialog.Dismiss();
            }
        }
    }
}
