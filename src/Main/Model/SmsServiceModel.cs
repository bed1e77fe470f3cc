namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Sms服务
    /// </summary>
    public class SmsServiceModel
    {
        /// <summary>
        /// 数据行
        /// </summary>
        public SmsService[] Rows { get; set; }
    }
}
