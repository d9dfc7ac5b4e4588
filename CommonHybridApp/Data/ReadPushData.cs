/*
 * Reports a push read to the server. It builds member_seq, os_type and push_idx as form fields,
 * posts them to the read_push endpoint, and returns the parsed BasicResultModel or null.
 */
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CommonHybridApp.Data
{
    public class ReadPushData
    {
        /// <summary>
        /// Builds the fields in a fixed order. App.mMemberModel must already be set, because this
        /// runs before Send's try block and a failure here reaches the caller.
        /// </summary>
        private List<KeyValuePair<string, string>> ConfigParmeter()
        {
            List<KeyValuePair<string, string>> resultData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(
                        "member_seq",
                        App.mMemberModel.member_seq.ToString()
                        )
                };

            // Every platform other than iOS is reported as android.
            string os_type = "android";
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                os_type = "ios";
            }

            resultData.Add(new KeyValuePair<string, string>("os_type", os_type));
            resultData.Add(new KeyValuePair<string, string>("push_idx", GlobalVars.PUSH_IDX.ToString()));

            return resultData;
        }

        public async Task<BasicResultModel> Send()
        {
            string service_url = GlobalVars.BASE_DOMAIN;
            string service_address = "/_gcs_api/read_push";
            List<KeyValuePair<string, string>> list = ConfigParmeter();

            BasicResultModel resultModel = null;

            JObject jsonResult = await DataService.PostData(service_url, service_address, list);

            // A null response and a parsing exception both give null, so callers check for null
            // instead of catching.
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
