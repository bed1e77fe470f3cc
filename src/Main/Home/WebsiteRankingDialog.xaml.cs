/*
 * Lists a site's search engine ranking records one page at a time. When the window loads, and
 * again whenever the pager changes page, a BackgroundWorker calls Service.GetWebsiteRanking on a
 * pool thread with the view model's PageIndex. The completed handler then runs on the UI thread,
 * rebuilds the view model's Records, and toggles the pager and the empty-state view. LoadingMask
 * covers the window from each start of the worker until it completes. Each row's link opens that
 * row's search page in a browser.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Common;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Home
{
    public partial class WebsiteRankingDialog : Window
    {
        /// <summary>
        /// This is bound as DataContext. It holds PageIndex, TotalCount, the pager visibility and
        /// the Records collection shown in the list.
        /// </summary>
        private WebsiteRankingListViewModel _viewModel;
        /// <summary>
        /// One worker is reused for every load, and it can run only one job at a time.
        /// </summary>
        private BackgroundWorker _workerList;

        public WebsiteRankingDialog()
        {
            InitializeComponent();
            this.DataContext = this._viewModel = new WebsiteRankingListViewModel();
            this._workerList = new BackgroundWorker();
            this._workerList.DoWork += new DoWorkEventHandler(_workerList_DoWork);
            this._workerList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerList_RunWorkerCompleted);
            this.Loaded += new RoutedEventHandler(WebsiteRankingDialog_Loaded);
        }

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs off the UI thread, so it only reads PageIndex and touches no controls. The
            // reply is wrapped in an object array that the completed handler unwraps at index 0.
            e.Result = new object[] { Service.GetWebsiteRanking(this._viewModel.PageIndex) };
        }

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The mask is hidden before the result is checked, so it clears on both success and
            // failure.
            this.LoadingMask.Visibility = Visibility.Hidden;
            BaseModel<WebsiteRankingModel> result = (BaseModel<WebsiteRankingModel>)(((object[])e.Result)[0]);
            if (result.IsSuccess)
            {
                WebsiteRankingModel model = (WebsiteRankingModel)result.Result;
                this._viewModel.TotalCount = model.Total;
                // The pager appears only when there are more rows than fit on one page. For
                // example, with a page size of 20, a Total of 20 hides it and 21 shows it.
                this._viewModel.DataPagerVisibility = (model.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed);
                // Old rows are cleared before the new page is added, so the list never mixes two
                // pages.
                this._viewModel.Records.Clear();
                // A zero total swaps the list for the unavailable grid. Any other total restores
                // the list.
                if (model.Total == 0)
                {
                    this.MainWrapper.Visibility = Visibility.Hidden;
                    this.GridUnavailable.Visibility = Visibility.Visible;
                }
                else
                {
                    this.MainWrapper.Visibility = Visibility.Visible;
                    this.GridUnavailable.Visibility = Visibility.Hidden;
                }
                foreach (WebsiteRankingRecordModel one in model.Rows)
                {
                    WebsiteRankingRecord record = new WebsiteRankingRecord();
                    record.Index = one.Index;
                    record.Id = one.Id;
                    record.Keywords = one.Keyword;
                    // Page and rank numbers become display text here, so the record holds strings,
                    // not numbers.
                    record.SearchPageIndex = string.Format("第{0}页", one.PageNumber);
                    record.SeRank = string.Format("第{0}位", one.SeRank);
                    record.CreatedTimeString = one.CreateTime;
                    record.SearchPageParameter = one.SearchHref;
                    string icon;
                    int width, height;
                    // The search type decides which icon is shown and at what size.
                    this.GetSearchEngineDisplayInfo(one.SearchType, out icon, out width, out height);
                    record.SearchEngineIcon = icon;
                    record.SearchEngineIconWidth = width;
                    record.SearchEngineIconHeight = height;
                    this._viewModel.Records.Add(record);
                }
            }
            else
            {
                // A failure leaves the list as it was. A message appears only when the app decides
                // the code warrants one.
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    this.ShowMessage(result.Msg);
                }
            }
        }

        /// <summary>
        /// Maps a search type code from 1 to 6 to an icon path and a display size. Any other value
        /// keeps an empty path and a size of 0 by 0.
        /// </summary>
        private void GetSearchEngineDisplayInfo(int searchType, out string iconPath, out int iconWidth, out int iconHeight)
        {
            iconPath = "";
            iconWidth = 0;
            iconHeight = 0;
            switch (searchType)
            {
                case 1: { iconPath = "/Main;component/images/keywords/百度.png"; iconWidth = 79; iconHeight = 28; } break;
                case 2: { iconPath = "/Main;component/images/keywords/百度手机.png"; iconWidth = 79; iconHeight = 26; } break;
                case 3: { iconPath = "/Main;component/images/keywords/360.png"; iconWidth = 76; iconHeight = 19; } break;
                case 4: { iconPath = "/Main;component/images/keywords/360手机.png"; iconWidth = 80; iconHeight = 24; } break;
                case 5: { iconPath = "/Main;component/images/keywords/搜狗-.png"; iconWidth = 78; iconHeight = 19; } break;
                case 6: { iconPath = "/Main;component/images/keywords/搜狗手机.png"; iconWidth = 80; iconHeight = 24; } break;
            }
        }

        private void WebsiteRankingDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // This is the first load, started once the window's controls exist.
            this.LoadingMask.Visibility = Visibility.Visible;
            this._workerList.RunWorkerAsync();
        }

        #region 通用提示框

        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose);
            dialog.Owner = this;
            this.MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            this.MessageMask.Visibility = Visibility.Hidden;
        }

        #endregion

        #region 刷新

        public void Refresh()
        {
        }

        private void RefreshList()
        {
            // A page change while a load is still running is ignored, because RunWorkerAsync
            // throws when the worker is busy.
            if (!this._workerList.IsBusy)
            {
                this.LoadingMask.Visibility = Visibility.Visible;
                this._workerList.RunWorkerAsync();
            }
        }

        #endregion

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void HyperlinkOperation_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's DataContext is the row's record. Anything that is not a
            // WebsiteRankingRecord is skipped.
            WebsiteRankingRecord record = ((Hyperlink)sender).DataContext as WebsiteRankingRecord;
            if (record != null)
            {
                Util.StartBrowser(record.SearchPageParameter);
            }
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Each page change reloads through RefreshList, which reads the current PageIndex.
            this.RefreshList();
        }
    }
}
