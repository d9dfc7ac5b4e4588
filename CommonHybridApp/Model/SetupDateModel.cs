using SQLite;
namespace CommonHybridApp.Model
{
    /// <summary>
    /// 앱 설치 시점 저장(SQLITE DataBase)
    /// </summary>
    public class SetupDateModel
    {
        /// <summary>
        /// Primary key
        /// </summary>                
        [PrimaryKey, AutoIncrement]        
        public int ID { get; set; }

        /// <summary>
        /// 설치 일자
        /// </summary>
        public string install_date { get; set; }       

        /// <summary>
        /// 최신 PUSH IDX
        /// </summary>
        public int Last_Push_Idx { get; set; }

    }
}
