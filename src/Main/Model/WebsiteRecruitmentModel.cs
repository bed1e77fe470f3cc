namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Job post edit form. Province and City each come as a name and a separate id string, and both
    /// should be kept in step.
    /// </summary>
    public class WebsiteRecruitmentModel
    {
        public int Id { get; set; }
        /// <summary>
        /// 企业id
        /// </summary>
        public int NodeId { get; set; }
        /// <summary>
        /// 职位名称
        /// </summary>
        public string JobName { get; set; }
        /// <summary>
        /// 招聘人数
        /// </summary>
        public int JobNum { get; set; }
        /// <summary>
        /// 雇佣类型
        /// </summary>
        public string WorkType { get; set; }
        /// <summary>
        /// 上班地点
        /// </summary>
        public string WorkPlace { get; set; }
        /// <summary>
        /// 学历
        /// </summary>
        public string Edu { get; set; }
        /// <summary>
        /// 薪资待遇
        /// </summary>
        public string Salary { get; set; }
        /// <summary>
        /// 面议
        /// </summary>
        public bool Negotiable { get; set; }
        /// <summary>
        /// 工作年限
        /// </summary>
        public string WorkYear { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public string Age { get; set; }
        /// <summary>
        /// 职位描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 省份id
        /// </summary>
        public string Province { get; set; }
        /// <summary>
        /// Province id, stored as a string.
        /// </summary>
        public string ProvinceId { get; set; }
        /// <summary>
        /// 市id
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// City id, stored as a string.
        /// </summary>
        public string CityId { get; set; }
        /// <summary>
        /// 自动推荐
        /// </summary>
        public bool Auto { get; set; }
        /// <summary>
        /// Meta描述
        /// </summary>
        public string MetaDesc { get; set; }
        /// <summary>
        /// Meta标题
        /// </summary>
        public string MetaTitle { get; set; }
        /// <summary>
        /// Meta关键词
        /// </summary>
        public string MetaKeyword { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public bool State { get; set; }
    }
}
