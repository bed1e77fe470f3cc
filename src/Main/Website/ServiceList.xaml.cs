/*
 * Shows a paged, filterable list of website service records and lets the user add, edit or toggle
 * them. Refresh either shows the prompt to start the website service, or resets to page 1 and
 * reloads. RefreshList runs a BackgroundWorker that fetches the column list and the current page
 * together. Its completed handler then rebuilds ColumnList and Records in the shared
 * ServiceListViewModel. Filter changes, search and closing an add or edit dialog all go through
 * Refresh, while page changes reload without resetting the page, and enable toggling calls the
 * service directly and updates the row in place.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Interaction logic for ServiceList.xaml
    /// </summary>
    public partial class ServiceList : IRefreshable
    {
        /// <summary>
        /// Shared with the XAML as DataContext; the worker reads PageIndex, Column and Status from
        /// it, and the completed handler writes lists and counts back into it.
        /// </summary>
        private ServiceListViewModel _viewModel;

        /// <summary>
        /// One worker serves every list load; RefreshList ignores new requests while it is busy.
        /// </summary>
        private BackgroundWorker _workerList;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ServiceList()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new ServiceListViewModel();
            // Hooked after the DataContext, so the binding's first selection does not load the list.
            ComboboxServiceStatus.SelectionChanged += ComboBox_SelectionChanged;

            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        #region Implement IRefreshable

        public void Refresh(Action completedCallback = null)
        {
            // When the website service still has to be started, only the prompt panel is shown and
            // no data is requested.
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }

            MainWrapper.Visibility = Visibility.Visible;
            ShouldStartService.Visibility = Visibility.Collapsed;

            // Setting PageIndex to 1 raises PropertyChanged, but this branch starts no load
            // itself; the reload is left to the pager reacting to the new page. Only when the view
            // is already on page 1 is RefreshList called directly.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;
            }
            else
            {
                RefreshList();
            }
        }

        #endregion

        private void RefreshList()
        {
            // A request that arrives while a load is running is dropped rather than queued, so the
            // running load keeps the filter values it read when it started.
            if (_workerList.IsBusy) return;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            _workerList.RunWorkerAsync();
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

        #region WorkerList

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // Both calls run one after the other on the worker thread. The array order, columns
            // first and then the page, is what the completed handler casts by index. A null Column
            // or Status throws here and reaches the completed handler as e.Error.
            e.Result = new object[]
            {
                // 获取栏目列表
                Service.GetWebsiteColumnsByParentId(7, true),

                // 获取服务方案列表
                Service.GetWebsiteServiceList(_viewModel.PageIndex, _viewModel.Column.Code, _viewModel.Status.Code)
            };
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The mask is hidden before the error check so that it also clears when the load
            // failed.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

            if (e.Error != null)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, e.Error.Message, true);
                return;
            }

            var result = (object[])e.Result;

            // 设置专栏列表结果
            var modelColumn = (BaseModel<WebsiteColumnRecordModel[]>)result[0];
            // The code is captured before the list is rebuilt so the current selection can be
            // matched against the new items.
            var columnCode = _viewModel.Column?.Code;
            if (modelColumn.IsSuccess)
            {
                // The loop counts down to 1 and stops, keeping index 0, which is the All entry the
                // view model adds in its constructor.
                for (var i = _viewModel.ColumnList.Count - 1; i > 0; i--)
                {
                    _viewModel.ColumnList.RemoveAt(i);
                }
                
                foreach (var p in modelColumn.Result)
                {
                    var pair = new CodeNamePair
                    {
                        Name = p.Text,
                        Code = string.Format("{0}", p.Id)
                    };
                    _viewModel.ColumnList.Add(pair);
                    
                    // 防止栏目列表与查询栏目的Code不一致却是同一栏目
                    if (pair.Code == columnCode)
                    {
                        // Column is re-pointed to the pair now in ColumnList with the same code.
                        // For example, a selected code "12" becomes the new item whose Id formats
                        // to "12".
                        _viewModel.Column = pair;
                    }
                }
            }
            else if (App.Current.ShouldShowErrorMessage(modelColumn.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, modelColumn.Msg, true);
            }

            // 设置服务方案列表结果
            var modelList = (BaseModel<WebsiteServiceListModel>)result[1];
            if (modelList.IsSuccess)
            {
                var list = modelList.Result;

                _viewModel.TotalCount = list.Total;
                // The pager shows only when the rows exceed one page; with Total equal to the page
                // size, everything fits on one page and the pager collapses.
                _viewModel.DataPagerVisibility = list.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;

                _viewModel.Records.Clear();

                // 当总数为0时不显示当前列表，显示相应提示文字
                if (list.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }

                foreach (var p in list.Rows)
                {
                    // Any State text other than the Enabled description, including null, maps to
                    // Disabled.
                    var status = p.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;
                    var record = new ServiceRecord
                    {
                        Id = p.Id,
                        Index = p.Index,
                        Status = status,
                        CreatedTime = p.CreateDate,
                        Column = p.NodeName,
                        Title = p.Title
                    };
                    // This fills the two bound texts, since Status itself does not raise
                    // PropertyChanged.
                    SetServiceRecordStatus(record);
                    _viewModel.Records.Add(record);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(modelList.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, modelList.Msg, true);
            }
        }

        /// <summary>
        /// Derives the display text and the toggle button label from Status; the label names the
        /// action that would switch the record to the other state.
        /// </summary>
        private void SetServiceRecordStatus(ServiceRecord record)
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

        #endregion

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Goes through Refresh so that a new filter starts again at page 1.
            Refresh();
        }

        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            // Reloads at the pager's current page without the page reset that Refresh would do.
            RefreshList();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal. The mask covers this view while it is open, and the list
            // reloads afterwards whatever the dialog's result.
            var dialog = new ServiceAddDialog {Owner = Application.Current.MainWindow};

            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            dialog.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            // The row's record is the button's DataContext; anything else ends the handler
            // quietly.
            var record = btn.DataContext as ServiceRecord;
            if (record == null) return;

            var dialog = new ServiceAddDialog(record.Id){Owner = Application.Current.MainWindow};

            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            dialog.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

            Refresh();
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            var record = btn.DataContext as ServiceRecord;
            if (record == null) return;

            // Runs synchronously on the UI thread. On success the row is flipped locally rather
            // than reloaded, and SetServiceRecordStatus refreshes its bound texts.
            var model = Service.ToggleWebsiteServiceEnabled(record.Id);
            if (model.IsSuccess)
            {
                if (record.Status == Status.Enabled)
                {
                    record.Status = Status.Disabled;
                }
                else
                {
                    record.Status = Status.Enabled;
                }
                SetServiceRecordStatus(record);
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
            }
        }
    }
}
