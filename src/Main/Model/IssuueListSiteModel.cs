/*
 * Holds one page of issue rows, with Total and a ReleaseCount.
 */
namespace MarketingPlatform.Client.Model
{
    public class IssuueListSiteModel
    {
        public int ReleaseCount { get; set; }
        public int Total { get; set; }
        public IssueListItemSiteModel[] Rows { get; set; }
    }
}
