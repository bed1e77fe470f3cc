namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Name and the four text sections of one encyclopedia entry.
    /// </summary>
    public class BaikeInfoModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 公司介绍
        /// </summary>
        public string Introduction { get; set; }
        /// <summary>
        /// 产品介绍
        /// </summary>
        public string Product { get; set; }
        /// <summary>
        /// 企业文化
        /// </summary>
        public string Culture { get; set; }
        /// <summary>
        /// 客户案例
        /// </summary>
        public string Customer { get; set; }
    }
}
