/*
 * Shows the website's feedback entries as a paged grid, loading each page on a background worker
 * by the view model's PageIndex. Refresh checks whether the website service must be started and
 * then goes back to page one. RefreshList starts the load, and the completion handler fills
 * Records, TotalCount, the pager and the empty-state visibility. Per-row buttons either delete an
 * entry through a direct service call and reload, or open it read-only in FeedbackViewDialog.
 * FeedbackRecord is the row shape, and FeedbackListViewModel holds the list, paging state and
 * pager visibility.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// FeedbackList.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackList : UserControl, IRefreshable
    {
        private FeedbackListViewModel _viewModel;
        private BackgroundWorker _workerList;

        public FeedbackList()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new FeedbackListViewModel();

            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            // When the service must be started, the list is hidden behind the start prompt and no
            // page is requested.
            if (App.Current.ShouldStartWebsiteService)
            {
                this.ShouldStartService.Visibility = Visibility.Visible;
                this.MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                this.MainWrapper.Visibility = Visibility.Visible;
                this.ShouldStartService.Visibility = Visibility.Collapsed;
            }

            // Off page one, only PageIndex is reset here and RefreshList is not called. On page
            // one, the list is reloaded directly.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;
            }
            else
            {
                RefreshList();
            }
            
        }

        private void RefreshList()
        {
            // RunWorkerAsync throws while the worker is busy, so overlapping requests are dropped
            // rather than queued.
            if (!_workerList.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                _workerList.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Visible shows only GridUnavailable. Any other value hides it and shows the grid and
        /// pager instead.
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

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            // The result is the one-element array built in _workerList_DoWork.
            var model = (BaseModel<WebsiteFeedbackListModel>)((object[])e.Result)[0];

            if (model.IsSuccess)
            {
                var data = model.Result;
                _viewModel.TotalCount = data.Total;

                // The pager appears only when more rows exist than fit on one page. For example,
                // with a page size of 20, a total of 20 hides it and 21 shows it. TotalCount's
                // setter applies the same rule.
                _viewModel.DataPagerVisibility = data.Total > Const.DefaultPageSize ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

                // Cleared before refilling so no rows from the previous page remain. New rows are
                // added in the order the service returns them.
                _viewModel.Records.Clear();
                // An empty result shows the empty-state panel in place of the grid and pager,
                // overriding the pager state set just above.
                if (data.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }

                foreach (var item in data.Rows)
                {
                    // Maps service field names onto the row: Contents to Content, CreateDate to
                    // Date and Phone to Mobile.
                    var record = new FeedbackRecord
                    {
                        Id = item.Id,
                        Index = item.Index,
                        Content = item.Contents,
                        Date = item.CreateDate,
                        Mobile = item.Phone,
                    };
                    _viewModel.Records.Add(record);
                }
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
            }

        }

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // PageIndex is read on the worker thread, so the page requested is whatever the view
            // model holds when the worker reads it.
            e.Result = new object[]
            {
                Service.GetWebsiteFeedbackList(_viewModel.PageIndex),
            };
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change goes through Refresh, which returns to page one rather than
            // reloading the current page.
            Refresh();
        }

        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // Pages the list without resetting. The requested page is taken from PageIndex when
            // the worker runs.
            RefreshList();
        }

        private void ButtonOperationDelete_Click(object sender, RoutedEventArgs e)
        {
            FeedbackRecord record = ((Button)sender).DataContext as FeedbackRecord;
            if (record != null)
            {
                // This call runs on the UI thread, so the window waits for the delete response
                // before showing the result.
                BaseModel<object> model = Service.DeleteWebsiteFeedback(record.Id);
                if (model.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "删除成功", true);
                }
                else if (App.Current.ShouldShowErrorMessage(model.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg);
                }
                // Reloads after both success and failure, and Refresh also returns to page one.
                Refresh();
            }
        }

        private void ButtonOperationView_Click(object sender, RoutedEventArgs e)
        {
            FeedbackRecord record = ((Button)sender).DataContext as FeedbackRecord;
            if (record != null)
            {
                var dialog = new FeedbackViewDialog(record);
                // Owned by the main window so it opens over it. The mask stays visible only while
                // the modal ShowDialog call is open.
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                this.SetDialogMaskVisible(true);
                dialog.ShowDialog();
                this.SetDialogMaskVisible(false);
            }
        }
    }

    /// <summary>
    /// Row data filled once per load. Its auto-properties raise no change notifications, so bound
    /// cells show the values set at creation.
    /// </summary>
    public class FeedbackRecord:ViewModelBase
    {
        public int Id { get; set; }

        public int Index { get; set; }

        public string Content { get; set; }

        public string Date { get; set; }

        public string Mobile { get; set; }
    }

    class FeedbackListViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Only a getter is exposed: the grid binds to this one collection instance, which is
        /// cleared and refilled in place on each load.
        /// </summary>
        private ObservableCollection<FeedbackRecord> _records = new ObservableCollection<FeedbackRecord>();
        public ObservableCollection<FeedbackRecord> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// Pages count from 1, and Refresh resets the index to 1.
        /// </summary>
        private int _pageIndex = 1;

        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        private int _pageSize = Const.DefaultPageSize;

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        private int _totalCount = 0;

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");

                // Setting TotalCount also recomputes DataPagerVisibility with the same threshold
                // the completion handler uses.
                if (value > Const.DefaultPageSize)
                {
                    DataPagerVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    DataPagerVisibility = System.Windows.Visibility.Collapsed;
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
