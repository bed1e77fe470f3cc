/*
 * Pairs a Total count with an array of full sub-enterprise models.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteSubEnterpriseListModel
    {
        public int Total { get; set; }
        public WebsiteSubEnterpriseModel[] Rows { get; set; }
    }
}
