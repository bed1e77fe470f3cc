/*
 * Shows a paged, filterable list of case records and lets the user add or edit records and switch
 * a row between enabled and disabled. Refresh decides whether the list is shown at all, goes back
 * to page 1 when needed and then calls RefreshList. RefreshList starts one background worker that
 * fetches both the column filter options and the current page, using the view model's page index,
 * column code and status code. The completion handler rebuilds the column options while keeping
 * the current selection, refills Records and switches between the grid and the empty-state panel.
 * Add and edit open the modal dialog and reload when it closes.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 成功案例列表界面
    /// </summary>
    public partial class SuccessfulCaseList : UserControl, IRefreshable
    {
        private SuccessfulCaseListViewModel _viewModel;
        /// <summary>
        /// One worker serves every reload; RefreshList skips a reload while the worker is busy.
        /// </summary>
        private BackgroundWorker _workerList;

        public SuccessfulCaseList()
        {
            InitializeComponent();
            DataContext = _viewModel = new SuccessfulCaseListViewModel();
            // Hooked after the DataContext, so the binding's first selection does not load the list.
            ComboboxSuccessfulCaseStatus.SelectionChanged += ComboBox_SelectionChanged;

            //load data
            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        #region IRefreshable API
        /// <summary>
        /// While ShouldStartWebsiteService is set, the notice panel replaces the list and nothing
        /// loads; otherwise the list is shown and page 1 is requested.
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
            // On any page other than 1, only the index is reset and the method returns, so the
            // load comes from the page change this assignment causes.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1; //自动刷新
                return;
            }
            RefreshList();
        }

        /// <summary>
        /// A request already running takes precedence: a call made while busy returns without
        /// queuing, so filter changes made meanwhile load only on a later call.
        /// </summary>
        private void RefreshList()
        {
            if (_workerList.IsBusy)
            {
                return;
            }
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            _workerList.RunWorkerAsync();
        }
        #endregion

        #region UI functions
        /// <summary>
        /// Visible shows the empty-state panel and hides the grid and pager; any other value does
        /// the reverse.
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
        /// 异步请求成功案例列表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // Both requests run in one worker. The list request reads PageIndex, Column.Code and
            // Status.Code from the view model on the worker thread, so Column and Status must be
            // non-null when it starts.
            e.Result = new object[]
            {
                //0
                Service.GetWebsiteColumnsByParentId(5, true),
                //1
                Service.GetWebsiteSuccessfulCaseList( _viewModel.PageIndex, _viewModel.Column.Code, _viewModel.Status.Code)
            };
        }

        /// <summary>
        /// 请求完成后回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The mask is hidden before any result handling, including on the error path.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            // An exception thrown in DoWork arrives here. Reading e.Result in that case would
            // rethrow, so the method returns right after the message.
            if (e.Error != null)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, e.Error.Message, true);
                return;
            }
            object[] results = (object[])e.Result;
            BaseModel<WebsiteColumnRecordModel[]> columnsResult = (BaseModel<WebsiteColumnRecordModel[]>)results[0];
            // The selected column code is remembered so that column can be reselected after the
            // options are rebuilt.
            string tempColumnCode = _viewModel.Column?.Code;
            if (columnsResult.IsSuccess)
            {
                // Counts down only to index 1, so the entry at index 0 is kept and every later
                // entry is replaced by the fetched columns.
                for (int i = _viewModel.ColumnList.Count - 1; i > 0; i--)
                {
                    _viewModel.ColumnList.RemoveAt(i);
                }
                foreach (var row in columnsResult.Result)
                {
                    CodeNamePair column = new CodeNamePair()
                    {
                        Name = row.Text,
                        Code = string.Format("{0}", row.Id),
                    };
                    _viewModel.ColumnList.Add(column);
                    // When no fetched code equals the remembered one, Column is left as it was.
                    if (column.Code == tempColumnCode)
                    {
                        _viewModel.Column = column;    //默认
                    }
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(columnsResult.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, columnsResult.Msg, true);
                }
            }


            BaseModel<WebsiteSuccessfulCaseListModel> result = (BaseModel<WebsiteSuccessfulCaseListModel>)results[1];
            if (result.IsSuccess)
            {
                WebsiteSuccessfulCaseListModel model = result.Result;
                _viewModel.TotalCount = model.Total;    //总数
                // The pager appears only when Total exceeds Const.DefaultPageSize, that is when
                // there is more than one page; a total exactly equal to the page size hides it.
                _viewModel.DataPagerVisibility = model.Total > Const.DefaultPageSize
                    ? Visibility.Visible : Visibility.Collapsed;
                _viewModel.Records.Clear();
                if (model.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }
                foreach (var row in model.Rows)
                {
                    // A row is Enabled only when its State string equals the description of
                    // Status.Enabled; any other string, null included, becomes Disabled.
                    Status status = row.State == Status.Enabled.GetDesc()
                        ? Status.Enabled : Status.Disabled;
                    SuccessfulCaseRecord record = new SuccessfulCaseRecord()
                    {
                        Id = row.Id,
                        Index = row.Index,
                        Status = status,
                        CreatedTime = row.CreateDate,
                        Column = row.NodeName,
                        Title = row.Title,
                    };
                    // Fills the display texts before the record is added to the grid.
                    SetSuccessfulCaseRecordStatus(record);
                    _viewModel.Records.Add(record);
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }
            }
        }

        /// <summary>
        /// 根据Status自动设置其他属性
        /// </summary>
        /// <param name="record"></param>
        private void SetSuccessfulCaseRecordStatus(SuccessfulCaseRecord record)
        {
            // Derives the display fields from Status. The toggle label names the opposite action:
            // an enabled row shows the disable label and a disabled row the enable label.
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


        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A status filter change reloads from page 1 through Refresh.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Refresh();
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Opens the dialog in add mode. The dialog mask covers this view while the modal dialog is
        /// open, and the list reloads whatever the dialog result was.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            SuccessfulCaseAddDialog dialog = new SuccessfulCaseAddDialog
            {
                Owner = Application.Current.MainWindow
            };
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            dialog.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        #endregion

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            SuccessfulCaseRecord record = ((Button)sender).DataContext as SuccessfulCaseRecord;
            if (record != null)
            {
                // Passing the record's Id puts the dialog in edit mode, so it loads that record's
                // details.
                SuccessfulCaseAddDialog dialog = new SuccessfulCaseAddDialog(record.Id)
                {
                    Owner = Application.Current.MainWindow
                };
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                dialog.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

                Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            SuccessfulCaseRecord record = ((Button)sender).DataContext as SuccessfulCaseRecord;
            if (record != null)
            {
                // On success only the local row is flipped and its labels updated; the list is not
                // reloaded.
                BaseModel<object> result = Service.ToggleWebsiteSuccessfulCaseEnabled(record.Id);
                if (result.IsSuccess)
                {
                    if (record.Status == Status.Enabled)
                    {
                        record.Status = Status.Disabled;
                    }
                    else
                    {
                        record.Status = Status.Enabled;
                    }
                    SetSuccessfulCaseRecordStatus(record);
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(result.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 成功案例记录
    /// </summary>
    public class SuccessfulCaseRecord : ViewModelBase
    {
        /// <summary>
        /// The edit and toggle handlers send this Id to the service.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// 栏目
        /// </summary>
        public string Column { get; set; }
        public string CreatedTime { get; set; }
        /// <summary>
        /// Raises no change notification; after it changes, SetSuccessfulCaseRecordStatus refreshes
        /// the notifying StatusDescription and OperationChangeEnableText.
        /// </summary>
        public Status Status { get; set; }

        private string _statusDescription;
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

        private string _operationChangeEnableText;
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
