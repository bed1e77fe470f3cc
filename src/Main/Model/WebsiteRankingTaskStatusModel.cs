namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 网站排名任务状态
    /// </summary>
    public class WebsiteRankingTaskStatusModel
    {
        /// <summary>
        /// 任务是否已完成
        /// </summary>
        public bool? IsCompleted { get; set; }
    }
}
