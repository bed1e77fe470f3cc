/*
 * Holds one industry entry as an Id and name pair.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteIndustryRecordModel
    {
        public int Id { get;  set; }
        public string Industry { get;  set; }
    }
}
