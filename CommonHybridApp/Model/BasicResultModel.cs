/*
 * Holds a result code and message parsed from a JSON reply, and raises PropertyChanged whenever
 * either property is set so bound views refresh. Parsing hands the string to Json.NET, which fills
 * the public Result and Msg setters by matching names case-insensitively.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonHybridApp.Model 
{
    public class BasicResultModel : INotifyPropertyChanged
    {
        //1 성공 , 그 외 error
        private int result;
        private string msg;

        public int Result
        {
            get { return result; }
            set
            {
                result = value;
                // Raised on every set, even when the new value equals the old one.
                this.OnPropertyChanged("Result");
            }
        }

        public string Msg
        {
            get { return msg; }
            set
            {
                msg = value;
                this.OnPropertyChanged("Msg");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public static async System.Threading.Tasks.Task<BasicResultModel> Parsing(string jsonData)
        {
            // Null or empty input returns null, while invalid JSON throws to the caller.
            if (jsonData == null || jsonData == "")
                return null;

            return JsonConvert.DeserializeObject<BasicResultModel>(jsonData);
        }

    }
}
