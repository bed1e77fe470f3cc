/*
 * Pairs a Total count with an array of channel cooperation records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteChannelCooperationListModel
    {
        public int Total { get; set; }
        public WebsiteChannelCooperationRecordModel[] Rows { get; set; }
    }
}
