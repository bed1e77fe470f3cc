/*
 * Paged list of SEO tasks. RefreshList asks Service.GetSeoTaskList for the current PageIndex on a
 * background scheduler. Back on the UI thread, it rebuilds the view model's Records from the
 * returned rows, turns each row's search-engine code into an icon path and size, and switches
 * between the list and the empty-state panel. Page changes reload the list, Refresh returns to
 * page 1, and the two hyperlinks open a row's snapshot address or website in the browser.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Seo
{
    /// <summary>
    /// 任务列表
    /// </summary>
    public partial class TaskList : Grid, IRefreshable
    {
        private TaskListViewModel _viewModel;

        private bool _isLoaded = false;

        /// <summary>
        /// 初始化
        /// </summary>
        public TaskList()
        {
            InitializeComponent();

            DataContext = _viewModel = new TaskListViewModel();
            // The Loaded handler is attached only at run time, not inside a designer.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.Loaded += TaskListDialog_Loaded;
            }
        }

        /// <summary>
        /// 获取搜索引擎显示信息
        /// </summary>
        /// <param name="searchType">搜索引擎类型</param>
        /// <param name="iconPath">图标路径</param>
        /// <param name="iconWidth">图标宽度</param>
        /// <param name="iconHeight">图标高度</param>
        private void GetSearchEngineDisplayInfo(int searchType, out string iconPath, out int iconWidth, out int iconHeight)
        {
            // 搜索引擎类型（1:百度/2:百度手机版/3:360/4:360手机版/5:搜狗/6:搜狗手机版）
            iconPath = "";
            iconWidth = 0;
            iconHeight = 0;
            // Any code outside 1 to 6, including the 0 left by a failed parse, keeps the empty
            // path and a 0 by 0 size.
            switch (searchType)
            {
                case 1: // 百度
                    {
                        iconPath = "/Main;component/images/Keywords/百度.png";
                        iconWidth = 79;
                        iconHeight = 28;
                    }
                    break;
                case 2: // 百度手机版
                    {
                        iconPath = "/Main;component/images/Keywords/百度手机.png";
                        iconWidth = 79;
                        iconHeight = 26;
                    }
                    break;
                case 3: // 360
                    {
                        iconPath = "/Main;component/images/Keywords/360.png";
                        iconWidth = 76;
                        iconHeight = 19;
                    }
                    break;
                case 4: // 360手机版
                    {
                        iconPath = "/Main;component/images/Keywords/360手机.png";
                        iconWidth = 80;
                        iconHeight = 24;
                    }
                    break;
                case 5: // 搜狗
                    {
                        iconPath = "/Main;component/images/Keywords/搜狗-.png";
                        iconWidth = 78;
                        iconHeight = 19;
                    }
                    break;
                case 6: // 搜狗手机版
                    {
                        iconPath = "/Main;component/images/Keywords/搜狗手机.png";
                        iconWidth = 80;
                        iconHeight = 24;
                    }
                    break;
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskListDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoaded)
            {
                _isLoaded = true;
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            // If PageIndex is already 1, assigning it would not change the page, so the list is
            // reloaded directly. Otherwise only PageIndex is reset, and this method itself sends
            // no request.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;
            }
            else
            {
                RefreshList();
            }
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private void RefreshList()
        {
            // The loading mask is shown before the background call and hidden at the start of the
            // continuation, for success and failure alike.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.GetSeoTaskList(_viewModel.PageIndex);
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                // The continuation uses the scheduler of the context current when RefreshList was
                // called. Records and the panels are therefore changed on that context, which
                // expects RefreshList to be called from the UI thread.
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var resModel = t.Result;
                if (resModel.IsSuccess)
                {
                    SeoTaskListModel model = resModel.Result;
                    // Setting TotalCount already sets DataPagerVisibility from the view model's
                    // page size, and the next line sets it again from Const.DefaultPageSize. With
                    // a page size of 10, a total of 25 shows the pager and a total of 10 hides it.
                    _viewModel.TotalCount = resModel.Result.Total;
                    _viewModel.DataPagerVisibility = model.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                    // Records is cleared before refilling, so only the current page's rows remain.
                    // On an error reply the old rows stay in place.
                    _viewModel.Records.Clear();
                    if (model.Total == 0)
                    {
                        SetUnavailableVisibility(Visibility.Visible);
                    }
                    else
                    {
                        SetUnavailableVisibility(Visibility.Collapsed);
                    }
                    foreach (SeoTaskRecordModel record in model.Rows)
                    {
                        // HasSnapshot is true for any non-empty Snapshot, and the same string is
                        // kept in SearchPageParameter for the snapshot link.
                        TaskRecord r = new TaskRecord
                        {
                            Index = record.Index,
                            Url = record.Website,
                            BaiduIndex = record.BaiduIndex,
                            SearchResultCount = record.SearchResultCount,
                            SeRank = record.Rank,
                            SearchPageParameter = record.Snapshot,
                            Keywords = record.Keywords,
                            Status = record.Status,
                            IsEnabled = record.IsEnabled,
                            HasSnapshot = string.IsNullOrEmpty(record.Snapshot) ? false : true,
                        };
                        // 展示搜索引擎图标
                        int searchEngine;
                        // A missing or non-numeric SearchEngine leaves searchEngine at 0, which
                        // maps to no icon. For example, "3" gives the 360 icon at 76 by 19.
                        int.TryParse(record.SearchEngine, out searchEngine);
                        string iconPath;
                        int iconWidth, iconHeight;
                        GetSearchEngineDisplayInfo(searchEngine, out iconPath, out iconWidth, out iconHeight);
                        r.SearchEngineIcon = iconPath;
                        r.SearchEngineIconWidth = iconWidth;
                        r.SearchEngineIconHeight = iconHeight;

                        _viewModel.Records.Add(r);
                    }
                }
                else
                {
                    // A failed reply shows a message only when ShouldShowErrorMessage allows it
                    // for that code; otherwise nothing is shown.
                    if (App.Current.ShouldShowErrorMessage(resModel.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, resModel.Msg, true);
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 设置“无数据展示”控件的可见性
        /// </summary>
        /// <param name="visibility">可见性</param>
        private void SetUnavailableVisibility(Visibility visibility)
        {
            // Any value other than Visible, Hidden included, shows the list and hides the
            // empty-state panel.
            if (visibility == Visibility.Visible)
            {
                GridUnavailable.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
            }
            else
            {
                GridUnavailable.Visibility = Visibility.Collapsed;
                MainWrapper.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 操作-快照
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperlinkOperation_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            // The row comes from the hyperlink's DataContext, and anything that is not a
            // TaskRecord is ignored.
            TaskRecord record = hyperlink.DataContext as TaskRecord;
            if (record != null)
            {
                // An empty snapshot address shows a message instead of opening the browser.
                if( string.IsNullOrEmpty(record.SearchPageParameter))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "无快照记录！", false);
                }
                else
                {
                    Util.StartBrowser(record.SearchPageParameter);
                }
            }
        }

        /// <summary>
        /// 翻页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            // Reloads for the new page. PageIndex is read inside the background call, at request
            // time.
            RefreshList();
        }

        /// <summary>
        /// 单击热词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperlinkKeywords_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            TaskRecord record = hyperlink.DataContext as TaskRecord;
            TaskRecord checkModel = record;
            // Opens the row's website only when it has a non-blank address; the keywords
            // themselves are not used.
            if (null != checkModel && !string.IsNullOrWhiteSpace(checkModel.Url))
            {
                Util.StartBrowser(checkModel.Url);
            }
        }
    }
}
