/*
 * Modal window for adding or editing a sub-enterprise. A null id means adding; with an id, the
 * Loaded handler runs a background load and fills the view model through SetViewModel. On OK the
 * view model is validated by rebinding. If valid, GetModel builds the record, and the save worker
 * sends it together with a continue flag. A successful save either closes the window with
 * DialogResult true or clears the form for another entry. Both workers show LoadingMask while
 * running and hide it on completion.
 */
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// SubEnterpriseAddDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SubEnterpriseAddDialog : Window
    {
        private SubEnterpriseAddDialogViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;
        /// <summary>
        /// Null for a new record; otherwise it identifies the record being edited and is sent back
        /// as Id.
        /// </summary>
        private int? _id;
        public SubEnterpriseAddDialog(int? id = null)
        {
            InitializeComponent();

            this.DataContext = _viewModel = new SubEnterpriseAddDialogViewModel();

            _id = id;

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted; ;
            this.Loaded += SubEnterpriseAddDialog_Loaded;
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Hidden;
            // Index 0 holds the details result, matching the array built in _loadingWorker_DoWork.
            object[] results = (object[])e.Result;

            BaseModel<WebsiteSubEnterpriseModel> showResult = (BaseModel<WebsiteSubEnterpriseModel>)results[0];
            if (showResult.IsSuccess)
            {
                WebsiteSubEnterpriseModel showModel = showResult.Result;
                SetViewModel(showModel);
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(showResult.Code))
                {
                    ShowMessage(showResult.Msg, false);
                }
            }
        }

        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker is started only when _id is set, so _id.Value has a value here.
            e.Result = new object[]
            {
                Service.GetWebsiteSubEnterpriseDetails(_id.Value),
            };
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Hidden;
            object[] results = (object[])e.Result;
            BaseModel<object> result = (BaseModel<object>)results[0];
            if (result.IsSuccess)
            {
                // results[1] is the flag passed in by the caller. BtnOk_Click always passes false,
                // so a successful save from OK closes the window.
                bool shouldAddContinue = (bool)results[1];
                if (shouldAddContinue)
                {
                    Reset();
                }
                else
                {
                    // Setting DialogResult on a window opened with ShowDialog closes it and
                    // returns true to the code that opened it.
                    DialogResult = true;
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ShowMessage(result.Msg, false);
                }
            }
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // args is [model, shouldAddContinue]. The flag is carried through unchanged so the
            // completion handler can choose between resetting the form and closing.
            object[] args = (object[])e.Argument;
            e.Result = new object[]
            {
                Service.AddOrEditWebsiteSubEnterprise((WebsiteSubEnterpriseModel)args[0]),
                args[1]
            };
        }

        private void SubEnterpriseAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            if (_id != null)
            {
                LoadingMask.Visibility = Visibility.Visible;
                _loadingWorker.RunWorkerAsync();
            }
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            // Shown modally over this window; MessageMask stays visible until the message is
            // closed.
            Window win = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, "", autoClose);
            win.Owner = this;
            MessageMask.Visibility = Visibility.Visible;
            win.ShowDialog();
            MessageMask.Visibility = Visibility.Hidden;
        }

        public void Refresh()
        {
        }

        private void Reset()
        {
            // An empty model sets every field to its default value, clearing the form for the next
            // entry.
            SetViewModel(new WebsiteSubEnterpriseModel());
        }

        private void SetViewModel(WebsiteSubEnterpriseModel model)
        {
            _viewModel.Name = model.CompanyName;
            _viewModel.Address = model.Address;
            _viewModel.Email = model.Email;
            _viewModel.Fax = model.Fax;
            _viewModel.Mobile = model.MobilePhone;
            _viewModel.Tel = model.Phone;
        }

        private WebsiteSubEnterpriseModel GetModel()
        {
            // Maps the view model back to the service model's field names: Name to CompanyName,
            // Tel to Phone and Mobile to MobilePhone. A new record is sent with Id 0.
            return new WebsiteSubEnterpriseModel()
            {
                Id = _id ?? 0,
                CompanyName = _viewModel.Name,
                Address = _viewModel.Address,
                Email = _viewModel.Email,
                Phone = _viewModel.Tel,
                MobilePhone = _viewModel.Mobile,
                Fax = _viewModel.Fax,
            };
        }

        // 使 HasError 可以再次工作
        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();
            // Clearing and then restoring DataContext makes every binding read its value again.
            // Bindings that validate through IDataErrorInfo then call the indexer with
            // ShouldValidate now true, and because of Reset, HasError is rebuilt from scratch.
            this.DataContext = null;
            this.DataContext = _viewModel;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);
            // HasError reflects the validation pass just triggered by SetValidatable, since Reset
            // cleared any earlier result.
            if (_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage, false);
            }
            else
            {
                LoadingMask.Visibility = Visibility.Visible;
                WebsiteSubEnterpriseModel model = GetModel();
                _saveWorker.RunWorkerAsync(new object[] { model, false });
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false closes the window without saving.
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
