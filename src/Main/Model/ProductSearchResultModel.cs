/*
 * Carries one page of product search results: the Total, the PageIndex, Left as the unpublished
 * remainder, and the record Rows.
 */
namespace MarketingPlatform.Client.Model
{

    public class ProductSearchResultModel
    {
        public int Total { get; set; }
        public int PageIndex { get; set; }

        /// <summary>
        /// 剩余未发布数量
        /// </summary>
        public int Left { get; set; }
        public ProductSearchResultRecord[] Rows { get; set; }
    }

}
