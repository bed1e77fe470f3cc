using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 记录
    /// </summary>
    public class WebsiteSeoSettingRecordModel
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
        /// 栏目名称
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// meta标题
        /// </summary>
        public string MetaTitle { get; set; }
        /// <summary>
        /// 站点id
        /// </summary>
        public int SiteId { get; set; }
    }
}
