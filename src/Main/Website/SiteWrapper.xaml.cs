/*
 * Code-behind for a WPF view whose refresh fetches the current service site on a background
 * scheduler and then chooses which of two panels to show. Refresh and RefreshWebsite both raise
 * the loading mask and call Service.GetCurrentServiceSite through CustomTaskScheduler.Current. On
 * the UI synchronization context captured at call time, they then lower the mask, publish the site
 * to App.Current.BaseModel_CurrentServiceSiteModel, toggle NoDataWrapper and GroupContainerWrapper
 * and run the optional callback. Initialize triggers Refresh only while _isInitialized is false. A
 * button handler opens a browser at an address derived from the logged-in user's name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    ///     SiteWrapper.xaml 的交互逻辑
    /// </summary>
    public partial class SiteWrapper : IRefreshable, IInitializable
    {
        /// <summary>
        /// Refresh and Initialize share this flag; whichever runs first sets it, and after that
        /// Initialize no longer refetches.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// 构造
        /// </summary>
        public SiteWrapper()
        {
            this.InitializeComponent();
        }

        #region 实现接口 IRefreshable  刷新

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="completedCallback"></param>
        public void Refresh(Action completedCallback = null)
        {
            // Setting the flag up front, before the asynchronous fetch, keeps an overlapping
            // Initialize from issuing a duplicate request.
            _isInitialized = true;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // TaskScheduler.FromCurrentSynchronizationContext is evaluated on the calling thread,
            // which must therefore be the UI thread so the continuation can touch controls.
            Task.Factory.StartNew(() => Service.GetCurrentServiceSite(), CancellationToken.None, TaskCreationOptions.None,
                CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    // Lowering the mask first means a faulted fetch still clears it before
                    // t.Result throws.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    var serviceSite = t.Result;
                    App.Current.BaseModel_CurrentServiceSiteModel = serviceSite;
                    var is站点 = !App.Current.ShouldStartWebsiteService;
                    // When ShouldStartWebsiteService is true, is站点 is false, so NoDataWrapper is
                    // visible and GroupContainerWrapper is collapsed.
                    NoDataWrapper.Visibility = is站点 ? Visibility.Collapsed : Visibility.Visible;
                    GroupContainerWrapper.Visibility = is站点 ? Visibility.Visible : Visibility.Collapsed;

                    if (completedCallback != null)
                    {
                        completedCallback();
                    }
                }
                , TaskScheduler.FromCurrentSynchronizationContext()
                );
        }

        #endregion

        #region 页面初始化

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="data"></param>
        public void Initialize(object data = null)
        {
            if (!_isInitialized)
            {
                Refresh();
                _isInitialized = true;
            }
        }

        #endregion

        public void JumpToWebsite()
        {

        }

        /// <summary>
        /// 点击菜单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void TabMain_TabItemSelected(object sender, TabItemSelectedEventArgs args)
        {

        }

        /// <summary>
        /// This duplicates Refresh's fetch and panel switch without touching _isInitialized, so the
        /// Initialize guard is unaffected by it.
        /// </summary>
        private void RefreshWebsite(Action completedCallback = null)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() => Service.GetCurrentServiceSite(), CancellationToken.None, TaskCreationOptions.None,
                CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    var serviceSite = t.Result;
                    App.Current.BaseModel_CurrentServiceSiteModel = serviceSite;
                    bool is站点 = !App.Current.ShouldStartWebsiteService;
                    NoDataWrapper.Visibility = is站点 ? Visibility.Collapsed : Visibility.Visible;
                    GroupContainerWrapper.Visibility = is站点 ? Visibility.Visible : Visibility.Collapsed;
                    if (completedCallback != null)
                    {
                        completedCallback();
                    }
                }
                , TaskScheduler.FromCurrentSynchronizationContext()
                );
        }

        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://" + App.Current.UserModel.UserInfo.LoginName + ".tradesite.example";
            Util.StartBrowser(url);
        }
    }
}
