/*
 * Holds bindable state for a website ranking list. WebsiteRankingRecord is one row: some of its
 * properties are plain, and others notify a view when set. WebsiteRankingListViewModel holds the
 * rows together with paging state. Each notifying setter stores the value and then calls
 * OnPropertyChanged with the property's name as a literal string. Two setters also derive a second
 * value: setting SearchPageParameter sets CanViewSnapshot, and setting TotalCount sets
 * DataPagerVisibility.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace MarketingPlatform.Client.Seo
{
    /// <summary>
    /// Only the field-backed properties raise change notifications; the auto-properties from Id to
    /// CreatedTimeString do not, so changing them after the row is bound is not picked up by
    /// bindings that rely on notification.
    /// </summary>
    public class WebsiteRankingRecord : ViewModelBase
    {
        /// <summary>
        /// Each backing field should be written only through its property setter so the matching
        /// notification is raised; assigning a field directly skips it.
        /// </summary>
        private string _searchPageIndex;
        private bool _isSearchPageIndexLoaded;
        private string _seRank;
        private bool _isSeRankLoaded;
        private string _searchPageParameter;
        /// <summary>
        /// This value is normally driven by SearchPageParameter, but the CanViewSnapshot setter is
        /// public, so a caller can override it until the parameter is set again.
        /// </summary>
        private bool _canViewSnapshot;
        private bool _isViewSnapshotLoaded;

        /// <summary>
        /// ID (只用来标识网站排名记录)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 网址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 初始网址 (不带协议头的)， 因为有些网址要改为纯域名的形式
        /// </summary>
        public string UrlOriginal { get; set; }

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
        /// 插入时间 (字符串)
        /// </summary>
        public string CreatedTimeString { get; set; }

        /// <summary>
        /// 搜索结果页码
        /// </summary>
        public string SearchPageIndex
        {
            get
            {
                return _searchPageIndex;
            }
            set
            {
                _searchPageIndex = value;
                // The literal name must match the property name exactly; renaming the property
                // without updating the string stops bound views from refreshing, and nothing
                // reports the mismatch.
                OnPropertyChanged("SearchPageIndex");
            }
        }

        /// <summary>
        /// 搜索结果页码是否已加载
        /// </summary>
        public bool IsSearchPageIndexLoaded
        {
            get
            {
                return _isSearchPageIndexLoaded;
            }
            set
            {
                _isSearchPageIndexLoaded = value;
                OnPropertyChanged("IsSearchPageIndexLoaded");
            }
        }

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
        /// 百度权重是否已加载
        /// </summary>
        public bool IsSeRankLoaded
        {
            get
            {
                return _isSeRankLoaded;
            }
            set
            {
                _isSeRankLoaded = value;
                OnPropertyChanged("IsSeRankLoaded");
            }
        }

        /// <summary>
        /// 查看快照参数
        /// 这个参数用来以编程的方式隐藏或显示“查看快照”控件
        /// </summary>
        public string SearchPageParameter
        {
            get
            {
                return _searchPageParameter;
            }
            set
            {
                _searchPageParameter = value;
                OnPropertyChanged("SearchPageParameter");
                // Null, empty and whitespace-only values all count as absent: null or "  " gives
                // CanViewSnapshot false, while "x" gives true. Listeners see the
                // SearchPageParameter notification before the CanViewSnapshot one.
                if (string.IsNullOrWhiteSpace(value))
                {
                    CanViewSnapshot = false;
                }
                else
                {
                    CanViewSnapshot = true;
                }
            }
        }

        /// <summary>
        /// 能否查看快照
        /// </summary>
        public bool CanViewSnapshot
        {
            get
            {
                return _canViewSnapshot;
            }
            set
            {
                _canViewSnapshot = value;
                OnPropertyChanged("CanViewSnapshot");
            }
        }

        /// <summary>
        /// 是否已查看过快照
        /// 用于判断指示器在“已查看快照”和“未查看快照”两种状态间的切换
        /// </summary>
        public bool IsViewSnapshotLoaded
        {
            get
            {
                return _isViewSnapshotLoaded;
            }
            set
            {
                _isViewSnapshotLoaded = value;
                OnPropertyChanged("IsViewSnapshotLoaded");
            }
        }
    }

    /// <summary>
    /// Keeps one Records collection instance for the model's whole life, since no member replaces
    /// it; callers change its contents instead, and ObservableCollection reports those changes
    /// itself.
    /// </summary>
    class WebsiteRankingListViewModel : ViewModelBase
    {
        private ObservableCollection<WebsiteRankingRecord> _records = new ObservableCollection<WebsiteRankingRecord>();
        /// <summary>
        /// Paging starts at page 1, so page indices are one-based.
        /// </summary>
        private int _pageIndex = 1;
        private int _pageSize = Const.DefaultPageSize;
        private int _totalCount;
        /// <summary>
        /// The pager starts hidden and is recomputed only when TotalCount is assigned.
        /// </summary>
        private Visibility _dataPagerVisibility = Visibility.Collapsed;

        public ObservableCollection<WebsiteRankingRecord> Records
        {
            get
            {
                return _records;
            }
        }

        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        public int TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");
                // The comparison is strict: with a page size of 20, a total of 20 fits on one page
                // and collapses the pager, while 21 shows it. A total of 0 keeps the pager
                // collapsed for any non-negative size. PageSize is read here, so it must be set
                // before TotalCount; changing PageSize afterwards does not update the visibility
                // until TotalCount is assigned again.
                if (_totalCount > _pageSize)
                {
                    DataPagerVisibility = Visibility.Visible;
                }
                else
                {
                    DataPagerVisibility = Visibility.Collapsed;
                }
            }
        }

        public Visibility DataPagerVisibility
        {
            get
            {
                return _dataPagerVisibility;
            }
            set
            {
                _dataPagerVisibility = value;
                OnPropertyChanged("DataPagerVisibility");
            }
        }
    }
}
