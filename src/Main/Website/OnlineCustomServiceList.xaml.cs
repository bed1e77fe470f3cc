/*
 * Shows one page of the website's online customer-service entries and lets the user add, edit,
 * enable or disable them. Refresh decides what to show. If the website service still has to be
 * started, only a prompt is shown. Otherwise the view goes back to page 1, and RefreshList runs a
 * BackgroundWorker that fetches the current page off the UI thread. The completion handler then
 * rebuilds the shared view model's Records collection and the pager state from the result. Add and
 * edit open a modal dialog and refresh when it closes. Enable/disable calls the service directly
 * and updates only the clicked row.
 */
namespace MarketingPlatform.Client.Website
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Xceed.Wpf.Toolkit;
    using Model;
    using Common;

    /// <summary>
    /// OnlineCustomServiceList.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineCustomServiceList : UserControl, IRefreshable
    {
        #region Fields and Properties

        /// <summary>
        /// ViewModel。
        /// </summary>
        private OnlineCustomServiceListViewModel _viewModel;

        /// <summary>
        /// 后台工作线程,获取列表。
        /// </summary>
        private BackgroundWorker _workerList;

        #endregion

        #region Constructors

        /// <summary>
        /// 构造方法。
        /// </summary>
        public OnlineCustomServiceList()
        {
            this.InitializeComponent();

            // The same view model instance is both the binding source and the state the worker
            // reads, so PageIndex set here is what DoWork sends to the service.
            this.DataContext = _viewModel = new OnlineCustomServiceListViewModel();

            // Handlers are attached once here; RefreshList relies on IsBusy to avoid starting this
            // worker again while a run is still going.
            _workerList = new BackgroundWorker();
            _workerList.DoWork += new DoWorkEventHandler(_workerList_DoWork);
            _workerList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerList_RunWorkerCompleted);
        }

        #endregion

        #region Refresh Methods

        /// <summary>
        /// 刷新。
        /// </summary>
        /// <param name="completedCallback">刷新完成后的回调方法，若不传则不回调。</param>
        public void Refresh(Action completedCallback = null)
        {
            // While the website service needs starting, the list panel is hidden and nothing is
            // fetched.
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;

                return;
            }

            MainWrapper.Visibility = Visibility.Visible;
            ShouldStartService.Visibility = Visibility.Collapsed;

            // On any page other than the first, this only sets PageIndex back to 1 and returns
            // without fetching. The reload then depends on that change reaching the pager and
            // coming back through DataPager_PageChanged.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;

                return;
            }

            // Only reached when already on page 1, so the fetch always covers page 1 here.
            RefreshList();
        }

        /// <summary>
        /// 刷新列表。
        /// </summary>
        private void RefreshList()
        {
            // A request made while a fetch is running is dropped, not queued, and the loading mask
            // is shown only when a run actually starts.
            if (!_workerList.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                // No argument is passed; DoWork reads the page number from the view model when it
                // runs.
                _workerList.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置“此模块不可设置”的可见性。
        /// </summary>
        /// <param name="visibility">可见性。</param>
        private void SetUnavailableVisibility(Visibility visibility)
        {
            // The empty-state panel and the grid with its pager are mutually exclusive: whichever
            // is shown, the other two controls get the opposite visibility.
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
        
        #endregion

        #region Background Worker Event Handlers

        /// <summary>
        /// 将页面上显示的列表绑定为后台列表。
        /// </summary>
        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The mask is hidden before the result is inspected, so it goes away on both success
            // and failure.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

            // DoWork wraps the service result as element 0 of an object array, and this cast
            // depends on that shape.
            BaseModel<WebsiteOnlineCustomServiceListModel> model = (BaseModel<WebsiteOnlineCustomServiceListModel>)((object[])e.Result)[0];
            if (model.IsSuccess)
            {
                WebsiteOnlineCustomServiceListModel websiteOnlineCustomServiceListModel = model.Result;

                _viewModel.TotalCount = websiteOnlineCustomServiceListModel.Total;
                // This uses the same rule as the TotalCount setter, so a change to the threshold
                // needs both places. Exactly one full page keeps the pager hidden; one more record
                // shows it.
                _viewModel.DataPagerVisibility = websiteOnlineCustomServiceListModel.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;

                // The same collection instance is cleared and refilled, so bound controls keep
                // their reference and see the changes through collection notifications.
                _viewModel.Records.Clear();
                // The empty state depends on Total, not on how many rows came back on this page.
                if (websiteOnlineCustomServiceListModel.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }

                foreach (WebsiteOnlineCustomServiceRecordModel websiteOnlineCustomServiceRecordModel in websiteOnlineCustomServiceListModel.Rows)
                {
                    // The server's state text is matched against the description of
                    // Status.Enabled. Any other value, including null, is treated as Disabled.
                    Status status = websiteOnlineCustomServiceRecordModel.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;
                    
                    // Index is taken as sent by the server rather than counted on the client, so
                    // numbering across pages follows the server.
                    OnlineCustomServiceRecord record = new OnlineCustomServiceRecord
                    {
                        Id = websiteOnlineCustomServiceRecordModel.Id,
                        Index = websiteOnlineCustomServiceRecordModel.Index,
                       
                        Status = status,
                        Name = websiteOnlineCustomServiceRecordModel.Name,
                        QQ = websiteOnlineCustomServiceRecordModel.QQAccount,
                    };

                    // This must run before the row is added so its status text and button caption
                    // are already filled in when it appears.
                    SetRecordStatus(record);

                    _viewModel.Records.Add(record);
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(model.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
                }
            }
        }

        /// <summary>
        /// 根据状态设置每条记录的“显示状态”和“启用/禁用”按钮文本。
        /// </summary>
        /// <param name="record">记录。</param>
        private void SetRecordStatus(OnlineCustomServiceRecord record)
        {
            // Status itself raises no change notification. The row's visible text changes only
            // through these two properties, so any code that changes Status has to call this
            // method afterwards.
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
        /// 后台获取网站在线客服列表记录。
        /// </summary>
        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread and blocks there until the service returns. The
            // one-element array is the shape the completion handler unpacks.
            e.Result = new object[] { Service.GetWebsiteOnlineCustomServiceList(_viewModel.PageIndex) };
        }
        
        #endregion

        #region Control Event Handlers

        private void DataGridRow_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This goes through Refresh, so changing the selection returns the list to page 1.
            Refresh();
        }
        
        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // RefreshList is called directly so the current page is kept. It fetches the new page
            // only if the pager has already written it into PageIndex.
            RefreshList();
        }

        /// <summary>
        /// 添加在线客服。
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            OnlineCustomServiceAddDialog dialog = new OnlineCustomServiceAddDialog();
            dialog.Owner = App.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so the mask covers this control exactly
            // for the dialog's lifetime.
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);

            dialog.ShowDialog();

            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            // The list is refreshed however the dialog was closed, and because Refresh is used it
            // goes back to page 1.
            this.Refresh();
        }

        /// <summary>
        /// 搜索。
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// 修改在线客服。
        /// </summary>
        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            // Each row's button has the row's record as its DataContext. Any other DataContext
            // makes the cast yield null, and the click does nothing.
            OnlineCustomServiceRecord record = ((Button)sender).DataContext as OnlineCustomServiceRecord;

            if (record != null)
            {
                OnlineCustomServiceAddDialog dialog = new OnlineCustomServiceAddDialog(record.Id);
                dialog.Owner = App.Current.MainWindow;
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);

                dialog.ShowDialog();

                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                this.Refresh();

            }
        }

        /// <summary>
        /// 启用/禁用在线客服。
        /// </summary>
        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            OnlineCustomServiceRecord record = ((Button)sender).DataContext as OnlineCustomServiceRecord;

            if (record != null)
            {
                // This service call runs synchronously on the UI thread, unlike the list fetch.
                BaseModel<object> model = Service.ToggleWebsiteOnlineCustomServiceEnabled(record.Id);

                if (model.IsSuccess)
                {
                    // The local status is flipped only after the server reports success, and the
                    // list is not reloaded, so the other rows keep their current values.
                    if (record.Status == Status.Enabled)
                    {
                        record.Status = Status.Disabled;
                    }
                    else
                    {
                        record.Status = Status.Enabled;
                    }

                    SetRecordStatus(record);
                }
                else
                {
                    // Whether the failure is shown to the user depends on the error code.
                    if (App.Current.ShouldShowErrorMessage(model.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// 在线客服列表记录。
    /// </summary>
    public class OnlineCustomServiceRecord : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// ID。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 序号。
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 姓名。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// QQ号。
        /// </summary>
        public string QQ { get; set; }

        /// <summary>
        /// 显示状态。
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 显示状态描述字段，用于在界面上显示此记录的状态描述信息。
        /// </summary>
        private string _statusDescription;
        /// <summary>
        /// Bound text for the status column. SetRecordStatus fills it from the current Status.
        /// </summary>
        public string StatusDescription
        {
            get { return _statusDescription; }
            set { _statusDescription = value; OnPropertyChanged("StatusDescription"); }
        }

        /// <summary>
        /// “启用/禁用”按钮的文本。
        /// </summary>
        private string _operationChangeEnableText;
        /// <summary>
        /// Caption of the toggle button. It names the action the button performs, so it is the
        /// opposite of the current status.
        /// </summary>
        public string OperationChangeEnableText
        {
            get { return _operationChangeEnableText; }
            set { _operationChangeEnableText = value; OnPropertyChanged("OperationChangeEnableText"); }
        }

        #endregion
    }

    /// <summary>
    /// OnlineCustomServiceList的ViewModel。
    /// </summary>
    class OnlineCustomServiceListViewModel : ViewModelBase
    {
        #region Fields and Properties

        /// <summary>
        /// 列表集合。
        /// </summary>
        private ObservableCollection<OnlineCustomServiceRecord> _records = new ObservableCollection<OnlineCustomServiceRecord>();
        /// <summary>
        /// The property has only a getter, so this one collection lives as long as the view model
        /// and is only cleared and refilled.
        /// </summary>
        public ObservableCollection<OnlineCustomServiceRecord> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// 当前第几页。
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// Starts at 1. Refresh compares against 1 to decide whether to fetch directly or reset the
        /// page first.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged("PageIndex"); }
        }

        /// <summary>
        /// 每页显示多少条记录。
        /// </summary>
        private int _pageSize = Const.DefaultPageSize;
        /// <summary>
        /// The service calls in this control pass only PageIndex, so this value does not change how
        /// many rows are fetched.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged("PageSize"); }
        }

        /// <summary>
        /// 记录总条数。
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// Setting the total also sets pager visibility, so callers need not set both.
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value; OnPropertyChanged("TotalCount");
                // For example, with a page size of 10 a total of 10 collapses the pager and a
                // total of 11 shows it.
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
        /// 页码控件的可见性。
        /// </summary>
        private Visibility _dataPagerVisibility;
        public Visibility DataPagerVisibility
        {
            get { return _dataPagerVisibility; }
            set { _dataPagerVisibility = value; OnPropertyChanged("DataPagerVisibility"); }
        }
        #endregion
    }
}
