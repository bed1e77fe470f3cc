/*
 * Pairs a Total count with an array of solution records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteSolutionListModel
    {
        public int Total { get; set; }
        public WebsiteSolutionRecordModel[] Rows { get; set; }
    }
}
