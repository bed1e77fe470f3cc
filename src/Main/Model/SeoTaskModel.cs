/*
 * Data shapes for SEO tasks: SeoTaskModel holds one task's search engine, website and keywords
 * plus FTP and server connection details, SeoTaskRecordModel is one listed row with status and
 * ranking figures, and SeoTaskListModel pairs such rows with a total.
 */
namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// SEO任务模型
    /// </summary>
    public class SeoTaskModel
    {
        public int Id { get; set; }
        public string SearchEngine { get; set; }
        public string Website { get; set; }
        public string Keywords { get; set; }

        #region FTP信息
        public string FtpAddress { get; set; }
        /// <summary>
        /// The port is nullable, so an absent port stays null instead of becoming 0.
        /// </summary>
        public int? FtpPort { get; set; }
        public string FtpAccount { get; set; }
        public string FtpPassword { get; set; }
        #endregion

        #region 服务器信息
        public string ServerAddress { get; set; }
        public string ServerAccount { get; set; }
        public string ServerPassword { get; set; }
        #endregion
    }

    /// <summary>
    /// SEO任务列表记录模型
    /// </summary>
    public class SeoTaskRecordModel
    {
        public int Index { get; set; }
        public string SearchEngine { get; set; }
        public string Website { get; set; }
        public string Keywords { get; set; }
        /// <summary>
        /// Status is a bare int kept apart from the IsEnabled flag, and this type gives no meaning
        /// to its values.
        /// </summary>
        public int Status { get; set; }
        public bool IsEnabled { get; set; }
        /// <summary>
        /// These four figures are strings, not numbers, so any arithmetic on them needs parsing
        /// first.
        /// </summary>
        public string BaiduIndex { get; set; }
        public string SearchResultCount { get; set; }
        public string Rank { get; set; }
        public string Snapshot { get; set; }
    }

    /// <summary>
    /// SEO任务列表
    /// </summary>
    public class SeoTaskListModel
    {
        /// <summary>
        /// Total is set independently of Rows, and nothing here keeps it equal to Rows.Length.
        /// </summary>
        public int Total { get; set; }
        public SeoTaskRecordModel[] Rows { get; set; }
    }
}
