/*
 * Code-behind for the solution list. It loads the column choices and one page of solutions in the
 * background, fills the view model's collections, and opens a dialog to add or edit a solution.
 * Refresh either shows a start-service notice or reloads from page 1. RefreshList runs the
 * BackgroundWorker: its DoWork calls two service methods, and its completion handler rebuilds
 * ColumnList, Records and the paging state on the UI thread. The enable toggle calls the service
 * directly and updates that one row in place instead of reloading.
 */
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// SolutionList.xaml 的交互逻辑
    /// </summary>
    public partial class SolutionList : System.Windows.Controls.UserControl, IRefreshable
    {
        private SolutionListViewModel _viewModel;
        private BackgroundWorker _workerList;

        public SolutionList()
        {
            InitializeComponent();
            // The same view model instance is both the DataContext and the state the worker reads,
            // so the PageIndex, Column and Status chosen in the UI become the request parameters.
            this.DataContext = _viewModel = new SolutionListViewModel();
            // Hooked after the DataContext, so the binding's first selection does not load the list.
            ComboboxSolutionStatus.SelectionChanged += ComboBox_SelectionChanged;
            // One worker is reused for every load, and its handlers are wired only once, here.
            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            // While the website service still has to be started, the list is hidden and nothing is
            // loaded.
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Hidden;
            }
            else
            {
                MainWrapper.Visibility = Visibility.Visible;
                ShouldStartService.Visibility = Visibility.Hidden;
                // RefreshList is called here only when the list is already on page 1; otherwise
                // only PageIndex is set back to 1.
                if (_viewModel.PageIndex != 1)
                {
                    _viewModel.PageIndex = 1;
                }
                else
                {
                    RefreshList();
                }
            }
        }

        private void RefreshList()
        {
            // A request made while a load is still running is dropped, not queued, so the second
            // of two quick clicks has no effect.
            if (!_workerList.IsBusy)
            {
                // The mask is shown before the worker starts and is hidden first thing in the
                // completion handler, whether the load succeeded or failed.
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                _workerList.RunWorkerAsync();
            }
        }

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

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and only reads the view model. The results come back as a
            // two-element array, columns at index 0 and the solution page at index 1, matching the
            // casts in the completion handler.
            e.Result = new object[] 
            {
                Service.GetWebsiteColumnsByParentId(6, true),
                Service.GetWebsiteSolutionList(_viewModel.PageIndex, _viewModel.Column.Code, _viewModel.Status.Code)
            };
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            // If a service call threw, the lists are left as they were and the exception message
            // is shown.
            if (e.Error != null)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, e.Error.Message, true);
                return;
            }
            object[] resultColumn = (object[])e.Result;
            BaseModel<WebsiteColumnRecordModel[]> showResultColumns = (BaseModel<WebsiteColumnRecordModel[]>)resultColumn[0];
            // Captured before ColumnList is rebuilt, so the user's column choice can be reattached
            // to the new pair that has the same code.
            string code = _viewModel.Column?.Code;
            if (showResultColumns.IsSuccess)
            {
                // Counts down and stops above 0, so the entry at index 0 survives every reload.
                // That entry is the All item added by the view model constructor.
                for(int i = _viewModel.ColumnList.Count - 1; i> 0; i--)
                {
                    _viewModel.ColumnList.RemoveAt(i);
                }

                foreach (WebsiteColumnRecordModel item in showResultColumns.Result)
                {
                    CodeNamePair pair = new CodeNamePair()
                    {
                        Name = item.Text,
                        Code = $"{item.Id}"
                    };
                    _viewModel.ColumnList.Add(pair);
                    // Matching by code re-selects the rebuilt pair; for example, code "12" picks
                    // the new pair whose Id is 12. If no column matches, Column keeps the old pair
                    // object.
                    if (pair.Code == code)
                    {
                        _viewModel.Column = pair;
                    }
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(showResultColumns.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, showResultColumns.Msg, true);
                }
            }

            BaseModel<WebsiteSolutionListModel> showResult = (BaseModel<WebsiteSolutionListModel>)resultColumn[1];
            if (showResult.IsSuccess)
            {
                WebsiteSolutionListModel showModel = showResult.Result;
                _viewModel.TotalCount = showModel.Total;
                // Follows the same rule as the TotalCount setter: the pager is shown only when the
                // total is more than one default page.
                _viewModel.DataPagerVisibility = (showModel.Total > Const.DefaultPageSize) ? Visibility.Visible : Visibility.Collapsed;
                // Records is cleared only when the page result succeeds, so a failed call keeps
                // the previous rows on screen.
                _viewModel.Records.Clear();
                if (showModel.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }
                foreach (WebsiteSolutionRecordModel item in showModel.Rows)
                {
                    // Any State text other than the description of Enabled, including null, is
                    // mapped to Disabled.
                    Status status = (item.State == Status.Enabled.GetDesc()) ? Status.Enabled : Status.Disabled;
                    SolutionRecord record = new SolutionRecord()
                    {
                        Id = item.Id,
                        Index = item.Index,
                        Status = status,
                        CreatedTime = item.CreateDate,
                        Column = item.NodeName,
                        Title = item.Title
                    };
                    SetSolutionRecordStatus(record);
                    _viewModel.Records.Add(record);
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(showResult.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, showResult.Msg, true);
                }
            }
        }

        private void SetSolutionRecordStatus(SolutionRecord record)
        {
            // The button text offers the opposite action: an enabled row shows 禁用 (disable), and a
            // disabled row shows 启用 (enable).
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

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Goes through Refresh, so choosing a new status starts again at page 1.
            Refresh(null);
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Reloads at the page index that the pager has set.
            RefreshList();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            SolutionAddDialog win = new SolutionAddDialog();
            win.Owner = Application.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            // ShowDialog blocks until the dialog closes. The list is then reloaded from page 1,
            // whatever the dialog result was.
            win.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            SolutionRecord record = (sender as Button).DataContext as SolutionRecord;
            if (record != null)
            {
                // Editing reuses the add dialog, passing the row's Id, and follows the same
                // mask-and-reload sequence as BtnAdd_Click.
                SolutionAddDialog win = new SolutionAddDialog(record.Id);
                win.Owner = Application.Current.MainWindow;
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                win.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            SolutionRecord record = (sender as Button).DataContext as SolutionRecord;
            if (record != null)
            {
                // Runs synchronously on the UI thread. On success, the row's Status is flipped
                // locally instead of reloading the list. Status itself raises no change
                // notification, so SetSolutionRecordStatus then updates the text properties that
                // do notify.
                BaseModel<object> result = Service.ToggleWebsiteSolutionEnabled(record.Id);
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
                    SetSolutionRecordStatus(record);
                }
                else
                {
                    // An error is shown only for codes that App.Current.ShouldShowErrorMessage
                    // accepts; the row is left unchanged.
                    if (App.Current.ShouldShowErrorMessage(result.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                    }
                }
            }
        }
    }
}
