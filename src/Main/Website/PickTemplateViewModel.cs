/*
 * Holds filter and paging state for the template picker: the selected industry id (0 for all), the
 * current page, the page size and the total count. The paging properties raise PropertyChanged for
 * bindings, and setting TotalCount also decides whether the pager is visible.
 */
using MarketingPlatform.Client.Model;
using System.Windows;
using System.Collections.ObjectModel;

namespace MarketingPlatform.Client.Website
{
    class PickTemplateViewModel : ViewModelBase
    {
        public PickTemplateViewModel()
        {
        }

        ObservableCollection<WebsiteTemplateRecordModel> _records = new ObservableCollection<WebsiteTemplateRecordModel>();
        public ObservableCollection<WebsiteTemplateRecordModel> Records
        {
            get
            {
                return _records;
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; 0 means no industry filter.
        /// </summary>
        public int Industry { get; set; }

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
        /// Six templates per page unless this is changed.
        /// </summary>
        int _pageSize = 6;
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
                // The pager shows only when there is more than one page. With PageSize 6, a total
                // of 7 makes it Visible, and a total of 6 collapses it.
                if (value > PageSize)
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
        /// Starts as Visible, the default Visibility value, until TotalCount is first set.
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
