/*
 * Shows a paged list of keyword-ranking records with summary counts, a search-engine filter, a
 * server-side ranking refresh and an Excel export. Each server call runs on
 * CustomTaskScheduler.Current, and its continuation runs back on the UI synchronization context
 * that was current when the call started, where it updates the shared KeywordsListViewModel. A
 * first load goes Refresh → Initialize → Refresh(bool) → RefreshInfo plus RefreshList, after the
 * current service site has been fetched and cached on App.Current. While the server still reports
 * progress left, a 30-second DispatcherTimer silently reloads the counts and the current page.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Keywords;
using MarketingPlatform.Client.Model;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    public partial class KeywordsList : Grid, IRefreshable
    {
        /// <summary>
        /// Single view model instance, used both as the DataContext and as the place every async
        /// continuation writes its results.
        /// </summary>
        private KeywordsListViewModel _viewModel;
        private Brush _BtnNormalBackground;

        public KeywordsList()
        {
            // Must run first, because the lines after it read named controls that it creates.
            InitializeComponent();

            _BtnNormalBackground = this.BtnRefreshRanking.Background;
            // The combobox is given the same view model below, so the selected engine lands in
            // _viewModel.SearchEngine, which RefreshList and the export read.
            this.DataContext = _viewModel = new KeywordsListViewModel();
            this.ComboboxSearchEngine.ItemsSource = CommonList.SearchEngineList;
            this.ComboboxSearchEngine.DataContext = this.DataContext;

            this.Loaded += new RoutedEventHandler(KeywordsList_Loaded);
            this.Unloaded += new RoutedEventHandler(KeywordsList_Unloaded);

            // Created stopped. RefreshList starts it while progress is pending and stops it when
            // none is left.
            _timer = new DispatcherTimer();
            _timer.Tick += _timer_Tick;
            _timer.Interval = TimeSpan.FromSeconds(30);
           
        }

        private void KeywordsList_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping here means ticks never fire for an unloaded control. Only a later
            // RefreshList that sees pending progress restarts it.
            _timer.Stop();
        }

        DispatcherTimer _timer;
        /// <summary>
        /// False only while ShowErrorMessage is in progress, so a tick arriving during that call
        /// returns without starting more requests.
        /// </summary>
        bool _isErrorDialogClosed = true;
        /// <summary>
        /// Polling refresh that shows no loading mask and keeps the current page rather than
        /// resetting to page 1. It only runs when the main window is visible.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (!_isErrorDialogClosed)
            {
                return;
            }

            if (MainWindow.Current?.Visibility == Visibility.Visible)
            {
                RefreshInfo(showLoadingMask: false);
                RefreshList(_viewModel.PageIndex, showLoadingMask: false);
            }
        }

        bool _isInitialized = false;
        /// <summary>
        /// Loads only on the first Loaded event while visible. Refresh also sets _isInitialized, so
        /// a Refresh called earlier from elsewhere makes later Loaded events skip.
        /// </summary>
        private void KeywordsList_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isInitialized)
            {
                if (this.IsVisible)
                {
                    Refresh();
                   
                    _isInitialized = true;
                }
            }
        }

        /// <summary>
        /// A call with no arguments, such as Refresh(), binds to this overload. It fetches and
        /// caches the service site once and afterwards reuses the cached model. completedCallback
        /// is not invoked in this method.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
            }
            if (App.Current.BaseModel_CurrentServiceSiteModel == null)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                // The continuation uses FromCurrentSynchronizationContext, so this must be called
                // on the UI thread; without a synchronization context that call throws.
                Task.Factory.StartNew(() => Service.GetCurrentServiceSite(), CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                             .ContinueWith(t =>
                             {
                                 ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                                 var result = t.Result;
                                 App.Current.BaseModel_CurrentServiceSiteModel = result;
                                 Initialize();
                             }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            var result = App.Current.BaseModel_CurrentServiceSiteModel;
            // Any of these three result codes shows the unavailable panel with a button text and
            // code 1, and no ranking data is requested.
            if (result.Code == 2008 || result.Code == 16 || result.Code == 17)
            {
                SetUnavailableInfo("您还没有购买此服务", "立即开通", 1);
            }
            else
            {
                Refresh(showLoadingMask: true);
                // Runs right after the async loads are started, not after they finish.
                Service.SetUserId();
            }
        }

        /// <summary>
        /// Resets to page 1 and reloads both the counts and the list.
        /// </summary>
        public void Refresh(bool showLoadingMask)
        {
            // Forces the first engine when nothing is selected. Because _searchEngineSelectedIndex
            // starts at 0, the resulting SelectionChanged sees 0 == 0 and does not start a second
            // Refresh.
            if (ComboboxSearchEngine.SelectedIndex == -1)
            {
                ComboboxSearchEngine.SelectedIndex = 0;
            }
            
            RefreshInfo(showLoadingMask);

            // When already on another page, only PageIndex is set to 1 and no list request is made
            // here. The list reloads only if that change reaches a caller of RefreshList, such as
            // DataPager_PageChanged.
            if (_viewModel.PageIndex != 1)
            {
                this._viewModel.PageIndex = 1;
            }
            else
            {
                this.RefreshList(1, showLoadingMask);
            }
        }

        /// <summary>
        /// Loads the four summary counts into the view model. A failed result leaves the old counts
        /// in place and shows the server code and message.
        /// </summary>
        private void RefreshInfo(bool showLoadingMask = true)
        {
            if (showLoadingMask)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            }
            Task.Factory.StartNew(() => Service.GetRankingInfoSite(), CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                if (showLoadingMask)
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                }
                var result = t.Result;
                if (result.IsSuccess)
                {
                    KeywordsRankingInfoModel info = result.Result;
                    this._viewModel.KeywordCount = info.KeywordCount;
                    this._viewModel.ProductCount = info.ProductCount;
                    this._viewModel.IssueCount = info.IssueCount;
                    this._viewModel.VisitCount = info.VisitCount;
                }
                else
                {
                    // Raises the guard around the error call so timer ticks skip while it runs.
                    this._isErrorDialogClosed = false;
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    this._isErrorDialogClosed = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Loads one page for the selected engine and rebuilds Records. It also toggles the refresh
        /// button, sets the placeholder text and starts or stops the polling timer from the
        /// server's progress state.
        /// </summary>
        private void RefreshList(int pageIndex, bool showLoadingMask = true)
        {
            if (showLoadingMask)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            }

            // With no engine selected, code "0" is sent, which the empty-list check below also
            // treats as all engines.
            Task.Factory.StartNew(() => Service.GetRankingListSite(pageIndex, this._viewModel.SearchEngine?.Code ?? "0", Const.DefaultPageSize), CancellationToken.None, TaskCreationOptions.None, MarketingPlatform.Client.Common.CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    if (showLoadingMask)
                    {
                        ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    }

                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        var info = result.Result;
                        // The refresh button stays disabled while the server reports a refresh
                        // already done.
                        if (info.HasRefreshed)
                        {
                            BtnRefreshRanking.IsEnabled = false;
                        }
                        else
                        {
                            BtnRefreshRanking.IsEnabled = true;
                        }
                        // ProgressLeft 0 ends polling. Any other value shows the in-progress text
                        // and keeps the 30-second timer running.
                        if (info.ProgressLeft == 0)
                        {
                            TxtUnavailableText.Text = "暂无数据";
                            this._timer.Stop();
                        }
                        else
                        {
                            TxtUnavailableText.Text = "我们正在马不停蹄的给你更新排名数据，请耐心等待！" + Environment.NewLine + "刷新约10分钟后更新排名数据。";
                            if (!_timer.IsEnabled)
                            {
                                _timer.Start();
                            }
                        }
                        // The pager shows only when there is more than one page; for example, with
                        // a page size of 20, a Total of 20 hides it and 21 shows it.
                        this._viewModel.DataPagerVisibility = result.Result.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                        this._viewModel.PageIndex = pageIndex;
                        this._viewModel.TotalCount = result.Result.Total;
                        this._viewModel.Records.Clear();
                        var list = result.Result.Rows;
                        // The panel shows the current placeholder text with no button only when
                        // the list is empty for all engines. An empty list for one chosen engine
                        // just shows an empty grid.
                        if (list.Length == 0 && (this._viewModel.SearchEngine == null || this._viewModel.SearchEngine.Code == "0"))
                        {
                            this.SetUnavailableInfo(this.TxtUnavailableText.Text, "", 0);
                        }
                        else
                        {
                            this.ClearUnavailableInfo();
                        }
                        foreach (var record in list)
                        {
                            string iconUri;
                            int iconWidth, iconHeight;
                            // Maps the engine type to an icon path and size for the row display.
                            BusinessHelper.GetSearchEngineDisplayInfo(record.SeType, out iconUri, out iconWidth, out iconHeight);
                            this._viewModel.Records.Add(new KeywordsRecordInfo()
                            {
                                Index = record.Index,
                                Id = record.Id,
                                Keywords = record.Keyword,
                                SearchPageIndex = $"第{record.PageNumber}页",
                                CreatedTimeString = record.CreateTime,
                                SearchPageParameter = record.SearchUrl,
                                SearchEngineIcon = iconUri,
                                SearchEngineIconWidth = iconWidth,
                                SearchEngineIconHeight = iconHeight,
                                ViewSnapshotParameter = record.Url,
                            });
                        }
                    }
                    else
                    {
                        this._isErrorDialogClosed = false;
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                        this._isErrorDialogClosed = true;
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Reloads the page already written into _viewModel.PageIndex, with the loading mask shown.
        /// </summary>
        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            RefreshList(_viewModel.PageIndex, showLoadingMask: true);
        }

        private void HyperlinkOperation_Click(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as System.Windows.Documents.Hyperlink;
            // The record comes from the clicked hyperlink's row DataContext; anything else is
            // ignored.
            var info = hyperlink.DataContext as KeywordsRecordInfo;
            if (info == null)
            {
                return;
            }

            var notice = new RankingNotice();
            notice.DateTimeString = info.CreatedTimeString;
            var dialogResult = ThirdLevelMenuButtonDialog.ShowDialog("", notice);

            // Only a true dialog result acts; ReturnValue picks between opening the search page
            // URL and the snapshot URL.
            if (dialogResult == true)
            {
                switch (notice.ReturnValue)
                {
                    case RankingNotice.ReturnAction.SearchKeywords:
                        Util.StartBrowser(info.SearchPageParameter);
                        break;
                    case RankingNotice.ReturnAction.ViewSnapshot:
                        Util.StartBrowser(info.ViewSnapshotParameter);
                        break;
                    default:
                        break;
                }
            }
        }

       

        /// <summary>
        /// Hides the panel and resets _code to 0, the value SetUnavailableInfo also uses for the
        /// button-less case.
        /// </summary>
        private void ClearUnavailableInfo()
        {
            this.GridUnavailable.Visibility = Visibility.Collapsed;
            _code = 0;
        }

        private void SetUnavailableInfo(string text, string buttonText, int code)
        {
            this.GridUnavailable.Visibility = Visibility.Visible;
            this.TxtUnavailableText.Text = text;
            _code = code;
            // Without button text the panel covers row 1 only. With button text it spans rows 0
            // and 1.
            if (string.IsNullOrEmpty(buttonText))
            {
                Grid.SetRow(GridUnavailable, 1);
                Grid.SetRowSpan(GridUnavailable, 1);
            }
            else
            {
                Grid.SetRow(GridUnavailable, 0);
                Grid.SetRowSpan(GridUnavailable, 2);
            }
            
        }

        /// <summary>
        /// Last index that triggered a refresh, used to ignore selection events that don't change
        /// the index.
        /// </summary>
        int _searchEngineSelectedIndex = 0;
        int _code = 0;

        /// <summary>
        /// A real engine change goes through Refresh(), so the list restarts at page 1 for the new
        /// engine.
        /// </summary>
        private void ComboboxSearchEngine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboboxSearchEngine.SelectedIndex != _searchEngineSelectedIndex)
            {
                _searchEngineSelectedIndex = ComboboxSearchEngine.SelectedIndex;

                Refresh();
            }
        }

        private void BtnRefreshRanking_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() => Service.RefreshRankingSite(), CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                // A faulted task is handled before t.Result, which would rethrow the exception,
                // and shows the inner exception's message.
                if (t.Exception != null)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, t.Exception.InnerException?.Message);
                    return;
                }
                var result = t.Result;
                if (result.IsSuccess)
                {
                    if (result.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "我们正在马不停蹄的给你更新排名数据，" + Environment.NewLine + "请耐心等待！", true);
                        // Reloads from page 1. If the server then reports progress left,
                        // RefreshList starts the polling timer.
                        Refresh();
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    }
                }
                else
                {
                    this._isErrorDialogClosed = false;
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    this._isErrorDialogClosed = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // With no records counted, no request is made.
            if (_viewModel.TotalCount == 0)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "当前无记录！");
                return;
            }
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // Fetches page 1 with int.MaxValue as the page size, so the current engine filter's
            // rows come back in one response rather than page by page.
            Task.Factory.StartNew(() => Service.GetRankingListSite(1, this._viewModel.SearchEngine?.Code ?? "0", int.MaxValue), CancellationToken.None, TaskCreationOptions.None, MarketingPlatform.Client.Common.CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        if (result.IsSuccess)
                        {
                            var records = result.Result.Rows;
                            SaveFileDialog dialog = new SaveFileDialog()
                            {
                                Filter = "Excel 文件(*.xls)|*.xls",
                                FileName = "排名统计.xls"
                            };

                            if (dialog.ShowDialog() == true)
                            {
                                try
                                {
                                    DataTable table = new DataTable();
                                    table.Columns.Add(new DataColumn("序号", typeof(string)));
                                    table.Columns.Add(new DataColumn("关键词", typeof(string)));
                                    table.Columns.Add(new DataColumn("搜索引擎", typeof(string)));
                                    table.Columns.Add(new DataColumn("所在位置", typeof(string)));
                                    table.Columns.Add(new DataColumn("快照", typeof(string)));
                                    foreach (var record in records)
                                    {
                                        var dr = table.NewRow();
                                        dr[0] = record.Index;
                                        dr[1] = record.Keyword;
                                        // The engine name is found by matching SeType's string
                                        // form to a list code. No match leaves the cell null. More
                                        // than one match throws, which the catch below reports as
                                        // an export failure.
                                        dr[2] = CommonList.SearchEngineList.SingleOrDefault(p => p.Code == record.SeType.ToString())?.Name;
                                        dr[3] = $"第{record.PageNumber}页";
                                        dr[4] = record.Url;
                                        table.Rows.Add(dr);
                                    }
                                    NPOIHelper.Export(table, "排名统计", dialog.FileName);
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while building the table or writing the file
                                    // shows the export-failed message plus the exception text.
                                    ThirdLevelMenuButtonDialog.ShowMessage(this, "排名统计导出失败！", ex.Message);
                                }
                            }
                        }
                        else
                        {
                            ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                        }
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Row item added to Records by RefreshList. Its two parameter fields hold the URLs that
    /// HyperlinkOperation_Click opens.
    /// </summary>
    public class KeywordsRecordInfo
    {
        public int Id { get; set; }
        public int Index { get; set; }
        public string Keywords { get; set; }
        public string SearchEngineIcon { get; set; }
        public int SearchEngineIconWidth { get; set; }
        public int SearchEngineIconHeight { get; set; }
        public string CreatedTimeString { get; set; }
        public string SearchPageIndex { get; set; }
        public string SearchPageParameter { get; set; }
        public string ViewSnapshotParameter { get; set; }
        /// <summary>
        /// Hot and OfficalWebsite start Hidden, and nothing in this class changes them.
        /// </summary>
        public Visibility Hot { get; set; } = Visibility.Hidden;
        public Visibility OfficalWebsite { get; set; } = Visibility.Hidden;
    }

    /// <summary>
    /// Binding state for KeywordsList. Each setter raises PropertyChanged even when the value is
    /// unchanged.
    /// </summary>
    class KeywordsListViewModel : ViewModelBase
    {
        private CodeNamePair _searchEngine = null;
        public CodeNamePair SearchEngine { get { return _searchEngine; } set { _searchEngine = value; OnPropertyChanged("SearchEngine"); } }

        private int _keywordCount = 0;
        public int KeywordCount { get { return _keywordCount; } set { _keywordCount = value; OnPropertyChanged("KeywordCount"); } }

        private int _productCount = 0;
        public int ProductCount { get { return _productCount; } set { _productCount = value; OnPropertyChanged("ProductCount"); } }

        private int _visitCount = 0;
        public int VisitCount { get { return _visitCount; } set { _visitCount = value; OnPropertyChanged("VisitCount"); } }

        private int _issueCount = 0;
        public int IssueCount { get { return _issueCount; } set { _issueCount = value; OnPropertyChanged("IssueCount"); } }

        private ObservableCollection<KeywordsRecordInfo> _records = new ObservableCollection<KeywordsRecordInfo>();
        /// <summary>
        /// Get-only, so bindings keep one collection that RefreshList clears and refills.
        /// </summary>
        public ObservableCollection<KeywordsRecordInfo> Records { get { return _records; } }

        private int _pageIndex = 1;
        public int PageIndex { get { return _pageIndex; } set { _pageIndex = value; OnPropertyChanged("PageIndex"); } }

        /// <summary>
        /// Starts at Const.DefaultPageSize. RefreshList sends Const.DefaultPageSize directly, not
        /// this property.
        /// </summary>
        private int _pageSize = Const.DefaultPageSize;
        public int PageSize { get { return _pageSize; } set { _pageSize = value; OnPropertyChanged("PageSize"); } }

        private int _totalCount = 0;
        public int TotalCount { get { return _totalCount; } set { _totalCount = value; OnPropertyChanged("TotalCount"); } }

        private Visibility _dataPagerVisibility = Visibility.Collapsed;
        public Visibility DataPagerVisibility { get { return _dataPagerVisibility; } set { _dataPagerVisibility = value; OnPropertyChanged("DataPagerVisibility"); } }

    }
}
