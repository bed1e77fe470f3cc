/*
 * Loads the current service site for a data page and picks which of two panels to show, with a
 * loading mask while it runs. Refresh fetches the site on a custom scheduler, stores it on the
 * application, and finishes on the UI context; Initialize runs that load only the first time.
 */
using MarketingPlatform.Client.Model;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using MarketingPlatform.Client.Common;
using System.Threading.Tasks;

namespace MarketingPlatform.Client.Data
{
    /// <summary>
    /// DataWrapper.xaml 的交互逻辑
    /// </summary>
    public partial class DataWrapper : Grid, IRefreshable, IInitializable
    {
        /// <summary>
        /// Set by Refresh itself, so any refresh counts as the first load.
        /// </summary>
        private bool _isInitialized = false;

        public DataWrapper()
        {
            InitializeComponent();
        }

        public void Refresh(Action completedCallback = null)
        {
            // Set before the fetch starts, so an Initialize call during the load won't start a
            // second one.
            this._isInitialized = true;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.GetCurrentServiceSite();
            },
            CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                // If the lookup faulted, Result throws here, after the mask is hidden, and the
                // callback never runs.
                var baseModel = t.Result;
                App.Current.BaseModel_CurrentServiceSiteModel = baseModel;
                // When ShouldStartWebsiteService is true, the no-data panel shows; otherwise the
                // group container does.
                var flag = !App.Current.ShouldStartWebsiteService;
                NoDataWrapper.Visibility = flag ? Visibility.Collapsed : Visibility.Visible;
                GroupContainerWrapper.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;

                if (completedCallback != null)
                {
                    completedCallback();
                }
            },
            TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The ranking log is a window of its own, opened over the dimmed main window.
        /// </summary>
        private void BtnWebsiteRanking_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Home.WebsiteRankingDialog { Owner = Application.Current.MainWindow };
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            // ShowDialog blocks until the dialog closes, so the mask stays up for its whole
            // lifetime.
            dialog.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
        }

        public void Initialize(object data = null)
        {
            if (!this._isInitialized)
            {
                this.Refresh();
                this._isInitialized = true;
            }
        }
    }
}
