// Stand-in for Plugin.Multilingual (not served here): the UI culture the app sets, and the
// device's language (the culture the process started with, unless set as the user sets it).
using System.Globalization;

namespace Plugin.Multilingual
{
    public class Multilingual
    {
        public CultureInfo DeviceCultureInfo { get; set; } = CultureInfo.CurrentUICulture;

        public CultureInfo CurrentCultureInfo
        {
            get => CultureInfo.CurrentUICulture;
            set
            {
                CultureInfo.DefaultThreadCurrentUICulture = value;
                CultureInfo.CurrentUICulture = value;
            }
        }
    }

    public static class CrossMultilingual
    {
        public static Multilingual Current { get; } = new Multilingual();
    }
}
