/*
 * Shows a paged list of website product categories and lets the user add, edit, and enable or
 * disable them. Refresh first checks whether the website service still needs starting and either
 * shows that notice or goes on to load. Loading runs Service.GetWebsiteProductCategoryList on a
 * BackgroundWorker for the view model's current PageIndex. The completion handler rebuilds the
 * shared Records collection that the grid binds to. Add and edit open a modal dialog and then call
 * Refresh. Toggling calls the service directly and flips only that row in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website
{
    public partial class ProductCategoryList : UserControl, IRefreshable
    {
        /// <summary>
        /// Holds the paging state and the Records collection. It is also the DataContext, so the
        /// XAML bindings and this code-behind share one instance.
        /// </summary>
        private ProductCategoryListViewModel _viewModel;
        /// <summary>
        /// A single worker is reused for every load. A second request is dropped while one is still
        /// running.
        /// </summary>
        private BackgroundWorker _workerList;

        public ProductCategoryList()
        {
            this.InitializeComponent();

            DataContext = _viewModel = new ProductCategoryListViewModel();

            _workerList = new BackgroundWorker();
            _workerList.DoWork += new DoWorkEventHandler(_workerList_DoWork);
            _workerList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerList_RunWorkerCompleted);
        }

        /// <summary>
        /// When the service still needs starting, the whole list is hidden and nothing is loaded.
        /// Otherwise the method goes back to page 1 before loading.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                MainWrapper.Visibility = Visibility.Visible;
                ShouldStartService.Visibility = Visibility.Collapsed;
            }

            // If the index is not already 1, this method only resets it and does not call
            // RefreshList itself. Only when the index is already 1 does it start the load
            // directly.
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
            // Returning here means a refresh asked for during a load is ignored, not queued. The
            // loading mask stays as the running load left it.
            if (_workerList.IsBusy) return;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            _workerList.RunWorkerAsync();
        }

        /// <summary>
        /// A Visible argument shows the empty-state panel and hides both the grid and the pager.
        /// Any other value does the reverse.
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
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, so the UI is
        /// updated here rather than in DoWork. The mask is cleared first, so it goes away on
        /// success and on failure alike.
        /// </summary>
        void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            // DoWork wraps the service reply as the first element of an object array, so it is
            // unwrapped the same way here.
            var viewModel = (BaseModel<WebsiteProductCategoryListModel>)((object[])e.Result)[0];
            if (viewModel.IsSuccess)
            {
                var result = viewModel.Result;
                _viewModel.TotalCount = result.Total;
                // This uses the same threshold as the TotalCount setter. A total equal to the page
                // size fits on one page, so the pager is hidden, and one more record shows it.
                _viewModel.DataPagerVisibility = result.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                // Records is cleared only on success. After a failed call the rows from the
                // previous load stay on screen.
                _viewModel.Records.Clear();
                if (result.Total == 0)
                {
                    this.SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    this.SetUnavailableVisibility(Visibility.Collapsed);
                }
                foreach (var rowModel in result.Rows)
                {
                    // The state text counts as Enabled only if it equals the description of
                    // Status.Enabled. Any other text, including null, becomes Disabled.
                    var status = rowModel.State == Extensions.GetDesc(Status.Enabled) ? Status.Enabled : Status.Disabled;
                    var model = new ProductCategoryRecord()
                    {
                        Id = rowModel.Id,
                        Index = rowModel.Index,
                        Status = status,
                        Column = rowModel.NodeName,
                        Parent = rowModel.Parent,
                        ParentId = rowModel.ParentId,
                        SiteId = rowModel.SiteId
                    };
                    // This fills in the description and button caption before the row is added, so
                    // the grid never shows a row without them.
                    SetRecordStatus(model);
                    _viewModel.Records.Add(model);
                }
            }
            else
            {
                // App decides from the error code whether the message is shown. For some codes a
                // failure passes silently.
                if (App.Current.ShouldShowErrorMessage(viewModel.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, viewModel.Msg, true);
                }
            }
        }

        /// <summary>
        /// The caption names the opposite action. An enabled record gets the first literal and any
        /// other status gets the second, so the button always offers the switch.
        /// </summary>
        private void SetRecordStatus(ProductCategoryRecord record)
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

        void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs off the UI thread and reads PageIndex at the moment the work starts.
            e.Result = new object[] { Service.GetWebsiteProductCategoryList(_viewModel.PageIndex) };
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A change of selection reloads from page 1 through Refresh.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Paging skips the service check and the reset to page 1, and loads whatever PageIndex now
        /// holds.
        /// </summary>
        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            RefreshList();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A new record starts enabled with the default parent name. The dialog is modal, so
            // the mask lines around ShowDialog cover exactly the time it is open.
            var dlg = new ProductCategoryAddDialog(new ProductCategoryRecord() { Parent = "产品中心", Status = Status.Enabled }) { Owner = Application.Current.MainWindow };
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            dlg.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            // The list reloads after the dialog closes, whatever the dialog's result.
            this.Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            // The row's own record instance is passed to the dialog rather than a copy made here.
            var record = (sender as Button).DataContext as ProductCategoryRecord;
            if (record != null)
            {
                var dlg = new ProductCategoryAddDialog(record) { Owner = Application.Current.MainWindow };
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                dlg.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                this.Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            var record = (sender as Button).DataContext as ProductCategoryRecord;
            if (record != null)
            {
                // The service is called synchronously on the UI thread, and the list is not
                // reloaded afterwards.
                var viewModel = Service.ToggleWebsiteProductCategoryEnabled(record.Id);
                if (viewModel.IsSuccess)
                {
                    // Status itself raises no change notification. SetRecordStatus then updates
                    // the two notifying properties so the row redraws.
                    if (record.Status == Status.Enabled) record.Status = Status.Disabled;
                    else record.Status = Status.Enabled;
                    SetRecordStatus(record);
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(viewModel.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, viewModel.Msg, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only StatusDescription and OperationChangeEnableText raise PropertyChanged. Changes to the
    /// other properties after a row is shown do not reach the grid.
    /// </summary>
    public class ProductCategoryRecord : ViewModelBase
    {
        public int Id { get; set; }
        public int Index { get; set; }
        public int ParentId { get; set; }
        public string Parent { get; set; }
        public string Column { get; set; }
        public int SiteId { get; set; }
        public Status Status { get; set; }
        private string _statusDescription;
        public string StatusDescription
        {
            get { return _statusDescription; }
            set { _statusDescription = value; OnPropertyChanged("StatusDescription"); }
        }

        private string _operationChangeEnableText;
        public string OperationChangeEnableText
        {
            get { return _operationChangeEnableText; }
            set { _operationChangeEnableText = value; OnPropertyChanged("OperationChangeEnableText"); }
        }
    }

    class ProductCategoryListViewModel : ViewModelBase
    {
        private ObservableCollection<ProductCategoryRecord> _records = new ObservableCollection<ProductCategoryRecord>();
        private int _pageIndex = 1;
        private int _pageSize = Const.DefaultPageSize;
        private int _totalCount = 0;
        private Visibility _dataPagerVisibility = Visibility.Visible;

        /// <summary>
        /// There is no setter, so the grid stays bound to one collection that each load clears and
        /// refills.
        /// </summary>
        public ObservableCollection<ProductCategoryRecord> Records
        {
            get { return _records; }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged("PageIndex"); }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged("PageSize"); }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            // Setting the total also sets pager visibility. The pager appears only when the total
            // is larger than Const.DefaultPageSize.
            set { _totalCount = value; OnPropertyChanged("TotalCount"); if (value > Const.DefaultPageSize) { DataPagerVisibility = Visibility.Visible; } else { DataPagerVisibility = Visibility.Collapsed; } }
        }

        public Visibility DataPagerVisibility
        {
            get { return _dataPagerVisibility; }
            set { _dataPagerVisibility = value; OnPropertyChanged("DataPagerVisibility"); }
        }
    }
}
