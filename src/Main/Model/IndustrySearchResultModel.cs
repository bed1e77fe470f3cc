/*
 * Holds industry search results as rows of tree-node arrays.
 */
namespace MarketingPlatform.Client.Model
{
    public class IndustrySearchResultModel
    {
        public TreeNode[][] Rows { get; set; }
    }
}
