/*
 * Pairs a Total count with an array of successful case records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteSuccessfulCaseListModel
    {
        public int Total { get; set; }
        public WebsiteSuccessfulCaseRecordModel[] Rows { get; set; }
    }
}
