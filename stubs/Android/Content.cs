// Stand-in for Android.Content: contexts, intents and what starting one does.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x04000000
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public List<string> Categories { get; } = new List<string>();
        /// <summary>
        /// Never null here, unlike Android, where Extras is null until an extra is put.
        /// </summary>
        public Bundle Extras { get; } = new Bundle();
        /// <summary>For a chooser: the intent it offers.</summary>
        public Intent Target { get; private set; }

        /// <summary>
        /// Type and Data are set apart here; on Android, SetType clears Data and SetData clears
        /// Type.
        /// </summary>
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent PutExtra(string key, string value) { Extras.PutString(key, value); return this; }
        public string GetStringExtra(string key) => Extras.GetString(key);

        public static Intent CreateChooser(Intent target, string title)
        {
            // Android puts the target in the ExtraIntent extra; here it stays in Target, and only
            // the title is an extra.
            var chooser = new Intent(ActionChooser) { Target = target };
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString()
        {
            string text = Action;
            if (Data != null) text += " " + Data;
            if (Type != null) text += " type=" + Type;
            if (Target != null) text += " [" + GetStringExtra(ExtraTitle) + ": " + Target + "]";
            foreach (var key in Extras.KeySet())
                if (key != ExtraTitle) text += " " + key + "=" + Extras.Get(key);
            return text;
        }
    }

    public class Context : Java.Lang.Object
    {
        public virtual string PackageName => Application.Package;

        public Resources Resources { get; } = new Resources();

        /// <summary>Hands the intent to Android: the app that answers it starts.</summary>
        public virtual void StartActivity(Intent intent)
        {
            ActivityThread.Current.StartActivity(intent, -1);
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}
