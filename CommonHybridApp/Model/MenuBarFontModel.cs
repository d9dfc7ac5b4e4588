/*
 * Holds the left menu's font sizes as bindable properties. Each size starts at the base value in
 * its name. The constructor scales every size by 0.45 with truncation, writing the backing fields
 * directly so no change notification is raised then. After construction, each setter stores its
 * value unscaled and raises PropertyChanged with the property's name, so bound views refresh.
 */
namespace CommonHybridApp.Model
{
    /// <summary>
    /// 좌측 메뉴 폰트들 (MenuPage)
    /// </summary>
    public class MenuBarFontModel: System.ComponentModel.INotifyPropertyChanged
    {
        #region public 프로퍼티(Font_Size_23, Font_Size_27, Font_Size_28, Font_Size_30, Font_Size_31, Font_Size_32, Font_Size_34, Font_Size_36, Font_Size_40, Font_Size_57)
        /// <summary>
        /// These literals are the base sizes; once the constructor has run, the fields hold the
        /// scaled values instead.
        /// </summary>
        private int font_size_23 = 23;
        private int font_size_27 = 27;
        private int font_size_28 = 28;
        private int font_size_30 = 30;
        private int font_size_31 = 31;
        private int font_size_32 = 32;
        private int font_size_34 = 34;
        private int font_size_36 = 36;
        private int font_size_40 = 40;
        private int font_size_57 = 57;

        public int Font_Size_23
        {
            get
            {
                return font_size_23;
            }
            set
            {
                font_size_23 = value;
                // The string must match the property name exactly or bindings to Font_Size_23 will
                // not refresh; the same holds for every setter below.
                OnPropertyChanged("Font_Size_23");
            }
        }
        public int Font_Size_27
        {
            get
            {
                return font_size_27;
            }
            set
            {
                font_size_27 = value;
                OnPropertyChanged("Font_Size_27");
            }
        }
        public int Font_Size_28
        {
            get
            {
                return font_size_28;
            }
            set
            {
                font_size_28 = value;
                OnPropertyChanged("Font_Size_28");
            }
        }
        public int Font_Size_30
        {
            get
            {
                return font_size_30;
            }
            set
            {
                font_size_30 = value;
                OnPropertyChanged("Font_Size_30");
            }
        }
        public int Font_Size_31
        {
            get
            {
                return font_size_31;
            }
            set
            {
                font_size_31 = value;
                OnPropertyChanged("Font_Size_31");
            }
        }
        public int Font_Size_32
        {
            get
            {
                return font_size_32;
            }
            set
            {
                font_size_32 = value;
                OnPropertyChanged("Font_Size_32");
            }
        }
        public int Font_Size_34
        {
            get
            {
                return font_size_34;
            }
            set
            {
                font_size_34 = value;
                OnPropertyChanged("Font_Size_34");
            }
        }
        public int Font_Size_36
        {
            get
            {
                return font_size_36;
            }
            set
            {
                font_size_36 = value;
                OnPropertyChanged("Font_Size_36");
            }
        }
        public int Font_Size_40
        {
            get
            {
                return font_size_40;
            }
            set
            {
                font_size_40 = value;
                OnPropertyChanged("Font_Size_40");
            }
        }
        public int Font_Size_57
        {
            get
            {
                return font_size_57;
            }
            set
            {
                font_size_57 = value;
                OnPropertyChanged("Font_Size_57");
            }
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached; with none, a setter
        /// just stores its value.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// 좌측 메뉴 폰트들에 대한 생성자
        /// </summary>
        public MenuBarFontModel()
        { 
            //모듈: 화면 비율 나누기  
            double vRate = 0.45;

            //각각 폰트 사이즈를 나눔.
            font_size_23 = (int)(font_size_23 * vRate);
            // The int cast truncates toward zero: 23 × 0.45 = 10.35 gives 10, and 27 × 0.45 =
            // 12.15 and 28 × 0.45 = 12.6 both give 12, so Font_Size_27 and Font_Size_28 start
            // equal.
            font_size_27 = (int)(font_size_27 * vRate);
            font_size_28 = (int)(font_size_28 * vRate);
            // 30 × 0.45 = 13.5 and 31 × 0.45 = 13.95 both truncate to 13.
            font_size_30 = (int)(font_size_30 * vRate);
            font_size_31 = (int)(font_size_31 * vRate);
            // 32, 34 and 36 give 14.4, 15.3 and 16.2, which become 14, 15 and 16.
            font_size_32 = (int)(font_size_32 * vRate);
            font_size_34 = (int)(font_size_34 * vRate);
            font_size_36 = (int)(font_size_36 * vRate);
            // 40 × 0.45 is exactly 18, and 57 × 0.45 = 25.65 truncates to 25, the largest scaled
            // size.
            font_size_40 = (int)(font_size_40 * vRate);
            font_size_57 = (int)(font_size_57 * vRate);

        } 
    }

}
