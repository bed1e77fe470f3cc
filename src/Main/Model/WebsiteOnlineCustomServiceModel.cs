namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 在线客服
    /// </summary>
    public class WebsiteOnlineCustomServiceModel
    {
        /// <summary>
        /// One customer-service contact shown on the site.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string QQAccount { get; set; }
        /// <summary>
        /// 是否显示 否：false（默认）， 是：true（显示就拉取数据）
        /// </summary>
        public bool State { get; set; }
    }
}
