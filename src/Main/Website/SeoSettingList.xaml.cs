/*
 * Shows one page of the website's SEO settings, one row per column, and opens an edit dialog for a
 * chosen row. Refresh shows a prompt if the website service still needs starting. Otherwise it
 * resets the view to page 1 and lets RefreshList fetch that page on a BackgroundWorker. The
 * completion handler switches between the empty-state panel and the grid, and sets the total and
 * pager state. It then refills the shared Records collection with one SeoSettingRecord per row.
 * Rows can only be edited here; nothing in this control adds a setting.
 */
namespace MarketingPlatform.Client.Website
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Xceed.Wpf.Toolkit;
    using Model;
    using Common;

    /// <summary>
    /// SeoSettingList.xaml 的交互逻辑
    /// </summary>
    public partial class SeoSettingList : UserControl, IRefreshable
    {
        #region Fields and Properties

        /// <summary>
        /// ViewModel。
        /// </summary>
        private SeoSettingListViewModel _viewModel;

        /// <summary>
        /// 后台工作线程,获取列表。
        /// </summary>
        private BackgroundWorker _workerList;

        #endregion

        #region Constructors

        /// <summary>
        /// 构造方法。
        /// </summary>
        public SeoSettingList()
        {
            this.InitializeComponent();

            this.DataContext = _viewModel = new SeoSettingListViewModel();

            _workerList = new BackgroundWorker();
            _workerList.DoWork += new DoWorkEventHandler(_workerList_DoWork);
            _workerList.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_workerList_RunWorkerCompleted);
        }

        #endregion

        #region Refresh Methods

        /// <summary>
        /// 刷新。
        /// </summary>
        /// <param name="completedCallback">刷新完成后的回调方法，若不传则不回调。</param>
        public void Refresh(Action completedCallback = null)
        {
            // While the website service needs starting, the list panel is hidden and nothing is
            // fetched.
            if (App.Current.ShouldStartWebsiteService)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            MainWrapper.Visibility = Visibility.Visible;
            ShouldStartService.Visibility = Visibility.Collapsed;

            // On any page other than the first, this only sets PageIndex back to 1 and returns.
            // The reload is left to that change reaching the pager and coming back through
            // DataPager_PageChanged.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;

                return;
            }
            RefreshList();
        }

        /// <summary>
        /// 刷新列表。
        /// </summary>
        private void RefreshList()
        {
            // A request made while a fetch is running is dropped, and the mask is shown only when
            // a run starts.
            if (!_workerList.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                _workerList.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 设置“此模块不可设置”的可见性。
        /// </summary>
        /// <param name="visibility">可见性。</param>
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
        
        #endregion

        #region Background Worker Event Handlers

        /// <summary>
        /// 将页面上显示的列表绑定为后台列表。
        /// </summary>
        private void _workerList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

            // DoWork wraps the service result as element 0 of an object array, and this cast
            // depends on that shape.
            BaseModel<WebsiteSeoSettingListModel> model = (BaseModel<WebsiteSeoSettingListModel>)((object[])e.Result)[0];
            if (model.IsSuccess)
            {
                WebsiteSeoSettingListModel websiteSeoSettingListModel = model.Result;

                // The empty state follows Total, not the number of rows on this page. Total 0
                // hides the grid and pager and shows the unavailable panel.
                if (websiteSeoSettingListModel.Total == 0)
                {
                    SetUnavailableVisibility(Visibility.Visible);
                }
                else
                {
                    SetUnavailableVisibility(Visibility.Collapsed);
                }

                // The TotalCount setter already sets pager visibility from the same threshold.
                _viewModel.TotalCount = websiteSeoSettingListModel.Total;
                // A total equal to the page size keeps the pager hidden; one more record shows it.
                _viewModel.DataPagerVisibility = websiteSeoSettingListModel.Total > Const.DefaultPageSize ? Visibility.Visible : Visibility.Collapsed;

                // The same collection is cleared and refilled so bound controls keep their
                // reference.
                _viewModel.Records.Clear();

                foreach (WebsiteSeoSettingRecordModel websiteSeoSettingRecordModel in websiteSeoSettingListModel.Rows)
                {

                    // Only id, index, title and column name are kept for display. The title comes
                    // from MetaTitle and the column from NodeName. The full setting is fetched
                    // again by the edit dialog.
                    SeoSettingRecord record = new SeoSettingRecord
                    {
                        Id = websiteSeoSettingRecordModel.Id,
                        Index = websiteSeoSettingRecordModel.Index,
                        Title = websiteSeoSettingRecordModel.MetaTitle,
                        Column = websiteSeoSettingRecordModel.NodeName,
                    };

                    _viewModel.Records.Add(record);
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(model.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
                }
            }
        }



        /// <summary>
        /// 后台获取网站的SEO设置列表记录。
        /// </summary>
        private void _workerList_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread and reads the page number from the view model when
            // the run starts.
            e.Result = new object[] { Service.GetWebsiteSeoSettingList(_viewModel.PageIndex) };
        }
        
        #endregion

        #region Control Event Handlers

        private void DataGridRow_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This goes through Refresh, so a selection change returns the list to page 1.
            Refresh();
        }
        
        private void DataPager_PageChanged(object sender, PageChangedEventArgs e)
        {
            // The current page is kept. It is fetched only if the pager has already updated
            // PageIndex.
            RefreshList();
        }

        /// <summary>
        /// 修改SEO设置。
        /// </summary>
        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is its row's record. With any other DataContext the click
            // does nothing.
            SeoSettingRecord record = ((Button)sender).DataContext as SeoSettingRecord;

            if (record != null)
            {
                SeoSettingEditDialog dialog = new SeoSettingEditDialog(record.Id);
                dialog.Owner = App.Current.MainWindow;
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);

                // ShowDialog blocks until the dialog closes, so the mask stays up exactly while
                // the dialog is open.
                dialog.ShowDialog();

                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                // The list is reloaded whether the dialog saved or was cancelled, and it returns
                // to page 1.
                this.Refresh();
            }
        }

      
        #endregion
    }

    /// <summary>
    /// SEO设置列表记录。
    /// </summary>
    public class SeoSettingRecord : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// ID。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 序号。
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 栏目名称。
        /// </summary>
        public string Column { get; set; }

        /// <summary>
        /// 网站SEO标题。
        /// </summary>
        public string Title { get; set; }

       
        #endregion
    }

    /// <summary>
    /// SeoSettingList的ViewModel。
    /// </summary>
    class SeoSettingListViewModel : ViewModelBase
    {
        #region Fields and Properties

        /// <summary>
        /// 列表集合。
        /// </summary>
        private ObservableCollection<SeoSettingRecord> _records = new ObservableCollection<SeoSettingRecord>();
        /// <summary>
        /// The property has only a getter, so this one collection is kept for the view model's
        /// lifetime.
        /// </summary>
        public ObservableCollection<SeoSettingRecord> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// 当前第几页。
        /// </summary>
        private int _pageIndex = 1;
        /// <summary>
        /// Starts at 1. Refresh compares against 1 to choose between fetching directly and
        /// resetting the page first.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged("PageIndex"); }
        }

        /// <summary>
        /// 每页显示多少条记录。
        /// </summary>
        private int _pageSize = Const.DefaultPageSize;
        /// <summary>
        /// GetWebsiteSeoSettingList receives only PageIndex, so this value does not change what is
        /// fetched.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged("PageSize"); }
        }

        /// <summary>
        /// 记录总条数。
        /// </summary>
        private int _totalCount;
        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value; OnPropertyChanged("TotalCount");
                // For example, with a page size of 10, totals up to 10 collapse the pager and 11
                // or more show it.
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

        /// <summary>
        /// 页码控件的可见性。
        /// </summary>
        private Visibility _dataPagerVisibility;
        public Visibility DataPagerVisibility
        {
            get { return _dataPagerVisibility; }
            set { _dataPagerVisibility = value; OnPropertyChanged("DataPagerVisibility"); }
        }
        #endregion
    }
}
