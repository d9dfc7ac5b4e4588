/*
 * Fetches the app's release info from the shop server. ConfigParmeter builds a form holding the
 * shop number and an upper-case OS name. SyncSend and Send both post that form to the release-info
 * endpoint through DataService.PostData and pass the reply's JSON text to AppInfoModel for
 * parsing. SyncSend blocks on the task, while Send awaits it. Both return null when there is no
 * reply or parsing throws.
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
    public class AppInfoData
    {
        List<KeyValuePair<string, string>> ConfigParmeter()
        {
            List<KeyValuePair<string, string>> parmList = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("shopSno", GlobalVars.SHOPSNO)
            };
            // This endpoint takes upper-case platform names, unlike the lower-case os_type sent
            // elsewhere.
            string type = "ANDROID";
            // Every platform other than iOS is reported as ANDROID.
            if (Device.RuntimePlatform == Device.iOS)
            {
                type = "IOS";
            }
            parmList.Add(new KeyValuePair<string, string>("mobileapp_os", type));
            return parmList;
        }
 
        /// <summary>
        /// Blocks until the post returns, then hands the reply body to SyncParsing.
        /// </summary>
        public AppInfoModel SyncSend()
        {
            List<KeyValuePair<string, string>> keyValuePairs = ConfigParmeter();

            AppInfoModel mlist = null;
            Task<JObject> mTask = DataService.PostData(GlobalVars.API_DOMAIN, GlobalVars.APP_RELEASE_INFO, keyValuePairs);
            if (mTask != null)
            {
                try
                {
                    // Result waits for the post, including its single retry. If the reply is null,
                    // ToString throws, and the catch turns that into a null result.
                    mlist = AppInfoModel.SyncParsing(mTask.Result.ToString());
                }
                catch (Exception)
                {
                    mlist = null;
                }
            }
            return mlist;
        }

        /// <summary>
        /// Fetches app release info; null means no reply or a parse failure.
        /// </summary>
        public async Task<AppInfoModel> Send()
        {
            List<KeyValuePair<string, string>> keyValuePairs = ConfigParmeter();

            AppInfoModel mlist = null;
            JObject jsonResult = await DataService.PostData(GlobalVars.API_DOMAIN, GlobalVars.APP_RELEASE_INFO, keyValuePairs);
            // Send checks for a null reply before parsing, so it reaches the catch only on a parse
            // failure.
            if (jsonResult != null)
            {
                try
                {
                    mlist = await AppInfoModel.Parsing(jsonResult.ToString());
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
