/*
 * Keeps the main activity in a static field that the constructor sets; RunMyWebView returns true
 * without doing anything with the URL.
 */
using Android.Content;
using Android.Views;
using Android.Runtime;
using Android.Graphics;
using Android.Util;
using Android.OS;
using Android.Widget;
using Xamarin.Forms;
using CommonHybridApp.Vars;
using Plugin.CurrentActivity;
using Android.Webkit;
using AndroidX.AppCompat.App;
using Android.App;
using CommonHybridApp.Helper;
using Android.Provider;

namespace CommonHybridApp.Droid.Helper
{
    public class RunHelper_Android : IRunHelper
    {
        /// <summary>
        /// Static, so every instance shares one value, and each newly constructed helper replaces
        /// the activity seen by all of them.
        /// </summary>
        public static MainActivity owner;
        public RunHelper_Android(MainActivity owner) { RunHelper_Android.owner = owner; }
        public bool RunMyWebView(string pageUrl)
        {
            return true;
        }
    }
}
