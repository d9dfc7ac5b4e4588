/*
 * Renders the shared HybridWebView as a native Android WebView. It configures a single WebView,
 * loads the element's Uri, and turns command-like property changes on the element into navigation
 * or injected script calls. Page script answers through the CSharp bridge, and page load events
 * flow through MyWebViewClient; both end in the element's InvokeAction. MyChromeClient shows
 * window.open targets in a WindowOpenDialog popup, reports load progress, and runs an image file
 * chooser. Most fields are static, so the newest WebView, popup and cookie manager are shared by
 * every renderer. The file also holds a rounded-corner BoxView renderer and a label underline
 * effect.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CommonHybridApp.Droid.Helper;
using CommonHybridApp.Helper;
using CommonHybridApp.Vars;
using CommonHybridApp.Views.Controls;
using Java.Interop;
using Java.Lang;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PixelFormat = Android.Graphics.PixelFormat;
using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(HybridWebView), typeof(CommonHybridApp.Droid.Views.Controls.HybridWebViewRenderer))]
[assembly: ExportRenderer(typeof(CustomBoxView), typeof(CommonHybridApp.Droid.Views.Controls.CustomBoxViewRender))]
[assembly: ResolutionGroupName(CommonHybridApp.UIElements.UnderlineEffect.EffectNamespace)]
[assembly: ExportEffect(typeof(CommonHybridApp.Droid.Views.Controls.UnderlineEffect), "UnderlineEffect")]
namespace CommonHybridApp.Droid.Views.Controls
{
    /// <summary>
    /// Also serves as the ICustomWebviewRenderer that exposes Pause, Resume and PostMessage to the
    /// shared layer.
    /// </summary>
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, WebView>, ICustomWebviewRenderer
    {
        private const string JavaScriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";
        /// <summary>
        /// Replaced by a new empty FrameLayout each time the element changes.
        /// </summary>
        public static FrameLayout mContainer;
        public static WebView webView; //부모 웹뷰
        public static WebView mWebviewPop; //팝업
        public static bool mbSnsLogin = false; //이전 sns 실행 유무
        /// <summary>
        /// Kept in a static field, so it holds the instance from the most recent setup.
        /// </summary>
        public static CookieManager cookieManager = null;
        /// <summary>
        /// Reset to false whenever a page finishes loading.
        /// </summary>
        public bool isGoBack = false;
        public int nCount = 0; //브라우저에서 이전, 이후만 있을 경우 enables를 조정한다.
        private static WindowOpenDialog openDialog;
        private static Dialog mDialog;

        public HybridWebViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Runs when the shared element is attached or swapped. The old element is unhooked first.
        /// The native WebView is built only while Control is still null, and then the bridge and
        /// clients are attached to whatever Control is current.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);
            mContainer = new FrameLayout(Forms.Context);
            // On a swap, the old bridge is removed and the old element is cut off from this
            // renderer, so that calls from it no longer arrive here.
            if (e.OldElement != null)
            {
                Control.RemoveJavascriptInterface("CSharp");
                var hybridWebView = e.OldElement;
                hybridWebView.Cleanup();
                hybridWebView.renderer = null;
            }

            if (e.NewElement != null)
            {
                // Control is null only before SetNativeControl has run, so the settings below are
                // applied once per renderer, while the bridge and clients are attached again for
                // each new element.
                if (Control == null)
                {
                    // Stored in the static field that InjectJS, Pause and Resume use, so those act
                    // on the most recently created native view.
                    webView = new WebView(Forms.Context);
                    webView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
                    webView.Settings.JavaScriptEnabled = true; //js 지원여부 설정
                    webView.Settings.DomStorageEnabled = true; //localstorage 지원여부 설정
                    webView.Settings.SetAppCacheEnabled(true); //appcache 지원여부 설정
                    webView.Settings.JavaScriptCanOpenWindowsAutomatically = true; //window.open() 여부 설정, 필수적 설정 아님
                    webView.Settings.SetSupportMultipleWindows(true); //새창 띄우기 여부 설정
                    webView.Settings.CacheMode = CacheModes.NoCache; //캐시 사용여부 설정
                    webView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
                    webView.Settings.TextZoom = 100;
                    if (Build.VERSION.SdkInt > BuildVersionCodes.Kitkat)
                    {
                        webView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
                    }
                    webView.Settings.SetSupportZoom(true);
                    webView.Settings.BuiltInZoomControls = true; // 확대/축소 컨트롤을 표시할지 여부(이 두개는 같이 사용)
                    webView.Settings.UseWideViewPort = true; // wide viewport 사용여부
                    webView.Settings.LoadWithOverviewMode = true; // 메타태그(viewport)가 지원되지 않을 경우 컨텐츠를 화면 너비에 맞게 적절히 축소
                    webView.Settings.DisplayZoomControls = false; // 하드웨어 컨트롤이나 화면 터치시 보여진다 (default = true)
                    // Pages loaded here see the default agent string followed by a space and the
                    // app's own token.
                    webView.Settings.UserAgentString = webView.Settings.UserAgentString + " " + GlobalVars.USER_AGENT;
                    Log.Debug("======> User-agent = ", webView.Settings.UserAgentString);

                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat) webView.SetLayerType(Android.Views.LayerType.Hardware, null); //ex) Transform, Scale 등을 통한 확대, 축소 등을 처리하기 위해
                    else webView.SetLayerType(Android.Views.LayerType.Software, null); // 확대, 축소시 웹뷰 영역을 벗어나는 그림이 캐싱되어 그대로 출력 되는데, Clipping이 필요할 경우 사용
                    // The sync manager keeps cookies written to storage on versions below
                    // Lollipop; newer versions persist them with Flush in OnPageFinished.
                    CookieSyncManager.CreateInstance(Forms.Context);
                    cookieManager = CookieManager.Instance;
                    CookieSyncManager.Instance.StartSync();

                    cookieManager.SetAcceptCookie(true);
                    cookieManager.SetCookie(GlobalVars.BASE_DOMAIN, "domain");

                    // Third-party cookie acceptance is a per-WebView setting that only exists from
                    // Lollipop on.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        webView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
                        cookieManager.SetAcceptThirdPartyCookies(webView, true);
                    }

                    webView.SetDownloadListener(new DownloadListener()); //파일 다운로드

                    // Only after this call does Control refer to the new WebView.
                    SetNativeControl(webView); //네이티브 웹뷰를 컨트롤에 추가
                }
                // Gives the element a route back to this renderer; it is cleared again when the
                // element is replaced.
                e.NewElement.renderer = this;

                // Page script calls CSharp.postMessage(data), which reaches
                // MyJSInterface.PostMessage and then the element's InvokeAction.
                Control.AddJavascriptInterface(new MyJSInterface(this), "CSharp");
                Control.SetWebViewClient(new MyWebViewClient(this));
                Control.SetWebChromeClient(new MyChromeClient(this));

                // Only the first load happens here; later Uri changes are handled in
                // OnElementPropertyChanged.
                if (Element.Uri != null)
                {
                    Log.Debug("HybridWeViewRenderer Url = {0}", Element.Uri);
                    Control.LoadUrl(Element.Uri);
                }

                mbSnsLogin = false;
            }
        }

        /// <summary>
        /// Each handled property acts as a trigger: a change runs a WebView action. Only GoBack has
        /// its value read, where it is searched for "close". Changes that arrive before the control
        /// or element exist are ignored.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null || Element == null) return;

            if (e.PropertyName == HybridWebView.UriProperty.PropertyName)
            {
                Log.Debug("HybridWebViewRenderer", "LoadUrl~~ = " + Element.Uri);
                Control.LoadUrl(Element.Uri);
            }
            else if (e.PropertyName == HybridWebView.GoBackProperty.PropertyName)
            {
                Log.Debug("HybridWebViewRenderer", "GoBack~~ = " + Control.Url + "&value=" + nCount + "&isgoBack=" + isGoBack);
                // Counts back presses made while on the main address. For example, two presses on
                // a page whose URL contains MAIN_ADDRESS, each with a GoBack value containing
                // "close", take ACTIVITY_CLOSE from 0 to 2. One press from any other page sets it
                // back to 0.
                if (Control.Url.IndexOf(GlobalVars.MAIN_ADDRESS) >= 0) //뒤로가기가 2회 발생할 경우에 종료하기 위해
                {
                    if (Element.GoBack.IndexOf("close") >= 0) // 노티 메시지로 activity 종료하기위해
                        GlobalVars.ACTIVITY_CLOSE++;
                }
                else
                {
                    GlobalVars.ACTIVITY_CLOSE = 0;
                }
                // History goes back in every case; the counter only records where the press
                // happened.
                Control.GoBack();
            }
            else if (e.PropertyName == HybridWebView.RefreshProperty.PropertyName)
            {
                Control.Reload();
            }
            else if (e.PropertyName == HybridWebView.HomeProperty.PropertyName)
            {
                // Loads the bare base domain, not the base domain combined with PAGE_ADDRESS.
                Control.LoadUrl(GlobalVars.BASE_DOMAIN);
            }
            else if (e.PropertyName == HybridWebView.GoBasketProperty.PropertyName)
            {
                // Calls a function that the loaded page is expected to define, by way of a
                // javascript: URL.
                var eval = "GoBasket()";
                Log.Debug("HybridWebViewRenderer", "OnElementPropertyChanged = " + eval);
                InjectJS(eval);
            }
            else if (e.PropertyName == HybridWebView.GoSimpleDeliveryCheckProperty.PropertyName)
            {
                var eval = "GoSimpleDeliveryCheck()";
                Log.Debug("HybridWebViewRenderer", "OnElementPropertyChanged = " + eval);
                InjectJS(eval);
            }
        }

        /// <summary>
        /// On versions below Lollipop, cookie syncing runs only while the view is visible and stops
        /// when it is hidden.
        /// </summary>
        protected override void OnVisibilityChanged(Android.Views.View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                if (visibility == ViewStates.Visible)
                    CookieSyncManager.Instance.StartSync();
                else
                    CookieSyncManager.Instance.StopSync();
        }

        /// <summary>
        /// Pause and Resume act on the static webView, the most recently created native view, which
        /// may not be this renderer's Control.
        /// </summary>
        public void Pause()
        {
            if (webView != null)
                webView.OnPause();
        }

        public void Resume()
        {
            if (webView != null)
                webView.OnResume();
        }

        /// <summary>
        /// MyWebViewClient uses this to report page load progress as "progress?0" and
        /// "progress?100" strings.
        /// </summary>
        public void PostMessage(string data)
        {
            Log.Debug("PostMessage : ", data);
            Element.InvokeAction(data);
        }

        /// <summary>
        /// Runs the script by loading it as a javascript: URL on the static webView; no result
        /// comes back, and nothing runs when no view exists yet.
        /// </summary>
        private void InjectJS(string script)
        {
            Log.Debug("HybridWebViewRenderer", "InjectJS~~ = " + script);
            if (webView != null)
            {
                webView.LoadUrl(string.Format("javascript: {0}", script));
            }
        }

        /// <summary>
        /// The Java object exposed to page script as CSharp.
        /// </summary>
        private class MyJSInterface : Java.Lang.Object
        {
            /// <summary>
            /// Held weakly so the bridge, which the WebView keeps alive, does not also keep the
            /// renderer alive.
            /// </summary>
            readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

            public MyJSInterface(HybridWebViewRenderer hybridRenderer)
            {
                hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
            }

            /// <summary>
            /// JavascriptInterface makes the method callable from script on newer Android versions,
            /// and Export gives it the Java name postMessage that script uses. Android calls such
            /// methods on a WebView thread, not the UI thread.
            /// </summary>
            [JavascriptInterface]
            [Export("postMessage")]
            public void PostMessage(string data)
            {
                // If the renderer has already been collected, the message is dropped without
                // notice.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out var renderer))
                {
                    Log.Debug("HybridWebViewRendeer", "PostMessage = " + data);
                    renderer.Element.InvokeAction(data);
                }
            }
        }

        /// <summary>
        /// Keeps the shared current URL up to date, lets UrlValidation intercept navigation,
        /// persists cookies and reports the start and end of each load to the renderer.
        /// </summary>
        public class MyWebViewClient : WebViewClient
        {
            private HybridWebViewRenderer hybridWebView;

            public MyWebViewClient()
            {
            }

            public MyWebViewClient(HybridWebViewRenderer hybridWebView)
            {
                this.hybridWebView = hybridWebView;
            }

            /// <summary>
            /// A true result from CheckUrl tells the WebView not to load the URL itself; false lets
            /// the load go on inside the WebView.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                Log.Debug("HybridWebViewRenderer", "****************popup shouldOverrideUrlLoading************");
                Log.Debug("HybridWebViewRenderer", "url = " + url);
                Log.Debug("HybridWebViewRenderer", "token = " + (string.IsNullOrEmpty(GlobalVars.TOKEN_STR) ? "없음" : "있음")); // 토큰 값은 로그에 남기지 않는다
                // Recorded before validation, so it also holds URLs that CheckUrl then intercepts.
                GlobalVars.WEBVIEW_CURRENT_URL = url;

                UrlValidation uv = new UrlValidation();
                return uv.CheckUrl(view, url);
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                GlobalVars.WEBVIEW_CURRENT_URL = url;
                hybridWebView.PostMessage("progress?0");
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);

                // Flush writes cookies to storage on Lollipop and later; older versions need the
                // sync manager instead.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    CookieManager.Instance.Flush();
                else
                    CookieSyncManager.Instance.Sync();

                Log.Debug("HybridWebViewRenderer", "OnPageFinished ~~~");

                hybridWebView.isGoBack = false;
                hybridWebView.PostMessage("progress?100");
            }
        }

        /// <summary>
        /// Handles popup windows, load progress and file input for the main WebView.
        /// </summary>
        public class MyChromeClient : WebChromeClient
        {
            private HybridWebViewRenderer hybridWebView;
            private MainActivity activity;
            /// <summary>
            /// Set by openFileChooser, which receives a single Uri.
            /// </summary>
            private IValueCallback mUploadMessage;
            /// <summary>
            /// Set by OnShowFileChooser, which receives an array of Uri.
            /// </summary>
            private IValueCallback mFilePathCallback;
            private string mCameraPhotoPath;
            private static string TYPE_IMAGE = "image/*";
            /// <summary>
            /// Matched in OnActivityResult to recognise the chooser's reply.
            /// </summary>
            private static int INPUT_FILE_REQUEST_CODE = 1;

            public MyChromeClient()
            {
                // The cast throws if the current activity is not a MainActivity.
                activity = (MainActivity)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            }

            public MyChromeClient(HybridWebViewRenderer hybridWebView)
            {
                this.hybridWebView = hybridWebView;
                activity = (MainActivity)Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
            }

            // 자식 웹뷰 생성을 지원(팝업)
            public override bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg)
            {
                // 자식 웹뷰에서 자식 웹뷰를 생성할 때 부모 웹뷰에서 관리하기 위해서
                Message msg = view.Handler.ObtainMessage();
                view.RequestFocusNodeHref(msg); // 자식 웹뷰에서 생성되는 모든 웹뷰의 화면의 주소를 부모 웹뷰에게 전달
                string url = msg.Data.GetString("url"); // 넘어온 화면의 주소를 바탕으로 팝업창 생성
                UrlValidation uv = new UrlValidation();
                // The popup is built only when CheckUrl did not take the URL. Note that the url
                // read above can be null when the window was opened by script rather than by a
                // tapped link.
                if (!uv.CheckUrl(view, url))
                {
                    // Stored in a static field, so each new popup replaces the one held before it.
                    mWebviewPop = new WebView(Forms.Context);
                    mWebviewPop.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
                    openDialog = new WindowOpenDialog(Forms.Context);
                    // Adds the new WebView to the dialog's layout and gives it its settings and
                    // clients before the engine starts loading into it.
                    openDialog.setWebView(mWebviewPop);
                    openDialog.Show();
                    ((WebView.WebViewTransport) resultMsg.Obj).WebView = mWebviewPop; // 새 웹뷰를 전달
                    // Hands the new WebView back to the engine, which then loads the new window's
                    // content into it; returning true confirms that a window was created.
                    resultMsg.SendToTarget();
                    return true;
                }

                return false; // 앱이 직접 처리한 주소는 새 창을 만들지 않는다
            }

            /// <summary>
            /// Passes each progress value, from 0 to 100, to the main page's Progressing.
            /// </summary>
            public override void OnProgressChanged(WebView view, int newProgress)
            {
                base.OnProgressChanged(view, newProgress);
                App.mPage.Progressing(newProgress);
            }

            // <input type="file">을 사용하면 파일 업로드창 열림
            public override bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams)
            {
                // Kept until OnActivityResult, which must answer it exactly once.
                mFilePathCallback = filePathCallback;
                var i = fileChooserParams.CreateIntent();
                i.AddCategory(Intent.CategoryOpenable);
                i.SetType(TYPE_IMAGE);
                // Passes OnActivityResult as the callback that receives the chooser result for
                // request code 1.
                activity.StartActivity(Intent.CreateChooser(i, "File Chooser"),  INPUT_FILE_REQUEST_CODE, OnActivityResult);
                // Returning true promises the WebView that filePathCallback will be called.
                return true;
            }

            /// <summary>
            /// Export makes this method visible to Java by name, for older WebView versions that
            /// call openFileChooser instead of OnShowFileChooser.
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
            /// Answers whichever callback is waiting. A picked file becomes a one-item array; a
            /// cancel or missing data passes null, which lets the WebView reset the input so the
            /// next tap opens a chooser again.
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
                            results = new[] { data.Data };

                        // Any exception thrown by the callback is swallowed, so the fields are
                        // still cleared below.
                        try
                        {
                            // OnShowFileChooser 는 배열을, 예전 openFileChooser 는 Uri 하나를 받는다
                            if (mFilePathCallback != null)
                                mFilePathCallback.OnReceiveValue(results);
                            else
                                mUploadMessage.OnReceiveValue(results?[0]);
                        }
                        catch (System.Exception e) { }

                        // Cleared so that a later result cannot answer a request that has already
                        // been answered.
                        mUploadMessage = null;
                        mFilePathCallback = null;
                    }
            }
        }
    }



    /// <summary>
    /// Clips a BoxView to a rounded rectangle, using the element's CornerRadius taken as dp.
    /// </summary>
    public class CustomBoxViewRender : BoxRenderer
    {
        private float _cornerRadius;
        private Android.Graphics.RectF _bounds;
        private Path _path;

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            if (Element == null) return;

            var element = (CustomBoxView) Element;
            // Converts dp to pixels; for example, a radius of 10 on a screen with density 3
            // becomes 30 px.
            _cornerRadius = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, (float) element.CornerRadius, Context.Resources.DisplayMetrics); //Radius는 dp단위 설정
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // The bounds are rebuilt only when the size really changes, but the path is rebuilt on
            // every call.
            if (w != oldw || h != oldh)
                _bounds = new Android.Graphics.RectF(0, 0, w, h);

            _path = new Path();
            _path.Reset();
            _path.AddRoundRect(_bounds, _cornerRadius, _cornerRadius, Path.Direction.Cw);
            _path.Close();
        }

        /// <summary>
        /// The clip is set before base drawing, so everything drawn stays inside the rounded
        /// corners; Restore removes the clip for the rest of the canvas.
        /// </summary>
        public override void Draw(Android.Graphics.Canvas canvas)
        {
            canvas.Save();
            canvas.ClipPath(_path); //borader영역까지 내부 clipping조절
            base.Draw(canvas);
            canvas.Restore();
        }
    }

    /// <summary>
    /// Sets or clears the underline paint flag on the native TextView behind a label.
    /// </summary>
    public class UnderlineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            SetUnderline(true);
        }

        protected override void OnDetached()
        {
            SetUnderline(false);
        }

        /// <summary>
        /// Applied again after a Text or FormattedText change, so the underline stays on the new
        /// text.
        /// </summary>
        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            if (args.PropertyName == Label.TextProperty.PropertyName ||
                args.PropertyName == Label.FormattedTextProperty.PropertyName)
                SetUnderline(true);
        }

        /// <summary>
        /// The |= adds only the underline bit and the &amp;= ~ clears only that bit, so other paint
        /// flags are kept.
        /// </summary>
        void SetUnderline(bool underlined)
        {
            try
            {
                // This cast fails for controls that are not TextViews; the exception is caught
                // below and logged.
                var label = (TextView)Control;
                if (underlined)
                    label.PaintFlags |= PaintFlags.UnderlineText;
                else
                    label.PaintFlags &= ~PaintFlags.UnderlineText;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("Cannot underline Label. Error: {0}", ex.Message);
            }
        }
    }
}
