/*
 * Shows website templates as a grid of cards that can be filtered by industry and paged, and lets
 * the user apply one as the site skin. Refresh loads the industry buttons once. It then resets the
 * filter to all industries and calls RefreshList, which either moves PageIndex back to 1 or
 * fetches page 1 directly. Every service call runs on Common.CustomTaskScheduler.Current. Its
 * continuation runs on the captured UI synchronization context, so controls are only touched
 * there, and the loading mask is shown before each call and hidden first thing in its
 * continuation. Filter and paging state live in PickTemplateViewModel, which is also the
 * DataContext.
 */
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Website;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// PickTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class PickTemplate : Grid, IRefreshable
    {
        /// <summary>
        /// Holds the industry filter and paging values read by the template fetch; the same
        /// instance is bound as DataContext.
        /// </summary>
        PickTemplateViewModel _viewModel;
        public PickTemplate()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new PickTemplateViewModel();
        }

        /// <summary>
        /// Set as soon as the industry load is scheduled, not when it completes, so the industry
        /// list is requested at most once per control instance even if that request fails.
        /// </summary>
        bool _initialized = false;

        public void Refresh(Action completedCallback = null)
        {
            if (!_initialized)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                Task.Factory.StartNew<BaseModel<WebsiteIndustryRecordModel[]>>(() =>
                {
                    return Service.GetWebsiteIndustryList();
                }
                , CancellationToken.None, TaskCreationOptions.None, Common.CustomTaskScheduler.Current
            ).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var baseModel = t.Result;
                if (baseModel.IsSuccess)
                {
                    // The existing first child, if it is a RadioButton, is kept and re-added after
                    // the clear, so that button stays at the front while every industry from the
                    // server is appended after it as a new button.
                    RadioButton radioButtonAll = null;
                    if (IndustriesWrapper.Children.Count > 0)
                    {
                        radioButtonAll = IndustriesWrapper.Children[0] as RadioButton;
                    }
                    IndustriesWrapper.Children.Clear();
                    if (radioButtonAll != null)
                    {
                        IndustriesWrapper.Children.Add(radioButtonAll);
                    }
                    foreach (var record in baseModel.Result)
                    {
                        var radioButton = new RadioButton();
                        radioButton.Style = (Style)this.Resources["RadioButtonStyle"];
                        // Tag carries the record so RadioButton_Click can read its Id; Content
                        // shows the industry name.
                        radioButton.Tag = record;
                        radioButton.Content = record.Industry;
                        radioButton.Click += RadioButton_Click;
                        IndustriesWrapper.Children.Add(radioButton);
                    }
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, baseModel.Msg, true);
                    }
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
                _initialized = true;
            }

            // Runs on every call, not only the first: the filter goes back to all industries
            // (Industry 0) before the list reloads.
            RadioButtonAll.IsChecked = true;
            _viewModel.Industry = 0;
            RefreshList();
        }

        void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null)
            {
                // The button whose Content equals this literal clears the industry filter (0). Any
                // other button takes the Id of the record in its Tag, and one without such a Tag
                // leaves Industry unchanged. In every case the list then reloads from page 1.
                if (rb.Content.Equals("不限"))
                {
                    _viewModel.Industry = 0;
                }
                else
                {
                    var record = rb.Tag as WebsiteIndustryRecordModel;
                    if (record != null)
                    {
                        _viewModel.Industry = record.Id;
                    }
                }
                RefreshList();
            }
        }

        void RefreshList(int pageIndex)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

            Task.Factory.StartNew<BaseModel<WebsiteTemplateModel>>(() =>
            {
                // Industry, page and page size are read from the view model at the moment the task
                // runs.
                return Service.GetWebsiteTemplateList(_viewModel.Industry, _viewModel.PageIndex, _viewModel.PageSize);
            }
            , CancellationToken.None, TaskCreationOptions.None, Common.CustomTaskScheduler.Current
            ).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var baseModel = t.Result;
                if (baseModel.IsSuccess)
                {
                    // Rows and cards are rebuilt from scratch. Item i goes to row i / columnCount
                    // and column i % columnCount, and a row is added whenever i starts a new row.
                    // With 3 columns and 5 items, rows 0 and 1 are created and the items land at
                    // (0,0) (0,1) (0,2) (1,0) (1,1).
                    ItemsWrapper.Children.Clear();
                    ItemsWrapper.RowDefinitions.Clear();
                    var rows = baseModel.Result.Rows;
                    var i = 0;
                    var columnCount = ItemsWrapper.ColumnDefinitions.Count;
                    foreach (var row in rows)
                    {
                        // A record counts as available only when the app does not need the website
                        // service started; EnableTemplateClick branches on this flag.
                        row.WebsiteServiceAvailable = !App.Current.ShouldStartWebsiteService;
                        if (i % columnCount == 0)
                        {
                            ItemsWrapper.RowDefinitions.Add(new RowDefinition());
                        }
                        var t1 = new Template(row);
                        t1.EnableTemplateCallback += EnableTemplateClick;
                        Grid.SetRow(t1, i / columnCount);
                        Grid.SetColumn(t1, i % columnCount);
                        ItemsWrapper.Children.Add(t1);

                        i++;
                    }

                    // TotalCount drives pager visibility in the view model; a total of 0 shows the
                    // empty-state panel, and any other total hides it.
                    _viewModel.TotalCount = baseModel.Result.Total;

                    if (baseModel.Result.Total == 0)
                    {
                        SetUnavailableInfo("暂无数据");
                    }
                    else
                    {
                        ClearUnavailableInfo();
                    }
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, baseModel.Msg, true);
                    }
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        void EnableTemplateClick(WebsiteTemplateRecordModel obj)
        {
            // An available template is applied by sending its Skin to the server, with a success
            // message on return; otherwise the service-activation dialog opens and nothing is
            // sent.
            if (obj.WebsiteServiceAvailable)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                Task.Factory.StartNew<BaseModel<object>>(() =>
                {
                    return Service.SetWebsiteSkin(obj.Skin);
                }
                , CancellationToken.None, TaskCreationOptions.None, Common.CustomTaskScheduler.Current
                ).ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var baseModel = t.Result;
                    if (baseModel.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "启用成功！", true);
                    }
                    else
                    {
                        if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                        {
                            ThirdLevelMenuButtonDialog.ShowMessage(this, baseModel.Msg, true);
                        }
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowDialog("开通服务", "MarketingPlatform.Client.Website.StartService");
            }
        }

        public void RefreshList()
        {
            // If the page is not already 1, PageIndex is only set to 1, which raises its change
            // notification, and no fetch starts here. When the page already is 1, page 1 is
            // fetched directly.
            if (_viewModel.PageIndex != 1)
            {
                _viewModel.PageIndex = 1;
            }
            else
            {
                RefreshList(1);
            }
        }

        void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            // Fetches whatever page the view model holds once the pager reports a page change.
            RefreshList(_viewModel.PageIndex);
        }

        #region 信息提示

        /// <summary>
        /// The empty-state panel covers the card grid; SetUnavailableInfo shows it with the given
        /// text, and this method collapses it.
        /// </summary>
        void ClearUnavailableInfo()
        {
            GridUnavailable.Visibility = Visibility.Collapsed;
        }

        void SetUnavailableInfo(string text)
        {
            GridUnavailable.Visibility = Visibility.Visible;
            TxtUnavailableText.Text = text;
        }
        #endregion
    }
}
