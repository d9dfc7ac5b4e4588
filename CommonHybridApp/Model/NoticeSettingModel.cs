namespace CommonHybridApp.Model
{
    /// <summary>
    /// Push setting sent for one member and device; notice holds Y to send or N not to send.
    /// </summary>
    public class NoticeSettingModel
    {
        /// <summary>
        /// 회원 번호
        /// </summary>
        public int member_seq { get; set; } 
       
        /// <summary>
        /// DEVICE ID
        /// </summary>
        public string deviceid { get; set; }
        /// <summary>
        /// 해당 그룹에 대한 PUSH SETTING VALUE (Y: SEND, N: NON_SEND)
        /// </summary>
        public string notice { get; set; }
    }

}
