/*
 * Stores a BasicModel row in SQLite with an auto-increment ID and a CURRENT_USER column; ToDefault
 * resets its numbers to zero and its null strings to empty.
 */
using SQLite;

namespace CommonHybridApp.Model 
{
    public class DatabaseModel : BasicModel
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int CURRENT_USER { get; set; }

        /// <summary>
        /// Numbers are cleared unconditionally, but strings are replaced only when null: a row with
        /// member_seq 5 and user_id abc ends with 0 and abc.
        /// </summary>
        public static void ToDefault(DatabaseModel databaseModel)
        {
            if (databaseModel == null)
            {
                return;
            }
            databaseModel.member_seq = 0;
            databaseModel.group_seq = 0;
            databaseModel.reserve = 0;
            databaseModel.balance = 0;
            if (databaseModel.user_id == null)
            {
                databaseModel.user_id = "";
            }
            if (databaseModel.user_name == null)
            {
                databaseModel.user_name = "";
            }
            if (databaseModel.channel == null)
            {
                databaseModel.channel = "";
            }
            if (databaseModel.auto_login == null)
            {
                databaseModel.auto_login = "";
            }
            if (databaseModel.key == null)
            {
                databaseModel.key = "";
            }
        }
    }
}
