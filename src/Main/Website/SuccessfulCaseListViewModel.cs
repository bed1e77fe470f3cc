/*
 * Binding state for a list of successful cases: the column filter choices, the status filter, the
 * loaded records and the paging values. The column list starts with only the shared All entry,
 * which is also the selected column, and the status starts at the shared none value. Pager
 * visibility is derived each time TotalCount is set.
 */
using MarketingPlatform.Client.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MarketingPlatform.Client.Website;
using System.Collections.ObjectModel;

namespace MarketingPlatform.Client.Website
{
    class SuccessfulCaseListViewModel : ViewModelBase
    {
        public SuccessfulCaseListViewModel()
        {
            // The selected Column is the same All instance that heads ColumnList; further columns
            // can be added after it.
            ColumnList.Add(CommonCodeNamePair.All);
            Column = CommonCodeNamePair.All;

            Status = CommonCodeNamePair.StatusNone;
        }

        ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get
            {
                return _columnList;
            }
        }

        CodeNamePair _column;
        public CodeNamePair Column
        {
            get
            {
                return _column;
            }
            set
            {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

        /// <summary>
        /// Exposes CommonList.StatusList directly; this view model keeps no status list of its own.
        /// </summary>
        public List<CodeNamePair> StatusList
        {
            get
            {
                return CommonList.StatusList;
            }
        }

        CodeNamePair _status;
        public CodeNamePair Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        ObservableCollection<SuccessfulCaseRecord> _records = new ObservableCollection<SuccessfulCaseRecord>();
        public ObservableCollection<SuccessfulCaseRecord> Records
        {
            get
            {
                return _records;
            }
        }

        int _pageIndex = 1;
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

        /// <summary>
        /// Starts at Const.DefaultPageSize.
        /// </summary>
        int _pageSize = Const.DefaultPageSize;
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

        int _totalCount;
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
                // The threshold is Const.DefaultPageSize rather than the PageSize property, so the
                // pager shows only when the total exceeds that constant, whatever PageSize holds.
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
        /// Visible by default until TotalCount is first set.
        /// </summary>
        Visibility _dataPagerVisibility;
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
