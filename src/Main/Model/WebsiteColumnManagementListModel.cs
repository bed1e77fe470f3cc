/*
 * Pairs a Total count with an array of column-management records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteColumnManagementListModel
    {
        public int Total { get; set; }
        public WebsiteColumnManagementRecordModel[] Rows { get; set; }
    }
}
