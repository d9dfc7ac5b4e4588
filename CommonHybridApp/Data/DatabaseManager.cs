/*
 * Reads and resets the locally stored member rows that decide which member is logged in.
 * CurrentUserAllFalse clears the current-user mark on every stored row. GetCurrentUser copies the
 * marked row into App.mMemberModel and returns its fields as a query-string fragment.
 */
using System.Collections.Generic;
using CommonHybridApp.Model;

namespace CommonHybridApp.Data
{
    public class DatabaseManager
    {
        public DatabaseManager()
        {
            
        }

        /// <summary>
        /// Sets each row's CURRENT_USER to 0 and saves it, waiting synchronously for the read.
        /// Nothing changes when the query returns null or no rows.
        /// </summary>
        public static void CurrentUserAllFalse()
        {
            List<DatabaseModel> mList = App.Database.GetModelAsync().Result;
            if (mList != null)
            {
                if (mList.Count > 0)
                {
                    foreach (DatabaseModel mModel in mList)
                    {
                        mModel.CURRENT_USER = 0;
                        App.Database.SaveModelAsync(mModel);
                    }
                }
            }
        }

        /// <summary>
        /// The returned fragment starts with '&amp;' and is built from App.mMemberModel after the
        /// scan. With no rows, the model's existing values are used unchanged.
        /// </summary>
        public static string GetCurrentUser()
        {
            string strParmMemeber = string.Format("&member_seq={0}&channel={1}&key={2}&auto_login={3}",
                        App.mMemberModel.member_seq, App.mMemberModel.channel, App.mMemberModel.key, App.mMemberModel.auto_login);

            List<DatabaseModel> mList = App.Database.GetModelAsync().Result;
            if (mList != null)
            {
                if (mList.Count > 0)
                {
                    // Rows are scanned in order and the scan stops at the first row marked as
                    // current. Every unmarked row before it resets member_seq to 0, key to empty
                    // and auto_login to n.
                    foreach (DatabaseModel mModel in mList)
                    {
                        if (mModel.CURRENT_USER > 0)
                        {
                            // A marked row with no positive member_seq stops the scan and leaves
                            // whatever an earlier unmarked row set.
                            if (mModel.member_seq <= 0)
                            {
                                break;
                            }
                            else
                            {
                                App.mMemberModel.balance = mModel.balance;
                                App.mMemberModel.reserve = mModel.reserve;
                                App.mMemberModel.auto_login = mModel.auto_login;
                                App.mMemberModel.channel = mModel.channel;
                                App.mMemberModel.user_id = mModel.user_id;
                                App.mMemberModel.user_name = mModel.user_name;
                                App.mMemberModel.key = "";

                                // For example, a marked row with member_seq 42 and auto_login n
                                // gives member_seq=0. A marked row with an empty auto_login keeps
                                // 42 and becomes auto_login=y. In both cases key is cleared.
                                if (mModel.auto_login == "n")
                                {
                                    App.mMemberModel.member_seq = 0;
                                }
                                else
                                {
                                    App.mMemberModel.member_seq = mModel.member_seq;
                                }
                                if (App.mMemberModel.auto_login == "")
	                            {
                                    App.mMemberModel.auto_login = "y";
	                            }
                                break;
                            }
                        }
                        else
                        {
                            App.mMemberModel.member_seq = 0;
                            App.mMemberModel.key = "";
                            App.mMemberModel.auto_login = "n";
                        }
                    }
                }
            }
            strParmMemeber = string.Format("&member_seq={0}&channel={1}&key={2}&auto_login={3}",
                       App.mMemberModel.member_seq, App.mMemberModel.channel, App.mMemberModel.key, App.mMemberModel.auto_login);

            return strParmMemeber;
        }
    }
}
