namespace MarketingPlatform.Client.Learning
{
    public class IntroductionRecordModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 弹出内容框架的标题栏
        /// </summary>
        public string ContentTitle { get; set; }

        /// <summary>
        /// 弹出内容
        /// </summary>
        public string Content { get; set; }
    }
}
