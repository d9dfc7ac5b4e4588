/*
 * Registers this device's push-notice settings with the server. ConfigParmeter gathers form pairs
 * for the shop number, member and group sequence numbers, device id, FCM token, the
 * Prop_Terms_Push_Ok flag and the platform. Send posts them to the notice-setting page on the API
 * domain. It returns the parsed BasicResultModel, or null when no reply arrives or parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Newtonsoft.Json.Linq;
using Plugin.DeviceInfo;
using Xamarin.Forms;

namespace CommonHybridApp.Data
{
    public class NoticeSettingData
    {
        List<KeyValuePair<string, string>> ConfigParmeter()
        {
            // A shop number saved in the app properties overrides the built-in one, but in test
            // mode the fixed value testmd is sent instead of either.
            string shopsno = GlobalVars.SHOPSNO;
            if (App.Current.Properties.ContainsKey(GlobalVars.Prop_ShopSno))
            {
                shopsno = (string)App.Current.Properties[GlobalVars.Prop_ShopSno];
            }
            List<KeyValuePair<string, string>> keyValuePairList = new List<KeyValuePair<string, string>>();
            if (GlobalVars.TEST_MODE)
            {
                keyValuePairList.Add(new KeyValuePair<string, string>("shopsno", "testmd"));
            }
            else
            {
                keyValuePairList.Add(new KeyValuePair<string, string>("shopsno", shopsno));
            }
            // App.mMemberModel must be set. After a logout in DataJavascript it is a new
            // MemberInfoModel, so registration goes out with that new model's values.
            keyValuePairList.Add(new KeyValuePair<string, string>("member_seq", App.mMemberModel.member_seq.ToString()));
            keyValuePairList.Add(new KeyValuePair<string, string>("group_seq", App.mMemberModel.group_seq.ToString()));
            keyValuePairList.Add(new KeyValuePair<string, string>("device_id", CrossDeviceInfo.Current.Id));
            keyValuePairList.Add(new KeyValuePair<string, string>("fcm_token", GlobalVars.TOKEN_STR));

            // recv_notice is y only when the Prop_Terms_Push_Ok property exists and holds true; a
            // missing key or false sends n. The stored value is cast to bool, so it must have been
            // saved as one.
            string pushOk = "n";
            if (App.Current.Properties.ContainsKey(GlobalVars.Prop_Terms_Push_Ok))
            {
                if ((bool)App.Current.Properties[GlobalVars.Prop_Terms_Push_Ok])
                {
                    pushOk = "y";
                }
            }
            keyValuePairList.Add(new KeyValuePair<string, string>("recv_notice", pushOk));

            string type = "android";
            if (Device.RuntimePlatform == Device.iOS)
            {
                type = "ios";
            }
            keyValuePairList.Add(new KeyValuePair<string, string>("os_type", type));
            return keyValuePairList;
        }

        public async Task<BasicResultModel> Send()
        {
            string urlString = GlobalVars.API_DOMAIN;
            // FLAG_PUSH_TEST picks the test endpoint over the live one.
            string pageString = GlobalVars.FLAG_PUSH_TEST ? GlobalVars.NOTISETTING_ADDRESS_TEST : GlobalVars.NOTISETTING_ADDRESS;

            List<KeyValuePair<string, string>> keyValuePairs = ConfigParmeter();

            BasicResultModel resultModel = null;
            JObject jsonResult = await DataService.PostData(urlString, pageString, keyValuePairs);
            if (jsonResult != null)
            {
                try
                {
                    resultModel = await BasicResultModel.Parsing(jsonResult.ToString());
                }
                catch (Exception)
                {
                    resultModel = null;
                }
            }
            return resultModel;
        }

    }
}
