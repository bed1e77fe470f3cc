/*
 * One row of the SEO task list, filled by TaskList from a service record and shown through
 * bindings.
 */
namespace MarketingPlatform.Client.Seo
{
    /// <summary>
    /// Only SeRank, SearchPageParameter and HasSnapshot raise PropertyChanged. The other properties
    /// are plain auto-properties, so changing them after the row is shown does not notify bound
    /// controls.
    /// </summary>
    public class TaskRecord : ViewModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 网址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 关键词
        /// </summary>
        public string Keywords { get; set; }

        /// <summary>
        /// 搜索引擎图标
        /// </summary>
        public string SearchEngineIcon { get; set; }

        /// <summary>
        /// 搜索引擎图标宽度
        /// </summary>
        public int SearchEngineIconWidth { get; set; }

        /// <summary>
        /// 搜索引擎图标高度
        /// </summary>
        public int SearchEngineIconHeight { get; set; }

        /// <summary>
        /// 扫描日期
        /// </summary>
        public string CreatedTimeString { get; set; }

        /// <summary>
        /// Filled from the service record's Rank value.
        /// </summary>
        private string _seRank;
        /// <summary>
        /// 百度权重
        /// </summary>
        public string SeRank
        {
            get
            {
                return _seRank;
            }
            set
            {
                _seRank = value;
                OnPropertyChanged("SeRank");
            }
        }

        /// <summary>
        /// 百度收录
        /// </summary>
        public string BaiduIndex { get; set; }

        /// <summary>
        /// 搜索结果总数
        /// </summary>
        public string SearchResultCount { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public bool IsEnabled { get; set; }

        private string _searchPageParameter;
        /// <summary>
        /// 搜索页参数
        /// </summary>
        public string SearchPageParameter
        {
            get
            {
                return _searchPageParameter;
            }
            set
            {
                // Holds the service record's Snapshot, which the snapshot link opens as a browser
                // address.
                _searchPageParameter = value;
                OnPropertyChanged("SearchPageParameter");
            }
        }
        /// <summary>
        /// Set separately from SearchPageParameter, so changing one does not update the other.
        /// TaskList sets it to true for any non-empty snapshot.
        /// </summary>
        private bool _hasSnapshot;
        /// <summary>
        /// 是否有快照记录
        /// </summary>
        public bool HasSnapshot
        {
            get
            {
                return _hasSnapshot;
            }
            set
            {
                _hasSnapshot = value;
                OnPropertyChanged("HasSnapshot");
            }
        }
    }
}
