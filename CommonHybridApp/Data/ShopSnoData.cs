/*
 * Gets a shopsno value from the server by posting an empty form. On success it caches the value in
 * Application.Current.Properties under GlobalVars.Prop_ShopSno. SyncSend blocks on the posting
 * task, while Send awaits it. When GlobalVars.WITHOUT_SHOPSNO is set, Send returns a fixed test
 * model and makes no request.
 */
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CommonHybridApp.Data
{
    public class ShopSnoData
    {
        private List<KeyValuePair<string, string>> ConfigParmeter()
        {
            List<KeyValuePair<string, string>> resultData = new List<KeyValuePair<string, string>>();

            return resultData;
        }

        public ShopSnoModel SyncSend()
        {
            string service_url = GlobalVars.BASE_DOMAIN;
            string service_address = GlobalVars.SHOPSNO_ADDRESS;
            List<KeyValuePair<string, string>> list = ConfigParmeter();

            ShopSnoModel resultModel = null;

            Task<JObject> mTask = DataService.PostData(service_url, service_address, list);

            if (mTask != null)
            {
                try
                {
                    // Reading Result waits for the post to finish. Any exception here, including
                    // ToString on a null response, is caught below and gives a null result.
                    resultModel = ShopSnoModel.Parsing(mTask.Result.ToString());

                    Xamarin.Forms.Application.Current.Properties[GlobalVars.Prop_ShopSno] = resultModel.shopsno;
                }
                catch (Exception)
                {
                    resultModel = null;
                }
            }

            return resultModel;
        }

        public async Task<ShopSnoModel> Send()
        {
            // 개발을 위하여 중요데이터 수집 안함.
            if (GlobalVars.WITHOUT_SHOPSNO)
            {
                // This model is returned before any request is made, so Properties is not updated
                // on this path.
                return new ShopSnoModel
                {
                    result = 1,
                    shopsno = GlobalVars.TEST_SHOPSNO
                };
            }

            string service_url = GlobalVars.BASE_DOMAIN;
            string service_address = GlobalVars.SHOPSNO_ADDRESS;
            List<KeyValuePair<string, string>> list = ConfigParmeter();

            ShopSnoModel resultModel = null;

            JObject jsonResult = await DataService.PostData(service_url, service_address, list);

            if (jsonResult != null)
            {
                try
                {
                    resultModel = ShopSnoModel.Parsing(jsonResult.ToString());

                    // Properties is written only after parsing succeeds, so a parse failure leaves
                    // any earlier cached value in place.
                    Xamarin.Forms.Application.Current.Properties[GlobalVars.Prop_ShopSno] = resultModel.shopsno;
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
