using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonHybridApp.Data;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Xamarin.Forms;

namespace CommonHybridApp.ViewModel
{
    /// <summary>
    /// PUSH 목록 ViewModel (PushListPage)
    /// </summary>
    public class PushListViewModel
    {
        private readonly PushListPage page;
        // 다음에 가져올 페이지 (1 부터)
        private int nPage = 1;
        private bool isLoading = false;
        private bool isLastPage = false;

        public ObservableCollection<object> CollectionItems { get; } = new ObservableCollection<object>();

        /// <summary>
        /// 목록 마지막 항목이 보이면 다음 페이지 (InfiniteFlowView)
        /// </summary>
        public ICommand LoadMoreCommand { get; }

        public PushListViewModel(PushListPage page)
        {
            this.page = page;
            // CanExecute blocks a second load while one runs, and blocks any load after the last
            // page.
            LoadMoreCommand = new Command(async () => await LoadItems(), () => !isLoading && !isLastPage);

            // 첫 페이지
            Device.BeginInvokeOnMainThread(async () => await LoadItems());
        }

        private async Task LoadItems()
        {
            isLoading = true;
            await page.Overlay(true);

            PushListData pushListData = new PushListData();
            var list = await pushListData.Send(nPage);
            // A full page is taken to be 10 items. Fewer, or a failed request (null), ends paging,
            // so an exactly full last page costs one more empty request.
            if (list == null || list.Count < 10)
            {
                isLastPage = true;
            }

            if (list != null)
            {
                // 첫 페이지의 첫 PUSH 가 가장 최신: 확인한 PUSH 로 저장 (MainPage.NewPushCount)
                if (nPage == 1 && list.Count > 0)
                {
                    // Kept in memory and in Properties so the last-seen PUSH survives a restart.
                    GlobalVars.LAST_PUSH_IDX = list[0].Push_Idx;
                    Application.Current.Properties[GlobalVars.Prop_Push_Last_Index] = list[0].Push_Idx;
                    await Application.Current.SavePropertiesAsync();
                }

                foreach (PushListModel item in list)
                {
                    // 삭제한 PUSH 는 빼고 보여준다
                    if (await App.PushDelDatabase.GetModelFromPushIdx(item.Push_Idx) == null)
                    {
                        CollectionItems.Add(item);
                    }
                }
                // Advances only when a list came back.
                nPage++;
            }

            // Checked after every load, so the empty notice reflects all pages so far.
            page.SetNoList(CollectionItems.Count == 0);
            await page.Overlay(false);
            isLoading = false;
        }
    }
}
