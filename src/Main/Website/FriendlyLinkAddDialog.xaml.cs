/*
 * Window for adding or editing one friendly link: its name, URL and enabled state. When opened
 * with an id, it loads that link on a background worker once the window has loaded; without an id,
 * it starts from the view model's defaults. BtnOk reruns validation through the view model's
 * IDataErrorInfo indexer, then builds a model with GetModel and saves it on a second worker. On
 * success, the save result either closes the window with a true DialogResult or, when the reset
 * flag was passed, clears the form for another entry.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// FriendlyLinkAddDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FriendlyLinkAddDialog : Window
    {
        private FriendlyLinkAddDialogViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;
        /// <summary>
        /// Null means a new link. It decides whether Loaded fetches details, and it becomes the Id
        /// sent on save, or 0 when null.
        /// </summary>
        private int? _id;

        public FriendlyLinkAddDialog(int? id = null)
        {
            InitializeComponent();
            this.DataContext = _viewModel = new FriendlyLinkAddDialogViewModel();
            _id = id;
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            // The details request is started from Loaded rather than here, and only when an id was
            // given.
            this.Loaded += FriendlyLinkAddDialog_Loaded;
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;
            var model = (BaseModel<WebsiteFriendlyLinkModel>)((object[])e.Result)[0];
            if (model.IsSuccess)
            {
                var friendlyLink = model.Result;
                SetViewModel(friendlyLink);
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                this.ShowMessage(model.Msg);
            }
        }

        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // _id.Value cannot throw here because the worker is started only from
            // FriendlyLinkAddDialog_Loaded when _id has a value.
            e.Result = new object[]
                {
                    Service.GetWebsiteFriendlyLinkDetails(_id.Value)
                };
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;            
            var args = (object[])e.Result;
            var model = (BaseModel<object>)args[0];
            if (model.IsSuccess)
            {
                // The flag is the second element passed through _saveWorker_DoWork. BtnOk_Click
                // sends false, so a successful save started there sets DialogResult and closes the
                // window.
                bool needReset = (bool)args[1];
                if (needReset)
                {
                    Reset();
                }
                else
                {
                    this.DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                this.ShowMessage(model.Msg);
            }
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;

            // The reset flag travels alongside the response because RunWorkerCompletedEventArgs
            // does not expose the original argument to the completion handler.
            e.Result = new object[]
                {
                    Service.AddOrEditWebsiteFriendlyLink((WebsiteFriendlyLinkModel)args[0]),
                    args[1]
                };
        }

        void FriendlyLinkAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (_id.HasValue)
            {
                LoadingMask.Visibility = Visibility.Visible;
                _loadingWorker.RunWorkerAsync();
            }
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, autoClose: autoClose);
            dialog.Owner = this;
            this.MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            this.MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {

        }

        private void Reset()
        {
            // A fresh model makes SetViewModel overwrite all three fields with that model's
            // defaults.
            SetViewModel(new WebsiteFriendlyLinkModel());
        }

        private void SetViewModel(WebsiteFriendlyLinkModel model)
        {
            _viewModel.Name = model.Name;
            _viewModel.Hyperlink = model.LinkUrl;
            // State maps to IsEnabled, and GetModel maps it back.
            _viewModel.IsEnabled = model.State;
        }

        private WebsiteFriendlyLinkModel GetModel()
        {
            return new WebsiteFriendlyLinkModel
            {
                Id = _id ?? 0,
                Name = _viewModel.Name,
                LinkUrl = _viewModel.Hyperlink,
                State = _viewModel.IsEnabled
            };
        }

        /// <summary>
        /// Clears the old error flag first, then detaches and reattaches DataContext so each
        /// binding re-reads its value and queries the IDataErrorInfo indexer again. HasError is
        /// only meaningful after this has run.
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
            // The stored error message is shown and the save is not started.
            if (_viewModel.HasError)
            {
                this.ShowMessage(_viewModel.FirstErrorMessage);
                return;
            }
            LoadingMask.Visibility = Visibility.Visible;
            var model = GetModel();
            // False asks the completion handler to close the window after success instead of
            // resetting the form.
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }

    /// <summary>
    /// Form state plus validation. WPF bindings call the indexer for each property, and it records
    /// only the first error message while ShouldValidate is set. HasError stays true until Reset is
    /// called.
    /// </summary>
    class FriendlyLinkAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Properties
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _hyperlink;

        public string Hyperlink
        {
            get { return _hyperlink; }
            set
            {
                _hyperlink = value;
                OnPropertyChanged("Hyperlink");
            }
        }

        /// <summary>
        /// New links start enabled unless a loaded model's State overrides it.
        /// </summary>
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private bool _hasError;
        public bool HasError
        {
            get { return _hasError; }
        }

        private string _firstErrorMessage;
        public string FirstErrorMessage
        {
            get { return _firstErrorMessage; }
        }

        /// <summary>
        /// Clears only the flag. FirstErrorMessage keeps its last value, but BtnOk_Click reads it
        /// only when HasError is true.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; }

        public string this[string propertyName]
        {
            get
            {
                string ret = "";
                // Errors are collected only after SetValidatable(true), so nothing is recorded
                // before the first OK click.
                if (this.ShouldValidate)
                {
                    // Only the first non-empty message after a Reset is kept, so one message is
                    // reported at a time.
                    if (!_hasError && !string.IsNullOrEmpty(ret))
                    {
                        _hasError = true;
                        _firstErrorMessage = ret;
                    }
                }
                return ret;
            }
        }

        public string Error
        {
            // The object-level error is empty; errors are reported per property through the
            // indexer.
            get { return ""; }
        }

        #endregion
    }
}
