/*
 * Looks up a price for the typed keywords and shows it next to three prices derived from it.
 * Refresh runs the service call on a background scheduler while a loading mask covers the panel.
 * It then returns to the UI thread to hide the mask and show either the prices or an error. The
 * search button and the Enter key both go through Refresh.
 */
namespace MarketingPlatform.Client.Seo
{
    using MarketingPlatform.Client.Common;
    using MarketingPlatform.Client.Model;
    using System;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Xceed.Wpf.Toolkit;


    public partial class KeywordsPrice : Grid
    {
        public KeywordsPrice()
		{
			this.InitializeComponent();
		}

        public void Refresh()
        {
            // Null text stays null and whitespace-only text becomes empty, so both skip the
            // request without touching the mask or earlier results.
            string keywords = TxtKeywords.Text?.Trim();
            if (!string.IsNullOrEmpty(keywords))
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                // The continuation's scheduler is taken from the caller's synchronization context,
                // so Refresh must be called on the UI thread for the continuation to run there and
                // update controls.
                Task.Factory.StartNew<BaseModel<SeoKeywordsPriceModel>>(() =>
                {
                    return Service.GetKeywordsPrice(keywords);
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    // The mask is hidden before anything else so it clears on every outcome,
                    // faulted or not.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    if (t.Exception != null)
                    {
                        // A faulted task wraps the service error in an AggregateException, so the
                        // inner message is shown; the fixed text covers a missing or empty one.
                        string errorMessage = t.Exception?.InnerException?.Message;
                        if (string.IsNullOrEmpty(errorMessage))
                        {
                            errorMessage = "查询失败！";
                        }
                        ThirdLevelMenuButtonDialog.ShowMessage(this, errorMessage, autoClose: false);
                    }
                    else
                    {
                        BaseModel<SeoKeywordsPriceModel> result = t.Result;
                        if (result.IsSuccess)
                        {
                            int price = result.Result.Price;
                            ResultWrapper.Visibility = Visibility.Visible;
                            TxtBaiduPrice.Text = string.Format("{0}", price);
                            // The other prices are 90%, 60% and 40% of the base, rounded half away
                            // from zero: a base of 15 gives 14 (from 13.5), 9 and 6.
                            TxtPhonePrice.Text = string.Format("{0}", Math.Round(price * 0.9m, 0, MidpointRounding.AwayFromZero));
                            Txt360Price.Text = string.Format("{0}", Math.Round((price * 0.6m), 0, MidpointRounding.AwayFromZero));
                            TxtSougouPrice.Text = string.Format("{0}", Math.Round(price * 0.4m, 0, MidpointRounding.AwayFromZero));
                        }
                        else if (App.Current.ShouldShowErrorMessage(result.Code))
                        {
                            // An unsuccessful reply is shown only when the app's code check allows
                            // it; otherwise the call ends without a message.
                            ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, autoClose: false);
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        #region 前台事件
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.BtnSearch_Click(null, null);
            }
        }
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            TxtKeywords.Focus();
        }
        #endregion
    }
}
