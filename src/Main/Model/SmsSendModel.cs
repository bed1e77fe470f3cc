namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 发送短信
    /// </summary>
    public class SmsSendModel
    {
        public string Receiver { get; set; }
        public string Message { get; set; }
        public string Signature { get; set; }
        /// <summary>
        /// A null SendTime means no send time was set for the message.
        /// </summary>
        public System.DateTime? SendTime { get; set; }
    }
}
