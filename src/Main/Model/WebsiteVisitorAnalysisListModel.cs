/*
 * Pairs a Total count with an array of visitor analysis records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteVisitorAnalysisListModel
    {
        public int Total { get; set; }
        public WebsiteVisitorAnalysisRecordModel[] Rows { get; set; }
    }
}
