/*
 * Pairs a Total count with an array of SEO setting records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteSeoSettingListModel
    {
        public int Total { get; set; }
        public WebsiteSeoSettingRecordModel[] Rows { get; set; }
    }
}
