using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 记录
    /// </summary>
    public class WebsiteFeedbackRecordModel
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
        /// 留言内容
        /// </summary>
        public string Contents { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 站点id
        /// </summary>
        public int SiteId { get; set; }
    }
}
