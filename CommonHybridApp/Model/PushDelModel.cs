using SQLite;

namespace CommonHybridApp.Model
{
    /// <summary>
    /// PUSH NOTI DELETE(SQLITE DATABASE) LIST  
    /// </summary>
    public class PushDelModel
    {
        /// <summary>
        /// Primary key
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
                       

        /// <summary>
        /// Index of a deleted notification, stored so it can be left out of later lists.
        /// </summary>
        public int Push_Idx { get; set; }

    }
}
