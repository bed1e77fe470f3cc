/*
 * Defines a product-category list row, which links to its parent through ParentId and names that
 * parent in Parent. It also defines the list page type, which pairs Total with Rows.
 */
using System;

namespace MarketingPlatform.Client.Model
{
    public class WebsiteProductCategoryRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Parent { get; set; }
        public string NodeName { get; set; }
        /// <summary>
        /// Kept as text, unlike the boolean State in WebsiteProductCategoryModel.
        /// </summary>
        public string State { get; set; }
        public int SiteId { get; set; }
    }

    public class WebsiteProductCategoryListModel
    {
        public int Total { get; set; }
        public WebsiteProductCategoryRecordModel[] Rows { get; set; }
    }
}
