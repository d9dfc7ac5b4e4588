/*
 * Declares RunMyWebView, which takes a page url and returns a bool result.
 */
namespace CommonHybridApp.Helper
{
    public interface IRunHelper
    {
        bool RunMyWebView(string pageUrl);
    }
}
