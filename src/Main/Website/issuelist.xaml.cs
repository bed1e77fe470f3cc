/*
 * Shows a paged, filterable list of product-info issue records inside a WPF grid and loads it from
 * the service. Refresh first makes sure the current service-site response is cached on the
 * application, fetching it in the background if it is missing, and then either shows the
 * unavailable panel or runs a search. A search copies the filter fields from the view model into a
 * private SearchCriteria snapshot and reloads from page 1. Page changes reuse that snapshot, so
 * edits to the filter fields take effect only at the next search. Each service call runs on
 * CustomTaskScheduler.Current, and its continuation returns to the UI synchronization context to
 * update the view model and controls.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Interaction logic for IssueList.xaml
    /// </summary>
    public partial class IssueList : Grid, IRefreshable
    {
        /// <summary>
        /// Choices for the issue-source filter. The Code of the selected entry is sent to the
        /// service as the IssueSource criterion, and entry 0 is the default selection set in the
        /// constructor.
        /// </summary>
        static List<CodeNamePair> _IssueSourceList = new List<CodeNamePair>()
        {
            new CodeNamePair(){ Name = "全部", Code = "-1" },
            new CodeNamePair(){ Name = "手动发布", Code = "1" },
            new CodeNamePair(){ Name = "自动发布", Code = "2" },
        };

        private ProductInfoListViewModel _viewModel;

        /// <summary>
        /// Filters captured at the last search. RefreshList(int) reads only this snapshot, never
        /// the live view model fields.
        /// </summary>
        private SearchCriteria _criteria;
        /// <summary>
        /// Makes ComboBox_SelectionChanged ignore the first selection change it sees, so only later
        /// changes start a search.
        /// </summary>
        private bool _isComboboxFirstSelectionChanged = true;

        private int _code;

        public IssueList()
        {
            InitializeComponent();

            ComboboxIssueSource.ItemsSource = _IssueSourceList;
            // The same view model instance is the binding source, the place filters are read from,
            // and the target for loaded results.
            this.DataContext = _viewModel = new ProductInfoListViewModel();

            _viewModel.IssueSource = _IssueSourceList[0]; // select all by default

            _criteria = new SearchCriteria();
        }

        /// <summary>
        /// Chooses between showing the not-purchased panel and running a search, based on the
        /// cached service-site response. It expects that cache to be set, which Refresh ensures
        /// before calling it.
        /// </summary>
        private void Initialize()
        {
            var response = App.Current.BaseModel_CurrentServiceSiteModel;
            // Any of these three response codes shows the unavailable panel with a button, and no
            // search is run.
            if (response.Code == 2008 || response.Code == 16 || response.Code == 17)
            {
                SetUnavailableInfo("您还没有购买此服务", "立即开通", 1);
            }
            else
            {
                BtnSearch_Click(null, null);
            }
        }

        /// <summary>
        /// Fetches the service-site status only when nothing is cached on App.Current. Later calls
        /// go straight to Initialize with the cached value.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            if (App.Current.BaseModel_CurrentServiceSiteModel == null)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                // The service call runs off the UI thread. The continuation is scheduled back on
                // the UI synchronization context because it touches controls and application
                // state.
                Task.Factory.StartNew(() =>
                {
                    return Service.GetCurrentServiceSite();

                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    // Reading t.Result rethrows a failure of the background call, wrapped in an
                    // AggregateException.
                    var response = t.Result;
                    App.Current.BaseModel_CurrentServiceSiteModel = response;

                    Initialize();

                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                Initialize();
            }
        }

        /// <summary>
        /// Fetches one page using the stored criteria, then replaces Records with the returned rows
        /// and updates both counts. A failed response shows an error and leaves the previous
        /// records in place.
        /// </summary>
        private void RefreshList(int pageIndex)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

            Task.Factory.StartNew(() =>
            {
                return Service.GetIssueListSite(pageIndex, _criteria.StartDate, _criteria.EndDate, _criteria.Title, _criteria.IssueSource);

            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var response = t.Result;

                if (response.IsSuccess == true)
                {
                    var data = response.Result;
                    _viewModel.ReleaseCount = data.ReleaseCount;
                    _viewModel.TotalCount = data.Total;

                    // Records is cleared before rows are added so the grid shows only the current
                    // page.
                    _viewModel.Records.Clear();
                    // A total of zero or less shows the message panel without a button, which
                    // SetUnavailableInfo places in row 1 only.
                    if (data.Total <= 0)
                    {
                        SetUnavailableInfo("暂无数据", "", 0);
                    }
                    else
                    {
                        ClearUnavailableInfo();
                    }

                    foreach (var item in data.Rows)
                    {
                        _viewModel.Records.Add(new ProductInfoRecord()
                        {
                            Index = item.Index,
                            IssueTime = item.IssueTime,
                            ProductName = item.ProductName,
                            Title = item.Title,
                            Url = item.Url,
                            IsManualIssue = item.IsManualIssue,
                        });
                    }
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, response.Code, response.Msg, "");
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());

        }

        /// <summary>
        /// Returns to page 1. When the index is already 1, assigning it would not register as a
        /// change, so the load is started directly instead.
        /// </summary>
        public void RefreshList()
        {
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1; // will trigger change in data pager -> refresh list
            }
            else
            {
                RefreshList(1);
            }
        }

        /// <summary>
        /// Changing the issue source runs a search at once, except for the first change.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isComboboxFirstSelectionChanged)
            {
                _isComboboxFirstSelectionChanged = false;
                return;
            }

            BtnSearch_Click(null, null);
        }

        #region DataPager
        /// <summary>
        /// Loads whatever page the view model's PageIndex now holds, using the criteria from the
        /// last search.
        /// </summary>
        private void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            RefreshList(_viewModel.PageIndex);
        }
        #endregion

        #region List
        /// <summary>
        /// The clicked button's DataContext is its row record. Rows with a null or empty Url open
        /// nothing.
        /// </summary>
        private void BtnView_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as Button).DataContext as ProductInfoRecord;
            if (!string.IsNullOrEmpty(item.Url))
            {
                Util.StartBrowser(item.Url);
            }
        }
        #endregion

        private void ClearUnavailableInfo()
        {
            UnavailableWrapper.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the message panel. With a button caption it starts at row 0 and spans 2 rows.
        /// Without one it covers only row 1, so the empty-data call SetUnavailableInfo("...", "",
        /// 0) leaves row 0 visible.
        /// </summary>
        private void SetUnavailableInfo(string text, string buttonText, int code)
        {
            UnavailableWrapper.Visibility = System.Windows.Visibility.Visible;

            TxtUnavailableText.Text = text;

            if (string.IsNullOrEmpty(buttonText))
            {
                Grid.SetRow(UnavailableWrapper, 1);
                Grid.SetRowSpan(UnavailableWrapper, 1);
            }
            else
            {
                Grid.SetRow(UnavailableWrapper, 0);
                Grid.SetRowSpan(UnavailableWrapper, 2);
            }

            _code = code;
        }

        /// <summary>
        /// Called with null arguments from several places, since it only snapshots the filters and
        /// reloads from page 1. IssueSource must be non-null here; the constructor's default
        /// provides that.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            _criteria.StartDate = _viewModel.StartDate;
            _criteria.EndDate = _viewModel.EndDate;
            _criteria.Title = _viewModel.Title;
            _criteria.IssueSource = _viewModel.IssueSource.Code;

            RefreshList();
        }

        /// <summary>
        /// Pressing Return anywhere in the panel runs the same search as the button.
        /// </summary>
        private void StackPanel_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                BtnSearch_Click(null, null);
            }
        }

        /// <summary>
        /// Dates are optional, and IssueSource holds a CodeNamePair.Code string, not the pair
        /// itself.
        /// </summary>
        private class SearchCriteria
        {
            public string Title { get; set; }
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }

            public string IssueSource { get; set; }
        }
    }
}
