// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init and the platform services it installs,
// the activity that loads and shows the application, and the renderer base classes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        private static readonly object alertSubscriber = new object();

        [Obsolete("Context is obsolete; use the activity.")]
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var looper = Looper.MainLooper;
            Device.PlatformServices = new AndroidPlatformServices(looper);
            // Always Phone in this stub; Xamarin.Forms picks Phone or Tablet from the screen's
            // smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(new AndroidTicker(looper));
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            // Xamarin.Forms' own Init leaves Rg.Plugins.Popup alone; this stub also empties its
            // popup stack.
            PopupNavigation.Instance.Clear();

            // Alerts: printed, kept, and answered as the stand-in's setting says.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, args) =>
            {
                var thread = ActivityThread.Current;
                // Instead of showing a dialog as Xamarin.Forms does, the stub answers by itself:
                // an alert with no accept button always gets false, and the awaiting task
                // completes only once the looper runs the posted call.
                bool answer = args.Accept != null && ActivityThread.AlertAnswer;
                Console.WriteLine("[Alert] " + args.Title + ": " + args.Message + " -> " + (answer ? args.Accept : args.Cancel));
                thread.Alerts.Add(args);
                looper.Post(() => args.SetResult(answer));
            });
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            private readonly Looper looper;

            public AndroidPlatformServices(Looper looper) { this.looper = looper; }

            public bool IsInvokeRequired => !looper.IsCurrentThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light here; Xamarin.Forms reads the device's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => looper.Post(action);
            public Ticker CreateTicker() => new AndroidTicker(looper);
            public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Body: return 16;
                    case NamedSize.Large: case NamedSize.Subtitle: case NamedSize.Header: return 20;
                    case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

            public void OpenUriAction(Uri uri)
            {
                Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => looper.Post(() =>
                {
                    if (callback()) StartTimer(interval, callback);
                }));
            }

            public void QuitApplication() => looper.Quit();

            /// <summary>
            /// Every view measures 0 by 0 here; Xamarin.Forms measures the view's native renderer.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }

        /// <summary>Animation frames every 16 ms on the main thread.</summary>
        private class AndroidTicker : Ticker
        {
            private readonly Looper looper;
            private Timer timer;

            public AndroidTicker(Looper looper) { this.looper = looper; }

            protected override void EnableTimer()
            {
                timer = new Timer(_ => looper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }

        /// <summary>The app's own storage (its image cache): files under its folder's cache.</summary>
        private class AppStorage : IIsolatedStorageFile
        {
            private static string Full(string path) => Path.Combine(ActivityThread.Current.DataDir, "cache", path);

            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// An empty dictionary here, so the device styles Xamarin.Forms provides, such as
            /// Device.Styles.BodyStyle, are not defined.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Application.Properties, kept in the app's folder.</summary>
        private class Deserializer : IDeserializer
        {
            private static string StorePath => Path.Combine(ActivityThread.Current.DataDir, "Documents", "PropertyStore.forms");

            private static DataContractSerializer Serializer => new DataContractSerializer(typeof(Dictionary<string, object>));

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(StorePath))
                    return Task.FromResult<IDictionary<string, object>>(null);
                using (var stream = File.OpenRead(StorePath))
                    return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer.ReadObject(stream));
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using (var stream = File.Create(StorePath))
                    Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    /// <summary>The native view of one element: told when the element is set and when its properties change.</summary>
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null) oldElement.PropertyChanged -= OnElementPropertyChangedHandler;
            Element = (TElement)element;
            if (Element != null) Element.PropertyChanged += OnElementPropertyChangedHandler;
            // A wrong element type fails at the cast with InvalidCastException, where
            // Xamarin.Forms throws ArgumentException; no child renderers are made here, the
            // activity's Attach creates renderers instead.
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        private void OnElementPropertyChangedHandler(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class BoxRenderer : VisualElementRenderer<BoxView>
    {
        public BoxRenderer(Context context) : base(context) { }

        [Obsolete("Use BoxRenderer(Context).")]
        public BoxRenderer() : base(Forms.Context) { }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }

    /// <summary>
    /// Loads the application and shows its pages: pages become platform-enabled, elements whose
    /// type has an exported renderer get one, pages appear and disappear with the activity and
    /// with modal navigation, and the back button reaches the page on top.
    /// </summary>
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private readonly ConditionalWeakTable<Element, IVisualElementRenderer> renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        private Application application;
        private bool resumed;
        private bool paused;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            application.PropertyChanging += OnApplicationPropertyChanging;
            application.PropertyChanged += OnApplicationPropertyChanged;
            application.ModalPushed += OnModalPushed;
            application.ModalPopped += OnModalPopped;
            Attach(application.MainPage);
            application.SendStart();
        }

        private Page VisiblePage => application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage;

        protected override void OnResume()
        {
            base.OnResume();
            resumed = true;
            if (application == null) return;
            if (paused) application.SendResume();
            paused = false;
            VisiblePage?.SendAppearing();
        }

        protected override void OnPause()
        {
            resumed = false;
            if (application != null)
            {
                VisiblePage?.SendDisappearing();
                // Sleep goes out on pause here, and Start at once in LoadApplication;
                // Xamarin.Forms sends Start, Sleep and Resume from the activity's OnStart and
                // OnStop instead.
                application.SendSleep();
                paused = true;
            }
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            if (application != null)
            {
                application.PropertyChanging -= OnApplicationPropertyChanging;
                application.PropertyChanged -= OnApplicationPropertyChanged;
                application.ModalPushed -= OnModalPushed;
                application.ModalPopped -= OnModalPopped;
            }
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // Popups are checked first here; Xamarin.Forms itself knows nothing of
            // Rg.Plugins.Popup, whose back handling an app has to call from its own override.
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed()) PopupNavigation.Instance.PopAsync();
                return;
            }
            var modal = application?.NavigationProxy.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed()) application.NavigationProxy.PopModalAsync();
                return;
            }
            if (application?.MainPage?.SendBackButtonPressed() == true) return;
            base.OnBackPressed();
        }

        private void OnApplicationPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) && resumed)
                application.MainPage?.SendDisappearing();
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage)) return;
            Attach(application.MainPage);
            if (resumed) application.MainPage?.SendAppearing();
        }

        private void OnModalPushed(object sender, ModalPushedEventArgs e)
        {
            var stack = application.NavigationProxy.ModalStack;
            var covered = stack.Count > 1 ? stack[stack.Count - 2] : application.MainPage;
            Attach(e.Modal);
            if (!resumed) return;
            covered?.SendDisappearing();
            e.Modal.SendAppearing();
        }

        private void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            if (!resumed) return;
            e.Modal.SendDisappearing();
            VisiblePage?.SendAppearing();
        }

        private void Attach(Element element)
        {
            if (element == null) return;
            if (element is Page page) page.IsPlatformEnabled = true;
            if (element is VisualElement visual && !renderers.TryGetValue(element, out _))
            {
                var rendererType = Registrar.Registered.GetHandlerType(element.GetType());
                if (rendererType != null)
                {
                    var renderer = (IVisualElementRenderer)(rendererType.GetConstructor(new[] { typeof(Context) }) != null
                        ? Activator.CreateInstance(rendererType, this)
                        : Activator.CreateInstance(rendererType));
                    renderers.Add(element, renderer);
                    renderer.SetElement(visual);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Attach(child);
        }
    }
}
