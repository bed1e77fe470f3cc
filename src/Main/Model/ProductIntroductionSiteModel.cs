namespace MarketingPlatform.Client.Model
{

    /// <summary>
    /// A product introduction and its paragraph ids, plus a switch to skip the similarity check.
    /// </summary>
    public class ProductIntroductionSiteModel
    {
        /// <summary>
        /// 产品介绍id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 产品id
        /// </summary>
        public int ProId { get; set; }

        /// <summary>
        /// 产品介绍
        /// </summary>
        public string Introduction { get; set; }
        /// <summary>
        /// 介绍段落id集合
        /// </summary>
        public int[] IntroductionIds { get; set; }

        /// <summary>
        /// 忽略相似度
        /// </summary>
        public bool IgnoreSimilarity { get; set; }
    }
}
