// Stand-in for the view the XAML uses from DLToolkit.Forms.Controls
// (DLToolkit.Forms.Controls.FlowListView, not served here).
using Xamarin.Forms;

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
