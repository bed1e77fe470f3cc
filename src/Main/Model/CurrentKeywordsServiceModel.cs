namespace MarketingPlatform.Client.Model
{

    /// <summary>
    /// The keyword plan currently in effect, together with how much of it has been used.
    /// </summary>
    public class CurrentKeywordsServiceModel
    {
        /// <summary>
        /// 第二“发布数量”
        /// </summary>
        public int UseTotal { get; set; }
        /// <summary>
        /// 当前服务
        /// </summary>
        public KeywordsService KeyService { get; set; }
    }

    /// <summary>
    /// One keyword service plan. Its limits and the state of its action button are carried together
    /// so the caller can show the plan from this object alone.
    /// </summary>
    public class KeywordsService
    {
        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 限制
        /// </summary>
        public string ServiceLimit { get; set; }

        /// <summary>
        /// 产品最大数量
        /// </summary>
        public int ProductMaxCount { get; set; }

        /// <summary>
        /// 关键词数量
        /// </summary>
        public int KeywordCount { get; set; }

        /// <summary>
        /// SEO站点数量
        /// </summary>
        public int PushPlatformMaxCount { get; set; }

        /// <summary>
        /// 自动写产品代码
        /// </summary>
        public bool AutoWriteCode { get; set; }

        /// <summary>
        /// 自动更新数据
        /// </summary>
        public bool AutoUpdateData { get; set; }

        /// <summary>
        /// 服务状态，0表示未购买，1表示使用中，2表示已过期
        /// </summary>
        public int ButtonState { get; set; }

        /// <summary>
        /// 操作按钮是否启用
        /// </summary>
        public bool ButtonEnabled { get; set; }
    }
}
