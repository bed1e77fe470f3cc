/*
 * Tracks progress of a ranking refresh, which counts as completed once Left reaches zero or below.
 */
namespace MarketingPlatform.Client.Model
{
    public class RefreshingStatusQueryRankingModel
    {
        public bool IsCompleted { get { return Left <= 0; } }
        public bool HasRefreshed { get; set; }
        public int Total { get; set; }
        public int Left { get; set; }
        public int KeywordsCountFirstPage { get; set;}
    }
}
