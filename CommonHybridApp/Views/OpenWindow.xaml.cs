/*
 * Modal page that hosts the Popup web view and loads GlobalVars.POPUP_URL into it. Tapping
 * lblClose pops the modal.
 */
using CommonHybridApp.Vars;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonHybridApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenWindow : ContentPage
    {
        CommonHybridApp.Views.Controls.HybridWebView hybridWebView;

        public OpenWindow()
        {
            InitializeComponent();

            var tapGestureRecognizerclose = new TapGestureRecognizer();
            tapGestureRecognizerclose.Tapped += (s, e) => {
                OnClose();
            };
            lblClose.GestureRecognizers.Add(tapGestureRecognizerclose);

        }

        /// <summary>
        /// The constructor sets no source, so the opener must call this to load the page.
        /// </summary>
        public void SetUrl()
        {
            Popup.Source = GlobalVars.POPUP_URL;
        }


        public async void OnClose()
        {
            await Navigation.PopModalAsync();
        }
    }
}
