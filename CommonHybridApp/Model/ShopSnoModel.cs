using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CommonHybridApp.Vars;

namespace CommonHybridApp.Model
{
    /// <summary>
    /// /chkshopsno 응답에 대한 모델
    /// </summary>
    public class ShopSnoModel
    {
        /// <summary>
        /// API 결과
        /// </summary>
        public int result { get; set; }
        /// <summary>
        /// API 결과 메시지
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 회원번호
        /// </summary>
        public string shopsno { get; set; }

        /// <summary>
        /// Returns null when the text is not a JSON object or cannot be mapped; any exception is
        /// swallowed.
        /// </summary>
        public static ShopSnoModel Parsing(string values)
        {
            ShopSnoModel root = null;
            try
            {
                var results = JObject.Parse(values);
                // Missing fields keep their defaults, so result is 0 and msg and shopsno are null.
                root = JsonConvert.DeserializeObject<ShopSnoModel>(results.ToString());
            }catch(Exception)
            {                
               
            }
            return root;
        }
    }

}
