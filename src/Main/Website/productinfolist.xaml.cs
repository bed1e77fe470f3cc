/*
 * Defines the row and view-model types behind the product-info issue list. ProductInfoRecord
 * carries one row with the issue time kept as text. ProductInfoListViewModel holds the filter
 * fields the user edits, the summary counts and the paging state. Each setter raises a change
 * notification, and Records stays the same collection, so bindings see only its items change.
 */
using MarketingPlatform.Client.Common;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Plain data without change notification. The list page fills each instance in an object
    /// initializer and adds it to Records.
    /// </summary>
    public class ProductInfoRecord
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public string IssueTime { get; set; }

        public string ProductName { get; set; }

        public bool IsManualIssue { get; set; }
    }

    class ProductInfoListViewModel : ViewModelBase
    {
        #region searching condition
        private Model.CodeNamePair _issueSource;
        private DateTime? _startDate;
        private DateTime? _endDate;
        private string _title;
        private int _releaseCount; // 已发布数量

        /// <summary>
        /// The search reads IssueSource.Code, so this must not be null when a search runs. The list
        /// page sets its first option on creation.
        /// </summary>
        public Model.CodeNamePair IssueSource
        {
            get
            {
                return _issueSource;
            }
            set
            {
                _issueSource = value;
                OnPropertyChanged("IssueSource");
            }
        }

        /// <summary>
        /// Both dates are optional, and the search passes a null through to the service as is.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public int ReleaseCount
        {
            get
            {
                return _releaseCount;
            }
            set
            {
                _releaseCount = value;
                OnPropertyChanged("ReleaseCount");
            }
        }
        #endregion

        private ObservableCollection<ProductInfoRecord> _records = new ObservableCollection<ProductInfoRecord>();
        /// <summary>
        /// Pages are 1-based, and the list page resets this to 1 for each new search.
        /// </summary>
        private int _pageIndex = 1;
        private int _pageSize = Const.DefaultPageSize; // 一页10条
        private int _totalCount;
        /// <summary>
        /// Never assigned in the code shown, so it keeps the Visibility default, Visible.
        /// </summary>
        private Visibility _dataPagerVisibility;

        public ObservableCollection<ProductInfoRecord> Records
        {
            get
            {
                return _records;
            }
        }

        /// <summary>
        /// The list page assigns this to move the data pager, and the pager's page-change handler
        /// then loads the page.
        /// </summary>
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

        /// <summary>
        /// Set from the service's total on each load. The list page treats zero or less as having
        /// no data.
        /// </summary>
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
