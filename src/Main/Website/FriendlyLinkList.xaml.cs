/*
 * Shows a paged list of friendly links in a WPF user control and lets the user add, edit and
 * enable or disable entries. Refresh either shows the start-service panel or resets to page 1, and
 * RefreshList starts _workerList. _workerList fetches one page from Service off the UI thread and
 * returns it as element 0 of an object array. _workerList_RunWorkerCompleted unpacks that array on
 * the UI thread and rebuilds the Records collection in the shared view model. Add and edit open a
 * modal dialog and reload afterwards, while the enable toggle calls Service directly and patches
 * the single row in place.
 */
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// FriendlyLinkList.xaml 的交互逻辑
    /// </summary>
    public partial class FriendlyLinkList : UserControl, IRefreshable
    {
        /// <summary>
        /// Bound as DataContext in the constructor, so paging, totals and rows shown by the XAML
        /// all come from this one instance.
        /// </summary>
        private FriendlyLinkListViewModel _viewModel;
        private BackgroundWorker _workerList;

        public FriendlyLinkList()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new FriendlyLinkListViewModel();

            _workerList = new BackgroundWorker();
            _workerList.DoWork += _workerList_DoWork;
            _workerList.RunWorkerCompleted += _workerList_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            // When the website service still has to be started, only the notice panel is shown and
            // no data is requested.
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Hidden;
            }
            else
            {
                MainWrapper.Visibility = Visibility.Visible;
                ShouldStartService.Visibility = Visibility.Hidden;

                // Reloads always go back to page 1, but only the else branch calls RefreshList;
                // when the page index is not already 1, this method only sets it and raises its
                // change notification.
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
            // A request made while a load is still running is dropped rather than queued, so the
            // page index read in DoWork is whatever it is when the worker starts.
            if (!_workerList.IsBusy)
            {
                // The loading mask is hidden again in _workerList_RunWorkerCompleted.
                this.SetLoadingMaskVisible(true);
                _workerList.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置无数据显示情况
        /// </summary>
        /// <param name="visibility"></param>
        private void SetUnavailableVisibility(Visibility visibility)
        {
            // Any value other than Visible, including Collapsed as passed by the completed
            // handler, shows the grid and pager and hides the empty-state panel.
            if (Visibility.Visible == visibility)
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

        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SetLoadingMaskVisible(false);

            // Relies on the layout built in _workerList_DoWork, where the service response is
            // element 0.
            BaseModel<WebsiteFriendlyLinkListModel> result = (BaseModel<WebsiteFriendlyLinkListModel>)((object[])e.Result)[0];
            if (result.IsSuccess)
            {

                WebsiteFriendlyLinkListModel data = result.Result;
                _viewModel.TotalCount = data.Total;
                // Uses the same threshold as the TotalCount setter, so with a page size of 20 a
                // total of 20 hides the pager and 21 shows it.
                _viewModel.DataPagerVisibility = data.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;
                // Rows are cleared before the empty check, so a total of 0 leaves an empty
                // collection behind the empty-state panel.
                _viewModel.Records.Clear();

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
                    // The service sends the state as text, and only an exact match with Enabled's
                    // description maps to Enabled; any other text, including null, becomes
                    // Disabled.
                    Status status = item.State == Status.Enabled.GetDesc() ? Status.Enabled : Status.Disabled;
                    FriendlyLinkRecord record = new FriendlyLinkRecord
                    {
                        Id = item.Id,
                        Index = item.Index,
                        Status = status,
                        Name = item.Name,
                        Hyperlink = item.LinkUrl,
                    };
                    // Fills the display fields before the row is added, because Status itself
                    // raises no change notification.
                    SetRecordStatus(record);
                    _viewModel.Records.Add(record);
                }

            }
            else
            {
                // On failure the existing rows stay as they were, and a message appears only for
                // codes the application chooses to report.
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    this.ShowMessage(result.Msg, true);
                }
            }
        }

        /// <summary>
        /// Derives the two bound text fields from Status and must run after every change of Status
        /// for the row to update on screen.
        /// </summary>
        private void SetRecordStatus(FriendlyLinkRecord record)
        {
            record.StatusDescription = record.Status.GetDesc();
            if (record.Status == Status.Enabled)
            {
                // An enabled row offers the disable action, and a disabled row offers the enable
                // action.
                record.OperationChangeEnableText = "禁用";
            }
            else
            {
                record.OperationChangeEnableText = "启用";
            }
        }

        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reads PageIndex on the worker thread and wraps the response in an array so the
            // completed handler can unpack it by position.
            e.Result = new object[]
            {
                Service.GetWebsiteFriendlyLinkList(_viewModel.PageIndex),
            }; ;
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Refresh();
        }

        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            RefreshList();
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes, so the mask covers the main window for
            // exactly that span, and the list is reloaded from page 1 whatever the dialog result.
            FriendlyLinkAddDialog dialog = new FriendlyLinkAddDialog();
            dialog.Owner = Application.Current.MainWindow;
            this.SetDialogMaskVisible(true);
            dialog.ShowDialog();
            this.SetDialogMaskVisible(false);
            Refresh();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            FriendlyLinkRecord record;
            // Each row's button inherits that row's FriendlyLinkRecord as DataContext, and any
            // other context is ignored.
            if ((record = (sender as Button).DataContext as FriendlyLinkRecord) != null)
            {
                FriendlyLinkAddDialog dialog = new FriendlyLinkAddDialog(record.Id);
                dialog.Owner = Application.Current.MainWindow;
                this.SetDialogMaskVisible(true);
                dialog.ShowDialog();
                this.SetDialogMaskVisible(false);
                Refresh();
            }
        }

        private void ButtonOperationChangeEnable_Click(object sender, RoutedEventArgs e)
        {
            FriendlyLinkRecord record;
            if ((record = (sender as Button).DataContext as FriendlyLinkRecord) != null)
            {
                // The service call runs synchronously on the UI thread, and on success only this
                // row's status is flipped locally instead of reloading the list.
                BaseModel<object> result = Service.ToggleWebsiteFriendlyLinkEnabled(record.Id);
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
                    SetRecordStatus(record);
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(result.Code))
                    {
                        this.ShowMessage(result.Msg, true);
                    }
                }
            }
        }

    }
}
