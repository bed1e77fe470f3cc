namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Sms详情
    /// </summary>
    public class SmsDetailsModel
    {
        /// <summary>
        /// 接收人
        /// </summary>
        public string Receiver { get; set; }

        /// <summary>
        /// 短信内容
        /// </summary>
        public string Message { get; set; }
    }
}
