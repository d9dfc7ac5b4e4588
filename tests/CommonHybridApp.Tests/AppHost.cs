using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using CommonHybridApp.Droid;
using CommonHybridApp.Droid.Views.Controls;
using CommonHybridApp.Vars;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Multilingual;
using Plugin.Permissions;
using Xamarin.Forms;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>
    /// The shop server (stubs/ShopServer) on a free local port, and the app started through
    /// MainActivity against it, the way the launcher starts it.
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        private WebApplication server;

        public string ServerUrl { get; private set; }
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "CommonHybridAppTests", Guid.NewGuid().ToString("N"));
        public ActivityThread Thread { get; private set; }

        /// <summary>Starts the server on shop.json, changed by editData.</summary>
        public static AppHost WithServer(Action<JsonNode> editData = null)
        {
            var host = new AppHost();
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "shop.json")));
            editData?.Invoke(data);
            Directory.CreateDirectory(host.DataDir);
            string dataPath = Path.Combine(host.DataDir, "shop.json");
            File.WriteAllText(dataPath, data.ToJsonString());
            host.server = ShopServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", dataPath });
            host.server.StartAsync().Wait();
            ResetDevice();
            host.ServerUrl = host.server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return host;
        }

        /// <summary>Properties the app finds stored when it starts (first run popup already confirmed).</summary>
        public Dictionary<string, object> Stored { get; } = new Dictionary<string, object> { [GlobalVars.Prop_AppPermissionPage] = true };

        /// <summary>Starts the app as a fresh process would: statics as they are at start, this build's addresses.</summary>
        public AppHost Start(Intent intent = null, bool testMode = false, string versionName = null)
        {
            if (Thread != null && !Thread.Ended) Thread.Close();
            ResetProcess();
            GlobalVars.TEST_MODE = testMode;
            AppVars.BASE_DOMAIN = GlobalVars.BASE_DOMAIN = GlobalVars.API_DOMAIN = ServerUrl;

            if (Thread == null)
            {
                Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
                using (var stream = File.Create(Path.Combine(DataDir, "Documents", "PropertyStore.forms")))
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, Stored);
            }
            Thread = ActivityThread.Launch(typeof(MainActivity), DataDir, intent, versionName);
            return this;
        }

        /// <summary>Starts and waits until the main page has loaded its first URL.</summary>
        public AppHost StartLoaded(string versionName = null)
        {
            Start(versionName: versionName);
            Assert.True(Thread.WaitFor(() => HybridWebViewRenderer.webView?.Url != null), "the web view loaded nothing");
            Thread.Settle();
            return this;
        }

        /// <summary>Every static field of the app's own assemblies (CommonHybridApp, CommonHybridApp.Droid) as a new process has it.</summary>
        private static List<(FieldInfo Field, object Value)> freshProcess;

#pragma warning disable CA2255 // recorded before any test runs the app's code
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void RecordFreshProcess() => freshProcess = new[] { typeof(App).Assembly, typeof(MainActivity).Assembly }
            .SelectMany(assembly => assembly.GetTypes())
            .Where(type => !type.ContainsGenericParameters)
            .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(field => !field.IsLiteral && !field.IsInitOnly)
            .Select(field => (field, field.GetValue(null))).ToList();

        private static void ResetProcess()
        {
            foreach (var (field, value) in freshProcess)
                field.SetValue(null, value);
        }

        /// <summary>The device's language when the tests began.</summary>
        private static readonly CultureInfo deviceCulture = CrossMultilingual.Current.DeviceCultureInfo;

        /// <summary>The device as it is before the app is installed, and a user who accepts alerts.</summary>
        private static void ResetDevice()
        {
            CrossMultilingual.Current.DeviceCultureInfo = deviceCulture;
            CrossPermissions.Current.Reset();
            AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled = true;
            ActivityThread.Unanswered.Clear();
            ActivityThread.AlertAnswer = true;
        }

        public Android.Webkit.WebView WebView => HybridWebViewRenderer.webView;
        public MainPage Main => App.mPage;

        public T Find<T>(Element root, string name) where T : Element => root.FindByName<T>(name);

        /// <summary>Every element of type T under root, in order.</summary>
        public static IEnumerable<T> All<T>(Element root) where T : Element =>
            ((IElementController)root).LogicalChildren.SelectMany(child => (child is T found ? new[] { found } : Enumerable.Empty<T>()).Concat(All<T>(child)));

        /// <summary>A tap on a view: its tap gesture recognizers fire.</summary>
        public void Tap(View view) => Thread.Run(() =>
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
        });

        public void Tap(Element root, string name) => Tap(Find<View>(root, name));

        public Page TopModal => Thread.Run(() => Xamarin.Forms.Application.Current.NavigationProxy.ModalStack.LastOrDefault());

        public JsonArray Registrations() => (JsonArray)JsonNode.Parse(new HttpClient().GetStringAsync(ServerUrl + "/stand-in/registrations").Result);
        public JsonArray Reads() => (JsonArray)JsonNode.Parse(new HttpClient().GetStringAsync(ServerUrl + "/stand-in/reads").Result);

        /// <summary>The test expects the app to crash (a host part that is not here).</summary>
        public bool CrashExpected { get; set; }

        public void Dispose()
        {
            if (Thread != null && !Thread.Ended) Thread.Close();
            server?.StopAsync().Wait();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
            if (Thread?.Looper.Crash != null && !CrashExpected) throw new Exception("the app crashed", Thread.Looper.Crash);
        }
    }
}
