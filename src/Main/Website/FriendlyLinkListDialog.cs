/*
 * Holds the data bound by the friendly-link list: one notifying record per table row and the page
 * view model with paging state and the shared record collection.
 */
using MarketingPlatform.Client.Model;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 友情链接数据列表项数据
    /// </summary>
    public class FriendlyLinkRecord : ViewModelBase
    {
        private string _statusDescription;
        private string _operationChangeEnableText;

        public int Id { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Hyperlink { get; set; }

        /// <summary>
        /// Changing Status raises nothing, so callers update StatusDescription and
        /// OperationChangeEnableText afterwards to refresh the row's text.
        /// </summary>
        public Status Status { get; set; }
        public string StatusDescription
        {
            get => _statusDescription;
            set
            {
                _statusDescription = value;
                OnPropertyChanged(nameof(StatusDescription));
            }
        }
        public string OperationChangeEnableText
        {
            get => _operationChangeEnableText;
            set
            {
                _operationChangeEnableText = value;
                OnPropertyChanged(nameof(OperationChangeEnableText));
            }
        }
    }

    /// <summary>
    /// FriendlyLinkList.xaml 的视图模型
    /// </summary>
    internal class FriendlyLinkListViewModel : ViewModelBase
    {
        private ObservableCollection<FriendlyLinkRecord> _records = new ObservableCollection<FriendlyLinkRecord>();
        /// <summary>
        /// Pages are numbered from 1; the list control resets to this value on every refresh.
        /// </summary>
        private int _pageIndex = 1;
        private int _pageSize = Const.DefaultPageSize;
        private int _totalCount;
        private Visibility _dataPagerVisibility;

        /// <summary>
        /// Read-only reference, so bindings keep one collection instance that is cleared and
        /// refilled instead of replaced.
        /// </summary>
        public ObservableCollection<FriendlyLinkRecord> Records => _records;

        public int PageIndex
        {
            get => _pageIndex;
            set
            {
                _pageIndex = value;
                OnPropertyChanged(nameof(PageIndex));
            }
        }
        public int PageSize
        {
            get => _pageSize;
            set
            {
                _pageSize = value;
                OnPropertyChanged(nameof(PageSize));
            }
        }
        public int TotalCount
        {
            get => _totalCount;
            set
            {
                _totalCount = value;
                OnPropertyChanged(nameof(TotalCount));

                // The pager shows only when there is more than one page of default size, for
                // example 21 records with a page size of 20.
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
        public Visibility DataPagerVisibility
        {
            get => _dataPagerVisibility;
            set
            {
                _dataPagerVisibility = value;
                OnPropertyChanged(nameof(DataPagerVisibility));
            }
        }

    }
}
