/*
 * Test-mode setup screen: the user enters a site domain, looks up its shop number (or takes a
 * fixed fallback), sets flags, then starts the app with those values. The page's TestConfigModel
 * is both the binding context and the one source copied into the static GlobalVars and AppVars
 * settings. Control runs from lookup (OnCheckShopSno) to start (OnRunTestApp), which checks the
 * shop number with the server and, on success, switches the main page and stores the settings
 * under TEST_ keys. GetTestInfo reads those keys back in the constructor, so a later visit to this
 * page starts with the last successful configuration.
 */
using System;
using System.Threading.Tasks;
using CommonHybridApp.Data;
using CommonHybridApp.Helper;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Xamarin.Forms;

namespace CommonHybridApp
{
    public partial class TestConfigPage : ContentPage
    {
        /// <summary>
        /// Snapshot of UseCache taken once in the constructor, after saved settings are restored;
        /// later changes to UseCache on the model do not update it.
        /// </summary>
        public bool bypass;

        private ShopSnoData shopsnoData = new ShopSnoData();
        private TestConfigModel testConfigModel = new TestConfigModel();

        /// <summary>
        /// Fallback shop number that OnGetDefShopsno puts into the model, together with
        /// UseTmpShopsno, which OnRunTestApp passes on as WITHOUT_SHOPSNO.
        /// </summary>
        private string defaultShopsno = "156668";

        public TestConfigPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = testConfigModel;

            // The model is already bound when GetTestInfo fills it from saved properties, and
            // bypass is read only afterward, so it reflects a stored UseCache rather than the
            // model's initial value.
            GetTestInfo();
            bypass = testConfigModel.UseCache;
        }

        /// <summary>
        /// A shop number looked up for the previous domain, and the lookup itself, are cleared
        /// whenever the domain text changes.
        /// </summary>
        public void OnDomainChanged(object sender, EventArgs e)
        {
            testConfigModel.ShopSno = "";
            testConfigModel.CheckDomain = false;
        }

