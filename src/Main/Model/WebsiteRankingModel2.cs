/*
 * A second ranking result shape: each row is tied to a task id and carries the target URL,
 * keywords, page, rank and snapshot link as strings. The wrapper holds no total.
 */
namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 网站排名记录
    /// </summary>
    public class WebsiteRankingRecordModel2
    {
        public int Id { get; set; }
        public int TaskId { get; set; }
        public string AimUrl { get; set; }
        public string KeyWords { get; set; }
        public string PageIndex { get; set; }
        public string Rank { get; set; }
        public string SnapshotUrl { get; set; }

    }

    /// <summary>
    /// 网站排名
    /// </summary>
    public class WebsiteRankingModel2
    {
        public WebsiteRankingRecordModel2[] Rows { get; set; }
    }
}
