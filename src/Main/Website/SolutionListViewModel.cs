/*
 * View model behind the solution list: the filter choices (column and status), the current page of
 * records and the paging state. SolutionList's worker reads Column, Status and PageIndex as
 * request parameters and writes ColumnList, Records and TotalCount back. The property setters
 * raise PropertyChanged so the grid, combo boxes and pager follow. SolutionRecord is one grid row;
 * its status text properties raise change notifications, but its data properties do not.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// SolutionList的ViewModel
    /// </summary>
    class SolutionListViewModel : ViewModelBase
    {
        /// <summary>
        /// There is only a getter, so the collection is never replaced. SolutionList removes and
        /// adds items in it, always keeping the first entry.
        /// </summary>
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 栏目可选项列表
        /// </summary>
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get
            {
                return _columnList;
            }
        }

        /// <summary>
        /// Holds a pair from ColumnList, and its Code is sent as the column filter.
        /// </summary>
        private CodeNamePair _column;
        /// <summary>
        /// 栏目选项值。
        /// </summary>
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
        /// 启用状态可选项列表
        /// </summary>
        public List<CodeNamePair> StatusList
        {
            // Reads straight through to CommonList on each access; the view model keeps no list of
            // its own.
            get { return CommonList.StatusList; }
        }

        private CodeNamePair _status;
        /// <summary>
        /// 启用状态选项值
        /// </summary>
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

        private ObservableCollection<SolutionRecord> _records = new ObservableCollection<SolutionRecord>();

        /// <summary>
        /// 数据记录
        /// </summary>
        public ObservableCollection<SolutionRecord> Records
        {
            get
            {
                return _records;
            }
        }

        /// <summary>
        /// Starts at 1, and SolutionList sets it back to 1 on every Refresh before loading.
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// 数据列表当前分页索引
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

        /// <summary>
        /// 数据列表分页大小
        /// </summary>
        private int _pageSize = Const.DefaultPageSize;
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
        /// 数据总数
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
                // The pager appears only when the rows do not fit on one default page. A total
                // equal to Const.DefaultPageSize collapses it, and one more row shows it.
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
        /// Holds the default enum value, Visibility.Visible, until TotalCount is first set.
        /// </summary>
        private Visibility _dataPagerVisibility;
        /// <summary>
        /// 是否展示DataPager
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

        /// <summary>
        /// Seeds ColumnList with All at index 0, which the list reload keeps, and selects it.
        /// Status starts at StatusNone, so the first load sends these two codes.
        /// </summary>
        public SolutionListViewModel()
        {
            // 栏目
            _columnList.Add(CommonCodeNamePair.All);
            Column = CommonCodeNamePair.All;

            // 发布状态
            Status = CommonCodeNamePair.StatusNone;
        }
    }

    /// <summary>
    /// One grid row built from a service record; Id identifies the solution for editing and for
    /// toggling it on or off.
    /// </summary>
    public class SolutionRecord: ViewModelBase
    {
        private string _statusDescription;
        private string _operationChangeEnableText;

        public int Id { get; set; } 

        public int Index { get; set; }
        
        public string Title { get; set; }
        
        public string Column { get; set; }
        
        public string CreatedTime { get; set; }
        
        /// <summary>
        /// A plain auto-property with no change notification. After changing it, StatusDescription
        /// and OperationChangeEnableText must be set again for the grid to show the new state.
        /// </summary>
        public Status Status { get; set; }
        
        public string StatusDescription
        {
            get
            {
                return _statusDescription;
            }
            set
            {
                _statusDescription = value;
                OnPropertyChanged("StatusDescription");
            }
        }

        public string OperationChangeEnableText
        {
            get
            {
                return _operationChangeEnableText;
            }
            set
            {
                _operationChangeEnableText = value;
                OnPropertyChanged("OperationChangeEnableText");
            }
        }
    }
}
