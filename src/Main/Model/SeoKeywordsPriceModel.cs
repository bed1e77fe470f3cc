namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 添加关键词信息模型
    /// </summary>
    public class SeoKeywordsPriceModel
    {
        /// <summary>
        /// 关键字
        /// </summary>
        public string Keywords { get; set; }

        /// <summary>
        /// 计算出来的价格
        /// </summary>
        public int Price { get; set; }
    }
}
