/*
 * Shows a paged list of website banners and lets the user add, edit, and enable or disable them.
 * Refresh makes sure the current service-site reply is cached on App.Current, fetching it on a
 * background task when needed. Initialize then either shows the ShouldStartService panel or resets
 * to page 1 and loads. A BackgroundWorker fetches a page from the service, and its completion
 * handler turns each row into a BannerRecord in the view model's Records collection. Add and edit
 * open BannerAddDialog modally and refresh afterwards, while the enable toggle calls the service
 * directly and updates only the clicked record.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    public partial class BannerList : UserControl, IRefreshable
    {
        BannerListViewModel _viewModel;
        BackgroundWorker _workerList;

        public BannerList()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new BannerListViewModel();
            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        void Initialize()
        {
            Model.BaseModel<Model.CurrentServiceSiteModel> currentService = App.Current.BaseModel_CurrentServiceSiteModel;
            // For reply codes 2008, 16 or 17, the banner list is hidden and the ShouldStartService
            // panel shown instead, with no list request.
            if (currentService.Code == 2008 || currentService.Code == 16 || currentService.Code == 17)
            {
                this.ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            MainWrapper.Visibility = Visibility.Visible;
            this.ShouldStartService.Visibility = Visibility.Collapsed;

            // Only the else branch calls RefreshList; when the page is not 1, this just sets
            // PageIndex back to 1.
            if (_viewModel.PageIndex != 1)
                _viewModel.PageIndex = 1;
            else
                this.RefreshList();
        }

        public void Refresh(Action completedCallback = null)
        {
            // The service-site reply is fetched once and cached on App.Current; later calls go
            // straight to Initialize.
            if (App.Current.BaseModel_CurrentServiceSiteModel == null)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                Task.Factory.StartNew(() =>
                {
                    return Service.GetCurrentServiceSite();
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, Common.CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    // The continuation runs on the UI synchronization context captured at this
                    // call, so it can touch the mask, store the cached model and call Initialize.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    var result = t.Result;
                    App.Current.BaseModel_CurrentServiceSiteModel = result;
                    this.Initialize();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else this.Initialize();
        }

        void RefreshList()
        {
            // While a load is running, a new request is dropped rather than queued.
            if (!_workerList.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                _workerList.RunWorkerAsync();
            }
        }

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

        void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

            // The array built in _workerList_DoWork has a single slot holding the page reply.
            object[] result = (object[])e.Result;

            Model.BaseModel<Model.WebsiteBannerListModel> baseBannerList = (Model.BaseModel<Model.WebsiteBannerListModel>)result[0];
            if (baseBannerList.IsSuccess)
            {
                Model.WebsiteBannerListModel list = baseBannerList.Result;

                _viewModel.TotalCount = list.Total;
                // The pager shows only when Total exceeds Const.DefaultPageSize; with a page size
                // of 10, for instance, 10 rows hide it and 11 show it.
                _viewModel.DataPagerVisibility = list.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                _viewModel.Records.Clear();
                // An empty result shows GridUnavailable in place of the grid and pager.
                if (list.Total == 0)
                {
                    this.SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    this.SetUnavailableVisibility(Visibility.Collapsed);
                }
                foreach (var item in list.Rows)
                {
                    // A row counts as enabled only when its State text equals Status.Enabled's
                    // description; any other text maps to Disabled.
                    Status status = item.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;
                    BannerRecord bannerRecord = new BannerRecord()
                    {
                        Id = item.Id,
                        Index = item.Index,
                        Status = status,
                        Image = item.Image,
                        Column = item.NodeName
                    };

                    SetRecordStatus(bannerRecord);
                    _viewModel.Records.Add(bannerRecord);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(baseBannerList.Code))
                ThirdLevelMenuButtonDialog.ShowMessage(this, baseBannerList.Msg, true);
        }

        private void SetRecordStatus(BannerRecord record)
        {
            // The button text names the opposite action: an enabled banner shows 禁用 (disable), a
            // disabled one 启用 (enable).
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

        void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // Requests the page at the view model's current PageIndex.
            e.Result = new object[] { Service.GetWebsiteBannerList(_viewModel.PageIndex) };
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Reloads with the view model's current PageIndex.
            this.RefreshList();
        }

        #region Button Events
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Modal dialog; the list's dialog mask is shown only while ShowDialog blocks.
            BannerAddDialog addDialog = new BannerAddDialog() { Owner = System.Windows.Application.Current.MainWindow };
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            addDialog.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

            // Refresh runs however the dialog closed, which also picks up banners stored with
            // save-and-continue before a cancel. It goes back to page 1 through Initialize.
            this.Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            // The row's BannerRecord comes from the clicked button's DataContext; anything else is
            // ignored.
            BannerRecord record = ((Button)sender).DataContext as BannerRecord;
            if (record != null)
            {
                BannerAddDialog editDialog = new BannerAddDialog(record.Id) { Owner = System.Windows.Application.Current.MainWindow };
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                editDialog.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

                this.Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            BannerRecord record = ((Button)sender).DataContext as BannerRecord;
            if (record != null)
            {
                // Called synchronously on the UI thread, with no loading mask.
                Model.BaseModel<object> baseModel = Service.ToggleWebsiteBannerEnabled(record.Id);
                if (baseModel.IsSuccess)
                {
                    // On success the local record is flipped instead of the list being reloaded.
                    if (record.Status == Status.Enabled)
                    {
                        record.Status = Status.Disabled;
                    }
                    else
                    {
                        record.Status = Status.Enabled;
                    }
                    // Status raises no change notification, so SetRecordStatus updates the
                    // notifying StatusDescription and OperationChangeEnableText that the row
                    // displays.
                    SetRecordStatus(record);
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                        ThirdLevelMenuButtonDialog.ShowMessage(this, baseModel.Msg, true);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One grid row; only StatusDescription and OperationChangeEnableText notify when changed, and
    /// the rest are set once when the row is built.
    /// </summary>
    public class BannerRecord : ViewModelBase
    {
        public int Id { get; set; }

        public int Index { get; set; }

        public string Image { get; set; }

        public string Column { get; set; }

        public Status Status { get; set; }

        string _statusDescription;
        public string StatusDescription
        {
            get { return _statusDescription; }
            set
            {
                _statusDescription = value;
                OnPropertyChanged("StatusDescription");
            }
        }

        string _operationChangeEnableText;
        public string OperationChangeEnableText
        {
            get { return _operationChangeEnableText; }
            set
            {
                _operationChangeEnableText = value;
                OnPropertyChanged("OperationChangeEnableText");
            }
        }
    }

    class BannerListViewModel : ViewModelBase
    {
        /// <summary>
        /// Always the same collection instance, so the grid's binding follows the Clear and Add
        /// calls rather than needing a new list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BannerRecord> Records
        {
            get { return _records; }
        }
        ObservableCollection<BannerRecord> _records = new ObservableCollection<BannerRecord>();

        int _pageIndex = 1;
        /// <summary>
        /// Starts at 1; Initialize sets it back to 1, and the worker reads it on each load.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        int _pageSize = 5;
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        int _totalCount;
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");
                // Keeps the pager hidden unless the total exceeds Const.DefaultPageSize.
                if (value > Const.DefaultPageSize)
                    this.DataPagerVisibility = System.Windows.Visibility.Visible;
                else
                    this.DataPagerVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        Visibility _dataPagerVisibility;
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
