/*
 * Pairs a Total count with an array of website product records.
 */
namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 产品列表记录
    /// </summary>
    public class WebsiteProductListModel
    {
        public int Total { get; set; }
        public WebsiteProductRecordModel[] Rows { get; set; }
    }
}
