namespace CommonHybridApp.Model
{
    /// <summary>
    /// 테스트 설정 (TestConfigPage)
    /// </summary>
    public class TestConfigModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Strings start empty rather than null, and every flag starts false until the page or
        /// saved settings set them.
        /// </summary>
        private string domain = "";
        private string shopSno = "";
        private string apiDomain = "";
        private bool usePushTest;
        private bool useOutsourcePopup;
        private bool useTmpShopsno;
        private bool checkDomain;
        private bool useCache;

        // 쇼핑몰 도메인
        public string Domain
        {
            get { return domain; }
            set
            {
                // Every setter raises PropertyChanged even for an unchanged value. The name passed
                // must match the property exactly, or bindings miss the update.
                domain = value;
                OnPropertyChanged("Domain");
            }
        }
        // 샵번호
        public string ShopSno
        {
            get { return shopSno; }
            set
            {
                shopSno = value;
                OnPropertyChanged("ShopSno");
            }
        }
        // API 도메인
        public string ApiDomain
        {
            get { return apiDomain; }
            set
            {
                apiDomain = value;
                OnPropertyChanged("ApiDomain");
            }
        }
        // PUSH 테스트 주소 사용
        public bool UsePushTest
        {
            get { return usePushTest; }
            set
            {
                usePushTest = value;
                OnPropertyChanged("UsePushTest");
            }
        }
        // 외부 도메인 팝업 사용
        public bool UseOutsourcePopup
        {
            get { return useOutsourcePopup; }
            set
            {
                useOutsourcePopup = value;
                OnPropertyChanged("UseOutsourcePopup");
            }
        }
        // 기본(임시) 샵번호 사용
        public bool UseTmpShopsno
        {
            get { return useTmpShopsno; }
            set
            {
                useTmpShopsno = value;
                OnPropertyChanged("UseTmpShopsno");
            }
        }
        // 도메인 조회 완료
        public bool CheckDomain
        {
            get { return checkDomain; }
            set
            {
                checkDomain = value;
                OnPropertyChanged("CheckDomain");
            }
        }
        // 저장된 설정으로 바로 시작
        public bool UseCache
        {
            get { return useCache; }
            set
            {
                useCache = value;
                OnPropertyChanged("UseCache");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised on whatever thread sets the property. Nothing here moves it to the UI thread.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
