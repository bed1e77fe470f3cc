using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 记录
    /// </summary>
    public class WebsiteRecruitmentRecordModel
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
        /// 职位名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 工作年限(s)
        /// </summary>
        public string WorkYear { get; set; }
        /// <summary>
        /// 雇佣类型
        /// </summary>
        public string WorkType { get; set; }
        /// <summary>
        /// 招聘人数
        /// </summary>
        public int JobNum { get; set; }
        /// <summary>
        /// 薪资
        /// </summary>
        public string Salary { get; set; }
        /// <summary>
        /// 学历
        /// </summary>
        public string Edu { get; set; }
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
