/*
 * Shows a paged list of website visitors, filtered by a date range. Refresh first asks the service
 * for the current site on a custom scheduler, then on the UI thread either shows a start-service
 * panel or goes to page 1 and loads the list. Loading runs on a BackgroundWorker, using the
 * current page index and the dates captured by the last search. Its completion handler rebuilds
 * the view model's Records and pager state. Search, page changes and Refresh all use the same
 * worker, which ignores new requests while a load is running.
 */
using MarketingPlatform.Client.Model;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using Xceed.Wpf.Toolkit;
using System.Threading.Tasks;
using System.Threading;
using MarketingPlatform.Client.Common;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// VisitorAnalysisList.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorAnalysisList : UserControl, IRefreshable
    {
        private VisitorAnalysisListViewModel _viewModel;
        private BackgroundWorker _workerList;
        /// <summary>
        /// Dates copied from the view model only on search, so paging keeps the last searched range
        /// even if the pickers change afterwards.
        /// </summary>
        private SearchCriteria _criteria;

        public VisitorAnalysisList()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new VisitorAnalysisListViewModel();
            _criteria = new SearchCriteria();
            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // The continuation runs on the synchronization context current at this call, so
            // Refresh must be called from the UI thread for the control updates below.
            Task.Factory.StartNew(() =>
            {
                return Service.GetCurrentServiceSite();
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith((t) =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var model = t.Result;
                if (model.IsSuccess)
                {
                    // When the website service still has to be started, the list area is hidden
                    // and nothing is loaded.
                    if (App.Current.ShouldStartWebsiteService)
                    {
                        this.ShouldStartService.Visibility = Visibility.Visible;
                        this.MainWrapper.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.MainWrapper.Visibility = Visibility.Visible;
                        this.ShouldStartService.Visibility = Visibility.Hidden;
                        // If the list is not on page 1, PageIndex is reset and the method returns
                        // before RefreshList. The reload then depends on whatever reacts to the
                        // PageIndex change, such as DataPager_PageChanged if the pager is bound to
                        // it.
                        if (_viewModel.PageIndex != 1)
                        {
                            _viewModel.PageIndex = 1;
                            return;
                        }
                        RefreshList();
                    }
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, model.Code, model.Msg, "");
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void RefreshList()
        {
            // A request made while a load is running is dropped, not queued. The running load
            // keeps the page index it read when it started.
            if (!_workerList.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                _workerList.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Visible shows the empty-state panel and hides the grid and pager. Any other value,
        /// Hidden or Collapsed, does the reverse.
        /// </summary>
        private void SetUnavailableVisibility(Visibility visibility)
        {
            if (visibility == Visibility.Visible)
            {
                GridUnavailable.Visibility = Visibility.Visible;
                DataGridMain.Visibility = Visibility.Hidden;
                DataPagerMain.Visibility = Visibility.Hidden;
            }
            else
            {
                GridUnavailable.Visibility = Visibility.Hidden;
                DataGridMain.Visibility = Visibility.Visible;
                DataPagerMain.Visibility = Visibility.Visible;
            }
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            // DoWork wraps the service result in a one-element object array, so the result is
            // unwrapped from index 0.
            var result = ((object[])e.Result)[0] as BaseModel<WebsiteVisitorAnalysisListModel>;
            if (result.IsSuccess)
            {
                var data = result.Result;
                _viewModel.TotalCount = data.Total;
                // The pager appears only when Total exceeds one page of Const.DefaultPageSize
                // rows. A Total equal to the page size keeps it collapsed.
                _viewModel.DataPagerVisibility = data.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                _viewModel.Records.Clear();
                // A zero total switches to the empty-state panel. The loop below then adds
                // nothing, because Records was already cleared.
                if (data.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }
                // Service fields are mapped onto display fields under different names, for example
                // VisitTime to Date, Moment to Time, Source to Origin, Occurrences to OriginWord
                // and City to Area.
                foreach (WebsiteVisitorAnalysisRecordModel item in data.Rows)
                {
                    var record = new VisitorAnalysisRecord();
                    record.Id = item.Id;
                    record.Index = item.Index;
                    record.Date = item.VisitTime;
                    record.Time = item.Moment;
                    record.Origin = item.Source;
                    record.OriginWord = item.Occurrences;
                    record.Area = item.City;
                    record.IP = item.Ip;
                    record.Url = item.Page;
                    _viewModel.Records.Add(record);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(result.Code))
            {
                // Errors are shown only for codes that App.Current.ShouldShowErrorMessage accepts;
                // other failures leave the cleared state unchanged and show no message.
                ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
            }
        }

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread and reads PageIndex and the saved criteria at the moment the
            // worker starts.
            e.Result = new object[] { Service.GetWebsiteVisitorAnalysisList(_viewModel.PageIndex, _criteria.StartDate, _criteria.EndDate) };
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Loads whatever page PageIndex now holds, but does nothing if a load is already
            // running.
            RefreshList();
        }

        /// <summary>
        /// Snapshot of the date range used by the list query, separate from the pickers bound to
        /// the view model.
        /// </summary>
        class SearchCriteria
        {
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Copying the dates here fixes the range for this search and for later paging.
            _criteria.StartDate = _viewModel.StartDate;
            _criteria.EndDate = _viewModel.EndDate;
            // Refresh also returns to page 1, so a new search always starts from the first page.
            this.Refresh();
        }

        private void HyperlinkUrl_Click(object sender, RoutedEventArgs e)
        {
            VisitorAnalysisRecord record;
            // Ignores clicks whose data context is not a VisitorAnalysisRecord.
            if ((record = (sender as Hyperlink).DataContext as VisitorAnalysisRecord) != null)
            {
                Util.StartBrowser(record.Url);
            }
        }
    }

    /// <summary>
    /// One display row. Values are set once before the row is added to Records, and its setters
    /// raise no change notifications.
    /// </summary>
    public class VisitorAnalysisRecord : ViewModelBase
    {
        public int Id { get; set; }
        public Int32 Index { get; set; }
        public string Date { get; set; }
        public string Origin { get; set; }
        public string OriginWord { get; set; }
        public string Time { get; set; }
        public string IP { get; set; }
        public string Area { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Bound state for the visitor list: the date pickers, the rows, and paging values that each
    /// raise a change notification whenever they are set.
    /// </summary>
    class VisitorAnalysisListViewModel : ViewModelBase
    {
        private DateTime? _startDate;
        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }

        private DateTime? _endDate;
        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }

        private ObservableCollection<VisitorAnalysisRecord> _records = new ObservableCollection<VisitorAnalysisRecord>();
        public ObservableCollection<VisitorAnalysisRecord> Records { get { return _records; } }

        /// <summary>
        /// Pages are counted from 1; Refresh resets this to 1 before a full reload.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            set
            {
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
            get { return _pageIndex; }
        }

        private int _pageSize = Const.DefaultPageSize;
        public int PageSize
        {
            set
            {
                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
            get { return _pageSize; }
        }

        private int _totalCount;
        public int TotalCount
        {
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");
                // Setting the total also decides pager visibility with the same rule the
                // completion handler uses, so whichever is assigned last wins.
                if (value > Const.DefaultPageSize)
                {
                    DataPagerVisibility = Visibility.Visible;
                }
                else
                {
                    DataPagerVisibility = Visibility.Collapsed;
                }
            }
            get { return _totalCount; }
        }

        /// <summary>
        /// The default for Visibility is Visible, so the pager shows until TotalCount or this
        /// property is first assigned.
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

    }
}