        /// <summary>
        /// Looks up the shop number for the entered domain; a blank or whitespace-only domain
        /// clears the shop number and stops with an alert before any request is made.
        /// </summary>
        public void OnCheckShopSno(object sender, EventArgs e)
        {
            if (testConfigModel.Domain.Trim().Equals(""))
            {
                testConfigModel.ShopSno = "";
                DisplayAlert("오류", "도메인을 입력하세요.", "확인");
                return;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                // BASE_DOMAIN is assigned before Send, so anything that reads it during the lookup
                // sees the domain being checked, and it keeps that value even if the lookup fails.
                GlobalVars.BASE_DOMAIN = testConfigModel.Domain;

                var m = await shopsnoData.Send();
                // A null response and an empty shopsno are handled alike; this branch leaves
                // CheckDomain as it was, so a domain cleared by OnDomainChanged stays unchecked.
                if (m == null || m.shopsno.Equals(""))
                {
                    testConfigModel.ShopSno = "";
                    testConfigModel.UseTmpShopsno = false;
                    await DisplayAlert("오류", "샵번호가 없습니다.", "확인");
                }
                else
                {
                    testConfigModel.ShopSno = m.shopsno;
                    // CheckDomain is set only here and when restored from saved settings, cleared
                    // when the domain changes, and OnRunTestApp requires it.
                    testConfigModel.CheckDomain = true;
                    // A looked-up number replaces any fallback set by OnGetDefShopsno, so that
                    // fallback's flag is cleared.
                    testConfigModel.UseTmpShopsno = false;
                    await DisplayAlert("알림", "샵번호 조회완료.", "확인");
                }
            });
        }

        /// <summary>
        /// Fills in the fallback number without a lookup and leaves CheckDomain untouched, so
        /// OnRunTestApp still needs a successful domain lookup. A lookup done after this overwrites
        /// the number and clears UseTmpShopsno. Example: check the domain first, then take the
        /// default, and you get ShopSno 156668 with UseTmpShopsno true.
        /// </summary>
        public void OnGetDefShopsno(object sender, EventArgs e)
        {
            testConfigModel.ShopSno = defaultShopsno;
            testConfigModel.UseTmpShopsno = true;
        }

        /// <summary>
        /// Checks, in order, for a checked domain, a non-blank shop number and a non-blank API
        /// domain, then asks the server through ValidateShopSno before starting.
        /// </summary>
        public async void OnRunTestApp(object sender, EventArgs e)
        {
            if (!testConfigModel.CheckDomain)
            {
                await DisplayAlert("오류", "도메인을 조회하세요.", "확인");
                return;
            }

            if (testConfigModel.ShopSno.Trim().Equals(""))
            {
                await DisplayAlert("오류", "샵번호를 조회하세요.", "확인");
                return;
            }

            // These globals are written before the API domain check, so they keep the new values
            // even when that check below returns early.
            AppVars.BASE_DOMAIN = testConfigModel.Domain;
            GlobalVars.BASE_DOMAIN = testConfigModel.Domain;
            GlobalVars.SHOPSNO = testConfigModel.ShopSno;
            GlobalVars.FLAG_PUSH_TEST = testConfigModel.UsePushTest;
            GlobalVars.DOMAIN_OUTSOURCE = testConfigModel.UseOutsourcePopup;
            GlobalVars.TEST_SHOPSNO = testConfigModel.ShopSno;
            GlobalVars.WITHOUT_SHOPSNO = testConfigModel.UseTmpShopsno;

            // The API domain is stored in GlobalVars trimmed, while SaveTestInfo stores the
            // model's untrimmed text.
            if (!testConfigModel.ApiDomain.Trim().Equals(""))
            {
                GlobalVars.API_DOMAIN = testConfigModel.ApiDomain.Trim();
            }
            else
            {
                await DisplayAlert("오류", "API 도메인을 입력하세요.", "확인");
                return;
            }

            // Validation runs after API_DOMAIN is set, so code that reads it during the request
            // sees the value just entered.
            if (await ValidateShopSno())
            {
                await DisplayAlert("알림", "테스트모드 시작.", "확인");
                AppStart();
            }
            else
            {
                await DisplayAlert("오류", "등록 된 샵번호가 아닙니다.", "확인");
            }
        }

        /// <summary>
        /// Only a missing response or a result of -1 counts as invalid; any other result value,
        /// such as 0 or 1, passes.
        /// </summary>
        private async Task<bool> ValidateShopSno()
        {
            bool result = true;
            var appInfoData = new AppInfoData();
            var m = await appInfoData.Send();

            if (m == null || m.result == -1)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Writes every model field under TEST_ keys that match those GetTestInfo reads; TEST_MODE
        /// is the marker GetTestInfo checks before reading any of them.
        /// </summary>
        private void SaveTestInfo()
        {
            Application.Current.Properties["TEST_MODE"] = true;
            Application.Current.Properties["TEST_Domain"] = testConfigModel.Domain;
            Application.Current.Properties["TEST_ShopSno"] = testConfigModel.ShopSno;
            Application.Current.Properties["TEST_UsePushTest"] = testConfigModel.UsePushTest;
            Application.Current.Properties["TEST_UseOutsourcePopup"] = testConfigModel.UseOutsourcePopup;
            Application.Current.Properties["TEST_UseTmpShopsno"] = testConfigModel.UseTmpShopsno;
            Application.Current.Properties["TEST_CheckDomain"] = testConfigModel.CheckDomain;
            Application.Current.Properties["TEST_ApiDomain"] = testConfigModel.ApiDomain;
            Application.Current.Properties["TEST_UseCache"] = testConfigModel.UseCache;
        }

        /// <summary>
        /// Restores each saved field on its own and copies most of them into the globals;
        /// CheckDomain and UseCache go only to the model. Without TEST_MODE nothing is read and the
        /// model keeps its defaults.
        /// </summary>
        private void GetTestInfo()
        {
            if (Application.Current.Properties.ContainsKey("TEST_MODE"))
            {
                if (Application.Current.Properties.ContainsKey("TEST_Domain"))
                {
                    testConfigModel.Domain = Application.Current.Properties["TEST_Domain"].ToString();
                    AppVars.BASE_DOMAIN = testConfigModel.Domain;
                    GlobalVars.BASE_DOMAIN = testConfigModel.Domain;
                }
                if (Application.Current.Properties.ContainsKey("TEST_ShopSno"))
                {
                    testConfigModel.ShopSno = Application.Current.Properties["TEST_ShopSno"].ToString();
                    GlobalVars.SHOPSNO = testConfigModel.ShopSno;
                    GlobalVars.TEST_SHOPSNO = testConfigModel.ShopSno;
                }
                if (Application.Current.Properties.ContainsKey("TEST_UsePushTest"))
                {
                    testConfigModel.UsePushTest = (bool)Application.Current.Properties["TEST_UsePushTest"];
                    GlobalVars.FLAG_PUSH_TEST = testConfigModel.UsePushTest;
                }
                if (Application.Current.Properties.ContainsKey("TEST_UseOutsourcePopup"))
                {
                    testConfigModel.UseOutsourcePopup = (bool)Application.Current.Properties["TEST_UseOutsourcePopup"];
                    GlobalVars.DOMAIN_OUTSOURCE = testConfigModel.UseOutsourcePopup;
                }
                if (Application.Current.Properties.ContainsKey("TEST_UseTmpShopsno"))
                {
                    testConfigModel.UseTmpShopsno = (bool)Application.Current.Properties["TEST_UseTmpShopsno"];
                    GlobalVars.WITHOUT_SHOPSNO = testConfigModel.UseTmpShopsno;
                }
                if (Application.Current.Properties.ContainsKey("TEST_CheckDomain"))
                {
                    testConfigModel.CheckDomain = (bool)Application.Current.Properties["TEST_CheckDomain"];
                }
                if (Application.Current.Properties.ContainsKey("TEST_ApiDomain"))
                {
                    testConfigModel.ApiDomain = Application.Current.Properties["TEST_ApiDomain"].ToString();
                    GlobalVars.API_DOMAIN = testConfigModel.ApiDomain;
                }
                if (Application.Current.Properties.ContainsKey("TEST_UseCache"))
                {
                    testConfigModel.UseCache = (bool)Application.Current.Properties["TEST_UseCache"];
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Always returns true, so the back button never pops this page. An ACTIVITY_CLOSE of 1
        /// shows the close message, values above 1 close the app, and 0 or less does nothing.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (GlobalVars.ACTIVITY_CLOSE == 1)
            {
                DependencyService.Get<IMessageHelper>().LongAlert(ResourceVars.CLOSE_MESSAGE);
            }
            if (GlobalVars.ACTIVITY_CLOSE > 1)
            {
                var appClose = DependencyService.Get<IAppCloseHelper>();
                if (appClose != null)
                {
                    appClose.CloseApp();
                }
            }
            return true;
        }

        /// <summary>
        /// SetMainPage runs before SaveTestInfo and exceptions are swallowed, so if the token
        /// refresh or page switch throws, the settings are not stored and no error is shown after
        /// the start alert.
        /// </summary>
        private void AppStart()
        {
            try
            {
                App.RefreshToken();
                App.SetMainPage("");
                SaveTestInfo();
            }
            catch (Exception) { }
        }
    }
}
