namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 友情链接记录
    /// </summary>
    public class WebsiteFriendlyLinkRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string LinkUrl { get; set; }
        /// <summary>
        /// State is text for display, unlike the bool in WebsiteFriendlyLinkModel.
        /// </summary>
        public string State { get; set; }
    }
}
