namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Success case edit form. It has the same fields as the cooperation, service and solution
    /// forms.
    /// </summary>
    public class WebsiteSuccessfulCaseModel
    {
        public int Id { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 所属栏目id
        /// </summary>
        public int NodeId { get; set; }
        /// <summary>
        /// 所属栏目名称
        /// </summary>
        public string NodeName { get; set; }
        /// <summary>
        /// 内容介绍
        /// </summary>
        public string ContentInfo { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 作者
        /// </summary>
        public string Author { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ImageUrl { get; set; }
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
        /// 是否启用当前内容
        /// </summary>
        public bool State { get; set; }
    }
}
