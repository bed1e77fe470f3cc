/*
 * Loads the website's domain settings into a two-field view model and sends the edited values
 * back, running both service calls on background workers so the UI thread is not blocked. Refresh
 * first checks whether the website service must be started; if it must, Refresh shows that prompt
 * instead of loading. Loading fills the view model through SetViewModel. BtnOk builds a model
 * through GetModel and hands it to the save worker, whose completion reports the outcome and
 * closes the editor on success. Each worker's completion handler hides the dialog mask that its
 * starter showed.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// DomainNameEdit.xaml 的交互逻辑
    /// </summary>
    public partial class DomainNameEdit : Grid, IRefreshable
    {
        /// <summary>
        /// Bound as DataContext. SetViewModel and GetModel are the only places that copy between it
        /// and WebsiteDomainNameModel.
        /// </summary>
        private DomainNameEditViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;

        public DomainNameEdit()
        {
            InitializeComponent();
            // The same instance goes into the field and DataContext, so later writes through
            // _viewModel reach the bound controls via its change notifications.
            this.DataContext = _viewModel = new DomainNameEditViewModel();
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;
        }

        public void Refresh(Action completedCallback = null)
        {
            // When the service must be started, the editor is hidden behind the start prompt and
            // nothing is requested from the server.
            if (App.Current.ShouldStartWebsiteService)
            {
                this.ShouldStartService.Visibility = Visibility.Visible;
                this.MainWrapper.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                this.MainWrapper.Visibility = Visibility.Visible;
                this.ShouldStartService.Visibility = Visibility.Collapsed;
            }


            // RunWorkerAsync throws if the worker is still running, so a Refresh during a load is
            // ignored instead of starting a second request.
            if (!_loadingWorker.IsBusy)
            {
                this.SetDialogMaskVisible(true);
                _loadingWorker.RunWorkerAsync();
            }
        }

        void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument array comes from BtnOk_Click, and its first element is the model that
            // is sent.
            object[] args = (object[])e.Argument;

            e.Result = new object[]
                {
                    Service.EditWebsiteDomainName((WebsiteDomainNameModel)args[0])
                };
        }

        void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SetDialogMaskVisible(false);
            // This runs back on the UI thread. The result is the one-element array built in
            // _saveWorker_DoWork, holding the service response.
            var model = (BaseModel<object>)((object[])e.Result)[0];
            if (model.IsSuccess)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "保存成功！", true);
                this.Close(true);
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg);
            }
        }

        void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = Service.GetWebsiteDomainNameDetails();
        }

        void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.SetDialogMaskVisible(false);
            // Unlike the save path, the load result is the response itself and is not wrapped in
            // an array.
            var model = (BaseModel<WebsiteDomainNameModel>)e.Result;
            if (model.IsSuccess)
            {
                SetViewModel(model.Result);
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
            }
        }

        private void SetViewModel(WebsiteDomainNameModel model)
        {
            _viewModel.DomainNameNumber = model.Copyright;
            _viewModel.DomainName = model.DomainUrl;
        }

        private WebsiteDomainNameModel GetModel()
        {
            return new WebsiteDomainNameModel
            {
                Copyright = _viewModel.DomainNameNumber,
                DomainUrl = _viewModel.DomainName
            };
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close(false);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The mask is shown before the worker starts, and _saveWorker_RunWorkerCompleted hides
            // it whatever the outcome.
            this.SetDialogMaskVisible(true);
            var model = GetModel();
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }


    }

    /// <summary>
    /// Holds the two edited strings and raises PropertyChanged on each set, so bound text boxes
    /// update when SetViewModel writes them.
    /// </summary>
    class DomainNameEditViewModel : ViewModelBase
    {
        #region Properties
        private string _domainNameNumber;
        public string DomainNameNumber
        {
            get
            {
                return _domainNameNumber;
            }
            set
            {
                _domainNameNumber = value;
                OnPropertyChanged("DomainNameNumber");
            }
        }

        private string _domainName;
        public string DomainName
        {
            get
            {
                return _domainName;
            }
            set
            {
                _domainName = value;
                OnPropertyChanged("DomainName");
            }
        }
        #endregion
    }
}
