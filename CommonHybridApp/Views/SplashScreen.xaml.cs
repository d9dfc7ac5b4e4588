/*
 * Splash page that plays a logo animation and then replaces the application's main page with a
 * NavigationPage that wraps MainPage.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonHybridApp.Helper;

namespace CommonHybridApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreen : ContentPage
    {
        public SplashScreen()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Each step is awaited in turn: scale to 1 over 2000 ms, shrink to 0.9 over 1500 ms,
            // then grow to 150 over 1200 ms, about 4.7 seconds in all.
            await ImgLogo.ScaleTo(1, 2000);

            await ImgLogo.ScaleTo(0.9, 1500, Easing.Linear);

            await ImgLogo.ScaleTo(150, 1200, Easing.Linear);

            // Replacing MainPage, rather than pushing a page, takes the splash out of navigation
            // so it cannot be returned to.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }
    }
}
