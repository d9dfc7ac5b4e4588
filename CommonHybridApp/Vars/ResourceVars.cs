namespace CommonHybridApp.Vars
{
    /// <summary>
    /// 알림 문구와 이미지 이름
    /// </summary>
    public class ResourceVars
    {
        // 신규 버전 알림
        public const string NEW_VERSION_TITLE = "업데이트 알림";
        public const string NEW_VERION_MESSAGE = "새로운 버전이 있습니다. 업데이트 하시겠습니까?";
        public const string NEW_VERION_ACCEPT = "업데이트";
        public const string NEW_VERSION_CANCEL = "취소";

        // 종료 알림
        public const string CLOSE_MESSAGE = "'뒤로' 버튼을 한번 더 누르시면 종료됩니다.";

        // PUSH 목록 체크 이미지
        public const string CHECK_ON = "check_on.png";
        public const string CHECK_OFF = "check_off.png";
    }
}
