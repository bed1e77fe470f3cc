namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 友情链接
    /// </summary>
    public class WebsiteFriendlyLinkModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string LinkUrl { get; set; }
        /// <summary>
        /// State is a bool here; WebsiteFriendlyLinkRecordModel carries it as text.
        /// </summary>
        public bool State { get; set; }
    }
}
