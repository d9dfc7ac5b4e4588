/*
 * Turns a server JSON reply into an AppInfoModel holding launch-time app information: a status
 * code, a Base64-decoded message, splash entries, a navigation link with decoded labels, a launch
 * period, the server version and a store URL. SyncParsing and Parsing walk the same JSON shape.
 * SyncParsing reads the data object only when result is positive, while Parsing always reads it
 * and leaves period.end unset on Android. Both trim the server version to the part count of the
 * installed version, and both swallow every exception, returning null or a partly filled model.
 */
using System;
using CommonHybridApp.Util;
using Version.Plugin;

namespace CommonHybridApp.Model
{
    /// <summary>
    /// 事前ダウンロード、アップデートモデル
    /// </summary>
    public class AppInfoModel
    {
        /// <summary>
        /// A value above zero makes SyncParsing read the data section; Parsing reads the data
        /// section whatever this value is.
        /// </summary>
        public int          result;     // 1:正常、 -1:異常
        public string       msg;        // エラー理由
        public string[]     splash;     // 起始页
        /// <summary>
        /// Filled from the data object's navigation key and left null when that key is absent.
        /// </summary>
        public Naviation    naviation { get; set; }  // logo クリック 時
        /// <summary>
        /// After parsing, holds the server version cut to as many dot-separated parts as
        /// currentVer, or currentVer itself when the server sent an empty string; stays null when
        /// data has no version key.
        /// </summary>
        public string       version;    // 現在のバージョン
        public string       currentVer; // アプリロード時のバージョン
        /// <summary>
        /// Null when data has no period key; any date sent as 0000-00-00 stays at
        /// default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public Period       period;     // 起動期間
        public string       store_url;  // GooglePlayReleaseタグURL

        /// <summary>
        /// 事前ダウンロードモデル
        /// </summary>
        public class Naviation
        {
            public string type;         // リンク kind
            public string url;          // リンク url
            public string background;   // リンク 背景
            /// <summary>
            /// Each entry is Base64-decoded during parsing, unlike splash entries, which are copied
            /// as they arrive.
            /// </summary>
            public string[] label;      // リンク ラベル
        }

        /// <summary>
        /// 起動期間モデル
        /// </summary>
        public class Period
        {
            public DateTime start;      // 起動期間 start
            public DateTime end;        // 起動期間 end
            public DateTime launched;   // 起動期間 launched
        }

