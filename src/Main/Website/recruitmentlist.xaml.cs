/*
 * Shows a paged list of website recruitment entries and lets the user add, edit, or enable and
 * disable them. Refresh either shows a start-the-service notice or resets to page 1. RefreshList
 * loads the current PageIndex on a BackgroundWorker, and the worker's completion handler turns the
 * service rows into RecruitmentRecord items in the view model's Records collection. Add and edit
 * open RecruitmentAddDialog modally, then call Refresh so the list picks up the change. Toggling a
 * row calls the service directly and updates only that row's status texts, which works because
 * RecruitmentRecord raises change notifications for exactly those two texts.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Website;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Interaction logic for RecruitmentList.xaml
    /// </summary>
    public partial class RecruitmentList : UserControl, IRefreshable
    {
        RecruitmentListViewModel _viewModel = null;
        /// <summary>
        /// One worker is reused for every page load; RefreshList checks IsBusy before starting it.
        /// </summary>
        BackgroundWorker _workerList = null;

        public RecruitmentList()
        {
            InitializeComponent();

            DataContext = _viewModel = new RecruitmentListViewModel();

            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        /// <summary>
        /// When the website service still needs starting, only the notice is shown and nothing
        /// loads. Otherwise, a page other than 1 is reset to 1, which raises PageIndex's change
        /// notification, and no load is started here. RefreshList is called directly only when the
        /// list is already on page 1, so a search from page 3 just sets PageIndex to 1 and leaves
        /// the loading to whatever reacts to that change.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            
            MainWrapper.Visibility = Visibility.Visible;
            ShouldStartService.Visibility = Visibility.Collapsed;

            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;
            }
            else
            {
                RefreshList();
            }
            
        }

        private void RefreshList()
        {
            // A load that is already running makes this return without queuing another, so a
            // request made during a load is dropped.
            if (_workerList.IsBusy)
            {
                return;
            }

            // The mask is shown before the worker starts and is hidden first thing in the
            // completion handler.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            _workerList.RunWorkerAsync();
        }

        /// <summary>
        /// Visible shows the empty-state panel and hides both the grid and the pager; any other
        /// value does the reverse.
        /// </summary>
        private void SetUnavailableVisibility(Visibility visibility)
        {
            if (visibility == Visibility.Visible)
            {
                GridUnavailable.Visibility = Visibility.Visible;
                DataGridMain.Visibility = Visibility.Collapsed;
                DataPagerMain.Visibility = Visibility.Collapsed;
            }
            else
            {
                GridUnavailable.Visibility = Visibility.Collapsed;
                DataGridMain.Visibility = Visibility.Visible;
                DataPagerMain.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Derives the two displayed texts from Status, choosing one action text for Enabled and
        /// the other for every other status. Call it after any Status change, since Status itself
        /// raises no change notification.
        /// </summary>
        private void SetRecruitmentRecordStatus(RecruitmentRecord record)
        {
            record.StatusDescription = record.Status.GetDesc();
            if (record.Status == Status.Enabled)
            {
                record.OperationChangeEnableText = "禁用";
            }
            else
            {
                record.OperationChangeEnableText = "启用";
            }
        }

        /// <summary>
        /// Runs off the UI thread and only calls the service; the response is wrapped in a
        /// one-element array that the completion handler unpacks.
        /// </summary>
        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = new object[] { Service.GetWebsiteRecruitmentList(_viewModel.PageIndex) };
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            // Index 0 holds the service response placed there by DoWork.
            BaseModel<WebsiteRecruitmentListModel> response = (BaseModel<WebsiteRecruitmentListModel>)((object[])e.Result)[0];
            if (response.IsSuccess)
            {
                WebsiteRecruitmentListModel model = response.Result;
                _viewModel.TotalCount = model.Total;

                // The pager is shown only when the total exceeds one page: with a page size of 10,
                // a total of 10 hides it and a total of 11 shows it. The TotalCount setter applies
                // the same rule.
                _viewModel.DataPagerVisibility = model.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;

                // Old rows are cleared before the empty check, so a zero total leaves the list
                // empty behind the unavailable panel.
                _viewModel.Records.Clear();
                if (model.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }
                foreach (WebsiteRecruitmentRecordModel record in model.Rows)
                {
                    // Only a State string equal to the Enabled description counts as enabled; any
                    // other value, including null, becomes Disabled.
                    Status status = record.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;

                    // JobNum is formatted to text because Count is a string property.
                    RecruitmentRecord r = new RecruitmentRecord
                    {
                        Id = record.Id,
                        Index = record.Index,
                        Status = status,

                        Count = $"{record.JobNum}",
                        JobCategory = record.WorkType,
                        Name = record.Name,
                        Payment = record.Salary,
                        WorkExperience = record.WorkYear
                    };

                    SetRecruitmentRecordStatus(r);
                    _viewModel.Records.Add(r);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(response.Code))
            {
                // On failure, Records is not touched, so the previous page stays visible; errors
                // the app filters out by code show nothing.
                ThirdLevelMenuButtonDialog.ShowMessage(this, response.Msg, true);
            }
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A filter change restarts from page 1 through Refresh.
            Refresh();
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // A page change from the pager loads the current PageIndex without resetting it.
            RefreshList();
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes, so the dialog mask is up for exactly that
        /// time; the list is refreshed whatever the dialog result.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            RecruitmentAddDialog window = new RecruitmentAddDialog();
            window.Owner = Application.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            window.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // Each row button's DataContext is its RecruitmentRecord; a click with any other
            // context is ignored.
            RecruitmentRecord r = button.DataContext as RecruitmentRecord;
            if (r != null)
            {
                // Passing the Id opens the dialog for that existing record.
                RecruitmentAddDialog window = new RecruitmentAddDialog(r.Id);
                window.Owner = Application.Current.MainWindow;
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                window.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

                Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            RecruitmentRecord r = button.DataContext as RecruitmentRecord;
            if (r != null)
            {
                // The service call runs on the UI thread. On success, only this row's Status and
                // texts are flipped locally instead of reloading the page.
                BaseModel<object> response = Service.ToggleWebsiteRecruitmentEnabled(r.Id);
                if (response.IsSuccess)
                {
                    if (r.Status == Status.Enabled)
                    {
                        r.Status = Status.Disabled;
                    }
                    else
                    {
                        r.Status = Status.Enabled;
                    }
                    SetRecruitmentRecordStatus(r);
                }
                else if (App.Current.ShouldShowErrorMessage(response.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, response.Msg, true);
                }
            }
        }
    }

    /// <summary>
    /// Only StatusDescription and OperationChangeEnableText notify the UI. The other properties are
    /// set once when the row is built, so changing them later would not update the grid.
    /// </summary>
    public class RecruitmentRecord : ViewModelBase
    {
        public int Id { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string WorkExperience { get; set; }
        public string JobCategory { get; set; }
        public string Count { get; set; }
        public string Payment { get; set; }
        public Status Status { get; set; }
        private string _statusDescription;
        public string StatusDescription { get { return _statusDescription; } set { _statusDescription = value; OnPropertyChanged("StatusDescription"); } }

        private string _operationChangeEnableText;
        public string OperationChangeEnableText { get { return _operationChangeEnableText; } set { _operationChangeEnableText = value; OnPropertyChanged("OperationChangeEnableText"); } }
    }

    /// <summary>
    /// Holds the page state for the list; PageIndex is 1-based and starts at 1.
    /// </summary>
    class RecruitmentListViewModel : ViewModelBase
    {
        private ObservableCollection<RecruitmentRecord> _records = new ObservableCollection<RecruitmentRecord>();
        public ObservableCollection<RecruitmentRecord> Records { get { return _records; } }

        private int _pageIndex = 1;
        public int PageIndex { get { return _pageIndex; } set { _pageIndex = value; OnPropertyChanged("PageIndex"); } }

        private int _pageSize = Const.DefaultPageSize;
        public int PageSize { get { return _pageSize; } set { _pageSize = value; OnPropertyChanged("PageSize"); } }

        private int _totalCount = 0;
        /// <summary>
        /// Setting TotalCount also recomputes DataPagerVisibility from Const.DefaultPageSize, not
        /// from PageSize.
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");
                DataPagerVisibility = value > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private Visibility _dataPagerVisibility = Visibility.Collapsed;
        public Visibility DataPagerVisibility
        {
            get { return _dataPagerVisibility; }
            set { _dataPagerVisibility = value; OnPropertyChanged("DataPagerVisibility"); }
        }
    }
}
