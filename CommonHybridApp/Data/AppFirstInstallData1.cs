/*
 * Reports an install to the server by building form pairs and posting them to a URL and page that
 * the caller chooses. The pairs are the current member's sequence number, the platform and the
 * first-install flag. The JSON reply becomes a BasicResultModel, or null when no reply arrives or
 * it cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace CommonHybridApp.Data
{
    public class AppFirstInstallData1
    {
        /// <summary>
        /// Requires App.mMemberModel to be set, because its member_seq is read with no null check.
        /// </summary>
        List<KeyValuePair<string, string>> ConfigParmeter()
        {
            List<KeyValuePair<string, string>> parmList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("member_seq", App.mMemberModel.member_seq.ToString())
            };
            // Every platform other than iOS reports itself as android.
            string type = "android";
            if (Device.RuntimePlatform == Device.iOS)
            {
                type = "ios";
            }
            parmList.Add(new KeyValuePair<string, string>("os_type", type));
            parmList.Add(new KeyValuePair<string, string>("first_install", GlobalVars.FIRST_INSTALL));
            return parmList;
        }

        public async Task<BasicResultModel> Send(string urlString, string pageString)
        {
            List<KeyValuePair<string, string>> keyValuePairs = ConfigParmeter();

            BasicResultModel mModel = null;
            JObject jsonResult = await DataService.PostData(urlString, pageString, keyValuePairs);
            if (jsonResult != null)
            {
                try
                {
                    mModel = await BasicResultModel.Parsing(jsonResult.ToString());
                }
                catch (Exception)
                {
                    mModel = null;
                }
            }

            return mModel;
        }
    }
}
