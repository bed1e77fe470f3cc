/*
 * Pairs a Total count with an array of recruitment records.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteRecruitmentListModel
    {
        public int Total { get; set; }
        public WebsiteRecruitmentRecordModel[] Rows { get; set; }
    }
}
