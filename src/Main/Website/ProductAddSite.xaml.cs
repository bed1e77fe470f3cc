/*
 * Hosts the product entry form and replaces it with an explanatory panel when the current website
 * service does not allow adding products. Refresh fetches the service-site status and a user-info
 * check in one background task, then stores the site status on App.Current. It also records any
 * check message before calling Initialize, which picks the form or the panel from that stored
 * status. _code records which state is showing and decides whether closing is handed to the form.
 */
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// ProductAddSite.xaml 的交互逻辑
    /// </summary>
    public partial class ProductAdd : Grid, IRefreshable, IClosable
    {
        public ProductAdd()
        {
            InitializeComponent();

            // Outside the designer, a finished save on the form closes the hosting dialog with the
            // save's result, and the form starts from a reset state.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                ProductInfo.SaveCompleteCallback = (bool dialogResult) =>
                {
                    ThirdLevelMenuButtonDialog.Close(this, dialogResult);
                };
                ProductInfo.Reset();
            }
        }

        /// <summary>
        /// When false, Refresh returns at once and nothing is fetched or checked.
        /// </summary>
        public bool CheckService { get; set; } = true;

        /// <summary>
        /// Non-empty after a failed user-info check; Initialize then shows it and sends the user to
        /// the account page.
        /// </summary>
        private string _checkUserInfoMsg = "";

        public void Closing(CancelEventArgs e)
        {
            // The form only gets a say in closing while it is the visible content (code 0); while
            // a panel is shown, closing proceeds without it.
            if (_code == 0)
            {
                ProductInfo.Closing(e);
            }
        }

        public void Initialize()
        {
            // Reads the model that Refresh stored, so it must already be set when this runs. Codes
            // 16 and 17 mean not purchased and expired. On success the form is blocked once usage
            // reaches the quota, for example 10 used of 10 allowed products.
            var baseModel = App.Current.BaseModel_CurrentServiceSiteModel;
            if (baseModel.Code == 16)
            {
                SetUnavailableInfo("您还没有购买此服务", "立即开通", 1);
            }
            else if (baseModel.Code == 17)
            {
                SetUnavailableInfo("您购买的服务已过期", "立即开通", 2);
            }
            else if (baseModel.IsSuccess)
            {
                var result = baseModel.Result;
                if (result.UseTotal >= result.ProductCount)
                {
                    SetUnavailableInfo("您当前的产品数量已达到服务版本的最大值", "立即升级", 3);
                }
                else
                {
                    ClearUnavailableInfo();
                }

                if (!string.IsNullOrEmpty(_checkUserInfoMsg))
                {
                    // Code 1 is set here so that Closing no longer hands the close to the form
                    // while the user is sent to the account page.
                    _code = 1;
                    ThirdLevelMenuButtonDialog.ShowMessage(this, _checkUserInfoMsg, false);
                    MainWindow.Current.JumpToAccount();
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, baseModel.Msg, false);
                }
            }
        }

        public void Refresh(Action completedCallback = null)
        {
            if (!CheckService)
            {
                return;
            }

            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

            Task.Factory.StartNew(() =>
            {
                // Both service calls run one after the other on the same background task and come
                // back together in one result.
                return new { Service = Service.GetCurrentServiceSite(), Check = Service.CheckUserInfo() };
            }
            , CancellationToken.None, TaskCreationOptions.None, Common.CustomTaskScheduler.Current
            ).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                if (t.Exception != null)
                {
                    // Shows the inner exception's message, or a fixed fallback text when there is
                    // none.
                    var errorMsg = t.Exception?.InnerException?.Message;
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = "初始化失败！";
                    }
                    ThirdLevelMenuButtonDialog.ShowMessage(this, errorMsg, false);
                }
                else
                {
                    var baseModel = t.Result;

                    App.Current.BaseModel_CurrentServiceSiteModel = baseModel.Service;

                    if (!baseModel.Check.IsSuccess)
                    {
                        // The message is set here on failure and cleared once a later check
                        // succeeds.
                        _checkUserInfoMsg = baseModel.Check.Msg;
                    }
                    else
                    {
                        _checkUserInfoMsg = "";
                    }

                    Initialize();
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        #region 信息提示

        /// <summary>
        /// 0 while the form shows; 1 to 3 name the unavailable reason passed to SetUnavailableInfo,
        /// and 1 is also set after a failed user-info check.
        /// </summary>
        int _code = 0;

        void BtnUnavailableButton_Click(object sender, RoutedEventArgs e)
        {
            var code = _code;
        }

        void ClearUnavailableInfo()
        {
            ProductInfo.Visibility = Visibility.Visible;
            GridUnavailable.Visibility = Visibility.Collapsed;

            _code = 0;
        }

        void SetUnavailableInfo(string text, string buttonText, int code)
        {
            ProductInfo.Visibility = Visibility.Collapsed;
            GridUnavailable.Visibility = Visibility.Visible;
            TxtUnavailableText.Text = text;
            BtnUnavailableButton.Content = buttonText;

            _code = code;
        }
        #endregion
    }
}
