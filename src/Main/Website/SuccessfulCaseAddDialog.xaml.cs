/*
 * Provides a modal window that adds a new case record or edits an existing one, with a view model
 * that holds the form state. On load, a background worker fetches the column list and, when an id
 * was given, the record's details. The completion handler fills the column choices first and only
 * then copies the details into the view model, the HTML editor and the image preview. Clicking the
 * image border uploads a chosen picture and keeps its returned location. Saving runs validation
 * through the view model's IDataErrorInfo indexer, builds a request model from the form and sends
 * it on a second worker, closing with DialogResult true on success.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 成功案例、成功经验、证书荣誉编辑与添加界面
    /// </summary>
    public partial class SuccessfulCaseAddDialog : Window
    {
        /// <summary>
        /// Form state set as DataContext; GetModel reads it and SetViewModel writes it.
        /// </summary>
        private SuccessfulCaseAddDialogViewModel _viewModel;
        /// <summary>
        /// Fetches columns and details off the UI thread; it is started only from the Loaded
        /// handler.
        /// </summary>
        private BackgroundWorker _loadingWorker;
        /// <summary>
        /// Sends the add-or-edit request; its argument is an object array holding the model and a
        /// keep-creating flag.
        /// </summary>
        private BackgroundWorker _saveWorker;
        /// <summary>
        /// Null means add mode, and Id 0 is sent on save; a value means edit mode, which loads that
        /// record's details and sends that Id on save.
        /// </summary>
        private int? _id;

        /// <summary>
        /// 添加模式
        /// </summary>
        /// <param name="id">Id为null：添加模式 非null：编辑模式</param>
        public SuccessfulCaseAddDialog(int? id = null)
        {
            InitializeComponent();
            DataContext = _viewModel = new SuccessfulCaseAddDialogViewModel();
            _id = id;
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;
            // Design-time hosts skip the Loaded handler, so the designer makes no service calls.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += SuccessfulCaseAddDialog_Loaded;
            }
            // The image border works as the upload button.
            BorderSuccessfulCaseImage.Cursor = Cursors.Hand;
            BorderSuccessfulCaseImage.MouseLeftButtonDown += BorderSuccessfulCaseImage_MouseLeftButtonDown;
        }

        /// <summary>
        /// Lets the user pick an image, uploads it under a generated name and shows it. A cancelled
        /// file dialog changes nothing.
        /// </summary>
        private void BorderSuccessfulCaseImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = Const.OpenFileDialogImageFilter
            };
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                string fileName = openFileDialog.FileName;
                FileInfo fileInfo = new FileInfo(fileName);
                // 2097152 bytes is 2 × 1024 × 1024, the 2M limit named in the message; a file of
                // exactly that size still passes.
                if (fileInfo.Length > 2097152)
                {
                    ShowMessage(string.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }
                // Kept so the previous image is restored if anything in the try block throws after
                // Image has been set, for example while building the preview.
                string tempImage = _viewModel.Image;
                try
                {
                    // The generated name is "Image", a 15-digit timestamp down to milliseconds,
                    // the first 3 characters of a new GUID and the picked file's extension (".png"
                    // stays ".png"), so repeated uploads of one file get distinct names.
                    string fullName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff")
                        + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    // The returned location replaces the local path. It goes to Uri(string), which
                    // accepts only absolute URIs, so a relative result would throw and reach the
                    // rollback below.
                    fileName = UploadImageManager.UploadImage(fileName, fullName);
                    _viewModel.Image = fileName;
                    ImageSuccessfulCaseImage.Source = new BitmapImage(new Uri(fileName));
                }
                catch (Exception ex)
                {
                    _viewModel.Image = tempImage;
                    Logger.Log(ex.Message, true, true, "BorderSuccessfulCaseImage_MouseLeftButtonDown");
                    ShowMessage(ex.Message, false);
                    return;
                }
            }
        }

        /// <summary>
        /// 加载成功案例编辑详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Index 0 always holds the column list fetched with parent id 5. Index 1 stays null in
            // add mode, and the completion handler uses that null to skip applying details.
            var results = new object[] { Service.GetWebsiteColumnsByParentId(5, true), null };
            if (_id != null)
            {
                results[1] = Service.GetWebsiteSuccessfulCaseDetails((int)_id);
            }
            else
            {
                _viewModel.IsEnabled = true;
            }
            e.Result = results;
        }

        /// <summary>
        /// 加载成功/失败后的回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Hides the mask shown in SuccessfulCaseAddDialog_Loaded before any result is read.
            LoadingMask.Visibility = Visibility.Collapsed;
            object[] results = (object[])e.Result;
            BaseModel<WebsiteColumnRecordModel[]> columnsResult = (BaseModel<WebsiteColumnRecordModel[]>)results[0];
            if (columnsResult.IsSuccess)
            {
                // Columns are cleared, rebuilt and the first one preselected. This must happen
                // before SetViewModel below, which matches the record's NodeId against this list.
                _viewModel.ColumnList.Clear();
                foreach (var row in columnsResult.Result)
                {
                    // Code is the column Id as text, so Id 12 becomes "12". SetViewModel compares
                    // it ordinally and GetModel parses it back.
                    CodeNamePair column = new CodeNamePair()
                    {
                        Name = row.Text,
                        Code = string.Format("{0}", row.Id),
                    };
                    _viewModel.ColumnList.Add(column);
                }
                if(_viewModel.ColumnList.Count > 0)
                {
                    _viewModel.Column = _viewModel.ColumnList[0];
                }
            }
            else
            {
                // An error is shown only when the app-wide check allows it for that result code.
                if (App.Current.ShouldShowErrorMessage(columnsResult.Code))
                {
                    ShowMessage(columnsResult.Msg, false);
                }
            }
            BaseModel<WebsiteSuccessfulCaseModel> result = (BaseModel<WebsiteSuccessfulCaseModel>)results[1];
            // Null here means add mode, so the form keeps its defaults.
            if (result != null)
            {
                if (result.IsSuccess)
                {
                    WebsiteSuccessfulCaseModel model = result.Result;
                    SetViewModel(model);
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(result.Code))
                    {
                        ShowMessage(result.Msg, false);
                    }
                }
            }
        }

        /// <summary>
        /// 保存成功后的回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the save request. results[0] is the service reply and
            // results[1] is the keep-creating flag from BtnOk_Click.
            LoadingMask.Visibility = Visibility.Collapsed;
            object[] results = (object[])e.Result;
            BaseModel<object> result = (BaseModel<object>)results[0];
            if (result.IsSuccess)
            {
                bool shouldKeepCreate = (bool)results[1];
                // BtnOk_Click passes false, so a successful save shows a confirmation and closes
                // with DialogResult true. A true flag would instead clear the form through Reset
                // and keep the dialog open.
                if (shouldKeepCreate)
                {
                    Reset();
                }
                else
                {
                    ShowMessage("保存成功！", true);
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

        /// <summary>
        /// 编辑成功案例或添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // BtnOk_Click sets the argument layout as model then flag; the flag is passed through
            // unchanged as index 1 of the result.
            object[] arg = (object[])e.Argument;
            BaseModel<object> result = Service.AddOrEditWebsiteSuccessfulCase((WebsiteSuccessfulCaseModel)arg[0]);
            e.Result = new object[] { result, arg[1] };
        }

        #region private methods
        private void SuccessfulCaseAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The mask is hidden again in _loadingWorker_RunWorkerCompleted.
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }
        #endregion

        #region Internal APIs
        /// <summary>
        /// Shows a modal message owned by this window. MessageMask stays visible while ShowDialog
        /// blocks and is hidden once the message closes; autoClose is handed on to DialogMessage.
        /// </summary>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            var dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose)
            {
                Owner = this
            };
            MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {

        }

        /// <summary>
        /// 清空当前界面编辑面板
        /// </summary>
        private void Reset()
        {
            // Clears the form by applying a blank model. Text and SEO fields take the blank values
            // and the placeholder image is shown. The column selection changes only if a column
            // code equals the blank model's NodeId as text.
            SetViewModel(new WebsiteSuccessfulCaseModel());
        }

        /// <summary>
        /// Copies a record into the view model, the HTML editor and the image preview. ColumnList
        /// must already be filled, because the column is chosen by comparing each Code with NodeId
        /// as text; when none matches, the selection is left unchanged.
        /// </summary>
        private void SetViewModel(WebsiteSuccessfulCaseModel model)
        {
            _viewModel.Title = model.Title;
            _viewModel.Description = model.Desc;
            _viewModel.Image = model.ImageUrl;
            _viewModel.IsEnabled = model.State;
            string category = string.Format("{0}", model.NodeId); //所属类型
            foreach (var column in _viewModel.ColumnList)
            {
                if (column.Code.Equals(category, StringComparison.Ordinal))
                {
                    _viewModel.Column = column;
                    break;
                }
            }
            // A null or empty ImageUrl shows the packaged placeholder. Any other value must be an
            // absolute URI, or the Uri constructor throws.
            if (string.IsNullOrEmpty(model.ImageUrl))
            {
                ImageSuccessfulCaseImage.Source = new BitmapImage(new Uri("/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ImageSuccessfulCaseImage.Source = new BitmapImage(new Uri(model.ImageUrl));
            }
            // The editor holds the HTML the user sees and edits; GetModel reads it back from the
            // editor before saving.
            TxtMainEditor.HtmlText = model.Desc;
            SeoSettingViewModel seoSettingViewModel = _viewModel.SeoSettingViewModel;
            seoSettingViewModel.IsAuto = model.Auto;
            seoSettingViewModel.Title = model.MetaTitle;
            seoSettingViewModel.Keywords = model.MetaKeyword;
            seoSettingViewModel.Description = model.MetaDesc;
        }

        /// <summary>
        /// Builds the request model from the form; Id is 0 in add mode.
        /// </summary>
        private WebsiteSuccessfulCaseModel GetModel()
        {
            // The editor's current HTML is copied into Description first, so what gets saved is
            // what was typed in the editor.
            _viewModel.Description = TxtMainEditor.HtmlText;
            WebsiteSuccessfulCaseModel model = new WebsiteSuccessfulCaseModel()
            {
                Id = _id ?? 0,
                Title = _viewModel.Title,
                Desc = _viewModel.Description,
                ImageUrl = _viewModel.Image,
                State = _viewModel.IsEnabled
            };
            // NodeId is set only when a column is selected and its Code parses as an int;
            // otherwise the model keeps its default NodeId.
            if (int.TryParse(_viewModel.Column?.Code, out int nodeId))
            {
                model.NodeId = nodeId;
            }
            SeoSettingViewModel seoSettingViewModel = _viewModel.SeoSettingViewModel;
            model.Auto = seoSettingViewModel.IsAuto;
            model.MetaTitle = seoSettingViewModel.Title;
            model.MetaKeyword = BusinessHelper.GetKeywordsWithNormalizedComma(seoSettingViewModel.Keywords);
            model.MetaDesc = seoSettingViewModel.Description;
            return model;
        }

        /// <summary>
        /// Turns validation on or off and makes the bindings query the IDataErrorInfo indexer
        /// again. The view model's error flag is cleared, then DataContext is detached and
        /// reattached so the bindings are re-evaluated and the first error is recorded afresh.
        /// </summary>
        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;
            //for updatasource
            _viewModel.Reset();
            DataContext = null;
            DataContext = _viewModel;
        }
        #endregion

        #region UI funtions
        /// <summary>
        /// Validation must run before HasError is read, because HasError changes only while the
        /// bindings query the indexer during SetValidatable.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);
            if (_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage, false);
                return;
            }
            LoadingMask.Visibility = Visibility.Visible;
            WebsiteSuccessfulCaseModel model = GetModel();
            // False means close after a successful save. The model is built on the UI thread
            // before the worker starts.
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }

    /// <summary>
    /// Holds the dialog's form state. Every setter except Description raises a change notification.
    /// Validation results are gathered through the IDataErrorInfo indexer into HasError and
    /// FirstErrorMessage.
    /// </summary>
    internal class SuccessfulCaseAddDialogViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        private string _title;
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        private CodeNamePair _column;
        /// <summary>
        /// New records default to enabled; SetViewModel overwrites this in edit mode.
        /// </summary>
        private bool _isEnabled = true;
        private string _image;
        private string _description;
        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();

        #region public proerties, ViewModel properties
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// 所属栏目列表
        /// </summary>
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get
            {
                return _columnList;
            }
        }

        public CodeNamePair Column
        {
            get
            {
                return _column;
            }

            set
            {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// 案例对应的图片
        /// </summary>
        public string Image
        {
            get
            {
                return _image;
            }

            set
            {
                _image = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// HTML段
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }

            // Raises no change notification; the dialog itself moves the text between this
            // property and the editor.
            set
            {
                _description = value;
            }
        }

        public SeoSettingViewModel SeoSettingViewModel
        {
            get
            {
                return _seoSettingViewModel;
            }
        }

        #endregion

        #region implemeting IDataErrorInfo
        /// <summary>
        /// Set by the indexer on the first error after Reset and cleared only by Reset; no change
        /// notification is raised for it.
        /// </summary>
        private bool _hasError;
        public bool HasError
        {
            get
            {
                return _hasError;
            }
        }

        private string _firstErrorMessage;
        public string FirstErrorMessage
        {
            get
            {
                return _firstErrorMessage;
            }
        }

        /// <summary>
        /// Clears only the flag; _firstErrorMessage keeps its old text until a new first error
        /// replaces it.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// Returns the error for the named property while ShouldValidate is on, and an empty string
        /// otherwise. The first non-empty error since Reset sets HasError and FirstErrorMessage,
        /// and later errors do not replace it.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string error = "";
                if (ShouldValidate)
                {
                    switch (propertyName)
                    {
                        case "Title":
                            break;
                        default:
                            break;
                    }
                    if (!_hasError && !string.IsNullOrEmpty(error))
                    {
                        _hasError = true;
                        _firstErrorMessage = error;
                    }
                }

                return error;
            }
        }

        /// <summary>
        /// The object-level error is always empty, so errors are reported only per property.
        /// </summary>
        public string Error
        {
            get
            {
                return "";
            }
        }
        #endregion
    }
}
