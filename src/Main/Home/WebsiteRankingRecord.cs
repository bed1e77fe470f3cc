/*
 * Display row for the website ranking list, filled from a service record with its text already
 * formatted.
 */
namespace MarketingPlatform.Client.Home
{
    /// <summary>
    /// 网站排名记录显示模型
    /// </summary>
    public class WebsiteRankingRecord
    {
        public int Id { get; set; }

        public int Index { get; set; }

        public string Keywords { get; set; }

        public string SearchEngineIcon { get; set; }

        public int SearchEngineIconWidth { get; set; }

        public int SearchEngineIconHeight { get; set; }

        public string CreatedTimeString { get; set; }

        /// <summary>
        /// This holds formatted page text, not a number.
        /// </summary>
        public string SearchPageIndex { get; set; }

        public string SeRank { get; set; }

        /// <summary>
        /// This is the link that HyperlinkOperation_Click opens.
        /// </summary>
        public string SearchPageParameter { get; set; }
    }
}
