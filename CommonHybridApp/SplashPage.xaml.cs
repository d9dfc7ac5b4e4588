/*
 * Splash content page built only from its XAML, adding no behavior of its own.
 */
using Xamarin.Forms;

namespace CommonHybridApp
{
    public partial class SplashPage : ContentPage
    {
        public SplashPage()
        {
            InitializeComponent();
        }
    }
}
