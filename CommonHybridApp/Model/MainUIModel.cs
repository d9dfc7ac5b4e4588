namespace CommonHybridApp.Model
{
    /// <summary>
    /// 메인 화면 행 높이 (MainPage, * 비율)
    /// </summary>
    public class MainUIModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Star ratios: 92.77 + 7.23 = 100, so the first two rows share the screen and the third is
        /// hidden at 0.
        /// </summary>
        private double grid_height_1 = 92.77;
        private double grid_height_2 = 7.23;
        private double grid_height_3 = 0.0;

        public double Grid_Height_1
        {
            get { return grid_height_1; }
            set
            {
                grid_height_1 = value;
                OnPropertyChanged("Grid_Height_1");
            }
        }
        public double Grid_Height_2
        {
            get { return grid_height_2; }
            set
            {
                grid_height_2 = value;
                OnPropertyChanged("Grid_Height_2");
            }
        }
        public double Grid_Height_3
        {
            get { return grid_height_3; }
            set
            {
                grid_height_3 = value;
                OnPropertyChanged("Grid_Height_3");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised on every set, even when the value is unchanged, so bound rows relayout each time.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
