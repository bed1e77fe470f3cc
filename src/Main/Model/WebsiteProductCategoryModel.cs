/*
 * Holds a product category's Id, Name and boolean State for editing.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteProductCategoryModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool State { get; set; }
    }
}
