// Stand-ins for the views the XAML uses from FFImageLoading.Forms and DLToolkit.Forms.Controls
// (Xamarin.FFImageLoading.Forms, DLToolkit.Forms.Controls.FlowListView; neither is served here).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>An image view; caching is the platform's business.</summary>
    public class CachedImage : Image
    {
    }
}

namespace DLToolkit.Forms.Controls
{
    /// <summary>A list of the items in ItemsSource, one cell each.</summary>
    public class FlowListView : ListView
    {
        public FlowListView() : base(ListViewCachingStrategy.RetainElement)
        {
        }
    }
}
