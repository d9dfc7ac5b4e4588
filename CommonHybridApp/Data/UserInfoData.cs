/*
 * Posts one form field, section=all, to GlobalVars.BASE_DOMAIN with an empty service address
 * through DataService.PostData. GetModel awaits that post before it returns.
 */
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CommonHybridApp.Data
{
    class UserInfoData
    {
        private List<KeyValuePair<string, string>> ConfigParmeter()
        {
            List<KeyValuePair<string, string>> resultData = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("section", "all")
                };

            return resultData;
        }

        /// <summary>
        /// GetModel finishes only after the post finishes, so exceptions from PostData reach the
        /// caller that awaits it.
        /// </summary>
        public async Task<List<DatabaseModel>> GetModel()
        {
            string service_url = GlobalVars.BASE_DOMAIN;
            string service_address = "";
            List<KeyValuePair<string, string>> list = ConfigParmeter();

            List<DatabaseModel> userInfoModels = null;

            await DataService.PostData(service_url, service_address, list);

            return userInfoModels;
        }
    }
}
