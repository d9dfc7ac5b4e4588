using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using CommonHybridApp.Droid;
using CommonHybridApp.Droid.Views.Controls;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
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
            host.ServerUrl = host.server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return host;
        }

        /// <summary>Properties the app finds stored when it starts (first run popup already confirmed).</summary>
        public Dictionary<string, object> Stored { get; } = new Dictionary<string, object> { [GlobalVars.Prop_AppPermissionPage] = true };

        /// <summary>Starts the app as a fresh process would: statics as they are at start, this build's addresses.</summary>
        public AppHost Start(Intent intent = null, bool testMode = false)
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
            Thread = ActivityThread.Launch(typeof(MainActivity), DataDir, intent);
            return this;
        }

        /// <summary>Starts and waits until the main page has loaded its first URL.</summary>
        public AppHost StartLoaded()
        {
            Start();
            Assert.True(Thread.WaitFor(() => HybridWebViewRenderer.webView?.Url != null), "the web view loaded nothing");
            Thread.Settle();
            return this;
        }

        private static void ResetProcess()
        {
            typeof(GlobalVars).TypeInitializer.Invoke(null, null);
            typeof(AppVars).TypeInitializer.Invoke(null, null);
            foreach (var name in new[] { "database", "pushDelDb" })
                typeof(App).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(MenuBarPage).GetField("menuBarPage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            App.mPage = null;
            CrossPermissions.Current.Reset();
            AndroidX.Core.App.NotificationManagerCompat.NotificationsEnabled = true;
            HybridWebViewRenderer.webView = null;
        }

        public Android.Webkit.WebView WebView => HybridWebViewRenderer.webView;
        public MainPage Main => App.mPage;

        public T Find<T>(Element root, string name) where T : Element => root.FindByName<T>(name);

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

        public void Dispose()
        {
            if (Thread != null && !Thread.Ended) Thread.Close();
            server?.StopAsync().Wait();
            if (Thread?.Looper.Crash != null) throw new Exception("the app crashed", Thread.Looper.Crash);
        }
    }
}
