[assembly: global::Android.Runtime.ResourceDesignerAttribute("CommonHybridApp.Droid.Resource", IsApplication = true)]

namespace CommonHybridApp.Droid
{
    /// <summary>
    /// Ids of the app's resources (Resources/layout/*.xml).
    /// </summary>
    public partial class Resource
    {
        public partial class Id
        {
            public const int btnClose = 0x7f0a0001;
            public const int layoutBox = 0x7f0a0002;
            public const int textViewTitle = 0x7f0a0003;
            public const int transView = 0x7f0a0004;
            public const int webView = 0x7f0a0005;
        }

        public partial class Layout
        {
            public const int view_window_open_dialog = 0x7f0d0001;
        }
    }
}
