namespace CommonHybridApp.Model 
{
    /// <summary>
    /// Fields of the signed-in member shared by the stored record; names match the server's JSON
    /// keys.
    /// </summary>
    public class BasicModel
    {
        //member user
        public int member_seq { get; set; }
        //group
        public int group_seq { get; set; }
        //user or author
        public string user_id { get; set; }
        //user의 경우 필요
        public string user_name { get; set; }
        //user channel
        public string channel { get; set; }
        //author reserve
        public float reserve { get; set; }
        //author balance
        public float balance { get; set; }
        //auto login
        public string auto_login { get; set; }
        //member user 保有 帳戶 key
        public string key { get; set; }
    }
}
