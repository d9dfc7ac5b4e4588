// Starts the Android app the way Android does, on the stand-in host (stubs/Android): installs it
// into a data folder, starts its main launcher activity on a new main thread (create, start,
// resume) and runs until the app closes itself or the user ends it. What the app hands to the
// system (URLs loaded, toasts, alerts, intents) is printed.
//
//   dotnet run --project examples/Launcher -- SHOP_SERVER_URL [--data DIR]
//
// Type "back" and Enter for the back button, "quit" (or Ctrl+C) to leave the app.
using System.Reflection;
using Android.App;
using CommonHybridApp.Vars;

string server = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Environment.GetEnvironmentVariable("SHOP_SERVER");
if (string.IsNullOrEmpty(server))
{
    Console.Error.WriteLine("usage: Launcher SHOP_SERVER_URL [--data DIR]   (the shop server, e.g. stubs/ShopServer)");
    return 2;
}
int dataIndex = Array.IndexOf(args, "--data");
string dataDir = Path.GetFullPath(dataIndex >= 0 && dataIndex + 1 < args.Length
    ? args[dataIndex + 1]
    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "CommonHybridApp"));

// The shop's addresses are this build's settings.
server = server.TrimEnd('/');
AppVars.BASE_DOMAIN = server;
GlobalVars.BASE_DOMAIN = server;
GlobalVars.API_DOMAIN = server;

var app = typeof(CommonHybridApp.Droid.MainActivity).Assembly;
var launcherActivity = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
Console.WriteLine($"[Launcher] {launcherActivity.FullName}, data in {dataDir}, shop at {server}");

var thread = ActivityThread.Launch(launcherActivity, dataDir);
Console.CancelKeyPress += (s, e) => { e.Cancel = true; thread.Close(); };
new Thread(() =>
{
    string line;
    while (!thread.Ended && (line = Console.ReadLine()) != null)
    {
        try
        {
            if (line.Trim() == "back") thread.PressBack();
            else if (line.Trim() == "quit") thread.Close();
        }
        catch (Exception e) { Console.WriteLine("[Launcher] " + e); }
    }
}) { IsBackground = true }.Start();

thread.Looper.Join();
Console.WriteLine(thread.Looper.Crash != null ? "[Launcher] the app crashed" : "[Launcher] the app has ended");
return thread.Looper.Crash != null ? 1 : 0;
