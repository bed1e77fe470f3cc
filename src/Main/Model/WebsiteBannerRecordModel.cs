using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 记录
    /// </summary>
    public class WebsiteBannerRecordModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string Image { get; set; }
        /// <summary>
        /// 栏目id
        /// </summary>
        public int NodeId { get; set; }
        /// <summary>
        /// 栏目名称
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// 图片名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 站点id
        /// </summary>
        public int SiteId { get; set; }

    }
}
