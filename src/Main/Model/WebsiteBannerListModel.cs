/*
 * Pairs a Total count with an array of banner records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteBannerListModel
    {
        public int Total { get; set; }
        public WebsiteBannerRecordModel[] Rows { get; set; }
    }
}
