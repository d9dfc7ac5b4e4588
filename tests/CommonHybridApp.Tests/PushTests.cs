/*
 * Tests the push list page against AppHost's test server: opening it from the main page, paging,
 * hiding locally deleted pushes, checking and deleting, following a detail link, the new-push
 * badge, token registration, and opening from a notification intent. UI reads and writes run on
 * the app's thread through host.Thread.Run. WaitFor polls until asynchronous loads and server
 * calls have landed. OpenList is the shared entry point and returns the page, its InfiniteFlowView
 * and the live ItemsSource. Cell and TapInCell build a row from the list's item template, so a
 * test can tap a view inside one row.
 */
using System.Collections;
using Android.Content;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using CommonHybridApp.Views;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace CommonHybridApp.Tests
{
    /// <summary>The push list, the new-push badge, and the push token and opened notifications.</summary>
    public class PushTests
    {
        /// <summary>
        /// Taps the main page's notification button and expects a PushListPage on the modal stack.
        /// It then waits until the list holds the expected number of items. If the wait fails, the
        /// message gives the actual count, e.g. "list has 10".
        /// </summary>
        static (PushListPage page, InfiniteFlowView list, IList items) OpenList(AppHost host, int count)
        {
            host.Tap(host.Main, "btnShowNotification");
            var page = Assert.IsType<PushListPage>(host.TopModal);
            var list = host.Find<InfiniteFlowView>(page, "pushList");
            var items = (IList)list.ItemsSource;
            // Items arrive from the server after the modal opens, so checking the count at once
            // could see an empty list.
            Assert.True(host.Thread.WaitFor(() => items.Count == count), "list has " + items.Count);
            return (page, list, items);
        }

        /// <summary>
        /// Reads each item's Push_Idx on the app thread in list order, so a test can compare the
        /// exact order the page shows.
        /// </summary>
        static int[] Indexes(AppHost host, IList items) => host.Thread.Run(() => items.Cast<PushListModel>().Select(p => p.Push_Idx).ToArray());

        /// <summary>The item's cell as the list shows it, and a tap on one of its views.</summary>
        static ViewCell Cell(AppHost host, InfiniteFlowView list, int index) => host.Thread.Run(() =>
            (ViewCell)((ITemplatedItemsView<Cell>)list).TemplatedItems.ActivateContent(index, ((IList)list.ItemsSource)[index]));

        /// <summary>
        /// Finds the named view inside the cell's content on the app thread, then taps it through
        /// the host.
        /// </summary>
        static void TapInCell(AppHost host, ViewCell cell, string name) => host.Tap(host.Thread.Run(() => cell.View.FindByName<View>(name)));

        [Fact]
        public void ListLeavesOutDeletedPushesAndLoadsTheNextPageAtTheEnd()
        {
            using var host = AppHost.WithServer().StartLoaded();
            // Records push 31 as deleted on the device before the list opens. The first page from
            // the server runs from 32 down to 23, ten pushes, and leaving out 31 shows nine.
            host.Thread.Run(() => App.PushDelDatabase.SaveModelAsync(new PushDelModel { Push_Idx = 31 }).Wait());

            var (page, list, items) = OpenList(host, 9);
            Assert.Equal(new[] { 32, 30, 29, 28, 27, 26, 25, 24, 23 }, Indexes(host, items));
            Assert.False(host.Find<Label>(page, "lblnolist").IsVisible);

            // The last of the nine cells appearing triggers the next page. Ten more pushes (22
            // down to 13) take the count from 9 to 19.
            host.Thread.Run(() => list.SendCellAppearing(Cell(host, list, 8)));
            Assert.True(host.Thread.WaitFor(() => items.Count == 19));
            Assert.Equal(13, Indexes(host, items).Last());

            // Reaching an earlier item loads nothing.
            host.Thread.Run(() => list.SendCellAppearing(Cell(host, list, 3)));
            // Settle lets pending work finish, so a load wrongly started by the earlier cell would
            // already show in the count.
            host.Thread.Settle();
            Assert.Equal(19, items.Count);
        }

        [Fact]
        public void EmptyListShowsTheNoListLabel()
        {
            // Empties the server's pushes array so the first page comes back with no items.
            using var host = AppHost.WithServer(data => data["pushes"].AsArray().Clear()).StartLoaded();
            var (page, _, _) = OpenList(host, 0);
            Assert.True(host.Thread.WaitFor(() => host.Find<Label>(page, "lblnolist").IsVisible));
        }

        [Fact]
        public void CheckOneCheckAllAndDeleteTheChecked()
        {
            using var host = AppHost.WithServer().StartLoaded();
            var (page, list, items) = OpenList(host, 10);

            // Tapping imgCheck in the first row sets Checked on its model and switches its icon
            // path to CHECK_ON.
            TapInCell(host, Cell(host, list, 0), "imgCheck");
            var first = (PushListModel)items[0];
            Assert.True(first.Checked);
            Assert.Equal(ResourceVars.CHECK_ON, first.CheckPath);

            // The test expects check-all to turn the already checked first item off and every
            // other item on.
            host.Tap(page, "lblCheckAll");
            Assert.True(host.Thread.WaitFor(() => !first.Checked));
            Assert.All(items.Cast<PushListModel>().Skip(1), p => Assert.True(p.Checked));

            // Deleting removes the nine checked rows, so only push 32 stays. Their indexes 23 to
            // 31 (Enumerable.Range(23, 9)) go into PushDelDatabase.
            host.Tap(page, "lblDelete");
            Assert.True(host.Thread.WaitFor(() => items.Count == 1));
            Assert.Equal(32, first.Push_Idx);
            var deleted = host.Thread.Run(() => App.PushDelDatabase.GetModelAsync().Result.Select(d => d.Push_Idx).OrderBy(i => i).ToArray());
            Assert.Equal(Enumerable.Range(23, 9), deleted);
        }

        [Fact]
        public void DetailOpensTheLinkInTheWebViewAndClosesTheList()
        {
            using var host = AppHost.WithServer().StartLoaded();
            var (_, list, items) = OpenList(host, 10);
            var push = (PushListModel)items[1];
            // The fixture's second push carries a link, so its row offers the detail view.
            Assert.True(push.ShowDetailView);

            // Tapping the detail label closes the list modal. The push's relative link then loads
            // in the main web view under BASE_DOMAIN.
            TapInCell(host, Cell(host, list, 1), "lblDetail");
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null));
            Assert.Equal(GlobalVars.BASE_DOMAIN + "/m/goods/view.php?goodsno=1031", host.WebView.Url);
        }

        [Fact]
        public void BadgeShowsNewPushesAndHidesOnceTheListWasSeenAlsoAfterARestart()
        {
            using var host = AppHost.WithServer();
            // Stores 30 as the last seen push before start. The server's newest is 32, so the
            // badge must show.
            host.Stored[GlobalVars.Prop_Push_Last_Index] = 30;
            host.StartLoaded();
            var badge = host.Find<Label>(host.Main, "lblNew");
            Assert.True(host.Thread.WaitFor(() => badge.IsVisible));

            var (page, _, _) = OpenList(host, 10);
            // Leaving the list through imgBack closes the modal and hides the badge.
            host.Tap(page, "imgBack");
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null && !badge.IsVisible));

            // A second start keeps the stored properties. LAST_PUSH_IDX is now 32, so nothing is
            // newer and the badge stays hidden.
            host.StartLoaded();
            Assert.Equal(32, GlobalVars.LAST_PUSH_IDX);
            Assert.False(host.Thread.Run(() => host.Find<Label>(host.Main, "lblNew").IsVisible));
        }

        [Fact]
        public void TokenReachesTheServerOnlyOnceTheShopNumberIsStored()
        {
            using var host = AppHost.WithServer().StartLoaded();
            // The first start sends no registration, although it stores the shop number during the
            // run.
            Assert.Empty(host.Registrations());

            // On the second start the shop number is already stored. Exactly one registration
            // arrives, with the plugin's token, the shop number and recv_notice "n". The device is
            // also subscribed to the Subscribe_Group topic.
            host.StartLoaded();
            Assert.True(host.Thread.WaitFor(() => host.Registrations().Count == 1));
            var registration = host.Registrations().Single();
            Assert.Equal(CrossFirebasePushNotification.Current.Token, (string)registration["fcm_token"]);
            Assert.Equal("156668", (string)registration["shopsno"]);
            Assert.Equal("n", (string)registration["recv_notice"]);
            Assert.Contains(GlobalVars.Subscribe_Group, CrossFirebasePushNotification.Current.Topics);
        }

        [Fact]
        public void OpenedNotificationOpensThePushListOnce()
        {
            using var host = AppHost.WithServer();
            // An intent with a "google.message_id" extra is treated as opened from a notification.
            var notification = new Intent().PutExtra("google.message_id", "0:1234");
            host.Start(notification);
            Assert.True(host.Thread.WaitFor(() => host.TopModal is PushListPage));

            // Pausing and resuming the activity must not push the list again, so the modal stack
            // keeps a single page.
            host.Thread.Pause();
            host.Thread.Resume();
            host.Thread.Settle();
            Assert.Single(host.Thread.Run(() => Xamarin.Forms.Application.Current.NavigationProxy.ModalStack));

            // After back closes the list, delivering the same intent through NewIntent opens the
            // list again.
            host.Thread.PressBack();
            Assert.True(host.Thread.WaitFor(() => host.TopModal == null));
            host.Thread.NewIntent(notification);
            Assert.True(host.Thread.WaitFor(() => host.TopModal is PushListPage));
        }
    }
}
