/*
 * A list page for website news. One BackgroundWorker loads the column filter list and one page of
 * news records together, then fills NewsListViewModel with both. When
 * App.Current.ShouldStartWebsiteService is set, Refresh shows a start-service panel instead of the
 * list; otherwise it returns to page 1 and reloads. The enable/disable and pin toggles call the
 * service synchronously and update the bound NewsRecord in place. Add and edit open modal dialogs
 * and reload afterwards. The news-source button checks availability on a task and opens
 * NewsSourceAddDialog from a continuation scheduled on the UI thread.
 */
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// NewsList.xaml 的交互逻辑
    /// </summary>
    public partial class NewsList : UserControl, IRefreshable
    {
        /// <summary>
        /// Serves as the DataContext for the XAML; the load worker reads the page index and filter
        /// values from it.
        /// </summary>
        private NewsListViewModel _viewModel;

        /// <summary>
        /// One worker serves every reload; RefreshList starts it only when it is idle.
        /// </summary>
        private BackgroundWorker _workerList;

        public NewsList()
        {
            InitializeComponent();

            this.DataContext = _viewModel = new NewsListViewModel();
            // Hooked after the DataContext, so the binding's first selection does not load the list.
            ComboboxNewsStatus.SelectionChanged += ComboBox_SelectionChanged;

            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Hidden;
            }
            else
            {
                MainWrapper.Visibility = Visibility.Visible;
                ShouldStartService.Visibility = Visibility.Hidden;

                // When already on page 1, the list is reloaded directly. Otherwise only PageIndex
                // is set back to 1 with a change notification, and this method starts no load
                // itself.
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
            // A reload requested while one is running is dropped, not queued.
            if (!_workerList.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                _workerList.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置无数据状态
        /// </summary>
        private void SetUnavailableVisibility(Visibility visibility)
        {
            // Visible shows the empty-state panel and hides the grid and the pager; any other
            // value does the reverse, so Hidden and Collapsed behave the same.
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

        /// <summary>
        /// Derives all display text from Status and IsTop. Status raises no change notification, so
        /// after Status changes this must run; the visible status text updates only through
        /// StatusDescription.
        /// </summary>
        private void SetNewsRecordStatus(NewsRecord record)
        {
            record.StatusDescription = record.Status.GetDesc();

            if (record.Status == Status.Enabled)
            {
                // An enabled record offers "禁用" (disable) and any other offers "启用" (enable); a
                // pinned record offers "取消置顶" (unpin) and any other offers "置顶" (pin).
                record.OperationChangeEnableText = "禁用";
            }
            else
            {
                record.OperationChangeEnableText = "启用";
            }

            if (record.IsTop)
            {
                record.OperationChangeRecommendedText = "取消置顶";
            }
            else
            {
                record.OperationChangeRecommendedText = "置顶";
            }
        }


        /// <summary>
        /// Runs on the worker thread and reads PageIndex, Column and Status from the view model. An
        /// exception from either service call arrives as e.Error in the completion handler.
        /// </summary>
        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] results = new object[2];
            results[0] = Service.GetWebsiteColumnsByParentId(3, true);
            results[1] = Service.GetWebsiteNewsCenterList(_viewModel.PageIndex, _viewModel.Column.Code, _viewModel.Status.Code);

            e.Result = results;
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The mask is hidden first, so the error path also leaves the page usable; on an
            // exception its message is shown and both result sections are skipped.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            if (e.Error != null)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, e.Error.Message, true);
                return;
            }

            object[] results = (object[])e.Result;

            BaseModel<WebsiteColumnRecordModel[]> columnResult = (BaseModel<WebsiteColumnRecordModel[]>)results[0];

            // The code is captured before the list is rebuilt, so the selection can be matched
            // against the new items.
            string currentColumnCode = _viewModel.Column?.Code;

            if (columnResult.IsSuccess)
            {
                // The loop stops at index 1 and keeps item 0, the CommonCodeNamePair.All entry
                // added by the view model constructor. With 4 items it removes indices 3, 2 and 1.
                for (int i = _viewModel.ColumnList.Count - 1; i > 0; i--)
                {
                    _viewModel.ColumnList.RemoveAt(i);
                }

                foreach (WebsiteColumnRecordModel model in columnResult.Result)
                {
                    CodeNamePair column = new CodeNamePair()
                    {
                        Name = model.Text,
                        Code = $"{model.Id}"
                    };

                    _viewModel.ColumnList.Add(column);

                    // When a new item carries the captured code, Column switches to that new
                    // instance so the selection refers to an object in the list; with no match,
                    // Column keeps the old object.
                    if(column.Code == currentColumnCode)
                    {
                        _viewModel.Column = column;
                    }
                    if (column.Code == currentColumnCode)
                    {
                        _viewModel.Column = column;
                    }
                }
            }
            else if (App.Current.ShouldShowErrorMessage(columnResult.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, columnResult.Msg, true);
            }


            // Records are handled independently of the column result, so a failed column query
            // still shows the page.
            BaseModel<WebsiteNewsCenterListModel> recordResult = (BaseModel<WebsiteNewsCenterListModel>)results[1];
            if (recordResult.IsSuccess)
            {
                WebsiteNewsCenterListModel model = recordResult.Result;

                _viewModel.TotalCount = model.Total;
                _viewModel.DataPagerVisibility = model.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;

                // Every successful load replaces the rows, and a total of 0 switches to the
                // empty-state panel.
                _viewModel.Records.Clear();
                if (model.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }

                foreach (WebsiteNewsCenterRecordModel row in model.Rows)
                {
                    // The state text is compared with Status.Enabled.GetDesc(); equal text gives
                    // Enabled, and anything else, null included, gives Disabled.
                    Status status = row.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;
                    NewsRecord record = new NewsRecord()
                    {
                        Id = row.Id,
                        Index = row.Index,
                        Status = status,
                        IsTop = row.IsTop,
                        CreatedTime = row.CreateDate,
                        Column = row.NodeName,
                        Name = row.Title
                    };

                    SetNewsRecordStatus(record);

                    _viewModel.Records.Add(record);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(recordResult.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, recordResult.Msg, true);
            }
        }

        /// <summary>
        /// 信息数据行的双击
        /// </summary>
        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        #region 搜索筛选
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any filter change goes through Refresh, so the list returns to page 1.
            Refresh();
        }
        #endregion

        #region 分页
        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            // A page change reloads with the view model's current PageIndex and does not reset it.
            RefreshList();
        }
        #endregion

        #region 添加
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The modal dialog is owned by the main window, and the dialog mask covers this page
            // while it is open; the list is refreshed after it closes whatever the result.
            NewsAddDialog window = new NewsAddDialog();
            window.Owner = App.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            window.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

            Refresh();
        }

        #endregion

        #region 搜索
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        #endregion

        #region 操作
        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            // The row's NewsRecord is taken from the button's DataContext; any other context is
            // ignored.
            NewsRecord record = ((Button)sender).DataContext as NewsRecord;

            if(record != null)
            {
                NewsAddDialog window = new NewsAddDialog(record.Id);
                window.Owner = App.Current.MainWindow;
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                window.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

                Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            NewsRecord record = ((Button)sender).DataContext as NewsRecord;

            if (record != null)
            {
                // The service call runs synchronously on the UI thread; on success the record
                // flips locally instead of the page reloading.
                BaseModel<object> result = Service.ToggleWebsiteNewsCenterEnabled(record.Id);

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

                    SetNewsRecordStatus(record);
                }
                else if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }
            }
        }

        private void ButtonOperationChangeRecommended_Click(object sender, RoutedEventArgs e)
        {
            NewsRecord record = ((Button)sender).DataContext as NewsRecord;

            if (record != null)
            {
                BaseModel<object> result = Service.ToggleWebsiteNewsCenterTop(record.Id);

                if (result.IsSuccess)
                {
                    // Flipped locally as well, then the labels are recomputed so the button text
                    // matches the new state.
                    record.IsTop = !record.IsTop;

                    SetNewsRecordStatus(record);
                }
                else if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }
            }
        }
        #endregion

        private void BtnAddNewsSource_Click(object sender, RoutedEventArgs e)
        {
            // The mask stays visible during the availability check; the continuation hides it and
            // shows it again around the dialog.
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);

            // The check runs off the UI thread, and FromCurrentSynchronizationContext schedules
            // the continuation on the captured UI context so it can open windows and change the
            // mask.
            Task.Factory.StartNew(() => 
                {
                    return Service.CanWebsiteAddNewsSource();
                }).ContinueWith((Task<BaseModel<bool>> t) =>
                {
                    ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);

                    BaseModel<bool> result = t.Result;
                    if (result.IsSuccess)
                    {
                        // False means a news source already exists, so only the message "已添加新闻源！"
                        // is shown; no Refresh follows in either branch.
                        if (result.Result)
                        {
                            NewsSourceAddDialog window = new NewsSourceAddDialog();
                            window.Owner = App.Current.MainWindow;
                            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                            window.ShowDialog();
                            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                        }
                        else
                        {
                            ThirdLevelMenuButtonDialog.ShowMessage(this, "已添加新闻源！", false);
                        }
                    }
                    else if (App.Current.ShouldShowErrorMessage(result.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, false);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// A grid row. Only the four properties that change after display raise PropertyChanged, so
    /// setting Status alone does not update the grid.
    /// </summary>
    public class NewsRecord : ViewModelBase
    {
        public int Id { get; set; }

        public int Index { get; set; }

        public string Name { get; set; }

        public string Column { get; set; }

        public string CreatedTime { get; set; }

        public Status Status { get; set; }

        private string _statusDescription;
        public string StatusDescription
        {
            get { return _statusDescription; }
            set
            {
                _statusDescription = value;

                OnPropertyChanged("StatusDescription");
            }
        }

        private bool _isTop;
        public bool IsTop
        {
            get { return _isTop; }
            set
            {
                _isTop = value;

                OnPropertyChanged("IsTop");
            }
        }

        private string _operationChangeEnableText;
        public string OperationChangeEnableText
        {
            get { return _operationChangeEnableText; }
            set
            {
                _operationChangeEnableText = value;

                OnPropertyChanged("OperationChangeEnableText");
            }
        }

        private string _operationChangeRecommendedText;
        public string OperationChangeRecommendedText
        {
            get { return _operationChangeRecommendedText; }
            set
            {
                _operationChangeRecommendedText = value;

                OnPropertyChanged("OperationChangeRecommendedText");
            }
        }
    }

    /// <summary>
    /// Holds the filter, record and paging state that NewsList binds to and that its worker sends
    /// to the service.
    /// </summary>
    class NewsListViewModel : ViewModelBase
    {
        #region 搜索筛选
        private CodeNamePair _column;
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();

        private CodeNamePair _status;

        public NewsListViewModel()
        {
            // All is inserted as the first item and selected; the reload loop keeps index 0, so
            // this entry survives every reload.
            _columnList.Add(CommonCodeNamePair.All);
            Column = CommonCodeNamePair.All;

            // The status filter starts at StatusNone, and its Code is what the worker sends.
            Status = CommonCodeNamePair.StatusNone;
        }

        public ObservableCollection<CodeNamePair> ColumnList
        {
            get { return _columnList; }
        }

        public CodeNamePair Column
        {
            get { return _column; }
            set
            {
                _column = value;

                OnPropertyChanged("Column");
            }
        }

        public List<CodeNamePair> StatusList
        {
            get { return CommonList.StatusList; }
        }

        public CodeNamePair Status
        {
            get { return _status; }
            set
            {
                _status = value;

                OnPropertyChanged("Status");
            }
        }
        #endregion

        private ObservableCollection<NewsRecord> _records = new ObservableCollection<NewsRecord>();
        public ObservableCollection<NewsRecord> Records
        {
            get { return _records; }
        }

        #region 分页
        /// <summary>
        /// Starts at 1, the value NewsList.Refresh checks to decide between reloading directly and
        /// resetting the page.
        /// </summary>
        private int _pageIndex = 1;
        private int _pageSize = Const.DefaultPageSize;
        private int _totalCount;
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;

                OnPropertyChanged("PageIndex");
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;

                OnPropertyChanged("PageSize");
            }
        }

        /// <summary>
        /// The setter also drives the pager: it is visible only when the total exceeds
        /// Const.DefaultPageSize, so a total equal to the page size fits on one page and hides it.
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;

                OnPropertyChanged("TotalCount");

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
        #endregion
    }
}
