namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Sms记录
    /// </summary>
    public class SmsRecordModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public string SendTime { get; set; }

        /// <summary>
        /// 营销类型
        /// </summary>
        public string SmsType { get; set; }

        /// <summary>
        /// 接收数量
        /// </summary>
        public string ReceiverCount { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }
    }
}
