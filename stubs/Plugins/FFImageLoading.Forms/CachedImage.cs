// Stand-in for the view the XAML uses from Xamarin.FFImageLoading.Forms (not served here).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>An image view; caching is the platform's business.</summary>
    public class CachedImage : Image
    {
    }
}
