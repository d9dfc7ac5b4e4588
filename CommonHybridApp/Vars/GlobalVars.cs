namespace CommonHybridApp.Vars
{
    /// <summary>
    /// 앱 전역 변수
    /// </summary>
    public class GlobalVars
    {
        // 테스트 모드 (true 이면 TestConfigPage 부터 시작)
        public static bool TEST_MODE = false;

        #region 도메인, 주소
        // 쇼핑몰 도메인과 API 도메인 (빌드별 설정, AppVars 참고)
        public static string BASE_DOMAIN = AppVars.BASE_DOMAIN;
        public static string API_DOMAIN = AppVars.BASE_DOMAIN;

        // API 주소
        public const string SHOPSNO_ADDRESS = "/_gcs_api/chkshopsno";
        public const string APP_RELEASE_INFO = "/_gcs_api/app_release_info";
        public const string PUSH_LIST_ADDRESS = "/_gcs_api/push_list";
        public const string PUSH_LIST_ADDRESS_TEST = "/_gcs_api/push_list_test";
        public const string NOTISETTING_ADDRESS = "/_gcs_api/noti_setting";
        public const string NOTISETTING_ADDRESS_TEST = "/_gcs_api/noti_setting_test";

        // 웹 페이지 주소 (PAGE_ADDRESS 는 '?' 로 쿼리를 시작한다)
        public const string MAIN_ADDRESS = "/m/main.php";
        public const string PAGE_ADDRESS = MAIN_ADDRESS + "?mobileapp=y";
        public const string PAGE_ADDRESS_SECURITY = MAIN_ADDRESS + "?mobileapp=y&security=y";
        public const string MEMBER_AGREEMENT = "/m/member/agreement.php";
        public const string MEMBER_LOGIN = "/m/member/login.php";
        public const string MEMBER_LOGOUT = "/m/member/logout.php";
        public const string BOARD_NOTICE = "/m/board/notice.php";
        public const string MYQNA_CATALOG = "/m/mypage/myqna_catalog.php";
        #endregion

        #region 앱 정보
        public const string APP_NAME = "CommonHybridApp";
        // 웹뷰 User-Agent 에 덧붙임
        public const string USER_AGENT = "CommonHybridApp";
        // PUSH 구독 그룹
        public const string Subscribe_Group = "all";
        // 최초 설치 여부 (AppFirstInstallData1)
        public static string FIRST_INSTALL = "y";
        #endregion

        #region 실행 중 값
        public static string SHOPSNO = "";
        public static string TOKEN_STR = "";
        public static string INSTALL_DATE = "";
        public static string WEBVIEW_CURRENT_URL = "";
        public static string POPUP_URL = "";
        // 뒤로가기 횟수 (메인 주소에서 2회면 종료)
        public static int ACTIVITY_CLOSE = 0;
        // 마지막으로 확인한 PUSH 번호
        public static int LAST_PUSH_IDX = 0;
        // 읽음 처리할 PUSH 번호
        public static int PUSH_IDX = 0;
        // 알림을 눌러 앱이 열렸는지
        public static bool openPushFlag = false;
        #endregion

        #region 테스트 설정 (TestConfigPage)
        public static string TEST_SHOPSNO = "";
        public static bool WITHOUT_SHOPSNO = false;
        public static bool FLAG_PUSH_TEST = false;
        // 외부 도메인을 OpenWindow 로 연다
        public static bool DOMAIN_OUTSOURCE = false;
        // window.open 을 같은 팝업에서 연다
        public static bool USE_POPUP_REDIRECT = false;
        #endregion

        #region Application.Current.Properties 키
        public const string Prop_ShopSno = "ShopSno";
        public const string Prop_InstallDate = "InstallDate";
        public const string Prop_AppPermissionPage = "AppPermissionPage";
        public const string Prop_NotiReceiveAgreePage = "NotiReceiveAgreePage";
        public const string Prop_Terms_Push_Ok = "Terms_Push_Ok";
        public const string Prop_Push_Last_Index = "Push_Last_Index";
        public const string Prop_Member_Seq = "Member_Seq";
        public const string Prop_Group_Seq = "Group_Seq";
        public const string Prop_User_Id = "User_Id";
        public const string Prop_User_Name = "User_Name";
        public const string Prop_Channel = "Channel";
        public const string Prop_ApiKey = "ApiKey";
        public const string Prop_Auto_Login = "Auto_Login";
        #endregion
    }
}
