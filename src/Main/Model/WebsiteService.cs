namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 服务
    /// </summary>
    public class WebsiteService
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 价钱
        /// </summary>
        public decimal Price { get; set; }
        
        /// <summary>
        /// 服务时限
        /// </summary>
        public string ServiceLimit { get; set; }
        /// <summary>
        /// VR看房
        /// </summary>
        public string VrWebsite { get; set; }
        /// <summary>
        /// PC端
        /// </summary>
        public string PCWebsite { get; set; }
        /// <summary>
        /// 手机端
        /// </summary>
        public string MobileWebsite { get; set; }
        /// <summary>
        /// 微信场景营销
        /// </summary>
        public string SceneMarketing { get; set; }
        
        /// <summary>
        /// 报名记录
        /// </summary>
        public string Records { get; set; }
        
        /// <summary>
        /// 网站DIY
        /// </summary>
        public string Diy { get; set; }
        /// <summary>
        /// 按钮状态
        /// </summary>
        public int ButtonState { get; set; }
        /// <summary>
        /// 按钮有效性
        /// </summary>
        public bool ButtonEnabled { get; set; }
    }
}
