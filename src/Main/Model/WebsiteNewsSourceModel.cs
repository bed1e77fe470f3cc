/*
 * Holds a LinkUrl for a news source entry, with its Id and NodeId.
 */
namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 资料来源记录
    /// </summary>
    public class WebsiteNewsSourceModel
    {
        public int Id { get; set; }
        public int NodeId { get; set; }
        public string LinkUrl { get; set; }
    }
}
