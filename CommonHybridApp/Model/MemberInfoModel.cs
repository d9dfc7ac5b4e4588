/*
 * Keeps the signed-in member's data in three places: a model parsed from JSON, the Xamarin.Forms
 * Application.Current.Properties dictionary, and the shared App.mMemberModel. Parsing fills the
 * model and copies its identity, channel and key into Properties with auto-login "y". Setting
 * reads whatever keys Properties holds back onto App.mMemberModel. Clear resets part of
 * Properties, sets auto-login to "n" and pushes the result onto App.mMemberModel. ToDataBase turns
 * a parsed model into a DatabaseModel row marked as the current user.
 */
using System;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using CommonHybridApp.Vars;
namespace CommonHybridApp.Model
{
    public class MemberInfoModel: BasicModel
    {

        /// <summary>
        /// Any exception is swallowed. Non-JSON text or a JSON array returns null. If a Properties
        /// write throws after deserialization, the model is still returned, with only the earlier
        /// keys stored.
        /// </summary>
        public static MemberInfoModel Parsing(string values)
        {
            MemberInfoModel root = null;
            
            try
            {
                var results = JObject.Parse(values);
                // JObject.Parse first rejects input that is not a single JSON object. The object
                // is then re-serialized and bound to this type by Json.NET.
                root = JsonConvert.DeserializeObject<MemberInfoModel>(results.ToString());
                
                Application.Current.Properties[GlobalVars.Prop_Member_Seq] = root.member_seq;
                Application.Current.Properties[GlobalVars.Prop_Group_Seq] = root.group_seq;
                Application.Current.Properties[GlobalVars.Prop_User_Id] = root.user_id;                
                Application.Current.Properties[GlobalVars.Prop_User_Name] = root.user_name;
                Application.Current.Properties[GlobalVars.Prop_Channel] = root.channel;
                Application.Current.Properties[GlobalVars.Prop_ApiKey] = root.key;
                Application.Current.Properties[GlobalVars.Prop_Auto_Login] = "y";


            }catch(Exception)
            {                
            }
            return root;
        }
        /// <summary>
        /// Resets only member_seq, group_seq, channel and the auto-login flag, leaving user id,
        /// name and API key in Properties. The ContainsKey checks below always succeed because
        /// those keys were just written, so App.mMemberModel ends with 0, 0, "" and "n".
        /// </summary>
        public static void Clear()
        {
            Application.Current.Properties[GlobalVars.Prop_Member_Seq] = 0;
            Application.Current.Properties[GlobalVars.Prop_Group_Seq] = 0;
            Application.Current.Properties[GlobalVars.Prop_Channel] = "";
            Application.Current.Properties[GlobalVars.Prop_Auto_Login] = "n";

            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Member_Seq))
                App.mMemberModel.member_seq = (int)Application.Current.Properties[GlobalVars.Prop_Member_Seq];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Group_Seq))
                App.mMemberModel.group_seq = (int)Application.Current.Properties[GlobalVars.Prop_Group_Seq];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Channel))
                App.mMemberModel.channel = (string)Application.Current.Properties[GlobalVars.Prop_Channel];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Auto_Login))
                App.mMemberModel.auto_login = (string)Application.Current.Properties[GlobalVars.Prop_Auto_Login];

        }
        /// <summary>
        /// A field keeps its current value when its key is absent. The (int) casts unbox, so the
        /// stored sequence values must be boxed ints or an InvalidCastException is thrown.
        /// </summary>
        public static void Setting()
        { 
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Member_Seq))
                App.mMemberModel.member_seq = (int)Application.Current.Properties[GlobalVars.Prop_Member_Seq];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Group_Seq))
                App.mMemberModel.group_seq = (int)Application.Current.Properties[GlobalVars.Prop_Group_Seq];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_User_Id))
                App.mMemberModel.user_id = (string)Application.Current.Properties[GlobalVars.Prop_User_Id];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_User_Name))
                App.mMemberModel.user_name = (string)Application.Current.Properties[GlobalVars.Prop_User_Name];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Channel))
                App.mMemberModel.channel = (string)Application.Current.Properties[GlobalVars.Prop_Channel];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_Auto_Login))
                App.mMemberModel.auto_login = (string)Application.Current.Properties[GlobalVars.Prop_Auto_Login];
            if (Application.Current.Properties.ContainsKey(GlobalVars.Prop_ApiKey))
                App.mMemberModel.key = (string)Application.Current.Properties[GlobalVars.Prop_ApiKey];

        }
        /// <summary>
        /// Always sets auto_login to "y" and CURRENT_USER to 1 whatever the model holds; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public static DatabaseModel ToDataBase(MemberInfoModel memberInfo)
        {
            DatabaseModel databasemodel = new DatabaseModel()
            {
                member_seq = memberInfo.member_seq,
                group_seq = memberInfo.group_seq,
                user_id = memberInfo.user_id,
                user_name = memberInfo.user_name,
                channel = memberInfo.channel,
                reserve = memberInfo.reserve,
                balance = memberInfo.balance,
                auto_login = "y",
                key = memberInfo.key,
                CURRENT_USER = 1
            };
            return databasemodel;
        }
    }

}
