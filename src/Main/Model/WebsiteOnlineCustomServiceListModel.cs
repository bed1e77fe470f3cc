/*
 * Pairs a Total count with an array of online customer service records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteOnlineCustomServiceListModel
    {
        public int Total { get; set; }
        public WebsiteOnlineCustomServiceRecordModel[] Rows { get; set; }
    }
}
