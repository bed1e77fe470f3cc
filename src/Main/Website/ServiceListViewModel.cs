/*
 * Holds the state the service list view binds to: the column and status filters, the current page
 * and page size, the total count and the loaded rows. ServiceList reads the filters and PageIndex
 * when it queries, and writes ColumnList, Records and TotalCount back when a load completes. Every
 * setter raises PropertyChanged unconditionally, even when the value is unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 服务方案界面视图模型
    /// </summary>
    internal class ServiceListViewModel : ViewModelBase
    {
        ///[专栏]列表
        private readonly ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        ///[专栏]选择的值
        private CodeNamePair _column;

        ///[状态]选择的值
        private CodeNamePair _status;

        ///服务方案记录列表
        private readonly ObservableCollection<ServiceRecord> _records = new ObservableCollection<ServiceRecord>();

        ///总结果数
        private int _totalCount;

        ///当前页号
        private int _pageIndex = 1;

        ///分页大小
        private int _pageSize = Const.DefaultPageSize;

        ///数据集控件可见性
        private Visibility _dataPagerVisibility;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceListViewModel()
        {
            // The All entry sits at index 0 and stays there, because the list view's rebuild
            // removes only indexes above 0. Column starts on All, so the first query needs no
            // column choice.
            _columnList.Add(CommonCodeNamePair.All);
            Column = CommonCodeNamePair.All;

            // Starting on StatusNone means Status is not null when the first query reads its Code.
            Status = CommonCodeNamePair.StatusNone;
        }

        /// <summary>
        /// [专栏]列表
        /// </summary>
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get { return _columnList; }
        }

        /// <summary>
        /// [专栏]选择的值
        /// </summary>
        public CodeNamePair Column
        {
            get { return _column; }
            set
            {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

        public List<CodeNamePair> StatusList
        {
            get { return CommonList.StatusList; }
        }

        /// <summary>
        /// [状态]选择的值
        /// </summary>
        public CodeNamePair Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// 服务方案记录列表
        /// </summary>
        public ObservableCollection<ServiceRecord> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// 当前页号
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                // Changing the page notifies bindings; the page reset done in the list view's
                // Refresh depends on this notification.
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        /// <summary>
        /// 每页显示数
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        /// <summary>
        /// 总结果数
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");

                // Keeps the pager visibility in step with the count. For example, a count one
                // above Const.DefaultPageSize shows the pager, and a count equal to it hides the
                // pager.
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
        /// 数据集控件可见性
        /// </summary>
        public Visibility DataPagerVisibility
        {
            get { return _dataPagerVisibility; }
            set
            {
                _dataPagerVisibility = value;
                OnPropertyChanged("DataPagerVisibility");
            }
        }
    }
}
