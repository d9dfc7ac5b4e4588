namespace CommonHybridApp.Vars
{
    /// <summary>
    /// 빌드별 설정. 쇼핑몰 주소는 코드에 두지 않고, 실행하는 쪽(런처, 테스트)이 지정한다.
    /// </summary>
    public class AppVars
    {
        // 쇼핑몰 도메인 (예: http://127.0.0.1:5080)
        public static string BASE_DOMAIN = "";
    }
}
