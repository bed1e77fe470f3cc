/*
 * Provides a modal window for adding or editing an online customer-service entry. A null id means
 * add, and any other id makes the Loaded handler fetch the details on _loadingWorker and copy them
 * into the view model. OK first forces validation through the view model's IDataErrorInfo indexer,
 * then sends the form to Service on _saveWorker. Save arguments and results travel as object
 * arrays holding the response or model plus a continue flag. A successful save either clears the
 * form or closes the window with DialogResult true.
 */
using MarketingPlatform.Client.Model;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 新增或编辑线上客服面板交互逻辑
    /// </summary>
    public partial class OnlineCustomServiceAddDialog : Window
    {
        private OnlineCustomServiceAddDialogViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;
        /// <summary>
        /// Null for a new entry, and GetModel then sends an id of 0.
        /// </summary>
        private int? _id;

        public OnlineCustomServiceAddDialog(int? id = null)
        {
            InitializeComponent();
            this.DataContext = _viewModel = new OnlineCustomServiceAddDialogViewModel();
            _id = id;

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            // Details are fetched only once the window has loaded and only in edit mode.
            this.Loaded += OnlineCustomServiceAddDialog_Loaded;
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Hidden;
            // Element 0 is the response placed there by _loadingWorker_DoWork.
            BaseModel<WebsiteOnlineCustomServiceModel> result = (BaseModel<WebsiteOnlineCustomServiceModel>)((object[])e.Result)[0];
            if (result.IsSuccess)
            {
                WebsiteOnlineCustomServiceModel data = result.Result;
                SetViewModel(data);
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ShowMessage(result.Msg);
                }
            }
        }

        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = new object[]
            {
                Service.GetWebsiteOnlineCustomServiceDetails(_id.Value),
            };
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Hidden;

            // The array holds the service response at index 0 and, at index 1, the continue flag
            // passed through unchanged from BtnOk_Click.
            var resultData = (object[])e.Result;
            BaseModel<object> result = (BaseModel<object>)resultData[0];
            if (result.IsSuccess)
            {
                bool shouldContinue = (bool)resultData[1];
                if (shouldContinue)
                {
                    Reset();
                }
                else
                {
                    // Setting DialogResult closes this modal window and makes ShowDialog return
                    // true to the caller.
                    DialogResult = true;
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ShowMessage(result.Msg);
                }
            }
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the array built in BtnOk_Click: the model to save, then the continue
            // flag.
            object[] data = (object[])e.Argument;
            e.Result = new object[]
            {
                Service.AddOrEditWebsiteOnlineCustomService((WebsiteOnlineCustomServiceModel)data[0]),
                data[1],
            };
        }

        private void OnlineCustomServiceAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (_id != null)
            {
                LoadingMask.Visibility = Visibility.Visible;
                _loadingWorker.RunWorkerAsync();
            }
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            // Owned by this window and shown modally, with MessageMask covering the form until it
            // is dismissed.
            Window dialog = new Dialog.DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, "", autoClose);
            dialog.Owner = this;
            MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            MessageMask.Visibility = Visibility.Hidden;
        }

        public void Refresh()
        {

        }

        private void Reset()
        {
            // Clears the form by copying the values of a freshly constructed model into the view
            // model.
            SetViewModel(new WebsiteOnlineCustomServiceModel());
        }

        /// <summary>
        /// Maps QQAccount to QQ and State to IsEnabled, the reverse of GetModel.
        /// </summary>
        private void SetViewModel(WebsiteOnlineCustomServiceModel model)
        {
            _viewModel.Name = model.Name;
            _viewModel.QQ = model.QQAccount;
            _viewModel.IsEnabled = model.State;
        }

        private WebsiteOnlineCustomServiceModel GetModel()
        {
            return new WebsiteOnlineCustomServiceModel
            {
                Id = _id == null ? 0 : (int)_id,
                Name = _viewModel.Name,
                QQAccount = _viewModel.QQ,
                State = _viewModel.IsEnabled,
            };
        }

        /// <summary>
        /// Order matters here: the error flag is cleared first, then clearing and restoring
        /// DataContext makes every binding re-query the validation indexer, which records the first
        /// error.
        /// </summary>
        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();
            this.DataContext = null;
            this.DataContext = _viewModel;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);
            // Read only after SetValidatable has rebound the form, so the result reflects the
            // current field values.
            if (_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage);
            }
            else
            {
                LoadingMask.Visibility = Visibility.Visible;
                WebsiteOnlineCustomServiceModel data = GetModel();
                // False means a successful save closes the dialog instead of resetting the form.
                _saveWorker.RunWorkerAsync(new object[] { data, false });
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window and makes ShowDialog return false, the same as BtnClose_Click.
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
