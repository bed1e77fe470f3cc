/*
 * User control that lists channel cooperation entries page by page, filtered by column and status.
 * Refresh either shows a notice when the website service must be started first, or goes back to
 * page 1 and reloads. One background worker fetches the columns and the current page together,
 * then rebuilds the column choices, keeping the selection, and the record rows. Add and edit open
 * the dialog modally and refresh after it closes. The enable toggle calls the service directly and
 * updates just that row.
 */
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website {
    public partial class ChannelCooperationList : UserControl, IRefreshable {
        private readonly ChannelCooperationListViewModel _viewModel;
        /// <summary>
        /// A single worker serves every reload; RefreshList skips a request while it is busy.
        /// </summary>
        private readonly BackgroundWorker _workerList;

        public ChannelCooperationList() {
            InitializeComponent();
            DataContext = _viewModel = new ChannelCooperationListViewModel();
            // Hooked after the DataContext, so the binding's first selection does not load the list.
            ComboboxChannelCooperationStatus.SelectionChanged += ComboBox_SelectionChanged;
            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        #region Refresh

        /// <summary>
        /// When the website service must be started first, only the notice is shown and nothing
        /// loads. Otherwise page 1 is requested. If already on page 1, the list reloads directly.
        /// If not, only PageIndex is reset here, and the reload relies on the page change reaching
        /// DataPager_PageChanged.
        /// </summary>
        public void Refresh(Action completedCallback = null) {
            if(App.Current.ShouldStartWebsiteService) {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            MainWrapper.Visibility = Visibility.Visible;
            ShouldStartService.Visibility = Visibility.Collapsed;
            if (_viewModel.PageIndex != 1) {
                _viewModel.PageIndex = 1;
            }
            else {
                RefreshList();
            }
        }

        void RefreshList() {
            // A call while a load is running is dropped, not queued.
            if (!_workerList.IsBusy) {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                _workerList.RunWorkerAsync();
            }
        }

        void SetUnavailableVisibility(Visibility visibility) {
            if (visibility == System.Windows.Visibility.Visible) {
                GridUnavailable.Visibility = System.Windows.Visibility.Visible;
                DataGridMain.Visibility = System.Windows.Visibility.Collapsed;
                DataPagerMain.Visibility = System.Windows.Visibility.Collapsed;
            }
            else {
                GridUnavailable.Visibility = System.Windows.Visibility.Collapsed;
                DataGridMain.Visibility = System.Windows.Visibility.Visible;
                DataPagerMain.Visibility = System.Windows.Visibility.Visible;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Runs off the UI thread and reads the page index and the selected column and status codes
        /// from the view model, so Column and Status must be set before a load starts.
        /// </summary>
        void _workerList_DoWork(object sender, DoWorkEventArgs e) {
            e.Result = new object[] {
                    Service.GetWebsiteColumnsByParentId(4, true),
                    Service.GetWebsiteChannelCooperationList(_viewModel.PageIndex, _viewModel.Column.Code, _viewModel.Status.Code),
                };
        }

        void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            if (e.Error != null) {
                ThirdLevelMenuButtonDialog.ShowMessage(this, e.Error.Message, true);
                return;
            }
            object[] result = e.Result as object[];
            BaseModel<WebsiteColumnRecordModel[]> columnsModel = result[0] as BaseModel<WebsiteColumnRecordModel[]>;
            string tmpColumnCode;
            // The selected column's code is saved before the list is rebuilt, so the same column
            // can be selected again afterwards.
            tmpColumnCode = _viewModel.Column?.Code;
            if (columnsModel.IsSuccess) {
                // Removes entries from the end down to index 1, keeping the first entry in place,
                // then appends the fetched columns. For example, with 4 entries it removes indexes
                // 3, 2 and 1.
                for (int i = _viewModel.ColumnList.Count - 1; i > 0; i--) {
                    _viewModel.ColumnList.RemoveAt(i);
                }

                foreach (var channel in columnsModel.Result) {
                    var pair = new CodeNamePair() {
                        Name = channel.Text,
                        Code = string.Format("{0}", channel.Id),
                    };
                    _viewModel.ColumnList.Add(pair);
                    // Reselects the column whose code matches the saved one; if none matches, the
                    // selection is not set here.
                    if (pair.Code == tmpColumnCode) {
                        _viewModel.Column = pair;
                    }
                }
            }
            else if (App.Current.ShouldShowErrorMessage(columnsModel.Code)) {
                ThirdLevelMenuButtonDialog.ShowMessage(this, columnsModel.Msg, true);
            }

            var model1 = result[1] as BaseModel<WebsiteChannelCooperationListModel>;
            if (model1.IsSuccess) {
                var bd = model1.Result;

                _viewModel.TotalCount = bd.Total;

                // The pager shows only when the total exceeds one page; a total equal to the page
                // size keeps it hidden.
                _viewModel.DataPagerVisibility = bd.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                _viewModel.Records.Clear();
                // A total of 0 swaps the grid and pager for the empty-state panel.
                if (bd.Total == 0) {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }
                foreach (WebsiteChannelCooperationRecordModel swr in bd.Rows) {
                    // The server's state string is compared with the description of
                    // Status.Enabled; any other value, including null, maps to Disabled.
                    var descriptionString = Extensions.GetDesc(Status.Enabled) == swr.State ? Status.Enabled : Status.Disabled;
                    var record = new ChannelCooperationRecord() {
                        Id = swr.Id,
                        Index = swr.Index,
                        Status = descriptionString,
                        CreatedTime = swr.CreateDate,
                        Column = swr.NodeName,
                        Title = swr.Title,
                    };
                    SetChannelCooperationRecordStatus(record);
                    _viewModel.Records.Add(record);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(model1.Code)) {
                ThirdLevelMenuButtonDialog.ShowMessage(this, model1.Msg, true);
            }
        }

        void SetChannelCooperationRecordStatus(ChannelCooperationRecord record) {
            // The button caption names the opposite of the current status, so an enabled row
            // offers the disable action and a disabled row the enable action.
            record.StatusDescription = record.Status.GetDesc();
            if (record.Status == Status.Enabled) {
                record.OperationChangeEnableText = "禁用";
            }
            else {
                record.OperationChangeEnableText = "启用";
            }
        }

        #endregion

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            Refresh();
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e) {
            RefreshList();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e) {
            // Shown modally with the dialog mask on; the list refreshes after the dialog closes,
            // whether it was saved or cancelled.
            var dialog = new ChannelCooperationAddDialog();
            dialog.Owner = Application.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            dialog.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e) {
            Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e) {
            var button = sender as Button;
            if (button != null) {
                var record = button.DataContext as ChannelCooperationRecord;
                if (record != null) {
                    var dialog = new ChannelCooperationAddDialog(record.Id);
                    dialog.Owner = Application.Current.MainWindow;
                    ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                    dialog.ShowDialog();
                    ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                    Refresh();
                }
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e) {
            var button = sender as Button;
            if (button != null) {
                var record = button.DataContext as ChannelCooperationRecord;
                if (record != null) {
                    // Called synchronously on the UI thread. On success, only this row's status is
                    // flipped locally and its text and caption are recomputed, without reloading
                    // the list.
                    var model = Service.ToggleWebsiteChannelCooperationEnabled(record.Id);
                    if (model.IsSuccess) {
                        if (record.Status == Status.Enabled) {
                            record.Status = Status.Disabled;
                        }
                        else {
                            record.Status = Status.Enabled;
                        }
                        SetChannelCooperationRecordStatus(record);
                    }
                    else if (App.Current.ShouldShowErrorMessage(model.Code)) {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
                    }
                }
            }
        }
    }
}
