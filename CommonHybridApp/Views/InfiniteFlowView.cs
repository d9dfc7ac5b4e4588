/*
 * Flow list that asks for more data when scrolling reaches the end. Each ItemAppearing event is
 * compared with the last element of ItemsSource, and on a match the bindable LoadMoreCommand runs
 * if it allows execution.
 */
using System.Windows.Input;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;

namespace CommonHybridApp.Views
{
    public class InfiniteFlowView : FlowListView
    {
        public InfiniteFlowView()
        {
            ItemAppearing += InfiniteListView_ItemAppearing;
        }

        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create<InfiniteFlowView, ICommand>(bp => bp.LoadMoreCommand, default(ICommand));

		public ICommand LoadMoreCommand
		{
			get { return (ICommand)GetValue(LoadMoreCommandProperty); }
			set { SetValue(LoadMoreCommandProperty, value); }
		}

        void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        	// Only an IList source is checked, and object == compares by reference, so a source of
        	// any other type never triggers loading.
        	var items = ItemsSource as System.Collections.IList;
            if (items != null && e.Item == items[items.Count - 1])
            {
                if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                    LoadMoreCommand.Execute(null);
            }
		}
    }
}
