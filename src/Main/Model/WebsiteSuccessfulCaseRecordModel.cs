using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 记录
    /// </summary>
    public class WebsiteSuccessfulCaseRecordModel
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
        /// 所属栏目id
        /// </summary>
        public int NodeId { get; set; }
        /// <summary>
        /// 所属栏目名称
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 是否置顶
        /// </summary>
        public bool IsTop { get; set; }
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
