/*
 * A window for adding or editing a website news source, which is a hyperlink plus a column picked
 * from a list the service returns. Loading and saving each run on their own BackgroundWorker. Each
 * starts by showing LoadingMask, and its completion handler hides it, so the UI thread handles
 * results only after the work ends. Loaded starts the column load. OK validates through the view
 * model's IDataErrorInfo indexer, then builds a WebsiteNewsSourceModel from the view model and
 * hands it to the save worker. A successful save either closes the window with DialogResult true
 * or clears the form, depending on a flag sent along with the model.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// NewsSourceAddDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewsSourceAddDialog : Window
    {
        /// <summary>
        /// Serves as the DataContext for the XAML; the workers and the click handlers read and
        /// write the form only through this object.
        /// </summary>
        private NewsSourceAddDialogViewModel _viewModel;

        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;

        /// <summary>
        /// Null when adding a new source; otherwise GetModel sends it as the Id of the saved model.
        /// </summary>
        private Nullable<Int32> _id;

        /// <summary>
        /// The constructor only wires the workers; the load itself starts from the Loaded event, so
        /// LoadingMask is already in the tree and visible before the service call begins.
        /// </summary>
        public NewsSourceAddDialog(Nullable<Int32> id = null)
        {
            InitializeComponent();

            this.DataContext = _viewModel = new NewsSourceAddDialogViewModel();
            _id = id;

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            this.Loaded += NewsSourceAddDialog_Loaded;

            // The watermark text comes from Util.DecryptString at construction rather than from
            // the XAML.
            TxtHyperlinkAddress.Watermark = Util.DecryptString("8VvtKjeEU21RapDdZSmCaNkoiz8FetPTdYi+/NH/y3U=");
        }

        /// <summary>
        /// Runs on the UI thread after the load; e.Result is the array built in
        /// _loadingWorker_DoWork, whose first slot holds the column query result.
        /// </summary>
        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            object[] results = (object[])e.Result;

            BaseModel<WebsiteColumnRecordModel[]> result = (BaseModel<WebsiteColumnRecordModel[]>)results[0];

            if(result.IsSuccess)
            {
                // The list is cleared before it is refilled, so a repeated load does not duplicate
                // entries. Each record becomes a pair whose Code is the Id as text: Id 12 with
                // Text "A" gives Code "12" and Name "A", and GetModel later parses that code back
                // into NodeId.
                _viewModel.ColumnList.Clear();
                foreach (WebsiteColumnRecordModel model in result.Result)
                {
                    CodeNamePair column = new CodeNamePair()
                    {
                        Name = model.Text,
                        Code = $"{model.Id}"
                    };

                    _viewModel.ColumnList.Add(column);
                }
                // Preselects the first column so Column is not left empty; an empty result leaves
                // Column as it was.
                if (_viewModel.ColumnList.Count > 0)
                {
                    _viewModel.Column = _viewModel.ColumnList[0];
                }
            }
            else if(App.Current.ShouldShowErrorMessage(result.Code))
            {
                // Shown only when App.Current.ShouldShowErrorMessage accepts the result code;
                // otherwise a failed load is silent and the list keeps its previous contents.
                ShowMessage(result.Msg);
            }
        }

        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] results = new object[2];
            results[0] = Service.GetWebsiteColumnsByParentId(3, true);

            // In add mode the form is made editable from the worker thread before the result is
            // returned.
            if(!_id.HasValue)
            {
                _viewModel.IsEnabled = true;
            }

            e.Result = results;
        }

        /// <summary>
        /// e.Result holds the service result in slot 0 and, in slot 1, the flag that BtnOk_Click
        /// put into the worker argument.
        /// </summary>
        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            object[] results = (object[])e.Result;

            BaseModel<object> result = (BaseModel<object>)results[0];

            if (result.IsSuccess)
            {
                // True keeps the window open and clears the form for another entry. False sets
                // DialogResult to true, which closes the modal window and makes ShowDialog return
                // true.
                if ((Boolean)results[1])
                {
                    Reset();
                }
                else
                {
                    DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(result.Code))
            {
                ShowMessage(result.Msg);
            }
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is an object[] of model and flag; the flag is copied into the result so
            // the completion handler can decide without shared state.
            object[] args = (object[])e.Argument;

            object[] results = new object[2];
            results[0] = Service.AddOrEditWebsiteNewsSource((WebsiteNewsSourceModel)args[0]);
            results[1] = args[1];

            e.Result = results;
        }

        private void NewsSourceAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;

            _loadingWorker.RunWorkerAsync();
        }

        internal void ShowMessage(string message, Boolean autoClose = false)
        {
            // The message window is modal and owned by this one; because ShowDialog blocks,
            // MessageMask is visible exactly while the message is open.
            Window dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose);
            dialog.Owner = this;

            MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {

        }

        private void Reset()
        {
            // Fills the form from a freshly constructed model through the same path that loads a
            // model.
            this.SetViewModel(new WebsiteNewsSourceModel());
        }

        /// <summary>
        /// Selects the first column whose Code equals NodeId as text, so NodeId 12 matches Code
        /// "12"; with no match, Column keeps its current value. Hyperlink is always overwritten.
        /// </summary>
        private void SetViewModel(WebsiteNewsSourceModel model)
        {
            String columnCode = $"{model.NodeId}";

            foreach(CodeNamePair columnItem in _viewModel.ColumnList)
            {
                if(columnItem.Code.Equals(columnCode))
                {
                    _viewModel.Column = columnItem;

                    break;
                }
            }

            _viewModel.Hyperlink = model.LinkUrl;
        }

        private WebsiteNewsSourceModel GetModel()
        {
            WebsiteNewsSourceModel model = new WebsiteNewsSourceModel();
            // Id comes from the constructor argument or 0: null gives 0, and 7 gives 7.
            model.Id = _id ?? 0;
            model.LinkUrl = _viewModel.Hyperlink;


            Int32 columnId;
            // A null Column yields a null code, so TryParse fails and NodeId keeps the new model's
            // value; a non-numeric code behaves the same way.
            if(Int32.TryParse(_viewModel.Column?.Code, out columnId))
            {
                model.NodeId = columnId;
            }


            return model;
        }

        private void SetValidatable(Boolean shouldValidate)
        {
            // The flag is turned on and the error state cleared before rebinding, so only errors
            // found during this pass count.
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();

            // Clearing and restoring DataContext makes WPF re-evaluate the bindings; any binding
            // that reads IDataErrorInfo calls the indexer again and records errors.
            this.DataContext = null;
            this.DataContext = _viewModel;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);

            // HasError and FirstErrorMessage are read right after the rebinding in SetValidatable
            // has run the indexer.
            if(_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage);
            }
            else
            {
                LoadingMask.Visibility = Visibility.Visible;

                WebsiteNewsSourceModel model = GetModel();

                object[] args = new object[2];
                args[0] = model;
                // Passing false makes a successful save close the window instead of resetting the
                // form.
                args[1] = false;
                _saveWorker.RunWorkerAsync(args);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it and makes ShowDialog return false;
            // Close does the same.
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }

    /// <summary>
    /// Holds the dialog's bound form state and implements IDataErrorInfo. Within one validation
    /// pass, it records only the first error message.
    /// </summary>
    class NewsSourceAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get { return _columnList; }
        }

        private CodeNamePair _column;
        public CodeNamePair Column
        {
            get { return _column; }
            set
            {
                _column = value;

                OnPropertyChanged("Column");
            }
        }

        private String _hyperlink;
        public String Hyperlink
        {
            get { return _hyperlink; }
            set
            {
                _hyperlink = value;

                OnPropertyChanged("Hyperlink");
            }
        }

        /// <summary>
        /// Starts as true, so the form is editable until something sets it otherwise.
        /// </summary>
        private Boolean _isEnabled = true;
        public Boolean IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;

                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Only the indexer sets this field and only Reset clears it; BtnOk_Click reads it after
        /// rebinding.
        /// </summary>
        private Boolean _hasError = false;
        public Boolean HasError
        {
            get { return _hasError; }
        }

        private String _firstErrorMessage;
        public String FirstErrorMessage
        {
            get { return _firstErrorMessage; }
        }

        #region 验证
        public void Reset()
        {
            _hasError = false;
        }

        internal Boolean ShouldValidate { get; set; }

        /// <summary>
        /// WPF queries this per bound property. While ShouldValidate is false, the error state is
        /// never touched. While it is true, the first non-empty message after Reset sets HasError
        /// and FirstErrorMessage, and later messages are only returned.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                String message = "";

                if (this.ShouldValidate)
                {
                    if (!_hasError && !String.IsNullOrEmpty(message))
                    {
                        _hasError = true;
                        _firstErrorMessage = message;
                    }
                }

                return message;
            }
        }

        public string Error
        {
            // The object-level error is always empty, so errors are reported per property only.
            get
            {
                return "";
            }
        }
        #endregion
    }
}
