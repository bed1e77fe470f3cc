/*
 * View-model state for a filterable, paged list of channel cooperation records. It holds the
 * selected column and status filters, the record collection and the paging values that a view
 * binds to. Setting TotalCount also decides whether the pager is shown. The constructor seeds the
 * column list with the single "All" entry and selects it, and it starts the status filter at
 * StatusNone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website
{
    class ChannelCooperationListViewModel : ViewModelBase
    {
        /// <summary>
        /// Selected column filter. The constructor sets it to CommonCodeNamePair.All.
        /// </summary>
        private CodeNamePair _column;
        /// <summary>
        /// This collection is get-only, so callers fill this same instance and bindings see each
        /// added item. After construction it holds exactly one entry.
        /// </summary>
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get { return _columnList; }
        }
        public CodeNamePair Column
        {
            get { return _column; }
            set
            {
                _column = value;
                this.OnPropertyChanged("Column");
            }
        }
        /// <summary>
        /// Reads CommonList.StatusList on every get instead of keeping its own list.
        /// </summary>
        public List<CodeNamePair> StatusList
        {
            get
            {
                return CommonList.StatusList;
            }
        }

        private CodeNamePair _status;
        public CodeNamePair Status
        {
            get { return _status; }
            set
            {
                _status = value;
                this.OnPropertyChanged("Status");
            }
        }

        private ObservableCollection<ChannelCooperationRecord> _records = new ObservableCollection<ChannelCooperationRecord>();
        public ObservableCollection<ChannelCooperationRecord> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// Pages are counted from 1.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                this.OnPropertyChanged("PageIndex");
            }
        }

        private int _pageSize = Const.DefaultPageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                this.OnPropertyChanged("PageSize");
            }
        }

        private int _totalCount;
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                this.OnPropertyChanged("TotalCount");

                // The threshold is Const.DefaultPageSize, not the current PageSize. If
                // DefaultPageSize were 20, a TotalCount of 20 collapses the pager and 21 shows it.
                if (value > Const.DefaultPageSize)
                {
                    DataPagerVisibility = Visibility.Visible;
                }
                else
                {
                    DataPagerVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Visibility.Visible is the enum's default value, so the pager counts as visible until
        /// TotalCount is first assigned.
        /// </summary>
        private Visibility _dataPagerVisibility;
        public Visibility DataPagerVisibility
        {
            get { return _dataPagerVisibility; }
            set
            {
                _dataPagerVisibility = value;
                OnPropertyChanged("DataPagerVisibility");
            }
        }
        public ChannelCooperationListViewModel()
        {
            _columnList.Add(CommonCodeNamePair.All);
            Column = CommonCodeNamePair.All;
            Status = CommonCodeNamePair.StatusNone;
        }
    }
}
