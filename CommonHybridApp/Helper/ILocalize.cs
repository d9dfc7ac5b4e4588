/*
 * Declares reading the current CultureInfo and setting a locale from a given CultureInfo.
 */
using System.Globalization;

namespace CommonHybridApp.Helper
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
