using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Adds or edits one column (栏目). A first-level column has no parent, so the parent row is
    /// hidden and ParentId is sent as 0.
    /// </summary>
    public partial class ColumnAddDialog : Window
    {
        private ColumnAddDialogViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;
        private int? _id;
        private bool _isLevel1;

        /// <summary>
        /// A null id opens the dialog in add mode, and no details are requested. When isLevel1 is
        /// true, the parent controls are hidden and ParentId is later forced to 0.
        /// </summary>
        public ColumnAddDialog(int? id, bool isLevel1)
        {
            InitializeComponent();
            this.DataContext = _viewModel = new ColumnAddDialogViewModel();
            _id = id;
            _isLevel1 = isLevel1;
            if (isLevel1)
            {
                TxtParentLabel.Visibility = Visibility.Collapsed;
                ComboboxParent.Visibility = Visibility.Collapsed;
            }

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            // Loading starts from Loaded rather than here, so the mask appears over a window that
            // is already shown.
            this.Loaded += ColumnAddDialog_Loaded;
        }

        void ColumnAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Slot 0: first-level columns, slot 1: modules, slot 2: the column's details (null when adding).
        /// </summary>
        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The completed handler reads this array by position, so the three slots must stay in
            // this order. The requests run one after another on the worker thread.
            e.Result = new object[]
                {
                    Service.GetWebsiteColumnManagementColumnSelectList(),
                    Service.GetWebsiteColumnManagementModuleSelectList(),
                    _id.HasValue ? Service.GetWebsiteColumnManagementDetails(_id.Value) : null
                };
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The mask is hidden before any early return, so a failed request never leaves it up.
            LoadingMask.Visibility = Visibility.Collapsed;
            var result = (object[])e.Result;
            // The || stops at the first failure. If the parent list fails, the module list is not
            // filled and the details are ignored.
            if (!Fill(_viewModel.ParentList, (BaseModel<WebsiteColumnRecordModel[]>)result[0])
                || !Fill(_viewModel.ModuleList, (BaseModel<WebsiteColumnRecordModel[]>)result[1]))
                return;
            // Each selection defaults to the first entry of its list, or null when the list is
            // empty. Loaded details may then override these.
            _viewModel.Parent = _viewModel.ParentList.FirstOrDefault();
            _viewModel.Module = _viewModel.ModuleList.FirstOrDefault();
            var details = (BaseModel<WebsiteColumnManagementModel>)result[2];
            if (details == null)
                return;
            if (details.IsSuccess)
            {
                var model = details.Result;
                _viewModel.NodeName = model.NodeName;
                _viewModel.IsEnabled = model.State;
                // When no entry has the saved ParentId, the first entry chosen above stays
                // selected. The same applies to ModuleId below.
                _viewModel.Parent = _viewModel.ParentList.FirstOrDefault(p => p.Id == model.ParentId) ?? _viewModel.Parent;
                _viewModel.Module = _viewModel.ModuleList.FirstOrDefault(m => m.Id == model.ModuleId) ?? _viewModel.Module;
            }
            else if (App.Current.ShouldShowErrorMessage(details.Code))
            {
                // On a failed details request the dialog stays open with the defaults shown.
                this.ShowMessage(details.Msg);
            }
        }

        /// <summary>
        /// Fills a dropdown list, leaving out the "全部" entry (Id -1) that the first-level column list starts
        /// with; false (after the message) when the request failed.
        /// </summary>
        private bool Fill(ObservableCollection<WebsiteColumnRecordModel> list, BaseModel<WebsiteColumnRecordModel[]> result)
        {
            // On failure the list keeps whatever it held before.
            if (!result.IsSuccess)
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                    this.ShowMessage(result.Msg);
                return false;
            }
            list.Clear();
            foreach (var item in result.Result.Where(i => i.Id != -1))
                list.Add(item);
            return true;
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = Service.AddOrEditWebsiteColumnManagement((WebsiteColumnManagementModel)e.Argument);
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;
            var model = (BaseModel<object>)e.Result;
            if (model.IsSuccess)
            {
                // Setting DialogResult closes the window, and the caller's ShowDialog returns
                // true.
                this.DialogResult = true;
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code))
            {
                this.ShowMessage(model.Msg);
            }
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, autoClose: autoClose);
            dialog.Owner = this;
            this.MessageMask.Visibility = Visibility.Visible;
            // ShowDialog blocks until the message is closed, so MessageMask covers this window for
            // exactly that time.
            dialog.ShowDialog();
            this.MessageMask.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// An Id of 0 marks a new column for AddOrEditWebsiteColumnManagement.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The model is built on the UI thread so the worker never reads the view model.
            // Editing a first-level column with id 5 sends Id 5 and ParentId 0. When no module is
            // selected, ModuleId is sent as 0.
            var model = new WebsiteColumnManagementModel
            {
                Id = _id ?? 0,
                ParentId = _isLevel1 || _viewModel.Parent == null ? 0 : _viewModel.Parent.Id,
                NodeName = _viewModel.NodeName,
                ModuleId = _viewModel.Module == null ? 0 : _viewModel.Module.Id,
                State = _viewModel.IsEnabled
            };
            LoadingMask.Visibility = Visibility.Visible;
            // RunWorkerAsync throws InvalidOperationException while a previous save is still
            // running.
            _saveWorker.RunWorkerAsync(model);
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

    class ColumnAddDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Both lists are fixed instances that Fill clears and refills in place.
        /// </summary>
        public ObservableCollection<WebsiteColumnRecordModel> ParentList { get; } = new ObservableCollection<WebsiteColumnRecordModel>();

        public ObservableCollection<WebsiteColumnRecordModel> ModuleList { get; } = new ObservableCollection<WebsiteColumnRecordModel>();

        private WebsiteColumnRecordModel _parent;
        public WebsiteColumnRecordModel Parent
        {
            get { return _parent; }
            set { _parent = value; OnPropertyChanged("Parent"); }
        }

        private WebsiteColumnRecordModel _module;
        public WebsiteColumnRecordModel Module
        {
            get { return _module; }
            set { _module = value; OnPropertyChanged("Module"); }
        }

        private string _nodeName;
        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; OnPropertyChanged("NodeName"); }
        }

        /// <summary>
        /// A new column starts enabled unless the box is cleared.
        /// </summary>
        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }
    }
}
