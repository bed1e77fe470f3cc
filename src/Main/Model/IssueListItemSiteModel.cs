namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 发布记录
    /// </summary>
    public class IssueListItemSiteModel
    {
        public int Index { get; set; }
        /// <summary>
        /// IssueTime is text, not a DateTime, so ordering by it compares strings.
        /// </summary>
        public string IssueTime { get; set; }
        public string ProductName { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public bool IsManualIssue { get; set; }
    }
}
