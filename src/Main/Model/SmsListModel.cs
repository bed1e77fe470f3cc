namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Sms记录列表
    /// </summary>
    public class SmsListModel
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public int SmsCount { get; set; }

        /// <summary>
        /// 已发送量
        /// </summary>
        public int SmsSendCount { get; set; }

        /// <summary>
        /// 总行数
        /// </summary>
        public int Total { get; set; }

        /// <summary>
        /// 数据行
        /// </summary>
        public SmsRecordModel[] Rows { get; set; }
    }
}
