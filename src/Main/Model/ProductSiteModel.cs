using MarketingPlatform;

using System.Collections.Generic;


namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Product data sent for publishing. The two bool options default to true, so an object left
    /// unset still merges intro paragraphs and publishes images.
    /// </summary>
    public class ProductSiteModel
    {
        public int Id { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 标志，  0：普通产品，20000：精品产品，80000：特惠产品
        /// </summary>
        public int Flag { get; set; }



        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 产品单位
        /// </summary>
        public string ProUnit { get; set; }

        /// <summary>
        /// 图片地址（至多4个，如果为空可以发布）
        /// </summary>
        public List<string> Images { get; set; }

        /// <summary>
        /// 关键词
        /// </summary>
        public List<string> Keywords { get; set; }

        /// <summary>
        /// 是否合并介绍段落
        /// </summary>
        public bool IsCombinIntro { get; set; } = true;

        /// <summary>
        /// 是否发布图片
        /// </summary>
        public bool IsIssuePicture { get; set; } = true;

        /// <summary>
        /// 介绍段落的id集合
        /// </summary>
        public List<int> IntroIds { get; set; }
        /// <summary>
        /// 介绍中的段落id集合
        /// </summary>
        public List<int> IntroParagraphIds { get; set; }

        /// <summary>
        /// 是否是自定义编辑的产品
        /// </summary>
        public bool IsCustomerExt { get; set; }

        /// <summary>
        /// 产品审核信息
        /// </summary>
        public Audit Audit { get; set; }
    }

    /// <summary>
    /// Usage counters for the current service, which the UI shows as the first and second figures.
    /// </summary>
    public class CurrentServiceSiteModel
    {
        /// <summary>
        /// 第二“发布数量”
        /// </summary>
        public int UseTotal { get; set; }
        /// <summary>
        /// 第一“纳入管理产品数量”
        /// </summary>
        public int ProductCount { get; set; }
    }
}
