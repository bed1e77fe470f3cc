/*
 * A WPF grid that lists the current site's products page by page and runs actions on them (add,
 * view, edit, copy, recall, release options, delete, suspend, continue). Initialize checks the
 * cached service-site model and either shows an "unavailable" overlay or loads the stored page.
 * Every server call follows the same pattern: show the loading mask, run the call with
 * Task.Factory.StartNew on CustomTaskScheduler.Current, then hide the mask and handle the result
 * in a continuation on the UI synchronization context. Each successful change reloads the current
 * page into ProductListViewModel. ProductRecordInfo derives the allowed row actions from its
 * Status.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 产品列表
    /// </summary>
    public partial class ProductList : Grid, IRefreshable
    {
        /// <summary>
        /// This is the same instance that is set as DataContext, so XAML bindings and code-behind
        /// share one copy of the paging counters, LeftCount and Records.
        /// </summary>
        ProductListViewModel _viewModel;

        public ProductList()
        {
            InitializeComponent();
            // The chained assignment stores one view model instance both in the field and in
            // DataContext.
            this.DataContext = _viewModel = new ProductListViewModel();
        }

        public void Initialize()
        {
            var model = App.Current.BaseModel_CurrentServiceSiteModel;
            // For either of these two codes on the cached site model, the overlay is shown with an
            // empty button text, which collapses its button, and no list request is made.
            if (model.Code == 2008 || model.Code == 16)
            {
                SetUnavailableInfo("您还没有购买此服务", "", 1);
            }
            else
            {
                // Any other code loads the page held in the view model, which is page 1 on first
                // use.
                RefreshList();
            }
        }

        /// <summary>
        /// Fetches the current service site again, stores it in App.Current and reruns Initialize,
        /// so the overlay-or-list decision uses fresh data. The continuation uses
        /// FromCurrentSynchronizationContext, which throws when there is no current context, so
        /// this must be called on the UI thread.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.GetCurrentServiceSite();
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                // The mask is hidden before t.Result is read, so the mask clears whatever the
                // result turns out to be.
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                // This overwrites the shared model that Initialize reads, so it must come before
                // the Initialize call on the next line.
                App.Current.BaseModel_CurrentServiceSiteModel = result;
                Initialize();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Requests one page from the server. On success it replaces the paging counters and the
        /// rows. On failure it keeps the existing rows and only shows the error.
        /// </summary>
        void RefreshList(int pageIndex)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.GetProductListSite(pageIndex);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                if (result.IsSuccess)
                {
                    // PageIndex is taken from the response rather than the requested value, so the
                    // pager shows the page the server actually returned.
                    _viewModel.PageIndex = result.Result.PageIndex;
                    // The TotalCount setter also recomputes pager visibility against PageSize. For
                    // example, with PageSize 10, a Total of 10 hides the pager and 11 shows it.
                    _viewModel.TotalCount = result.Result.Total;
                    // LeftCount is the count that AddProduct and BtnCopy_Click check before
                    // letting the user create products.
                    _viewModel.LeftCount = result.Result.Left;
                    // Clearing first makes the rows replace the previous page instead of being
                    // appended to it. The collection instance itself is kept, so bindings stay
                    // attached.
                    _viewModel.Records.Clear();
                    var records = result.Result.Rows;
                    // A successful load hides the overlay that Initialize may have shown earlier.
                    ClearUnavailableInfo();

                    foreach (var record in records)
                    {
                        // Status is a cast of the same State value stored in AuditStatus, and all
                        // the Can* flags are computed from it.
                        _viewModel.Records.Add(new ProductRecordInfo()
                        {
                            Id = record.Id,
                            Index = record.Index,
                            Name = record.Name,
                            AddedDate = record.AddTime,
                            AuditStatus = new Audit
                            {
                                State = record.State,
                                StateDesc = record.StateDesc
                            },
                            Status = (ProductStatus)record.State
                        });
                    }
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Reloads whatever page the view model currently holds. Initialize and the editor dialogs
        /// use it.
        /// </summary>
        public void RefreshList()
        {
            RefreshList(_viewModel.PageIndex);
        }

        #region 事件
        /// <summary>
        /// The page number is read from the view model, not from the event args, so this reloads
        /// whatever PageIndex holds when the event fires.
        /// </summary>
        void DataPager_PageChanged(object sender, Xceed.Wpf.Toolkit.PageChangedEventArgs e)
        {
            RefreshList(_viewModel.PageIndex);
        }

        /// <summary>
        /// Holds the code passed to SetUnavailableInfo, for the overlay button's click handler to
        /// read.
        /// </summary>
        private int _code = 0;
        private void BtnUnavailableButton_Click(object sender, RoutedEventArgs e)
        {
            var code = _code;
        }
        #endregion

        #region 方法
        void ClearUnavailableInfo()
        {
            GridUnavailable.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// A null or empty buttonText collapses the overlay button, while the Content is still
        /// assigned. The code argument is kept in _code.
        /// </summary>
        void SetUnavailableInfo(string text, string buttonText, int code)
        {
            GridUnavailable.Visibility = System.Windows.Visibility.Visible;
            TxtUnavailableText.Text = text;
            if (string.IsNullOrEmpty(buttonText))
            {
                BtnUnavailableButton.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                BtnUnavailableButton.Visibility = System.Windows.Visibility.Visible;
            }
            BtnUnavailableButton.Content = buttonText;
            _code = code;
        }
        #endregion

        #region window上的按钮事件
        /// <summary>
        /// With a row, the full product is fetched first and then shown in the modal editor. With
        /// null, a blank editor opens at once with this as owner. In both cases a dialog result of
        /// true reloads the list.
        /// </summary>
        void ShowEditor(ProductRecordInfo dataItem, bool isReadOnly, bool canEditContent)
        {
            ProductAdd dialogContent = new Website.ProductAdd { CheckService = false };
            Product ProductEditor = dialogContent.ProductInfo;

            string title = "";
            // Only the view combination (read-only, no content editing) gets the view title.
            // BtnEdit's (true, true) and (false, false) calls both get the edit title.
            if (isReadOnly && !canEditContent)
            {
                title = "查看 - ";
            }
            else
            {
                title = "编辑 - ";
            }

            #region 修改
            if (dataItem != null)
            {
                ProductEditor.SetCanEditContent(canEditContent);
                ProductEditor.SetReadOnly(isReadOnly);
                // The editor reports its save outcome through this callback. Closing the dialog
                // with that value makes it the return value of ShowDialog below.
                ProductEditor.SaveCompleteCallback = (dialogResult) =>
                {
                    ThirdLevelMenuButtonDialog.Close(dialogContent, dialogResult);
                };
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                Task.Factory.StartNew(() =>
                {
                    return Service.GetProductInfoSite(dataItem.Id);
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        var productInfo = result.Result;
                        ProductEditor.LoadProduct(productInfo);
                        ProductEditor.ScrollToTop();
                        // The dialog opens inside the UI continuation, only after LoadProduct has
                        // filled the editor. It uses a fixed 955×630 size, and unlike the add
                        // branch it passes no owner.
                        var dialogResult = ThirdLevelMenuButtonDialog.ShowDialog(title + dataItem.Name, dialogContent, sizeToContent: System.Windows.SizeToContent.Manual, width: 955, height: 630);
                        // Only an explicit true reloads the list. False or null leaves it as it
                        // is.
                        if (dialogResult == true)
                        {
                            RefreshList();
                        }
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            #endregion
            #region 增加
            else
            {
                // Add mode makes the editor fully editable and resets it. No server fetch is
                // needed, so the modal opens synchronously on the click thread.
                ProductEditor.SetCanEditContent(false);
                ProductEditor.SetReadOnly(false);
                ProductEditor.Reset();
                ProductEditor.SaveCompleteCallback = (dialogResult) =>
                {
                    ThirdLevelMenuButtonDialog.Close(dialogContent, dialogResult);
                };
                ProductEditor.ScrollToTop();
                var dialogResult = ThirdLevelMenuButtonDialog.ShowDialog("新增产品", dialogContent, sizeToContent: System.Windows.SizeToContent.Manual, width: 955, height: 630, owner: this);
                if (dialogResult == true)
                {
                    RefreshList();
                }
            }
            #endregion
        }

        /// <summary>
        /// Checks the user's info on the server before adding. On success it goes to AddProduct. On
        /// code 18 it shows the server message and switches the main window to the account page.
        /// Any other failure shows the error.
        /// </summary>
        void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.CheckUserInfo();
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                if (result.IsSuccess)
                {
                    AddProduct();
                }
                else if (result.Code == 18)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg);
                    MainWindow.Current.JumpToAccount();
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// The quota check uses LeftCount from the last successful list load. It starts at 0, so
        /// adding stays blocked until a list has loaded.
        /// </summary>
        void AddProduct()
        {
            if (_viewModel.LeftCount == 0)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "已经超过了当前套餐的产品数量，\r\n请联系客服升级！");
                return;
            }
            ShowEditor(null, false, false);
        }

        /// <summary>
        /// This runs the full Refresh rather than RefreshList, so the service-site state is
        /// re-checked before the list reloads.
        /// </summary>
        void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        void BtnView_Click(object sender, RoutedEventArgs e)
        {
            // Row buttons take their DataContext from the templated item, which is the
            // ProductRecordInfo in Records.
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;
            ShowEditor(dataItem, true, false);
        }

        void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;
            // Released or suspended products open read-only but with content editing allowed.
            // Every other status opens fully editable.
            if (dataItem.CanSetReleaseOption)
            {
                ShowEditor(dataItem, true, true);
            }
            else
            {
                ShowEditor(dataItem, false, false);
            }
        }

        void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;

            // This is the same zero-quota check as AddProduct, made before any dialog opens.
            if (_viewModel.LeftCount == 0)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "已经超过了当前套餐的产品数量，\r\n请联系客服升级！");
                return;
            }

            // The copy limit is min(50, LeftCount). For example, a LeftCount of 12 gives a limit
            // of 12, and a LeftCount of 80 gives 50.
            int copyCountMax = 50;
            if (_viewModel.LeftCount < copyCountMax)
            {
                copyCountMax = _viewModel.LeftCount;
            }
            var dialog = new CopyTimes(copyCountMax);
            // dialog.Times is used only when this returns true. The lambda captures the dialog, so
            // Times is read on the worker thread after the dialog has closed.
            var dialogResult = ThirdLevelMenuButtonDialog.ShowDialog("复制次数", dialog, sizeToContent: System.Windows.SizeToContent.WidthAndHeight);
            if (dialogResult == true)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                Task.Factory.StartNew(() =>
                {
                    return Service.CopyProductSite(dataItem.Id, dialog.Times);
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "复制成功！", true);
                        // Reloading the current page shows the copies and refreshes LeftCount from
                        // the server.
                        RefreshList(_viewModel.PageIndex);
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Recall runs at once, with no confirmation step.
        /// </summary>
        void BtnRecall_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.RecallProductSite(dataItem.Id);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                if (result.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "撤回成功！", true);
                    RefreshList(_viewModel.PageIndex);
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The dialog receives the service's get and edit methods as delegates together with the
        /// product id, so it loads and saves the options itself. The loading mask stays on while
        /// the modal dialog is open, and the list is not reloaded afterward.
        /// </summary>
        void BtnReleaseOption_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;
            // Unlike the other row handlers, this one checks for a missing row item and does
            // nothing in that case.
            if (dataItem != null)
            {
                var dialog = new ReleaseOptionDialog(dataItem.Id, Service.GetProductReleaseOptionSite, Service.EditProductReleaseOptionSite)
                {
                    Owner = App.Current.MainWindow
                };
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                dialog.ShowDialog();
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            }
        }

        void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;

            // The dialog mask covers this grid only while the blocking confirmation is open.
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            var dialogResult = MainWindow.Current.ShowDialog("确认删除 '" + dataItem.Name + "'？");
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            // Any result other than true, including null, cancels the deletion.
            if (dialogResult != true)
            {
                return;
            }

            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.DeleteProductSite(dataItem.Id);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                if (result.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "删除成功！", true);
                    RefreshList(_viewModel.PageIndex);
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Suspends a product with no confirmation, then reloads the current page on success.
        /// </summary>
        void BtnSuspend_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.SuspendProductSite(dataItem.Id);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                if (result.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "暂停推广成功！", true);
                    RefreshList(_viewModel.PageIndex);
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Resumes a suspended product with no confirmation, then reloads the current page on
        /// success.
        /// </summary>
        void BtnContinue_Click(object sender, RoutedEventArgs e)
        {
            var dataItem = (sender as FrameworkElement).DataContext as ProductRecordInfo;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                return Service.ContinueProductSite(dataItem.Id);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var result = t.Result;
                if (result.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "继续推广成功！", true);
                    RefreshList(_viewModel.PageIndex);
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion
    }

    /// <summary>
    /// A row model built by RefreshList. The Can* flags are computed from Status on every read and
    /// raise no change notifications, so they change only because each reload creates new
    /// instances.
    /// </summary>
    public class ProductRecordInfo
    {
        public int Index { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public string AddedDate { get; set; }

        public Audit AuditStatus { get; set; }

        public ProductStatus Status { get; set; }

        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // CanEdit is exactly the opposite of CanRecall: a product that is awaiting audit
                // can be recalled but not edited.
                return Status != ProductStatus.ToAudit;
            }
        }

        /// <summary>
        /// 是否允许撤回
        /// </summary>
        public bool CanRecall
        {
            get
            {
                return Status == ProductStatus.ToAudit;
            }
        }

        /// <summary>
        /// 可以删除
        /// </summary>
        public bool CanDelete
        {
            get
            {
                // Deletion is allowed only for unsubmitted or failed products.
                return Status == ProductStatus.Unsubmit || Status == ProductStatus.Failure;
            }
        }

        /// <summary>
        /// 可以发布选项
        /// </summary>
        public bool CanSetReleaseOption
        {
            get
            {
                // BtnEdit_Click also checks this flag to choose the read-only, content-editable
                // editor mode.
                return Status == ProductStatus.Success || Status == ProductStatus.Suspension;
            }
        }

        /// <summary>
        /// 可以暂停
        /// </summary>
        public bool CanSuspend
        {
            get
            {
                // Suspend (from Success) and continue (from Suspension) form a pair. At most one
                // of the two is true for a given status.
                return Status == ProductStatus.Success;
            }
        }

        /// <summary>
        /// 可以继续
        /// </summary>
        public bool CanContinue
        {
            get
            {
                return Status == ProductStatus.Suspension;
            }
        }
    }

    /// <summary>
    /// Every setter raises PropertyChanged unconditionally, even when the value has not changed.
    /// </summary>
    internal class ProductListViewModel : ViewModelBase
    {
        /// <summary>
        /// A single collection for the model's lifetime, exposed without a setter. RefreshList
        /// clears and refills it, so bindings always see the same instance.
        /// </summary>
        private ObservableCollection<ProductRecordInfo> _records = new ObservableCollection<ProductRecordInfo>();
        public ObservableCollection<ProductRecordInfo> Records
        {
            get
            {
                return _records;
            }
        }

        /// <summary>
        /// The initial value of 1 is the page that the first RefreshList requests.
        /// </summary>
        private int _pageIndex = 1;
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
                OnPropertyChanged("PageIndex");
            }
        }

        /// <summary>
        /// PageSize is not sent with the list request. In this code it only feeds the
        /// pager-visibility check in the TotalCount setter.
        /// </summary>
        private int _pageSize = Const.DefaultPageSize;
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
                OnPropertyChanged("PageSize");
            }
        }

        private int _totalCount = 0;
        public int TotalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
                OnPropertyChanged("TotalCount");
                // Visibility is recomputed only when TotalCount is set, so changing PageSize alone
                // does not update it.
                DataPagerVisibility = value > PageSize ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// LeftCount starts at 0, so the add and copy checks block until a list load succeeds.
        /// </summary>
        private int _leftCount = 0;
        public int LeftCount
        {
            get
            {
                return _leftCount;
            }
            set
            {
                _leftCount = value;
                OnPropertyChanged("LeftCount");
            }
        }

        /// <summary>
        /// The pager starts hidden and stays hidden until a TotalCount larger than PageSize
        /// arrives.
        /// </summary>
        private System.Windows.Visibility _dataPagerVisibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility DataPagerVisibility
        {
            get
            {
                return _dataPagerVisibility;
            }
            set
            {
                _dataPagerVisibility = value;
                OnPropertyChanged("DataPagerVisibility");
            }
        }
    }
}
