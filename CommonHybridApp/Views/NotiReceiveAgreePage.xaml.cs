/*
 * Shows a popup confirming push-notification consent, with the install date, the app name as
 * sender, and a subscribed or unsubscribed message. The message is chosen from the stored
 * push-terms flag. Tapping the confirm label pops the popup through PopupNavigation.
 */
using CommonHybridApp.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonHybridApp.Vars;
using CommonHybridApp.Resource;

namespace CommonHybridApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotiReceiveAgreePage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public NotiReceiveAgreePage()
        {
            InitializeComponent();

            BindingContext = new MenuBarFontModel();

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                OnConfirm();
            };
            confirm.GestureRecognizers.Add(tapGestureRecognizer);

            lblDate.Text = GlobalVars.INSTALL_DATE;
            lblSender.Text = GlobalVars.APP_NAME;
            // The property is read through the indexer, so the push-terms key must already hold a
            // bool before this popup is built; a missing key makes the lookup throw.
            if ((bool)(Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok]))
            {
                lblPushAgree.Text = AppResources.push_agree_subscription;
            }
            else
            {
                lblPushAgree.Text = AppResources.push_agree_unsubscription;
            }
        }

        protected override bool OnBackgroundClicked()
        {
            return true;
        }

        protected override void OnAppearingAnimationEnd()
        {
            // Brings the content to full opacity once the appearing animation has finished.
            Content.FadeTo(1);
        }

        protected override void OnDisappearingAnimationBegin()
        {
            Content.FadeTo(1, 250);
        }

        private async void OnConfirm()
        {
            await PopupNavigation.Instance.PopAsync();           
        }
    }

}