        // xamarin.array.itemをSyncJsonParsingできないため、非公開をしているとjsonParsingのラッパーをする。
        public static AppInfoModel SyncParsing(string jsonStr)
        {
            // Stays null until the JSON has parsed, so a malformed string makes the method return
            // null through the catch block.
            AppInfoModel afterDownLoad = null;
            try
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Parse(jsonStr);
                if( jObj == null )
                {
                    return null;
                }

                afterDownLoad = new AppInfoModel();

                var result = (int)jObj["result"];
                afterDownLoad.result = result;
                afterDownLoad.msg = (string)jObj["msg"];
                // Only a non-empty message is decoded; an empty string is kept as it is.
                if (afterDownLoad.msg != "")
                {
                    afterDownLoad.msg = ConvertType.Base64Decode(afterDownLoad.msg);
                }

                // A reply with result zero or below yields only result and msg, and every other
                // field stays unset.
                if (result > 0)
                {
                    // A positive result with no data object makes jdata null, so the next
                    // ContainsKey throws and the catch returns a model with only result and msg
                    // set.
                    var jdata = (Newtonsoft.Json.Linq.JObject)jObj["data"];

                    // splash
                    if ( jdata.ContainsKey("splash") ) {
                        var jSplash = (Newtonsoft.Json.Linq.JArray)jdata["splash"];
                        var j = jSplash.Count;
                        afterDownLoad.splash = new string[j];
                        for (var i = 0; i < j; i++) {
                            // Casting a JToken to string gives its raw text, and no decoding
                            // happens here.
                            afterDownLoad.splash[i] = (string)jSplash[i];
                        }
                    }
                    // naviation
                    if (jdata.ContainsKey("navigation"))
                    {
                        var afterDownLoadNavigation = new AppInfoModel.Naviation();
                        // The cast assumes navigation is a JSON object; any other token type
                        // throws and ends parsing through the catch.
                        var jNavigation = (Newtonsoft.Json.Linq.JObject)jdata["navigation"];
                        if (jNavigation.ContainsKey("type"))
                        {
                            afterDownLoadNavigation.type = (string)jNavigation["type"];
                        }
                        if (jNavigation.ContainsKey("url"))
                        {
                            afterDownLoadNavigation.url = (string)jNavigation["url"];
                        }
                        if (jNavigation.ContainsKey("background"))
                        {
                            afterDownLoadNavigation.background = (string)jNavigation["background"];
                        }
                        if (jNavigation.ContainsKey("label"))
                        {
                            // Each label is decoded into a new array of the same length, so label
                            // order matches the JSON order.
                            var jLabel = (Newtonsoft.Json.Linq.JArray)jNavigation["label"];
                            afterDownLoadNavigation.label = new string[jLabel.Count];
                            for (var i = 0; i < jLabel.Count; i++)
                            {
                                afterDownLoadNavigation.label[i] = ConvertType.Base64Decode((string)jLabel[i]);
                            }
                        }
                        // Assigned only when the key exists, even if none of its inner keys were
                        // present, in which case every member stays null.
                        afterDownLoad.naviation = afterDownLoadNavigation;
                    }
                    // period
                    if (jdata.ContainsKey("period")) {
                        var afterDownLoadPeriod = new AppInfoModel.Period();
                        if (jdata.ContainsKey("period")) {
                            var jPeriod = (Newtonsoft.Json.Linq.JObject)jdata["period"];
                            // The 0000-00-00 placeholder is skipped and never passed to
                            // Convert.ToDateTime. That call parses other strings with the current
                            // culture, and a failure jumps to the catch, leaving version,
                            // currentVer and store_url unset.
                            if ( jPeriod.ContainsKey("start") && (string)jPeriod["start"] != "0000-00-00") {
                                afterDownLoadPeriod.start = Convert.ToDateTime((string)jPeriod["start"]);
                            }
                            if (jPeriod.ContainsKey("end") && (string)jPeriod["end"] != "0000-00-00")
                            {
                                afterDownLoadPeriod.end = Convert.ToDateTime((string)jPeriod["end"]);
                            }
                            if (jPeriod.ContainsKey("launched") && (string)jPeriod["launched"] != "0000-00-00")
                            {
                                afterDownLoadPeriod.launched = Convert.ToDateTime((string)jPeriod["launched"]);
                            }
                        }
                        afterDownLoad.period = afterDownLoadPeriod;
                    }

                    // Read before the version check because the part count of the installed
                    // version decides how the server version is trimmed.
                    afterDownLoad.currentVer = CrossVersion.Current.Version;
                    var currentVerCount = afterDownLoad.currentVer.Split('.').Length;
                    // version
                    if (jdata.ContainsKey("version")) 
                    {
                        afterDownLoad.version = (string)jdata["version"];
                        if (afterDownLoad.version != "")
                        {
                            var versions = afterDownLoad.version.Split('.');
                            if (currentVerCount < versions.Length)
                            {
                                afterDownLoad.version = "";
                                for (int i = 0; i < currentVerCount; i++)
                                {
                                    afterDownLoad.version += versions[i];
                                    if (i < currentVerCount - 1)
                                    {
                                        // A dot is added only between parts, never after the last
                                        // one.
                                        afterDownLoad.version += '.'.ToString();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An empty server version is replaced by the installed version, so the
                            // two compare equal.
                            afterDownLoad.version = afterDownLoad.currentVer;
                        }
                    }
                    // store
                    if( jdata.ContainsKey("store_url") )
                    {
                        // Copied as it arrives, with no decoding; stays null when the key is
                        // absent.
                        afterDownLoad.store_url = (string)jdata["store_url"];
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached after success or after any caught exception, so the model may be partly
            // filled.
            return afterDownLoad;
        }

        /// <summary>
        /// AppInfo情報を取得
        /// </summary>
        /// <returns>事前ダウンロード結果</returns>
        /// <param name="jsonStr">Json string.</param>
        public static async System.Threading.Tasks.Task<AppInfoModel> Parsing(string jsonStr)
        {
            // The body contains no await, so it runs synchronously on the caller's thread and
            // returns an already completed Task. Its steps repeat SyncParsing except where noted
            // below.
            AppInfoModel afterDownLoad = null;
            try
            {
                var jObj = Newtonsoft.Json.Linq.JObject.Parse(jsonStr);
                if (jObj == null)
                {
                    return null;
                }

                afterDownLoad = new AppInfoModel();

                var result = (int)jObj["result"];
                afterDownLoad.result = result;
                afterDownLoad.msg = (string)jObj["msg"];
                if (afterDownLoad.msg != "")
                {
                    afterDownLoad.msg = ConvertType.Base64Decode(afterDownLoad.msg);
                }

                // Unlike SyncParsing, data is read regardless of result, so an error reply without
                // a data object throws at the next ContainsKey and returns a model with only
                // result and msg set.
                var jdata = (Newtonsoft.Json.Linq.JObject)jObj["data"];

                // splash
                if (jdata.ContainsKey("splash")) {
                    var jSplash = (Newtonsoft.Json.Linq.JArray)jdata["splash"];
                    var j = jSplash.Count;
                    afterDownLoad.splash = new string[j];
                    for (var i = 0; i < j; i++) {
                        afterDownLoad.splash[i] = (string)jSplash[i];
                    }
                }
                // naviation
                if (jdata.ContainsKey("navigation"))
                {
                    var afterDownLoadNavigation = new AppInfoModel.Naviation();
                    var jNavigation = (Newtonsoft.Json.Linq.JObject)jdata["navigation"];
                    if (jNavigation.ContainsKey("type"))
                    {
                        afterDownLoadNavigation.type = (string)jNavigation["type"];
                    }
                    if (jNavigation.ContainsKey("url"))
                    {
                        afterDownLoadNavigation.url = (string)jNavigation["url"];
                    }
                    if (jNavigation.ContainsKey("background"))
                    {
                        afterDownLoadNavigation.background = (string)jNavigation["background"];
                    }
                    if (jNavigation.ContainsKey("label"))
                    {
                        var jLabel = (Newtonsoft.Json.Linq.JArray)jNavigation["label"];
                        afterDownLoadNavigation.label = new string[jLabel.Count];
                        for (var i = 0; i < jLabel.Count; i++)
                        {
                            afterDownLoadNavigation.label[i] = ConvertType.Base64Decode((string)jLabel[i]);
                        }
                    }
                    afterDownLoad.naviation = afterDownLoadNavigation;
                }
                // period
                if (jdata.ContainsKey("period"))
                {
                    var afterDownLoadPeriod = new AppInfoModel.Period();
                    // Fetched once and compared by its string form to decide whether the end date
                    // is read.
                    var platformValue = Xamarin.Essentials.DeviceInfo.Platform;
                    if (jdata.ContainsKey("period"))
                    {
                        var jPeriod = (Newtonsoft.Json.Linq.JObject)jdata["period"];
                        if (jPeriod.ContainsKey("start") && (string)jPeriod["start"] != "0000-00-00")
                        {
                            afterDownLoadPeriod.start = Convert.ToDateTime((string)jPeriod["start"]);
                        }
                        // android 対応
                        if (jPeriod.ContainsKey("end") && platformValue.ToString().Equals("Android") == false && (string)jPeriod["end"] != "0000-00-00")
                        {
                            // Reached only on platforms other than Android; on Android, period.end
                            // stays DateTime.MinValue whatever the server sends.
                            afterDownLoadPeriod.end = Convert.ToDateTime((string)jPeriod["end"]);
                        }
                        if (jPeriod.ContainsKey("launched") && (string)jPeriod["launched"] != "0000-00-00")
                        {
                            afterDownLoadPeriod.launched = Convert.ToDateTime((string)jPeriod["launched"]);
                        }
                    }
                    afterDownLoad.period = afterDownLoadPeriod;
                }
                afterDownLoad.currentVer = CrossVersion.Current.Version;
                var currentVerCount = afterDownLoad.currentVer.Split('.').Length;
                // version
                if (jdata.ContainsKey("version")) 
                {
                    afterDownLoad.version = (string)jdata["version"];
                    if (afterDownLoad.version != "") 
                    {
                        var versions = afterDownLoad.version.Split('.');
                        if (currentVerCount < versions.Length) 
                        {
                            afterDownLoad.version = "";
                            for (int i = 0; i < currentVerCount; i++)
                            {
                                afterDownLoad.version += versions[i];
                                if (i < currentVerCount - 1) {
                                    afterDownLoad.version += '.'.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        afterDownLoad.version = afterDownLoad.currentVer;
                    }
                }
                // store
                if (jdata.ContainsKey("store_url"))
                {
                    afterDownLoad.store_url = (string)jdata["store_url"];
                }
            }
            catch (Exception)
            {
            }

            return afterDownLoad;
        }

    }
}
