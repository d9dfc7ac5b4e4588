/*
 * Popup that asks for first-run confirmation. Tapping the confirm view, or the close handler, runs
 * OnConfirm, which records consent and the install date, requests storage and camera permissions
 * on platforms other than iOS, opens the terms page if needed, and closes the popup. Notice
 * settings are sent once when the popup is created.
 */
using System;
using CommonHybridApp.Data;
using CommonHybridApp.Model;
using CommonHybridApp.Util;
using CommonHybridApp.Vars;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonHybridApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppPermissionPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public AppPermissionPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            BindingContext = new MenuBarFontModel();

            var closeGesture = new TapGestureRecognizer();
            closeGesture.Tapped += (s, e) =>
            {
                OnConfirm();
            };
            confirm.GestureRecognizers.Add(closeGesture);

            // The notice-settings request is queued on the main thread and not awaited, so the
            // constructor returns before it finishes and its result is discarded.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var noticeSettingData = new NoticeSettingData();
                await noticeSettingData.Send();
            });           
        }

        private async void OnClose(object sender, EventArgs e)
        {
            OnConfirm();
        }

        protected override bool OnBackgroundClicked()
        {
            return true;
        }

        protected override void OnAppearingAnimationEnd()
        {
            Content.FadeTo(1, 250);
        }

        protected override void OnDisappearingAnimationBegin()
        {
            Content.FadeTo(1, 250);
        }

        /// <summary>
        /// Confirm only queues its work, so the terms page push and the popup removal here can run
        /// before the permission request and property save.
        /// </summary>
        private async void OnConfirm()
        {
            Confirm();
            // The terms page opens only while the Prop_NotiReceiveAgreePage key is absent,
            // whatever value might be stored under it.
            if (!Application.Current.Properties.ContainsKey(GlobalVars.Prop_NotiReceiveAgreePage))
            {
                await Navigation.PushModalAsync(new TermsAgreement());
            }
            await PopupNavigation.Instance.PopAsync();
        }

        private void Confirm()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!Device.RuntimePlatform.Equals("iOS"))
                {
                    App.mPage.RequestPermissions(new Plugin.Permissions.Abstractions.Permission[] {
                                                 Plugin.Permissions.Abstractions.Permission.Storage,
                                                 Plugin.Permissions.Abstractions.Permission.Camera });
                }

                // DateUtils.Date("") is called twice, once for the global and once for the stored
                // property, so the two values come from separate calls.
                GlobalVars.INSTALL_DATE = DateUtils.Date("");
                Application.Current.Properties[GlobalVars.Prop_AppPermissionPage] = true;
                Application.Current.Properties[GlobalVars.Prop_InstallDate] = DateUtils.Date("");
                Application.Current.SavePropertiesAsync();

                App.RefreshToken();
            });
        }

    }
}
