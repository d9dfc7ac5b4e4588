// Stand-in for Android.Util: log lines go to the console; dp to pixels by the display's density.
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.WriteLine("[Log] " + tag + ": " + msg);
            return 0;
        }

        public static int Debug(string tag, string format, params object[] args) => Debug(tag, string.Format(format, args));
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2.75f;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // Sp is scaled by Density here, unlike Android, which scales sp by the font-scaled
            // ScaledDensity.
            return unit == ComplexUnitType.Px ? value : value * metrics.Density;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Names the app's Resource class (Resources/Resource.designer.cs).</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
    }
}
