/*
 * Lists received push messages through PushListViewModel, which gets a reference to this page.
 * Taps on the back controls, delete and check-all all go through OnButtonClick, and so does the
 * hardware back button. OnButtonClick runs each action on the main thread. Delete first records
 * each checked item's Push_Idx in PushDelDatabase and then removes the item from the bound
 * collection. Check-all flips each item's check state and its icon.
 */
using CommonHybridApp.Model;
using CommonHybridApp.UIElements;
using CommonHybridApp.Vars;
using CommonHybridApp.ViewModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonHybridApp.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushListPage : ContentPage
    {
        PushListViewModel _pushListViewModel;

        public PushListPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            _pushListViewModel = new PushListViewModel(this);
            BindingContext = _pushListViewModel;
            OnButtonSetting();
        }

        private void OnButtonSetting()
        {
            var tapGestureRecognizer0 = new TapGestureRecognizer();
            tapGestureRecognizer0.Tapped += (s, e) => {
                OnButtonClick("close");
            };
            imgBack.GestureRecognizers.Add(tapGestureRecognizer0);
            slBack.GestureRecognizers.Add(tapGestureRecognizer0);
            slBack1.GestureRecognizers.Add(tapGestureRecognizer0);

            var tapGestureRecognizer1 = new TapGestureRecognizer();
            tapGestureRecognizer1.Tapped += (s, e) => {
                OnButtonClick("delete");
            };
            lblDelete.GestureRecognizers.Add(tapGestureRecognizer1);

            var tapGestureRecognizer2 = new TapGestureRecognizer();
            tapGestureRecognizer2.Tapped += (s, e) => {
                OnButtonClick("checkall");
            };
            lblCheckAll.GestureRecognizers.Add(tapGestureRecognizer2);
        }

        /// <summary>
        /// Returning true consumes the back press, so closing takes the same path as the back
        /// controls, including the push-count refresh.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            OnButtonClick("close");
            return true;
        }

        private async void OnButtonClick(string action)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (action == "close")
                {
                    // The main page's new-push count is refreshed before this modal is popped.
                    App.mPage.NewPushCount();
                    await Navigation.PopModalAsync();
                }
                else if (action == "delete")
                {
                    OnDeleteItems();
                }
                else if (action == "checkall")
                {
                    OnCheckAll();
                }
            });
        }

        private async void OnDeleteItems()
        {
            if (_pushListViewModel.CollectionItems == null)
            {
                return;
            }

            // Walks backward so each removal leaves the indices still to visit unchanged. For
            // example, with three items where indices 1 and 2 are checked, index 2 goes first,
            // then 1, and index 0 is kept.
            for (int i = _pushListViewModel.CollectionItems.Count - 1; i >= 0; i--)
            {
                PushListModel item = (PushListModel)_pushListViewModel.CollectionItems[i];
                if (item.Checked)
                {
                    PushDelModel model = new PushDelModel();
                    model.Push_Idx = item.Push_Idx;
                    // The item is removed from the list only after its delete record has been
                    // saved.
                    await App.PushDelDatabase.SaveModelAsync(model);

                    _pushListViewModel.CollectionItems.Remove(item);
                }
            }
        }

        private void OnCheckAll()
        {
            if (_pushListViewModel.CollectionItems == null)
            {
                return;
            }

            // Each item is toggled on its own rather than all being set to checked. For example,
            // with one item checked and one unchecked, the result swaps them.
            foreach (PushListModel item in _pushListViewModel.CollectionItems)
            {
                if (item.Checked)
                {
                    item.Checked = false;
                    item.CheckPath = ResourceVars.CHECK_OFF;
                }
                else
                {
                    item.Checked = true;
                    item.CheckPath = ResourceVars.CHECK_ON;
                }
            }
        }

        public async Task Overlay(bool isBusy)
        {
        }

        /// <summary>
        /// Shows the no-list label when isNoList is true and hides it otherwise.
        /// </summary>
        public void SetNoList(bool isNoList)
        {
            lblnolist.IsVisible = isNoList;
        }
    }
}
