// Stand-in for Android.App: activities, the application context, dialogs, and ActivityThread,
// the system's side: it installs the app, runs its main thread and starts its activities the way
// Android does, and keeps what the app hands to the system (intents, toasts, dialogs, alerts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        /// <summary>The installed app's package name, from its manifest.</summary>
        public static string Package { get; internal set; } = "";

        public static Context Context { get; internal set; } = new Application();
    }

    public class Activity : Context
    {
        private Intent intent;

        public Intent Intent
        {
            get => intent ??= new Intent(Intent.ActionMain);
            set => intent = value;
        }

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual void OnBackPressed() => Finish();

        public void Finish()
        {
            IsFinishing = true;
            ActivityThread.Current.FinishActivity(this);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            ActivityThread.Current.StartActivity(intent, requestCode);
        }

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class ActionBar
    {
        public class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class Dialog : Java.Lang.Object
    {
        private View content;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        public bool IsShowing { get; private set; }

        /// <summary>Inflates the app's Resources/layout file with this id.</summary>
        public void SetContentView(int layoutResId)
        {
            content = LayoutInflater.Inflate(Context, layoutResId);
        }

        public View FindViewById(int id) => content?.FindViewById(id);

        public void Show()
        {
            IsShowing = true;
            ActivityThread.Current.Dialogs.Add(this);
            Console.WriteLine("[Dialog] shown: " + GetType().Name);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            ActivityThread.Current.Dialogs.Remove(this);
            Console.WriteLine("[Dialog] dismissed: " + GetType().Name);
        }
    }

    /// <summary>
    /// The system's side of one app: its data folder, its main thread, its one activity.
    /// </summary>
    public class ActivityThread
    {
        private Activity activity;
        private int pendingRequestCode = -1;
        private bool resumed;

        public static ActivityThread Current { get; private set; }

        /// <summary>The app's folder: HOME, with Documents as the files folder.</summary>
        public string DataDir { get; }
        public Looper Looper { get; }
        public Activity Activity => activity;

        /// <summary>Intents the app handed to the system, in order.</summary>
        public List<Intent> Intents { get; } = new List<Intent>();
        public List<string> Toasts { get; } = new List<string>();
        public List<Dialog> Dialogs { get; } = new List<Dialog>();
        public List<Xamarin.Forms.Internals.AlertArguments> Alerts { get; } = new List<Xamarin.Forms.Internals.AlertArguments>();

        /// <summary>The device: schemes (or "chooser") that no installed app answers; starting one throws ActivityNotFoundException.</summary>
        public static HashSet<string> Unanswered { get; } = new HashSet<string>();

        /// <summary>The user: what they tap in an alert, accept (true) or cancel.</summary>
        public static bool AlertAnswer { get; set; } = true;

        /// <summary>The app has ended: closed itself, crashed or was quit.</summary>
        public bool Ended => !Looper.IsRunning;

        private ActivityThread(string dataDir)
        {
            DataDir = dataDir;
            Looper = Looper.PrepareMainLooper();
        }

        /// <summary>
        /// Installs the app of activityType into dataDir (kept between starts) and starts that
        /// activity on a new main thread, as the launcher does: create, start, resume. versionName
        /// is that of the build installed, the manifest's unless given.
        /// </summary>
        public static ActivityThread Launch(Type activityType, string dataDir, Intent intent = null, string versionName = null)
        {
            Directory.CreateDirectory(Path.Combine(dataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", dataDir);
            ReadManifest(activityType.Assembly);
            if (versionName != null) Version.Plugin.CrossVersion.Current.Version = versionName;

            var thread = new ActivityThread(dataDir);
            Current = thread;
            thread.Run(() =>
            {
                thread.activity = (Activity)Activator.CreateInstance(activityType);
                thread.activity.Intent = intent;
                thread.activity.PerformCreate(null);
                thread.activity.PerformStart();
                thread.activity.PerformResume();
                thread.resumed = true;
            });
            return thread;
        }

        private static void ReadManifest(Assembly app)
        {
            using (var stream = app.GetManifestResourceStream("AndroidManifest.xml"))
            {
                XNamespace android = "http://schemas.android.com/apk/res/android";
                var manifest = XDocument.Load(stream).Root;
                Application.Package = (string)manifest.Attribute("package");
                Version.Plugin.CrossVersion.Current.Version = (string)manifest.Attribute(android + "versionName");
            }
        }

        /// <summary>Runs the work on the main thread and waits for it; its exception comes back here.</summary>
        public void Run(Action action) => Run<object>(() => { action(); return null; });

        public T Run<T>(Func<T> func)
        {
            if (Looper.IsCurrentThread) return func();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Looper.Post(() =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                if (!done.Wait(TimeSpan.FromSeconds(30)))
                    throw new TimeoutException("main thread did not run the work" + (Looper.Crash != null ? ": " + Looper.Crash : Ended ? ": app ended" : ""));
            }
            // A kill has already ended the loop (Process.KillProcess); any other error comes back here.
            if (error != null && !(error is ProcessKilledException)) throw new Exception("on the main thread: " + error.Message, error);
            return result;
        }

        /// <summary>Waits until the condition, checked on the main thread, holds; false on timeout or when the app ended.</summary>
        public bool WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end && !Ended)
            {
                if (Run(condition)) return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>Lets queued main-thread work and what it starts run for a while.</summary>
        public void Settle(int ms = 300)
        {
            Thread.Sleep(ms);
            if (!Ended) Run(() => { });
        }

        public void PressBack() => Run(() => activity.OnBackPressed());

        /// <summary>The app is opened again with a new intent (a tapped notification).</summary>
        public void NewIntent(Intent intent) => Run(() =>
        {
            Pause();
            activity.PerformNewIntent(intent);
            Resume();
        });

        /// <summary>The activity started for a result (a chooser) returns to the app.</summary>
        public void DeliverResult(Result resultCode, Intent data) => Run(() =>
        {
            int requestCode = pendingRequestCode;
            pendingRequestCode = -1;
            activity.PerformActivityResult(requestCode, resultCode, data);
            Resume();
        });

        public void Pause() => Run(() =>
        {
            if (!resumed) return;
            resumed = false;
            activity.PerformPause();
        });

        public void Resume() => Run(() =>
        {
            if (resumed) return;
            resumed = true;
            activity.PerformResume();
        });

        /// <summary>The user leaves the app for good: pause, stop, destroy, and the main thread ends.</summary>
        public void Close()
        {
            if (!Ended) Run(() => FinishActivity(activity));
            Looper.Join();
        }

        internal void FinishActivity(Activity finishing)
        {
            if (resumed) finishing.PerformPause();
            resumed = false;
            finishing.PerformStop();
            finishing.PerformDestroy();
            Looper.Quit();
        }

        internal void StartActivity(Intent intent, int requestCode)
        {
            string scheme = intent.Action == Intent.ActionChooser ? "chooser" : intent.Data?.Scheme;
            if (scheme != null && Unanswered.Contains(scheme))
            {
                Console.WriteLine("[Intent] no app answers: " + intent);
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            }
            Console.WriteLine("[Intent] " + intent);
            Intents.Add(intent);
            if (requestCode >= 0)
            {
                pendingRequestCode = requestCode;
                Looper.Post(Pause);
            }
        }
    }
}
