/*
 * Builds the menu and settings page, which is created once and shared through getInstance; each
 * call to getInstance refreshes the login and version labels. Taps on labels and images go through
 * gesture recognizers to OnButton, which closes the modal and passes a command string to
 * App.mPage.MenuClick. The notification switch stores its state in Application.Current.Properties
 * under the push-terms key, and the constructor reads that key back. Every change to the switch
 * also sends the settings through NoticeSettingData.
 */
using CommonHybridApp.Data;
using CommonHybridApp.Model;
using CommonHybridApp.Util;
using CommonHybridApp.Vars;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonHybridApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuBarPage : ContentPage
    {
        /// <summary>
        /// Cached instance returned by getInstance, so the switch and the gesture wiring built in
        /// the constructor are reused each time the menu opens.
        /// </summary>
        static MenuBarPage menuBarPage;
        public MenuBarPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            BindingContext = new MenuBarFontModel();
            ButtonSetting();
            // The key is absent until a choice has been stored, and the switch then keeps its XAML
            // default. The cast requires the stored value to be a bool.
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Terms_Push_Ok))
            {
                tgNoti.IsToggled = (bool)Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok];
            }
        }

        private void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            // When the platform reports notifications as disabled, the stored flag and the switch
            // are forced off no matter what the user chose.
            if (DependencyService.Get<CommonHybridApp.Helper.IRegisterNotification>().GetSettingNotification())
            {
                if (e.Value)
                {
                    Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok] = true;
                }
                else
                {
                    Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok] = false;
                }
            }
            else
            {
                Application.Current.Properties[GlobalVars.Prop_Terms_Push_Ok] = false;
                this.tgNoti.IsToggled = false;
            }
            // This runs in every branch, so the current flag is sent even when it was just forced
            // off.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var noticeSettingData = new NoticeSettingData();
                await noticeSettingData.Send();
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// The page is built only on the first call, but CheckInTime runs on every call, so the
        /// labels show the current App state each time the menu is handed out.
        /// </summary>
        public static MenuBarPage getInstance()
        {
            if (menuBarPage == null)
            {
                menuBarPage = new MenuBarPage();
            }
            menuBarPage.CheckInTime();
            return menuBarPage;
        }

        public void CheckInTime()
        {
            CheckLogin();
            CheckUpdate();
        }
        private void ButtonSetting()
        {
            var tapGestureRecognizer0 = new TapGestureRecognizer();
            tapGestureRecognizer0.Tapped += (s, e) => {
                OnButton("back");
            };
            imgBack.GestureRecognizers.Add(tapGestureRecognizer0);
            slBack.GestureRecognizers.Add(tapGestureRecognizer0);
            slBack1.GestureRecognizers.Add(tapGestureRecognizer0);

            var tapGestureRecognizer1 = new TapGestureRecognizer();
            tapGestureRecognizer1.Tapped += (s, e) => {
                OnButton("join");
            };
            lblJoin.GestureRecognizers.Add(tapGestureRecognizer1);

            var tapGestureRecognizer2 = new TapGestureRecognizer();
            tapGestureRecognizer2.Tapped += (s, e) => {
                OnButton("login");
            };
            lblLogin.GestureRecognizers.Add(tapGestureRecognizer2);

            var tapGestureRecognizer3 = new TapGestureRecognizer();
            tapGestureRecognizer3.Tapped += (s, e) => {
                OnButton("notice");
            };
            lblNotice.GestureRecognizers.Add(tapGestureRecognizer3);

            var tapGestureRecognizer4 = new TapGestureRecognizer();
            tapGestureRecognizer4.Tapped += (s, e) => {
                OnButton("inquire");
            };
            lblInquiry.GestureRecognizers.Add(tapGestureRecognizer4);

            var tapGestureRecognizer6 = new TapGestureRecognizer();
            tapGestureRecognizer6.Tapped += (s, e) => {
                OnButton("call");
            };

            var tapGestureRecognizer7 = new TapGestureRecognizer();
            tapGestureRecognizer7.Tapped += (s, e) => {
                OnButton("update");
            };
            lblUpdate.GestureRecognizers.Add(tapGestureRecognizer7);
            lblNewVer.GestureRecognizers.Add(tapGestureRecognizer7);
            // The test-mode entry is wired to the settings title only when GlobalVars.TEST_MODE is
            // set.
            if (GlobalVars.TEST_MODE)
            {
                var tapGestureRecognizer8 = new TapGestureRecognizer();
                tapGestureRecognizer8.Tapped += (s, e) => {
                    OnButton("testmode");
                };
                lblSettingTitle.GestureRecognizers.Add(tapGestureRecognizer8);
            }
        }

        protected void OnButton(string type)
        {
            // The login label also serves as logout: with member_seq 5 a tap sends "logout", and
            // with member_seq 0 it sends "login".
            if (type == "login" && App.mMemberModel.member_seq > 0)
            {
                type = "logout";
            }

            // The modal pop is not awaited, so MenuClick runs while the menu is still closing. The
            // param passed is always empty.
            Navigation.PopModalAsync();
            App.mPage.MenuClick(type, "");
        }

        /// <summary>
        /// Uses the same member_seq &gt; 0 rule as OnButton, so the label text and the command it
        /// sends stay in step.
        /// </summary>
        void CheckLogin()
        {
            if (App.mMemberModel.member_seq > 0)
            {
                lblJoin.IsVisible = false;
                lblLogin.Text = "로그아웃";
            }
            else
            {
                lblJoin.IsVisible = true;
                lblLogin.Text = "로그인";
            }

        }

        void CheckUpdate()
        {
            lblCurrentVer.Text = App.mAppModel.currentVer;
            lblNewVer.Text = App.mAppModel.version;
            int ver = 0;
            // The comparison runs only when both version strings are present; otherwise ver stays
            // 0 and the update label is hidden.
            if (App.mAppModel != null && App.mAppModel.version != null && App.mAppModel.currentVer != null)
            {
                ver = CalcType.Version(lblCurrentVer.Text, lblNewVer.Text);
            }
            // Only a positive comparison result shows the update label.
            if (ver > 0)
            {
                lblUpdate.IsVisible = true;
            }
            else
            {
                lblUpdate.IsVisible = false;
            }

            // A negative result replaces the displayed newest version with the current one, so the
            // shown newest version is never the smaller value.
            if (ver < 0)
            {
                lblNewVer.Text = lblCurrentVer.Text;
            }
        }

        void PushSetting()
        {

        }
    }
}
