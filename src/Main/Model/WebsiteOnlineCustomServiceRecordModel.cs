namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 在线客服记录
    /// </summary>
    public class WebsiteOnlineCustomServiceRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string QQAccount { get; set; }
        /// <summary>
        /// State is kept as text here rather than as a bool flag.
        /// </summary>
        public string State { get; set; }
    }
}
