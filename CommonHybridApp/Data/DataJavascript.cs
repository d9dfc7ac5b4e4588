/*
 * Handles named messages passed in with their values. A memberinfo message replaces
 * App.mMemberModel with the parsed values, and a logout message clears the stored member and
 * installs a new model. Both then re-register notice settings through NoticeSettingData. Any other
 * method name has no effect, and callers get an empty string whichever branch runs.
 */
using System;
using Xamarin.Essentials;
using CommonHybridApp.Helper;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Xamarin.Forms;

namespace CommonHybridApp.Data
{
    public class DataJavascript
    {
        public DataJavascript()
        {
            
        }

        public String Parsing(String method, String values)
        {
            String result = "";
            try
            {
                if (method == "memberinfo")
                {
                    //로그인
                    App.mMemberModel = MemberInfoModel.Parsing(values);

                    // The registration is queued on the main thread and runs after
                    // App.mMemberModel has been replaced, so it sends the new member's values.
                    // Exceptions thrown inside it are not caught by the surrounding try.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        NoticeSettingData nd = new NoticeSettingData();
                        await nd.Send();
                    });
                }
                else if (method == "logout")
                {
                    //로그아웃
                    MemberInfoModel.Clear();
                    App.mMemberModel = new MemberInfoModel();

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        NoticeSettingData nd = new NoticeSettingData();
                        await nd.Send();
                    });
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format("DataJavascript Error :## 'items'{0}", ex.Message);
                DependencyService.Get<IMessageHelper>().LongAlert(strErr);
            }

            return result;
        }
    }
}
