/*
 * Runs the main page of a hybrid app: a web view framed by a native navigation bar. The
 * constructor shows a permission popup unless it was already accepted. It then queues startup on
 * the main thread. CheckVersion fills the static App.mAppModel, which GetDeviceModel and
 * LoadWebView read afterwards, so that order must hold. LoadWebView puts member values from
 * App.mMemberModel into the start URL and routes page messages to Result, which drives the
 * progress bar or hands them to DataJavascript. Web view commands such as back, refresh and home
 * are sent by assigning a fresh RandomNum.Calc string to a hybridWebView property rather than by
 * calling a method.
 */
using CommonHybridApp;
using CommonHybridApp.Helper;
using CommonHybridApp.Model;
using CommonHybridApp.Views;
using CommonHybridApp.Vars;
using CommonHybridApp.Data;
using CommonHybridApp.Util;
using CommonHybridApp.Views.Controls;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using System.Net.Http;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;


using FFImageLoading.Forms;

namespace CommonHybridApp
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Set while OpenNotificationPopup awaits its modal push, so a call that arrives meanwhile
        /// re-arms GlobalVars.openPushFlag instead of opening a second list.
        /// </summary>
        private bool isCalledPopup = false;
        private double imgHeight = 0;
        /// <summary>
        /// Base of the start URL; LoadWebView appends the page address and member query parameters
        /// to it.
        /// </summary>
        private string mHomeUrl = GlobalVars.BASE_DOMAIN;
        /// <summary>
        /// Binding context of the page; OnSizeAllocated writes the grid row weights here and then
        /// copies them to the row definitions.
        /// </summary>
        MainUIModel mainUIModel = new MainUIModel();
        public MainPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = mainUIModel;

            // Runs before StartApp, so the permission popup is requested before any network work
            // starts; the push is not awaited.
            ShowAppRightPage();
            StartApp();
        }

        private void StartApp()
        {
            // The async lambda is queued on the main thread, so the constructor returns before the
            // network calls finish, and DisplayAlert and control updates run on the UI thread.
            Device.BeginInvokeOnMainThread(async () => {
                // The steps below read App.mAppModel, so they run only after CheckVersion has
                // filled it; it returns false only when the version field is an empty string.
                if (await CheckVersion())
                {
                    GetDeviceModel();
                    SetNavigatorEvent();
                    // 신규 알림 카운트
                    NewPushCount();
                    LoadWebView();

                } else {
                    // Reached when the app info carries an empty version; no web view is loaded in
                    // that case.
                    await DisplayAlert("알림", "앱 정보가 없습니다.", "확인");
                }
            });
        }

        /// <summary>
        /// Returns true unless the reply's version is "", including after the refusal, expiry and
        /// update prompts below. The update prompt never blocks startup.
        /// </summary>
        private async Task<bool> CheckVersion()
        {
                #region Version 관련
                         
           // 앱 스토어에 등록된 샵번호로 앱 정보 가져옴
                GlobalVars.SHOPSNO = (await App.mShopsnoData.Send()).shopsno;

                // Stored in the static App.mAppModel, which GetDeviceModel, LoadWebView and the
                // startup check in StartApp all read later.
                App.mAppModel = await App.mAppInfoData.Send();

            // end is read before result is checked, so the reply must carry period even when
            // result is -1.
            DateTime time_a = App.mAppModel.period.end;
            // DateTime.Compare(end, now) is negative when the end lies before now; for example, an
            // end one day before now gives a negative result and shows the expiry alert.
            DateTime time_b = DateTime.Now;
            // A result of -1 carries the server's message, which is shown before the close is
            // requested.
            if (App.mAppModel.result == -1)
            { 
                await DisplayAlert("알림", App.mAppModel.msg, "확인");

                // DependencyService.Get returns null when no implementation is registered on the
                // platform, which the null check covers.
                IAppCloseHelper closeHelper = DependencyService.Get<IAppCloseHelper>();
                if (closeHelper != null)
                {
                    closeHelper.CloseApp();
                }
            }
            else if (Device.RuntimePlatform != "Android" && DateTime.Compare(time_a, time_b) < 0 )
            { 
                    await DisplayAlert("알림", "만료일이 지났습니다.", "확인");
                IAppCloseHelper closeHelper = DependencyService.Get<IAppCloseHelper>();
                if (closeHelper != null)
                {
                    closeHelper.CloseApp();
                }
            }

            // Restores persisted values into GlobalVars; the casts require the stored objects to
            // be a string and an int. LAST_PUSH_IDX is what NewPushCount compares new pushes
            // against.
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_InstallDate))
            {
                GlobalVars.INSTALL_DATE = (string)Application.Current.Properties[GlobalVars.Prop_InstallDate];
            }
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Push_Last_Index))
            {
                GlobalVars.LAST_PUSH_IDX = (int)Application.Current.Properties[GlobalVars.Prop_Push_Last_Index];
            }

            #endregion

            string currentVersion = App.mAppModel.currentVer;
            string latestVersion = App.mAppModel.version;

            // 신규버전 체크하지 않음
            if (App.mAppModel.version == "") {
                return false;
            }

            int icheckVerion = 0;
            if (App.mAppModel != null)
            {
                if (App.mAppModel.currentVer != null && App.mAppModel.version != null)
                {
                    // Only a positive result from CalcType.Version triggers the update prompt;
                    // zero and negative results fall through.
                    icheckVerion = CalcType.Version(currentVersion, latestVersion);
                }
            }

            if (icheckVerion > 0)
            {        
                var resultYn = await DisplayAlert(ResourceVars.NEW_VERSION_TITLE, ResourceVars.NEW_VERION_MESSAGE, ResourceVars.NEW_VERION_ACCEPT, ResourceVars.NEW_VERSION_CANCEL);
                // Accepting opens the store through the platform helper; declining still returns
                // true, and startup goes on.
                if (resultYn) {
                    DependencyService.Get<IGoToStoreHelper>().LauncherStore();
                }
            }

            return true;

        }
        

        /// <summary>
        /// Styles the navigation bar from App.mAppModel.naviation, so it must run after
        /// CheckVersion. The background string goes through ColorTypeConverter, which accepts forms
        /// such as a hex string like #FF0000; an empty or null value keeps the XAML color.
        /// </summary>
        private void GetDeviceModel()
        {
            ColorTypeConverter converter = new ColorTypeConverter();

            if (App.mAppModel.naviation.background != null && App.mAppModel.naviation.background != "")
            {
                navigationBar.BackgroundColor = (Color)converter.ConvertFromInvariantString(App.mAppModel.naviation.background);
            }

            // Both navigation images use the same source; only their Aspect differs by platform
            // and model below.
            navbackground.Source = App.mAppModel.naviation.url;
            navigationBg.Source  = App.mAppModel.naviation.url;

            // Spaces are removed so the Contains checks work on compact names; for example,
            // "iPhone 12 Pro" becomes "iPhone12Pro" and matches "iPhone12".
            string model = DependencyService.Get<IDeviceModelHelper>().GetModel().Replace(" ", "");

            // iOS Device 별 교정팩터
            if (Device.RuntimePlatform == "iOS")
            {
                
                // Matches a 12.9 iPad model string without "2nd", or an iPhone X, 11, 12 or 13
                // family name. Inside, iPhones switch both images to AspectFit, and iPads only
                // enlarge the new-push badge.
                if ((model.Contains("iPad") && model.Contains("12.9") && !model.Contains("2nd")) // iPad ProMax2
                    || model.Contains("iPhoneX") || model.Contains("iPhone11") || model.Contains("iPhone12")
                    || model.Contains("iPhone13")
                    )
                {
                    if (!model.Contains("iPad"))
                    {
                        navbackground.Aspect = Aspect.AspectFit;
                        navigationBg.Aspect = Aspect.AspectFit;
                    }
                    else
                    {
                        lblNew.FontSize = 18;
                    }
                }

            }
            else if (Device.RuntimePlatform == "Android")
            {
                // Android fills the background image but fits the foreground image.
                navbackground.Aspect = Aspect.AspectFill;
                navigationBg.Aspect = Aspect.AspectFit;
            }
        }
        /// <summary>
        /// Maps each navigation control to an OnButtonClick command string. The notification
        /// recognizer is attached to both btnShowNotification and lblNew, so tapping the badge also
        /// opens the list. It is called once from StartApp; a second call would add duplicate
        /// recognizers, and each tap would then fire twice.
        /// </summary>
        private void SetNavigatorEvent()
        {
            var tapGestureRecognizerBack = new TapGestureRecognizer();
            tapGestureRecognizerBack.Tapped += (s, e) => {                
                OnButtonClick("back");
            };
            btnBack.GestureRecognizers.Add(tapGestureRecognizerBack);

            var tapGestureRecognizerRefresh = new TapGestureRecognizer();
            tapGestureRecognizerRefresh.Tapped += (s, e) => {
                OnButtonClick("refresh");
            };
            btnRefresh.GestureRecognizers.Add(tapGestureRecognizerRefresh);

            var tapGestureRecognizerHome = new TapGestureRecognizer();
            tapGestureRecognizerHome.Tapped += (s, e) => {
                OnButtonClick("home");
            };
            btnHome.GestureRecognizers.Add(tapGestureRecognizerHome);


            var tapGestureRecognizerShare = new TapGestureRecognizer();
            tapGestureRecognizerShare.Tapped += (s, e) => {
                OnButtonClick("share");
            };
            btnShare.GestureRecognizers.Add(tapGestureRecognizerShare);


            var tapGestureRecognizerShowNotification = new TapGestureRecognizer();
            tapGestureRecognizerShowNotification.Tapped += (s, e) => {
                OnButtonClick("shownotification");
            };
            btnShowNotification.GestureRecognizers.Add(tapGestureRecognizerShowNotification);
            lblNew.GestureRecognizers.Add(tapGestureRecognizerShowNotification);
            
         
            var tapGestureRecognizerMenu = new TapGestureRecognizer();
            tapGestureRecognizerMenu.Tapped += (s, e) => {
                OnButtonClick("menubar");
            };
            btnMenuBar.GestureRecognizers.Add(tapGestureRecognizerMenu);
        }

        /// <summary>
        /// Shows AppPermissionPage as a popup unless the "AppPermissionPage" property exists and is
        /// true; a missing key counts as not shown yet. This method does not set that key.
        /// </summary>
        private async void ShowAppRightPage()
        {
            bool isShow = true;
            if (Application.Current.Properties.ContainsKey("AppPermissionPage")  && (bool)Application.Current.Properties["AppPermissionPage"])
            {
                isShow = false;
            }

            if (isShow) {
                Navigation.PushPopupAsync(new AppPermissionPage());
            }
        }

        /// <summary>
        /// Fetches push list page 0 and compares only its first element's Push_Idx with
        /// GlobalVars.LAST_PUSH_IDX. For example, with a stored index of 40 and a first item of 42,
        /// the badge appears; with 40 it is hidden. A null or empty list returns early and leaves
        /// the badge as it was.
        /// </summary>
        public async void NewPushCount()
        {
            PushListData pushListData = new PushListData();

            List<PushListModel> list = await pushListData.Send(0);
            if (list == null)
            {
                return;
            }

            int pushCount = list.Count;
            if (pushCount <= 0)
            {
                return;
            }

            PushListModel model = list[0];

            if (model.Push_Idx > GlobalVars.LAST_PUSH_IDX) {

                lblNew.IsVisible = true;

                // 최신값 저장
                if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Push_Last_Index))
                {
                   // The index is written only when the key already exists in Properties;
                   // GlobalVars.LAST_PUSH_IDX itself is not changed here.
                   Application.Current.Properties[GlobalVars.Prop_Push_Last_Index] = model.Push_Idx;
                }
                
            }
            else
            {
                lblNew.IsVisible = false;
            }

        }
        /// <summary>
        /// Dispatches navigation bar commands. Back, refresh and home first call Overlay(true) and
        /// then assign a new RandomNum.Calc string to the matching web view property. An unknown
        /// type string does nothing.
        /// </summary>
        public async void OnButtonClick(string type)
        {
            if (type == "back")
            {
                Overlay(true);
                hybridWebView.GoBack = RandomNum.Calc().ToString();
            }
            else if (type == "refresh")
            {
                Overlay(true);
                hybridWebView.Refresh = RandomNum.Calc().ToString();
            }
            else if (type == "home")
            {
                Overlay(true);
                hybridWebView.Home = RandomNum.Calc().ToString();
            }
            else if (type == "share")
            {
                // Shares the URL last recorded in GlobalVars.WEBVIEW_CURRENT_URL through
                // Xamarin.Essentials.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = GlobalVars.WEBVIEW_CURRENT_URL
                });
            }
            else if(type == "shownotification")
            {
                await Navigation.PushModalAsync(new PushListPage());
            }
            else if (type == "menubar")
            {
                // Pushes the page returned by MenuBarPage.getInstance rather than a new page
                // object.
                await Navigation.PushModalAsync(MenuBarPage.getInstance());
            }
            else if (type == "link")
            {
                for(int i=0; i< 1000; i++)
                {
                    for (int j = 0; j < 1000; j++)
                    {
                    }
                }
                // Points the web view at GlobalVars.POPUP_URL.
                hybridWebView.Uri = GlobalVars.POPUP_URL;
            }
        }

        /// <summary>
        /// Handles menu actions. Most of them point the web view at BASE_DOMAIN plus a fixed path;
        /// "update" opens the store, "call" dials and "testmode" opens the test page. An unknown
        /// action does nothing.
        /// </summary>
        public void MenuClick(string action, string param = "")
        {
            if (action == "join")
            {
                hybridWebView.Uri = GlobalVars.BASE_DOMAIN + GlobalVars.MEMBER_AGREEMENT;
            }
            else if(action == "login")
            {
                hybridWebView.Uri = GlobalVars.BASE_DOMAIN + GlobalVars.MEMBER_LOGIN;
            }
            else if (action == "logout")
            {
                // The URL is built before the member fields are cleared, so the current channel is
                // still sent; trnd adds the current time, so each logout URL differs.
                hybridWebView.Uri = GlobalVars.BASE_DOMAIN + GlobalVars.MEMBER_LOGOUT + $"?channel={App.mMemberModel.channel}&direct=1&trnd={DateTime.Now.ToString()}";
                
                // Clearing these means later reads of App.mMemberModel, such as LoadWebView's
                // query, see logged-out values: an empty key, auto_login "n" and member_seq 0.
                App.mMemberModel.key = "";
                App.mMemberModel.auto_login = "n";
                App.mMemberModel.member_seq = 0;
            }
            else if (action == "notice")
            {
                hybridWebView.Uri = GlobalVars.BASE_DOMAIN + GlobalVars.BOARD_NOTICE;
            }
            else if (action == "inquire")
            {
                hybridWebView.Uri = GlobalVars.BASE_DOMAIN + GlobalVars.MYQNA_CATALOG;
            }
            else if (action == "update")
            {
                DependencyService.Get<IGoToStoreHelper>().LauncherStore();             
            }
            else if (action == "call")
            {
                // Opens a tel: URI built from param as given, without any validation.
                Device.OpenUri(new System.Uri("tel:" + param));
            }
            else if (action == "testmode")
            {
                // The modal push is not awaited, so MenuClick returns before the page is shown.
                Navigation.PushModalAsync(new TestConfigPage() );
            }

        }


        /// <summary>
        /// Builds the start URL from the member model and the app version, loads it and registers
        /// Result as the handler for page messages. It must run after CheckVersion, since it reads
        /// App.mAppModel.currentVer.
        /// </summary>
        void LoadWebView(string addStatus="")
        {
              // 기존계정과 웹 자동동기화를 위한세팅
            MemberInfoModel.Setting();

            // A missing version defaults to "1.0.0". A version without a dot makes versions[1]
            // throw IndexOutOfRangeException, and a non-numeric part makes Int32.Parse throw
            // FormatException.
            string[] versions = DateUtils.IsNull(App.mAppModel.currentVer, "1.0.0").Split(new char[] { '.' });
            // Major plus minor above 8 selects the encoded form: "5.4.0" gives 9, so 1; "1.0.0"
            // gives 1, so 0 and the plain query.
            int security = (Int32.Parse(versions[0]) + Int32.Parse(versions[1]) > 8) ? 1 : 0;

            string loadUrl = mHomeUrl;
            if (security > 0)
            {
                string mq, cl, ky, al;
                mq = App.mMemberModel.member_seq.ToString();
                cl = App.mMemberModel.channel;
                ky = App.mMemberModel.key;
                al = App.mMemberModel.auto_login;

                // member_seq, channel and auto_login go through AppSecurity.AESEncrypt, while key
                // is only Base64 of its UTF-8 bytes.
                mq = AppSecurity.AESEncrypt(DateUtils.IsNull(mq, ""));
                cl = AppSecurity.AESEncrypt(DateUtils.IsNull(cl, ""));
                ky = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(DateUtils.IsNull(ky, "")));
                al = AppSecurity.AESEncrypt(DateUtils.IsNull(al, ""));

                loadUrl += (GlobalVars.PAGE_ADDRESS_SECURITY + string.Format("&mq={0}&cl={1}&ky={2}&al={3}", mq, cl, ky, al));
            }
            else { 
                // The plain branch puts the raw member values straight into the query.
                loadUrl += (GlobalVars.PAGE_ADDRESS + string.Format("&member_seq={0}&channel={1}&key={2}&auto_login={3}", App.mMemberModel.member_seq, App.mMemberModel.channel, App.mMemberModel.key, App.mMemberModel.auto_login));
            }

            // 분석화면으로 시작하는 옵션
            if (addStatus != "")  { loadUrl += "&status=" + addStatus; }

            hybridWebView.Uri = loadUrl;
            // Every message the page sends is routed to Result; this registration repeats on each
            // LoadWebView call.
            hybridWebView.RegisterAction(data => Result(data));          
        }

        /// <summary>
        /// Splits a page message on '?' into a command and a value; text after a second '?' is
        /// dropped. For example, "Progress?45" gives command "progress" and value "45". Progress is
        /// handled only on Android; on other platforms it is dropped, and it never reaches
        /// DataJavascript.
        /// </summary>
        public void Result(string data)
        {
            String[] arrData = data.Split("?".ToCharArray());
            String command = arrData[0].ToLower();
            string value = "";

            if (arrData.Length > 1)
            {
                value = arrData[1];
            }
           
            if (command == "progress")
            {
                if (Device.RuntimePlatform == "Android")
                {
                    Device.BeginInvokeOnMainThread(async () => {
                        // Convert.ToInt32 throws on a non-numeric value. A value of 45 sets the
                        // bar to 0.45, 0 shows the progress stack, and 100 hides it and clears the
                        // overlay.
                        int value2 = Convert.ToInt32(value);

                        progressBar.Progress = value2 * 1.0 / 100.0;

                        if (value2 == 0)
                        {
                            stProgress.IsVisible = true;
                        }
                        else if (value2 == 100)
                        {
                            stProgress.IsVisible = false;
                            Overlay(false);
                        }
                    });
                }
            }
            else
            {
                // Every command other than progress, together with its value, goes to
                // DataJavascript.Parsing.
                DataJavascript javascript = new DataJavascript();
                javascript.Parsing(command, value);
            }

        }

        public async void OpenNotificationPopup()
        {
            // The flag is cleared while working, and isCalledPopup blocks overlapping calls, so the
            // push list is never pushed twice at once. A blocked call sets the flag again so that a
            // later call opens the list.
            if (GlobalVars.openPushFlag)
            {
                // Member info is set up again before deciding whether to open the list.
                MemberInfoModel.Setting();
            
                GlobalVars.openPushFlag = false;

                if (!isCalledPopup)
                {
                    isCalledPopup = true;

                    // An empty SHOPSNO means CheckVersion has not filled the app info yet, so it
                    // runs first, and the list opens only if it returns true.
                    if (GlobalVars.SHOPSNO == "")
                    {
                        if (await CheckVersion())
                        {
                            await Navigation.PushModalAsync(new PushListPage());
                        }
                    }
                    else {
                        await Navigation.PushModalAsync(new PushListPage());
                    }

                    isCalledPopup = false;
                }
                else
                {
                    GlobalVars.openPushFlag = true;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The web view is resumed and paused in step with the page's appearing and
            // disappearing.
            hybridWebView.Resume();
        }

        protected override void OnDisappearing()
        {
            hybridWebView.Pause();
            base.OnDisappearing();
        }

        /// <summary>
        /// Always returns true, so the platform never handles the back press itself. The "-close"
        /// suffix marks this back request apart from the toolbar's. ACTIVITY_CLOSE is read
        /// afterwards: 1 shows the close hint, above 1 requests app close, and 0 does nothing more.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            hybridWebView.GoBack = RandomNum.Calc().ToString() + "-close";

            if (GlobalVars.ACTIVITY_CLOSE == 1)
            {
                DependencyService.Get<IMessageHelper>().LongAlert(ResourceVars.CLOSE_MESSAGE);
            }

            if (GlobalVars.ACTIVITY_CLOSE > 1)
            {
                IAppCloseHelper closeHelper = DependencyService.Get<IAppCloseHelper>();
                if (closeHelper != null)
                {
                    closeHelper.CloseApp();
                }
            }

            return true;
        }

        /// <summary>
        /// Dismisses the top modal without awaiting it, then loads url if it is longer than five
        /// characters, and refreshes the push badge.
        /// </summary>
        public void GoDetailView (string url)
        {
            Navigation.PopModalAsync();

            if (url.Length > 5){

                    // 현재 URL 과 넘어온 URL이 같으면 강제 리플레시 되도록 변경함 2020.08.11
                if (hybridWebView.Uri.Equals(url)) {
                    // When url equals the current Uri, appending '#' and the current time makes a
                    // different string, so the assignment changes the property and the page loads
                    // again.
                    hybridWebView.Uri = url + "#" + DateTime.Now.ToString(); 
                }
                else { 
                    hybridWebView.Uri = url;
                }
            }

            NewPushCount();
        }

        /// <summary>
        /// Applies a 0 to 100 progress value on the main thread: 0 shows the progress stack, 100
        /// hides it and clears the overlay, and other values only move the bar.
        /// </summary>
        public void Progressing(int nValue)
        {
            Device.BeginInvokeOnMainThread(async () => {
                progressBar.Progress = nValue * 1.0 / 100.0;

                if (nValue == 0)
                {
                    stProgress.IsVisible = true;
                }
                else if (nValue == 100)
                {
                    stProgress.IsVisible = false;
                    Overlay(false);
                }
            });
        }

        /// <summary>
        /// On iOS it shows or hides the overlay and spinner. On other platforms both stay hidden
        /// and Progressing(30) sets the bar to 0.3, even for Overlay(false) from the 100 case,
        /// which leaves the stack hidden since 30 is neither 0 nor 100.
        /// </summary>
        public void Overlay(Boolean isBusy)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                overlay.IsVisible = isBusy;
                actIndicator.IsRunning = isBusy;
            }
            else
            {
                overlay.IsVisible = false;
                actIndicator.IsRunning = false;
                Progressing(30);
            }
        }
        /// <summary>
        /// Sets the three grid rows' star weights on iOS only; the weights sum to 100, so each acts
        /// as a percentage. An iPad gets fixed splits by orientation. An iPhone X to 13 family
        /// device gets a navigation row sized from the width. Other iPhones keep whatever values
        /// mainUIModel already holds.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            string model = DependencyService.Get<IDeviceModelHelper>().GetModel().Replace(" ", "");
            // iOS Device 별 교정팩터
            if (Device.RuntimePlatform == "iOS")
            {
                
                if (model.Contains("iPad") )
                {
                    // Landscape gives the navigation row 13 percent; portrait gives 7.23 percent.
                    if (width > height)
                    {        
                        mainUIModel.Grid_Height_1 = 87.0;
                        mainUIModel.Grid_Height_2 = 13.0;
                        mainUIModel.Grid_Height_3 = 0.0f;
                    }
                    else
                    {
                        mainUIModel.Grid_Height_1 = 92.77;
                        mainUIModel.Grid_Height_2 = 7.23;
                        mainUIModel.Grid_Height_3 = 0.0f;
                    }
                }
                else if (model.Contains("iPhoneX") || model.Contains("iPhone11") || model.Contains("iPhone12")
                    || model.Contains("iPhone13") )
                {
                    Thickness thickness = this.On<iOS>().SafeAreaInsets();
                    double height_Top = thickness.Top;
                    double height_Bottom = thickness.Bottom;

                    // Example: width 390, height 844 and insets 47 and 34 give 390 / 1280 * 158 ≈
                    // 48.14. Usable height is 763, so the ratio is ≈ 6.31 and the rows are ≈ 93.69
                    // and 6.31.
                    double navigationHeight = (this.Width / 1280) * 158;
                    double dHeightRatio = (navigationHeight * 100) / (this.Height - (height_Top + height_Bottom));

                    mainUIModel.Grid_Height_1 = 100.0 - dHeightRatio;
                    mainUIModel.Grid_Height_2 = dHeightRatio;
                    mainUIModel.Grid_Height_3 = 0.0f;
                }
                  
                mainHeight1.Height = new GridLength(mainUIModel.Grid_Height_1, GridUnitType.Star);
                mainHeight2.Height = new GridLength(mainUIModel.Grid_Height_2, GridUnitType.Star);
                mainHeight3.Height = new GridLength(mainUIModel.Grid_Height_3, GridUnitType.Star);

                
            }

        }



        /// <summary>
        /// Returns null when the request throws, since every exception is caught and ignored, so
        /// callers must handle a null dictionary.
        /// </summary>
        public async System.Threading.Tasks.Task<Dictionary<Permission, Plugin.Permissions.Abstractions.PermissionStatus>> RequestPermissions(params Permission[] permissions)
        {
            Dictionary<Permission, Plugin.Permissions.Abstractions.PermissionStatus> permissionResult = null;
            try
            {
                permissionResult = await CrossPermissions.Current.RequestPermissionsAsync(permissions);
            }
            catch (TaskCanceledException e) {
              }
            catch (Exception e) {
            }

            return permissionResult;
        }


        /// <summary>
        /// Reads the current status for a named permission. If it is not granted, it asks again
        /// through PermissionUtils.CheckPermissions and shows a retry toast only when that returns
        /// Granted. "Settings" opens the app settings and leaves status Unknown; the second switch
        /// has no case for it, so no toast follows. Unknown names behave the same. Only
        /// TaskCanceledException is caught.
        /// </summary>
        public async void CheckPermission(string permissionType)
        {
            try
            {
                PermissionStatus status = PermissionStatus.Unknown;

                switch (permissionType)
                {
                    case "Calendar":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);
                        break;
                    case "Camera":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                        break;
                    case "Contacts":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                        break;
                    case "Microphone":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);
                        break;
                    
                        case "Geolocation":
                        // "Geolocation" maps to Permission.Location here and in the other
                        // switches.
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                        break;
                    case "Phone":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
                        break;
                    case "Photos":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
                        break;
                    case "Reminders":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Reminders);
                        break;

                    case "Sensors":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Sensors);
                        break;
                    case "Sms":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Sms);
                        break;
                    case "Storage":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                        break;
                    case "Settings":
                        CrossPermissions.Current.OpenAppSettings();
                        break;
                }
                if (status != PermissionStatus.Granted)
                {
                    switch (permissionType)
                    {
                        case "Calendar":
                            status = await PermissionUtils.CheckPermissions(Permission.Calendar);
                            break;
                        case "Camera":
                            status = await PermissionUtils.CheckPermissions(Permission.Camera);
                            break;
                        case "Contacts":
                            status = await PermissionUtils.CheckPermissions(Permission.Contacts);
                            break;
                        case "Geolocation":
                            status = await PermissionUtils.CheckPermissions(Permission.Location);
                            break;
                        case "Microphone":
                            status = await PermissionUtils.CheckPermissions(Permission.Microphone);
                            break;
                        case "Phone":
                            status = await PermissionUtils.CheckPermissions(Permission.Phone);
                            break;
                        case "Photos":
                            status = await PermissionUtils.CheckPermissions(Permission.Photos);
                            break;
                        case "Reminders":
                            status = await PermissionUtils.CheckPermissions(Permission.Reminders);
                            break;

                        case "Sensors":
                            status = await PermissionUtils.CheckPermissions(Permission.Sensors);
                            break;
                        case "Sms":
                            status = await PermissionUtils.CheckPermissions(Permission.Sms);
                            break;
                        case "Storage":
                            status = await PermissionUtils.CheckPermissions(Permission.Storage);
                            break;
                    }

                    if (status == PermissionStatus.Granted) {

                        DependencyService.Get<IMessageHelper>().LongAlert("승인 되었습니다. 다시 시도 하여 주세요.");
                    }

                }
            }
            catch (TaskCanceledException e)
            {
            }
        }



        /// <summary>
        /// Uses the same name-to-permission mapping as CheckPermission but only reads the status.
        /// It returns Unknown for unmatched names, for "Settings" after opening the app settings,
        /// and when the check is cancelled.
        /// </summary>
        public async System.Threading.Tasks.Task<Plugin.Permissions.Abstractions.PermissionStatus> StatusPermission(String permissionType)
        {
            var status = PermissionStatus.Unknown;

            try
            {
                switch (permissionType)
                {
                    case "Calendar":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);
                        break;
                    case "Camera":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                        break;
                    case "Contacts":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
                        break;
                    case "Microphone":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);
                        break;
                    case "Geolocation":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                        break;
                    case "Phone":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Phone);
                        break;
                    case "Photos":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
                        break;
                    case "Reminders":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Reminders);
                        break;

                    case "Sensors":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Sensors);
                        break;
                    case "Sms":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Sms);
                        break;
                    case "Storage":
                        status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                        break;
                    case "Settings":
                        CrossPermissions.Current.OpenAppSettings();
                        break;
                }
            }
            catch (TaskCanceledException e)
            {
            }

            return status;
        }
    }
}
