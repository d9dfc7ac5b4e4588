// Stand-in for Android.Webkit. No page is fetched or rendered: a load records the URL, keeps the
// history and calls the clients as a real load does. What the page itself does (a tapped link,
// window.open, a file input, a download, a call through an added JavaScript interface) is offered
// as the Page* methods, for a test or the launcher to call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
    public enum CacheModes { Default = -1, Normal = 0, CacheElseNetwork = 1, NoCache = 2, CacheOnly = 3 }

    public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1, CompatibilityMode = 2 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IDownloadListener
    {
        void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength);
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum RenderPriority { Normal, High, Low }

        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public int TextZoom { get; set; } = 100;
        public MixedContentHandling MixedContentMode { get; set; } = MixedContentHandling.NeverAllow;
        public bool BuiltInZoomControls { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool DisplayZoomControls { get; set; } = true;
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 11; Pixel 5) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/90.0.4430.91 Mobile Safari/537.36";
        public bool AppCacheEnabled { get; private set; }
        public bool SupportMultipleWindows { get; private set; }
        public bool SupportZoom { get; private set; } = true;
        public RenderPriority Priority { get; private set; }

        public void SetAppCacheEnabled(bool flag) { AppCacheEnabled = flag; }
        public void SetSupportMultipleWindows(bool support) { SupportMultipleWindows = support; }
        public void SetSupportZoom(bool support) { SupportZoom = support; }
        public void SetRenderPriority(RenderPriority priority) { Priority = priority; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnCreateWindow(WebView view, bool isDialog, bool isUserGesture, Message resultMsg) => false;
        public virtual void OnCloseWindow(WebView window) { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;

        public class FileChooserParams : Java.Lang.Object
        {
            public virtual Intent CreateIntent() => new Intent(Intent.ActionGetContent);
        }
    }

    public class WebView : ViewGroup
    {
        private readonly List<string> history = new List<string>();
        private readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        private int index = -1;
        private string focusedHref;

        public WebView(Context context) : base(context) { }

        /// <summary>How long a page takes to load.</summary>
        public static int PageLoadMs { get; set; } = 100;

        public WebSettings Settings { get; } = new WebSettings();
        public Handler Handler { get; } = new Handler();
        public string Url => index >= 0 ? history[index] : null;
        public bool IsPaused { get; private set; }
        /// <summary>Page loads so far (a load, a back, a reload).</summary>
        public int Navigations { get; private set; }
        public WebViewClient WebViewClient { get; private set; }
        public WebChromeClient WebChromeClient { get; private set; }
        public IDownloadListener DownloadListener { get; private set; }
        /// <summary>Scripts run through "javascript:" loads.</summary>
        public List<string> Scripts { get; } = new List<string>();

        public void SetWebViewClient(WebViewClient client) { WebViewClient = client; }
        public void SetWebChromeClient(WebChromeClient client) { WebChromeClient = client; }
        public void SetDownloadListener(IDownloadListener listener) { DownloadListener = listener; }
        /// <summary>
        /// Here the object is reachable from the page at once, unlike Android, which injects it
        /// only at the next page load.
        /// </summary>
        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { interfaces[name] = obj; }
        public void RemoveJavascriptInterface(string name) { interfaces.Remove(name); }
        public void OnPause() { IsPaused = true; }
        public void OnResume() { IsPaused = false; }
        public void StopLoading() { Console.WriteLine("[WebView] stop " + Url); }
        public bool IsDestroyed { get; private set; }
        public void Destroy() { IsDestroyed = true; Console.WriteLine("[WebView] destroyed"); }

        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:"))
            {
                Console.WriteLine("[WebView] run " + url);
                // The script is only recorded in Scripts, not run, unlike Android, which runs it
                // in the current page.
                Scripts.Add(url.Substring("javascript:".Length).Trim());
                return;
            }
            if (index < history.Count - 1)
                history.RemoveRange(index + 1, history.Count - index - 1);
            history.Add(url);
            index = history.Count - 1;
            Navigate();
        }

        public bool CanGoBack() => index > 0;

        public void GoBack()
        {
            if (!CanGoBack()) return;
            index--;
            Navigate();
        }

        public void Reload()
        {
            if (index >= 0) Navigate();
        }

        /// <summary>Puts the href of the link that opens a window into msg's data as "url".</summary>
        public void RequestFocusNodeHref(Message msg)
        {
            // Only "url" is filled and msg is not sent, unlike Android, which also fills "title"
            // and "src" and sends msg to its target.
            msg.Data.PutString("url", focusedHref);
        }

        private void Navigate()
        {
            string url = Url;
            Navigations++;
            Console.WriteLine("[WebView] load " + url);
            var looper = Looper.MainLooper;
            looper.Post(() => WebViewClient?.OnPageStarted(this, url, null));
            // The page takes a moment to load.
            System.Threading.Tasks.Task.Delay(PageLoadMs).ContinueWith(_ => looper.Post(() =>
            {
                // Only 100 is reported, unlike Android, which reports progress in several steps
                // while the page loads.
                WebChromeClient?.OnProgressChanged(this, 100);
                WebViewClient?.OnPageFinished(this, url);
            }));
        }

        /// <summary>The page: the user taps a link to url.</summary>
        public void PageTapLink(string url)
        {
            if (WebViewClient == null || !WebViewClient.ShouldOverrideUrlLoading(this, url))
                LoadUrl(url);
        }

        /// <summary>
        /// The page: window.open(url) from a tap on a link, or from a script (tapped false: no link
        /// gets the focus, so the focused href stays as it was). Returns the window's web view, if
        /// one was given.
        /// </summary>
        public WebView PageOpenWindow(string url, bool tapped = true)
        {
            if (!Settings.SupportMultipleWindows || WebChromeClient == null)
            {
                PageTapLink(url);
                return null;
            }
            if (tapped) focusedHref = url;
            var transport = new WebViewTransport();
            var resultMsg = new Handler(m => transport.WebView?.LoadUrl(url)).ObtainMessage();
            resultMsg.Obj = transport;
            WebChromeClient.OnCreateWindow(this, false, tapped, resultMsg);
            return resultMsg.Sent ? transport.WebView : null;
        }

        /// <summary>The page: window.close().</summary>
        public void PageCloseWindow() => WebChromeClient?.OnCloseWindow(this);

        /// <summary>The page: an &lt;input type="file"&gt; is tapped; received gets what the app hands back.</summary>
        public bool PageChooseFile(Action<Java.Lang.Object> received)
        {
            return WebChromeClient != null && WebChromeClient.OnShowFileChooser(this, new ValueCallback(received), new WebChromeClient.FileChooserParams());
        }

        /// <summary>The page: a link to a file to download.</summary>
        public void PageDownload(string url, string mimetype, string contentDisposition = "attachment", long contentLength = 0)
        {
            DownloadListener?.OnDownloadStart(url, Settings.UserAgentString, contentDisposition, mimetype, contentLength);
        }

        /// <summary>The page: window.NAME.METHOD(data) on an added JavaScript interface.</summary>
        public void PageCallInterface(string name, string method, string data)
        {
            if (!interfaces.TryGetValue(name, out var target))
                throw new InvalidOperationException("the page has no window." + name);
            var export = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m =>
                m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && (m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? m.Name) == method)
                ?? throw new InvalidOperationException("window." + name + " has no method " + method);
            var parameterType = export.GetParameters()[0].ParameterType;
            export.Invoke(target, new object[] { parameterType == typeof(string) ? (object)data : new Java.Lang.String(data) });
        }

        public class WebViewTransport : Java.Lang.Object
        {
            public WebView WebView { get; set; }
        }

        private class ValueCallback : Java.Lang.Object, IValueCallback
        {
            private readonly Action<Java.Lang.Object> received;
            public ValueCallback(Action<Java.Lang.Object> received) { this.received = received; }
            public void OnReceiveValue(Java.Lang.Object value) => received(value);
        }
    }

    public class CookieManager : Java.Lang.Object
    {
        private readonly Dictionary<string, string> cookies = new Dictionary<string, string>();

        public static CookieManager Instance { get; } = new CookieManager();

        public bool AcceptCookie { get; private set; }

        public void SetAcceptCookie(bool accept) { AcceptCookie = accept; }
        /// <summary>
        /// Both arguments are ignored; Android sets the third-party cookie policy for that web
        /// view.
        /// </summary>
        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) { }
        /// <summary>
        /// The value replaces whatever is kept for exactly that URL string, unlike Android, which
        /// parses the cookie and adds it to those for its domain and path, so GetCookie there
        /// returns every matching cookie.
        /// </summary>
        public void SetCookie(string url, string value) { cookies[url] = value; }
        public string GetCookie(string url) => cookies.TryGetValue(url, out var value) ? value : null;
        public void Flush() { }
    }

    public class CookieSyncManager : Java.Lang.Object
    {
        public static CookieSyncManager Instance { get; private set; }

        public static CookieSyncManager CreateInstance(Context context) => Instance ??= new CookieSyncManager();

        public void StartSync() { }
        public void StopSync() { }
        public void Sync() { }
    }
}
