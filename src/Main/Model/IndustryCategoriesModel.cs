/*
 * Holds a count of industry categories and their tree-node rows.
 */
namespace MarketingPlatform.Client.Model
{
    public class IndustryCategoriesModel
    {
        public int Count { get; set; }
        public TreeNode[] Rows { get; set; }
    }
}
