/*
 * Shows keyword rankings for websites in a paged grid. There are two ways to fill it. A single
 * search calls a ranking executor, loaded by reflection when the panel loads, on a worker task.
 * That executor calls back with pipe-separated keyword and ranking strings, which are marshalled
 * onto the UI thread. A batch search reads up to 100 URLs from a text file and posts them to the
 * service. A 5-second timer then polls the task status and the new result rows until the task
 * reports completion. _records holds every result; SyncRecordsDisplay and the pager copy only the
 * current page into the view model.
 */
namespace MarketingPlatform.Client.Seo
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Documents;
    using System.Windows.Threading;
    using MarketingPlatform.Client.Model;
    using MarketingPlatform.Client.Common;
    using Xceed.Wpf.Toolkit;
   

    /// <summary>
    /// WebsiteRanking.xaml 的交互逻辑
    /// </summary>
    public partial class WebsiteRanking : Grid
    {
        WebsiteRankingListViewModel _viewModel = null;
        BackgroundWorker _workerList = null;
        BackgroundWorker _workerPostTask = null;
        DispatcherTimer _timerRefresh = null;
        bool _isLoaded = false;
        /// <summary>
        /// Counts the batch rows already received and is sent as the offset, so each poll fetches
        /// only new rows. It is reset to 0 when a batch task is accepted.
        /// </summary>
        int _skipCount = 0;
        /// <summary>
        /// The executor instance and its Start method are set once in the Loaded handler;
        /// RefreshList needs both before a single search can run.
        /// </summary>
        object _keyWordsRankExecutor = null;
        MethodInfo _startMethod = null;

        /// <summary>
        /// The full result set across all pages; the view model's Records collection holds only the
        /// page being shown.
        /// </summary>
        List<WebsiteRankingRecord> _records = new List<WebsiteRankingRecord>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public WebsiteRanking()
        {
            InitializeComponent();
            DataContext = _viewModel = new WebsiteRankingListViewModel();

            //初始化排名列表（后台线程）
            _workerList = new BackgroundWorker();
            _workerList.DoWork += new DoWorkEventHandler(_workerList_DoWork);
            _workerList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerList_RunWorkerCompleted);
           

            //启动查询任务（后台线程）
            _workerPostTask = new BackgroundWorker();
            _workerPostTask.DoWork += new DoWorkEventHandler(_workerPostTask_DoWork);
            _workerPostTask.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerPostTask_RunWorkerCompleted);

            //刷新定时器
            _timerRefresh = new DispatcherTimer(TimeSpan.FromSeconds(5), DispatcherPriority.ApplicationIdle, (sender, e) =>
            {
                // The IsBusy check stops a tick from starting a second run while a poll is still
                // running, which BackgroundWorker would reject with an exception.
                if (!_workerList.IsBusy)
                {
                    _workerList.RunWorkerAsync();
                }
            }, Dispatcher);

            // This DispatcherTimer constructor starts the timer, so it is stopped here and only
            // started once a batch task has been accepted.
            _timerRefresh.Stop();

            //尝试加载关键词排名控件
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Hooking Loaded only outside design mode keeps the designer from loading the
                // executor assembly.
                Loaded += WebsiteRankingDialog_Loaded;
            }

            TxtUrl.Watermark = Util.DecryptString("2KyXAAMcuF6l+ohBeIqZ0w==");
        }

        #region 启动查询任务

        /// <summary>
        /// Runs on a worker thread. The argument is the pipe-joined URL list built in
        /// BtnSearchBatch_Click.
        /// </summary>
        void _workerPostTask_DoWork(object sender, DoWorkEventArgs e)
        {
            string urls = e.Argument as string;
            e.Result = Service.AddWebsiteRankingTask(urls);
        }

        /// <summary>
        /// On success it locks the search inputs, shows the batch mask and clears _records and
        /// _skipCount before starting the timer, so polling rebuilds the list from offset 0.
        /// </summary>
        void _workerPostTask_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            var response = e.Result as BaseModel<object>;

            if (response.IsSuccess)
            {
                BtnSearch.IsEnabled = false;
                BtnSearchBatch.IsEnabled = false;
                TxtUrl.IsReadOnly = true;
                BatchSearchLoadingMask.Visibility = Visibility.Visible;
                _skipCount = 0;
                _records.Clear();
                _timerRefresh.Start();
            }
            else if (App.Current.ShouldShowErrorMessage(response.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, response.Msg);
            }
        }

        #endregion 启动查询任务

        #region 初始化排名列表

        /// <summary>
        /// Status and rows are fetched in one run so each completion handles a matching pair.
        /// _skipCount changes only in the completion handler, so this reads the offset left by the
        /// previous poll.
        /// </summary>
        void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = new object[] { Service.GetWebsiteRankingTaskStatus(), Service.GetWebsiteRankingList(_skipCount) };
        }

        void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            object[] responses = e.Result as object[];
            var response0 = responses[0] as BaseModel<WebsiteRankingTaskStatusModel>;

            if (response0.IsSuccess)
            {
                // Any value other than false counts as finished: the inputs are re-enabled and the
                // timer stops, but the rows from this same poll are still appended below.
                if (response0.Result.IsCompleted != false)
                {
                    TxtUrl.IsReadOnly = false;
                    BtnSearch.IsEnabled = true;
                    BtnSearchBatch.IsEnabled = true;
                    _timerRefresh.Stop();
                }

                var response1 = responses[1] as BaseModel<WebsiteRankingModel2>;
                if (response1.IsSuccess)
                {
                    // Every batch row is shown with the search-type-1 icon, whatever the row
                    // contains.
                    var search = GetSearchEngineDisplayInfo(1);
                    foreach (var row in response1.Result.Rows)
                    {
                        _records.Add(new WebsiteRankingRecord
                        {
                            Url = Util.GetUrlWithHttpOrHttpsRemoved(row.AimUrl),
                            UrlOriginal = row.AimUrl,
                            Keywords = row.KeyWords,
                            SearchEngineIcon = search.Item1,
                            SearchEngineIconWidth = search.Item2,
                            SearchEngineIconHeight = search.Item3,
                            SearchPageIndex = row.PageIndex,
                            IsSearchPageIndexLoaded = true,
                            SeRank = row.Rank,
                            IsSeRankLoaded = true,
                            IsViewSnapshotLoaded = true,
                            SearchPageParameter = row.SnapshotUrl
                        });
                    }

                     // The whole list is re-sorted by original URL after each append, so rows for
                     // one site stay together. Rows already on a page can move as later polls
                     // arrive.
                     _records = _records.OrderBy(p => p.UrlOriginal).ToList();

                     // The batch mask stays up until at least one row exists or the task is
                     // finished, so an empty first poll leaves it showing.
                     if (_records.Count > 0 || response0.Result.IsCompleted != false)
                     {
                         BatchSearchLoadingMask.Visibility = Visibility.Collapsed;
                     }

                    // The offset advances by the rows received. For example, polls returning 20
                    // and then 15 rows send offsets 0, 20 and then 35.
                    _skipCount += response1.Result.Rows.Count();

                    SyncRecordsDisplay();
                }
                else if (App.Current.ShouldShowErrorMessage(response1.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, response1.Msg);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(response0.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, response0.Msg);
            }
        }

        /// <summary>
        /// Maps a search type to an icon resource path, width and height. Types outside 1–6 get an
        /// empty path and zero size; this panel only ever passes 1.
        /// </summary>
        Tuple<string, int, int> GetSearchEngineDisplayInfo(int searchType)
        {
            switch (searchType)
            {
                case 1:
                    return new Tuple<string, int, int>("/Main;component/images/keywords/百度.png", 79, 28);
                case 2:
                    return new Tuple<string, int, int>("/Main;component/images/keywords/百度手机.png", 79, 26);
                case 3:
                    return new Tuple<string, int, int>("/Main;component/images/keywords/360.png", 76, 19);
                case 4:
                    return new Tuple<string, int, int>("/Main;component/images/keywords/360手机.png", 80, 24);
                case 5:
                    return new Tuple<string, int, int>("/Main;component/images/keywords/搜狗-.png", 78, 19);
                case 6:
                    return new Tuple<string, int, int>("/Main;component/images/keywords/搜狗手机.png", 80, 24);
                default:
                    return new Tuple<string, int, int>("", 0, 0);
            }
        }

        #endregion 初始化排名列表

        #region 更新快照、关键词、排名

        /// <summary>
        /// A callback from the executor, called on its own thread. Invoke blocks that thread until
        /// the UI has rebuilt the list. The input is pipe-separated and blank parts are skipped, so
        /// "a||b" gives two records. It replaces all records, using the URL currently in TxtUrl.
        /// </summary>
        private void RefreshKeywords(string keywords)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                _records.Clear();
                var search = GetSearchEngineDisplayInfo(1);
                string url = Util.GetUrlWithHttpOrHttpsRemoved(TxtUrl.Text);
                foreach (var p in keywords.Split('|'))
                {
                    if (!string.IsNullOrWhiteSpace(p))
                    {
                        _records.Add(new WebsiteRankingRecord
                        {
                            Url = url,
                            UrlOriginal = TxtUrl.Text,
                            Keywords = p,
                            SearchEngineIcon = search.Item1,
                            SearchEngineIconWidth = search.Item2,
                            SearchEngineIconHeight = search.Item3
                        });
                    }
                }

                if (_records.Count == 0)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "没有找到关键词！", autoClose: true);
                }

                SyncRecordsDisplay();
            }));
        }

        /// <summary>
        /// PageIndex is 1-based. With PageIndex 3 and PageSize 10 it skips 20 records, takes 10,
        /// and numbers them 21 to 30. Index is written onto the shared record objects.
        /// </summary>
        void SyncRecordsDisplay()
        {
            var items = _records.Skip(((_viewModel.PageIndex - 1) * _viewModel.PageSize)).Take(_viewModel.PageSize);
            int index = (_viewModel.PageIndex - 1) * _viewModel.PageSize + 1;
            _viewModel.Records.Clear();
            _viewModel.TotalCount = _records.Count;

            foreach (var p in items)
            {
                p.Index = index++;
                _viewModel.Records.Add(p);
            }

            _viewModel.TotalCount = _records.Count;
        }

        /// <summary>
        /// Expects at least four pipe-separated fields: keyword, page, rank and snapshot URL. It
        /// updates only the first record whose keyword matches exactly (case-sensitive) and ignores
        /// unknown keywords. The page is not re-synced here.
        /// </summary>
        private void RefreshRanking(string ranking)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                var array = ranking.Split('|');
                string keyword = array[0];
                int index = _records.FindIndex(p => p.Keywords == keyword);
                if (index > -1)
                {
                    var item = _records[index];
                    item.IsSearchPageIndexLoaded = true;
                    item.SearchPageIndex = array[1];
                    item.IsSeRankLoaded = true;
                    item.SeRank = array[2];
                    item.IsViewSnapshotLoaded = true;
                    item.SearchPageParameter = array[3];
                }
            }));
        }

        #endregion 更新快照、关键词、排名

        /// <summary>
        /// Looks up the executor type in the assembly supplied by Launcher. Its constructor
        /// receives the keyword callback first and the ranking callback second. The public instance
        /// Start method is cached for RefreshList. _isLoaded stops a repeated Loaded event from
        /// building a second executor.
        /// </summary>
        private void WebsiteRankingDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoaded)
            {
                  var assemblyKey = "KeyWordsRank";  
                  var className = "KeyWordsRank.BaiduKeyWordsRank";
                  var methodName = "Start";
                  var type = Launcher.GetAssembly(assemblyKey).GetType(className);
                  var instance = Activator.CreateInstance(type, new Action<string>(RefreshKeywords), new Action<string>(RefreshRanking));
                  _keyWordsRankExecutor = instance;
                  var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
                  _startMethod = method;
                  _isLoaded = true;
            }
        }

        #region 查询列表

        public void Refresh()
        {
            // Off page 1, this clears the records and moves to page 1 without starting a query.
            // With _records empty, a PageChanged event would reach RefreshList through
            // DataPager_PageChanged.
            if (_viewModel.PageIndex != 1)
            {
                _records.Clear();
                _viewModel.PageIndex = 1;
            }
            else
            {
                RefreshList();
            }
        }

        /// <summary>
        /// The loading mask shown here is hidden either by RefreshKeywords or by the catch block
        /// below.
        /// </summary>
        private void RefreshList()
        {
            //显示正在刷新
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            string url = Util.GetUrlWithHttpPrefix(TxtUrl.Text?.Trim());

            //更新关键词、排名等
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // Start runs on a thread-pool task so the UI stays responsive. Any exception
                    // it throws comes back wrapped by Invoke and is reported through BeginInvoke,
                    // because this code is off the UI thread.
                    _startMethod.Invoke(_keyWordsRankExecutor, new object[] { url });
                }
                catch (Exception)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "查询失败！");
                    }));
                }
            });
        }

        #endregion 查询列表

        private void HyperlinkOperation_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as Hyperlink).DataContext as WebsiteRankingRecord;
            // Records without a snapshot URL, including single-search rows whose ranking has not
            // arrived, do nothing when clicked.
            if (item != null && !string.IsNullOrEmpty(item.SearchPageParameter))
            {
                Util.StartBrowser(item.SearchPageParameter);
            }
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Uses the same paging arithmetic as SyncRecordsDisplay; an empty list starts a fresh
            // query instead.
            if (_records.Count > 0)
            {
                var items = _records.Skip(((_viewModel.PageIndex - 1) * _viewModel.PageSize)).Take(_viewModel.PageSize);
                int index = (_viewModel.PageIndex - 1) * _viewModel.PageSize + 1;
                _viewModel.Records.Clear();
                _viewModel.TotalCount = _records.Count;

                foreach (var p in items)
                {
                    p.Index = index++;
                    _viewModel.Records.Add(p);
                }
            }
            else
            {
                RefreshList();
            }
        }

        #region 查询

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// 查询按钮事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">路由事件</param>
        private void BtnSearchBatch_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog objFileDialog = new OpenFileDialog();
            objFileDialog.Filter = "文本文件(*.txt)|*.txt";
            // The dialog mask covers the panel while the modal file dialog is open and is hidden
            // at the end on every path.
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            if (objFileDialog.ShowDialog() == true)
            {
                try
                {
                    Encoding encoding = Util.GetEncoding(objFileDialog.FileName);
                    // Splitting on both '\r' and '\n' and dropping empty entries handles both CRLF
                    // and LF files.
                    string[] searchLine = File.ReadAllText(objFileDialog.FileName, encoding).Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    
                     var urls =  searchLine.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).Select(p => Util.GetUrlWithHttpPrefix(p)).Take(100);

                     if (urls.Count() > 0)
                     {
                         ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                         // Joined with '|' to match the string that _workerPostTask_DoWork passes
                         // to the service.
                         _workerPostTask.RunWorkerAsync(string.Join("|", urls));
                     }
                     else
                     {
                         ThirdLevelMenuButtonDialog.ShowMessage(this, "文件未包含网址！");
                     }
                }
                catch (Exception)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "批量查询失败！", autoClose: true);
                }
            }
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
        }

        #endregion 查询

        #region 导出

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // Export covers all of _records, not just the current page, so an empty list stops
            // here before the save dialog opens.
            if (_records.Count == 0)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "当前无记录！", autoClose: true);
                return;
            }

            SaveFileDialog objFileDialog = new SaveFileDialog();
            objFileDialog.Filter = "Excel 文件(*.xls)|*.xls";
            objFileDialog.FileName = "官网排名.xls";
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);

            //点击导出
            if (objFileDialog.ShowDialog() == true)
            {
                try
                {
                    DataTable dt = new DataTable();
                    dt.Columns.Add(new DataColumn("网址", typeof(string)));
                    dt.Columns.Add(new DataColumn("关键词", typeof(string)));
                    dt.Columns.Add(new DataColumn("搜索引擎", typeof(string)));
                    dt.Columns.Add(new DataColumn("排名页数", typeof(string)));
                    dt.Columns.Add(new DataColumn("排名位数", typeof(string)));
                    dt.Columns.Add(new DataColumn("快照", typeof(string)));

                    foreach (var item in _records)
                    {
                        var row = dt.NewRow();
                        row[0] = item.UrlOriginal;
                        row[1] = item.Keywords;
                        // The engine column is fixed text, matching the single icon used for every
                        // row.
                        row[2] = "百度";
                        row[3] = item.SearchPageIndex;
                        row[4] = item.SeRank;
                        row[5] = item.SearchPageParameter;
                        dt.Rows.Add(row);
                    }

                    NPOIHelper.Export(dt, "官网排名", objFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    // Unlike other failures, this message also shows the exception text.
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "关键词排名导出失败！", ex.Message, false);
                }
            }
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
        }

        #endregion 导出

        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the search button's handler; the null arguments are harmless
                // because BtnSearch_Click ignores them.
                BtnSearch_Click(null, null);
            }
        }
    }
}
