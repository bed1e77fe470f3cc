namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Banner（以 JSON 提交）
    /// </summary>
    public class WebsiteBannerModel
    {
        /// <summary>
        /// The property names are the JSON field names, so renaming one changes what is submitted.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string Image { get; set; }
        public bool IsEnable { get; set; }
        public int NodeId { get; set; }
    }
}
