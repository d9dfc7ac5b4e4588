/*
 * Fetches one page of the push message list for the current shop and member. ConfigParmeter builds
 * the form pairs, and Send posts them to the push-list page on the API domain, using the test page
 * when FLAG_PUSH_TEST is set. The reply is parsed into a list of PushListModel, or null when no
 * reply arrives or parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace CommonHybridApp.Data
{
    public class PushListData
    {
        List<KeyValuePair<string, string>> ConfigParmeter(int nPage)
        {
            List<KeyValuePair<string, string>> keyValuePairList = new List<KeyValuePair<string, string>>();
            
            // In test mode the fixed shop number testmd replaces both the saved value and the
            // built-in value.
            if (GlobalVars.TEST_MODE)
            {
                keyValuePairList.Add(new KeyValuePair<string, string>("shopsno", "testmd"));
            }
            else
            {
                // 앱 속성에 저장된 샵번호가 있으면 그것으로 묻는다 (NoticeSettingData 의 등록과 같은 샵)
                keyValuePairList.Add(new KeyValuePair<string, string>("shopsno", App.Current.Properties.ContainsKey(GlobalVars.Prop_ShopSno) ? (string)App.Current.Properties[GlobalVars.Prop_ShopSno] : GlobalVars.SHOPSNO));
            }
            // With no member model, the member_seq and group_seq fields are left out of the
            // request entirely.
            if (App.mMemberModel != null)
            {
                keyValuePairList.Add(new KeyValuePair<string, string>("member_seq", App.mMemberModel.member_seq.ToString()));
                keyValuePairList.Add(new KeyValuePair<string, string>("group_seq", App.mMemberModel.group_seq.ToString()));
            }
            // start_date carries the install date saved in the app properties, and it is sent
            // empty when no date was saved.
            string app_install_date = "";
            if (App.Current.Properties.ContainsKey(GlobalVars.Prop_InstallDate))
            {
                app_install_date = (string)App.Current.Properties[GlobalVars.Prop_InstallDate];
            }
            keyValuePairList.Add(new KeyValuePair<string, string>("start_date", app_install_date));

            // nPage is passed through as given, and the page size is fixed at 10.
            keyValuePairList.Add(new KeyValuePair<string, string>("page", nPage.ToString()));
            keyValuePairList.Add(new KeyValuePair<string, string>("perpage", "10"));
            return keyValuePairList;
        }
 
        public async Task<List<PushListModel>> Send(int nPage)
        {
            List<KeyValuePair<string, string>> keyValuePairs = ConfigParmeter(nPage);
            string pageString = GlobalVars.FLAG_PUSH_TEST ? GlobalVars.PUSH_LIST_ADDRESS_TEST : GlobalVars.PUSH_LIST_ADDRESS;

            List<PushListModel> mlist = null;
            JObject jsonResult = await DataService.PostData(GlobalVars.API_DOMAIN, pageString, keyValuePairs);
            if (jsonResult != null)
            {
                try
                {
                    mlist = await PushListModel.Parsing(jsonResult.ToString());
                }
                catch (Exception)
                {
                    mlist = null;
                    
                }
            }
            return mlist;
        }
    }
}
