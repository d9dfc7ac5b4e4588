/*
 * Static HTTP helpers that fetch a JSON object. GetData sends a GET to a full URL, while PostData
 * posts form-encoded pairs to a page relative to a base URL. Both read the body and parse it with
 * JObject.Parse.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CommonHybridApp.Data
{
    public class DataService
    {
        /// <summary>
        /// There is no exception handling here, so network errors and bodies that are not a JSON
        /// object propagate to the caller.
        /// </summary>
        public static async Task<JObject> GetData(string urlString)
        {
            JObject jsonObject = null;

            using HttpClient client = new HttpClient();
            using HttpResponseMessage result = await client.GetAsync(urlString);

            if (result != null)
            {
                string resultString = result.Content.ReadAsStringAsync().Result;
                jsonObject = JObject.Parse(resultString);
            }

            return jsonObject;
        }

        public static async Task<JObject> PostData(string urlString, string pageString, List<KeyValuePair<string, string>> keyValuePairList, bool isRecursive=false)
        {
            JObject jsonObject = null;
            string resultString = "";

            try
            {
                using HttpClient client = new HttpClient();
                // PostAsync resolves pageString relative to this base address.
                client.BaseAddress = new Uri(urlString);
                using FormUrlEncodedContent content = new FormUrlEncodedContent(keyValuePairList);
                using HttpResponseMessage result = await client.PostAsync(pageString, content);

                if (result != null)
                {
                    resultString = result.Content.ReadAsStringAsync().Result;
                    jsonObject = JObject.Parse(resultString);
                }
            }
            catch (Exception)
            {
                // Any failure in sending, reading or parsing triggers exactly one retry with
                // isRecursive set to true. If that retry also fails, the result is null.
                if (!isRecursive)
                {
                    //재귀------------------------------------------------------
                    jsonObject = await PostData(urlString, pageString, keyValuePairList, true);
                }
                else
                {
                    jsonObject = null;
                }
            }
            return jsonObject;
        }
    }
}
