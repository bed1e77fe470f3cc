/*
 * Pairs a Total count with an array of service records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteServiceListModel
    {
        public int Total { get; set; }
        public WebsiteServiceRecordModel[] Rows { get; set; }
    }
}
