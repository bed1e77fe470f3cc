/*
 * A keyword ranking list: WebsiteRankingModel pairs a total with rows of
 * WebsiteRankingRecordModel, each giving keyword, search type, link, creation time, page number
 * and rank.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteRankingRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public string Keyword { get; set; }
        public int SearchType { get; set; }
        public string SearchHref { get; set; }
        public string CreateTime { get; set; }
        public int PageNumber { get; set; }
        public int SeRank { get; set; }

    }

    public class WebsiteRankingModel
    {
        public int Total { get; set; }
        public WebsiteRankingRecordModel[] Rows { get; set; }
    }
}
