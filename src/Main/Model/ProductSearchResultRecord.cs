namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 产品搜索结果记录；State 为 ProductStatus 的值
    /// </summary>
    public class ProductSearchResultRecord
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string AddTime { get; set; }
        /// <summary>
        /// State is the raw number; StateDesc is its text, kept separately and not derived here.
        /// </summary>
        public int State { get; set; }
        public string StateDesc { get; set; }
    }
}
