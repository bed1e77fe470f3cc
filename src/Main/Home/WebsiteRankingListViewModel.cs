using System.Collections.ObjectModel;
using System.Windows;

namespace MarketingPlatform.Client.Home
{
    /// <summary>
    /// Bound to WebsiteRankingDialog: the shape of Seo.WebsiteRankingListViewModel, holding Home's
    /// plain WebsiteRankingRecord rows.
    /// </summary>
    class WebsiteRankingListViewModel : ViewModelBase
    {
        /// <summary>
        /// The collection instance never changes. The dialog clears and refills it, so bindings
        /// keep the same source.
        /// </summary>
        private ObservableCollection<WebsiteRankingRecord> _records = new ObservableCollection<WebsiteRankingRecord>();
        /// <summary>
        /// The first load asks for page 1.
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// This is the same constant the dialog compares Total against to decide whether the pager
        /// shows.
        /// </summary>
        private int _pageSize = Const.DefaultPageSize;
        private int _totalCount;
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
                // Setters raise a change notification even when the value is unchanged.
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
