using CommonHybridApp.Data;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonHybridApp.Views
{
    /// <summary>
    /// 약관 및 PUSH 수신 동의 (AppPermissionPage 확인 후 한 번)
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAgreement : ContentPage
    {
        public TermsAgreement()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            BindingContext = new MenuBarFontModel();

            var tapGestureRecognizerAgree = new TapGestureRecognizer();
            tapGestureRecognizerAgree.Tapped += (s, e) => {
                // Both labels go through OnAgree. Only the saved flag differs.
                OnAgree(true);
            };
            lblAgree.GestureRecognizers.Add(tapGestureRecognizerAgree);

            var tapGestureRecognizerDisagree = new TapGestureRecognizer();
            tapGestureRecognizerDisagree.Tapped += (s, e) => {
                OnAgree(false);
            };
            lblDisagree.GestureRecognizers.Add(tapGestureRecognizerDisagree);
        }

        /// <summary>
        /// 동의 여부를 저장하고 서버에 보낸 뒤, 닫고 수신 동의 안내를 띄운다.
        /// </summary>
        private async void OnAgree(bool isAgree)
        {
            // Saved to disk before the server call, so the choice is kept even if the send fails.
            Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok] = isAgree;
            Application.Current.Properties[GlobalVars.Prop_NotiReceiveAgreePage] = true;
            await Application.Current.SavePropertiesAsync();

            NoticeSettingData noticeSettingData = new NoticeSettingData();
            await noticeSettingData.Send();

            // Closes this modal first, so the popup appears over the page underneath rather than
            // over this one.
            await Navigation.PopModalAsync();
            await Navigation.PushPopupAsync(new NotiReceiveAgreePage());
        }
    }
}
