/*
 * Pairs a Total count with an array of friendly link records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteFriendlyLinkListModel
    {
        public int Total { get; set; }
        public WebsiteFriendlyLinkRecordModel[] Rows { get; set; }
    }
}
