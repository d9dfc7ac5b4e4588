/*
 * Represents one push notification row in a bindable list and builds such rows from a server JSON
 * reply. Parsing returns null when the reply's result is 0. Otherwise it creates one unchecked
 * item per entry of data.list, and uses the link and image string lengths to decide whether the
 * detail button and the image show. Setters raise PropertyChanged so bound views update. CheckNoti
 * flips the check state and its icon path together, and DetailView hands the bound parameter to
 * App.mPage.GoDetailView.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
namespace CommonHybridApp.Model
{
    /// <summary>
    /// PUSH 목록 모델
    /// </summary>
    public class PushListModel: System.ComponentModel.INotifyPropertyChanged
    {
        private string title;
        private string body;
        private string image;
        private int imageHeight;
        private string link;
        private string date;
        private int push_idx;
        private bool isChecked;
        private string checkPath;
        private bool showDetailView;
        private bool imageVisible;

        #region User_Inc

        
        /// <summary>
        /// Created on first read of OnCheckNotiClicked and then cached, so every read returns the
        /// same Command.
        /// </summary>
        private Command onCheckNotiClicked;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }
        public string Body
        {
            get { return body; }
            set
            {
                body = value;
                OnPropertyChanged("Body");
            }
        }
        public string Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }
        public int ImageHeight
        {
            get { return imageHeight; }
            set
            {
                imageHeight = value;
                OnPropertyChanged("ImageHeight");
            }
        }
        public string Link
        {
            get { return link; }
            set
            {
                link = value;
                OnPropertyChanged("Link");
            }
        }
        public string Date
        {
            get { return date; }
            set
            {
                date = value;
                OnPropertyChanged("Date");
            }
        }
        public int Push_Idx
        {
            get { return push_idx; }
            set
            {
                push_idx = value;
                OnPropertyChanged("Push_Idx");
            }
        }
        /// <summary>
        /// CheckNoti and Parsing keep this in step with CheckPath: true pairs with CHECK_ON, false
        /// with CHECK_OFF.
        /// </summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("Checked");
            }
        }
        public string CheckPath
        {
            get { return checkPath;}
            set{
                checkPath =value;
                OnPropertyChanged("CheckPath");
            }
        }
        public bool ShowDetailView
        {
            get { return showDetailView; }
            set
            {
                showDetailView = value;
                OnPropertyChanged("ShowDetailView");
            }
        }

        
        public bool ImageVisible
        {
            get { return imageVisible; }
            set
            {
                imageVisible = value;
                OnPropertyChanged("ImageVisible");
            }
        }
        #endregion


        #region EVENT_CLICK_HANDLER
        public ICommand OnCheckNotiClicked
        {
            get
            {
                if (onCheckNotiClicked == null)
                {
                    onCheckNotiClicked = new Command(CheckNoti);
                }
                return onCheckNotiClicked;
            }
        }
        /// <summary>
        /// The parameter is ignored. An unchecked item becomes checked with the CHECK_ON path, and
        /// a checked one becomes unchecked with CHECK_OFF. Both setters fire, so each call raises
        /// two change notifications.
        /// </summary>
        public void CheckNoti(object paramer)
        {
            if (Checked)
            {
                Checked = false;
                CheckPath = Vars.ResourceVars.CHECK_OFF;
            }
            else
            {
                Checked = true;
                CheckPath = Vars.ResourceVars.CHECK_ON;
            }

        }

        /// <summary>
        /// 상세 페이지
        /// </summary>
        private Command onDetailViewClicked;
        public ICommand OnDetailViewClicked
        {
            get
            {
                if (onDetailViewClicked == null)
                {
                    onDetailViewClicked = new Command(DetailView);
                }
                return onDetailViewClicked;
            }
        }

        /// <summary>
        /// Uses the parameter's string form, so a null parameter throws NullReferenceException.
        /// </summary>
        public void DetailView(object paramer)
        {
            App.mPage.GoDetailView(paramer.ToString());
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #region public_static 메서드(Parsing)

        /// <summary>
        /// 파싱
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <returns></returns>
        public static async Task<List<PushListModel>> Parsing(string jsonStr)
        {
            // The method is async with no await, so it runs synchronously. Any exception from
            // parsing or the casts below is stored in the returned Task and surfaces when the Task
            // is awaited.
            JObject aResult = JObject.Parse(jsonStr);           
            if (aResult == null)
            {               
              return null;
            }
            //1. 결과 가져오기
            if ((int)aResult["result"] == 0)
            {                    
                // A result of 0 yields null rather than an empty list. A missing result key makes
                // the int cast throw.
                return null;
             }
            //2. 데이터 가져오기
            JArray jList = (JArray)aResult["data"]["list"];
            List<PushListModel> pushSettingList = new List<PushListModel>();
            // data.list must be a JSON array of objects; a missing data or list key, or a
            // non-array value, throws before any item is built.
            int vCount = jList.Count;                        
            for(int i=0; i < vCount; i++)
            {
                PushListModel tempObj = new PushListModel();
                 
                JObject tempJson = (JObject)jList[i];
                // These fields are written directly, bypassing the setters, so no notification is
                // raised for them. req_date feeds Date and push_seq feeds Push_Idx; push_seq must
                // be present and numeric or the cast throws.
                tempObj.title = (string)tempJson["title"];
                tempObj.body = (string)tempJson["body"];
                tempObj.image = (string)tempJson["image"];
                tempObj.link = (string)tempJson["link"];
                tempObj.date = (string)tempJson["req_date"];
                tempObj.push_idx = (int)tempJson["push_seq"];
                tempObj.Checked = false;
                tempObj.CheckPath = Vars.ResourceVars.CHECK_OFF;
                if (tempObj.link == null || tempObj.link.Length < 5)   tempObj.ShowDetailView = false;
                else tempObj.ShowDetailView = true;
                // Images need more than 5 characters: a 6-character string gets height 180 and is
                // shown, while a 5-character one is hidden with height 0. The link test differs,
                // since a 5-character link already counts.
                if (tempObj.image != null &&  tempObj.image.Length > 5)
                {
                    tempObj.imageHeight = 180;
                    tempObj.imageVisible = true;
                }
                
                else
                {
                    tempObj.imageHeight = 0;
                    tempObj.imageVisible = false;
                }
                pushSettingList.Add(tempObj);
            }
            return pushSettingList;
        } 
        #endregion
    }
}
