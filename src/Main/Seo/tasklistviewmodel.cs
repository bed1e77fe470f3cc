/*
 * Bindable state for the SEO task list: the Records collection, a 1-based PageIndex, PageSize,
 * TotalCount and pager visibility. Each setter raises PropertyChanged through ViewModelBase.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace MarketingPlatform.Client.Seo
{
    /// <summary>
    /// 任务列表数据模型
    /// </summary>
    internal class TaskListViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once and then only cleared and refilled, with no setter, so a binding to Records
        /// keeps seeing the same collection.
        /// </summary>
        private ObservableCollection<TaskRecord> _records = new ObservableCollection<TaskRecord>();
        /// <summary>
        /// 记录集
        /// </summary>
        public ObservableCollection<TaskRecord> Records { get { return _records; } }

        private int _pageIndex = 1;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                // Raises the change even when the value is the same.
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        private int _pageSize = Const.DefaultPageSize;
        /// <summary>
        /// 每页记录数
        /// </summary>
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

        private int _totalCount;
        /// <summary>
        /// 总记录数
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
                // Visibility follows the total. With a page size of 10, a total of 11 shows the
                // pager and a total of 10 hides it. It is only recomputed here, so a later
                // PageSize change leaves it as it was.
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

        /// <summary>
        /// Starts collapsed, so no pager shows before the first total arrives.
        /// </summary>
        private Visibility _dataPagerVisibility = Visibility.Collapsed;
        /// <summary>
        /// 页码控件可见性
        /// </summary>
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
