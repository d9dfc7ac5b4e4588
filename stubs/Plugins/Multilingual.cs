// Stand-in for Plugin.Multilingual (not served here): the UI culture the app sets, and the
// culture the device had when the app started.
using System.Globalization;

namespace Plugin.Multilingual
{
    public class Multilingual
    {
        private readonly CultureInfo deviceCulture = CultureInfo.CurrentUICulture;

        public CultureInfo DeviceCultureInfo => deviceCulture;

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
