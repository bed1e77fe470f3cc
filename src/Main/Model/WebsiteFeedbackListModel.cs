/*
 * Pairs a Total count with an array of visitor feedback records.
 */
namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 列表记录
    /// </summary>
    public class WebsiteFeedbackListModel
    {
        public int Total { get; set; }
        public WebsiteFeedbackRecordModel[] Rows { get; set; }
    }
}
