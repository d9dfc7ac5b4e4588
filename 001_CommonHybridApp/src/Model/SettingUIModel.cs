namespace CommonHybridApp.Model
{
    /// <summary>
    /// 설정 화면 (MenuBarPage) 모델: 메뉴 폰트 크기
    /// </summary>
    public class SettingUIModel : MenuBarFontModel
    {
    }
}
