/*
 * Modal dialog for adding a website service entry, or for editing one when it is constructed with
 * an id. On Loaded, a loading worker fetches the column choices and, in edit mode, the entry's
 * details. Its completion handler fills ColumnList first and then copies the details into the view
 * model, the preview image and the HTML editor. Saving validates through the view model's
 * IDataErrorInfo indexer, builds a WebsiteServiceModel from the view model, the editor and the SEO
 * settings, and sends it on a save worker. Both completion handlers hide LoadingMask and show
 * failed responses in a modal message unless the app filters them out by code.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Interaction logic for ServiceAddDialog.xaml
    /// </summary>
    public partial class ServiceAddDialog : Window
    {
        ServiceAddDialogViewModel _viewModel;

        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;
        /// <summary>
        /// Null means add mode; otherwise this is the id of the entry being edited, and it is sent
        /// back as the model Id on save.
        /// </summary>
        private int? _id;

        public ServiceAddDialog(int? id = null)
        {
            InitializeComponent();

            DataContext = _viewModel = new ServiceAddDialogViewModel();

            _id = id;
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;
            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            // Loading is hooked only at run time, so the designer never calls the service.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += ServiceAddDialog_Loaded;
            }

            BorderServiceImage.Cursor = Cursors.Hand;
            BorderServiceImage.MouseLeftButtonDown += BorderServiceImage_MouseLeftButtonDown;
        }

        /// <summary>
        /// Lets the user pick an image file, uploads it, and shows the uploaded location in the
        /// preview. Files over 2097152 bytes (2 MiB) are rejected before any upload happens.
        /// </summary>
        private void BorderServiceImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = Const.OpenFileDialogImageFilter;
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                string fileName = dialog.FileName;
                FileInfo fi = new FileInfo(fileName);
                if (fi.Length > 2097152L)
                {
                    ShowMessage($"文件大小在{2}M以内！");
                    return;
                }

                string oldImageUrl = _viewModel.Image;
                try
                {
                    // Builds a unique upload name from "Image", a 15-digit timestamp down to
                    // milliseconds, the first three characters of a new GUID, and the original
                    // extension, so a .png file gives "Image" plus 15 digits, 3 hex characters and
                    // ".png".
                    string shortName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    // The returned value replaces fileName and is used both as the stored Image
                    // and as the preview URI. new Uri throws on a relative path, which lands in
                    // the catch below.
                    fileName = Xceed.Wpf.Toolkit.UploadImageManager.UploadImage(fileName, shortName);
                    _viewModel.Image = fileName;

                    ImageServiceImage.Source = new BitmapImage(new Uri(fileName));
                }
                catch (Exception ex)
                {
                    // Restoring the previous value means a failed upload or preview leaves the
                    // saved image as it was.
                    _viewModel.Image = oldImageUrl;
                    Logger.Log(ex.Message, writeToLog: true, throwException: true, methodName: "BorderServiceImage_MouseLeftButtonDown");
                    ShowMessage(ex.Message);
                }
            }
        }

        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Slot 0 holds the column list and slot 1 the entry details; slot 1 stays null in add
            // mode, so the completion handler skips it.
            object[] result = new object[]
            {
                Service.GetWebsiteColumnsByParentId(7, true),
                null
            };

            if (_id != null)
            {
                result[1] = Service.GetWebsiteServiceDetails(_id.Value);
            }
            else
            {
                // New entries start enabled.
                _viewModel.IsEnabled = true;
            }

            e.Result = result;
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;
            object[] result = (object[])e.Result;
            BaseModel<WebsiteColumnRecordModel[]> columnResult = (BaseModel<WebsiteColumnRecordModel[]>)result[0];
            if (columnResult.IsSuccess)
            {
                _viewModel.ColumnList.Clear();
                foreach (WebsiteColumnRecordModel record in columnResult.Result)
                {
                    CodeNamePair pair = new CodeNamePair
                    {
                        Name = record.Text,
                        Code = $"{record.Id}"
                    };
                    _viewModel.ColumnList.Add(pair);
                }
                // The selection defaults to the first column; in edit mode, SetViewModel below
                // replaces it with the entry's column when one matches.
                if (_viewModel.ColumnList.Count > 0)
                {
                    _viewModel.Column = _viewModel.ColumnList[0];
                }
            }
            else if (App.Current.ShouldShowErrorMessage(columnResult.Code))
            {
                ShowMessage(columnResult.Msg);
            }

            // Columns are filled before this point so that SetViewModel can find the entry's
            // column among them.
            BaseModel<WebsiteServiceModel> response = (BaseModel<WebsiteServiceModel>)result[1];
            if (response != null)
            {
                if (response.IsSuccess)
                {
                    WebsiteServiceModel model = response.Result;
                    SetViewModel(model);
                }
                else if (App.Current.ShouldShowErrorMessage(response.Code))
                {
                    ShowMessage(response.Msg);
                }
            }
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;
            object[] result = (object[])e.Result;
            BaseModel<object> response = (BaseModel<object>)result[0];
            if (response.IsSuccess)
            {
                // Index 1 is the flag sent with the save request. True clears the form for another
                // entry and keeps the dialog open; false shows a confirmation and closes the
                // dialog with a true DialogResult. BtnOk_Click always passes false.
                if ((bool)result[1])
                {
                    Reset();
                }
                else
                {
                    ShowMessage("保存成功！", true);
                    DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(response.Code))
            {
                ShowMessage(response.Msg);
            }
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument holds the model and the flag; the flag is copied through unchanged for
            // the completion handler.
            object[] argument = (object[])e.Argument;

            e.Result = new object[]
            {
                Service.AddOrEditWebsiteService((WebsiteServiceModel)argument[0]),
                (bool)argument[1]
            };
        }

        private void ServiceAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Blocks until the message window closes, with MessageMask covering the dialog in the
        /// meantime; autoClose is passed through to the message window.
        /// </summary>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window window = new Dialog.DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, autoClose: autoClose);
            window.Owner = this;
            MessageMask.Visibility = Visibility.Visible;
            window.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {
            
        }

        /// <summary>
        /// Writing an empty model returns every field to its default, including the placeholder
        /// image. IsEnabled takes the model's default State rather than true.
        /// </summary>
        private void Reset()
        {
            SetViewModel(new WebsiteServiceModel());
        }

        /// <summary>
        /// Copies a service model into the view model, the preview image, the HTML editor and the
        /// SEO settings. The column is chosen by an ordinal comparison of NodeId's text with each
        /// pair's Code, so NodeId 12 selects the pair whose Code is "12"; without a match, the
        /// current selection stays.
        /// </summary>
        private void SetViewModel(WebsiteServiceModel model)
        {
            _viewModel.Title = model.Title;
            _viewModel.Abstract = model.ContentInfo;
            _viewModel.Description = model.Desc;
            _viewModel.Image = model.ImageUrl;
            _viewModel.IsEnabled = model.State;

            string code = $"{model.NodeId}";
            foreach (CodeNamePair node in _viewModel.ColumnList)
            {
                if (node.Code.Equals(code, StringComparison.Ordinal))
                {
                    _viewModel.Column = node;
                    break;
                }
            }

            if (string.IsNullOrEmpty(model.ImageUrl))
            {
                // A null or empty ImageUrl shows the bundled placeholder image instead.
                ImageServiceImage.Source = new BitmapImage(new Uri(@"/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ImageServiceImage.Source = new BitmapImage(new Uri(model.ImageUrl));
            }

            // The editor is set directly because Description raises no change notification.
            TxtMainEditor.HtmlText = model.Desc;

            SeoSettingViewModel vm = _viewModel.SeoSettingViewModel;
            vm.IsAuto = model.Auto;
            vm.Title = model.MetaTitle;
            vm.Keywords = model.MetaKeyword;
            vm.Description = model.MetaDesc;
        }

        /// <summary>
        /// Reads the editor's HTML into Description first, since edits in the editor do not reach
        /// the view model on their own. In add mode, Id is sent as 0.
        /// </summary>
        private WebsiteServiceModel GetModel()
        {
            _viewModel.Description = TxtMainEditor.HtmlText;
            WebsiteServiceModel model = new WebsiteServiceModel
            {
                Id = _id ?? 0,
                Title = _viewModel.Title,
                ContentInfo = _viewModel.Abstract,
                Desc = _viewModel.Description,
                ImageUrl = _viewModel.Image,
                State = _viewModel.IsEnabled,
            };

            // NodeId is set only when the selected column's Code parses as an integer; with no
            // column selected, it keeps the model's default.
            if (int.TryParse(_viewModel.Column?.Code, out int result))
            {
                model.NodeId = result;
            }

            SeoSettingViewModel vm = _viewModel.SeoSettingViewModel;
            model.Auto = vm.IsAuto;
            model.MetaTitle = vm.Title;
            model.MetaKeyword = vm.Keywords;
            model.MetaDesc = vm.Description;

            return model;
        }

        /// <summary>
        /// Turns validation on or off and clears the error flag. It then detaches and reattaches
        /// DataContext so that bindings read the view model again and the indexer can record a
        /// fresh first error.
        /// </summary>
        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();
            DataContext = null;
            DataContext = _viewModel;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before anything is sent; HasError reflects what the indexer recorded
            // during the rebinding.
            SetValidatable(true);
            if (_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage);
                return;
            }

            LoadingMask.Visibility = Visibility.Visible;
            WebsiteServiceModel model = GetModel();
            // The false flag makes a successful save close the dialog instead of resetting the
            // form.
            _saveWorker.RunWorkerAsync(new object[]
            {
                model,
                false
            });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }

    /// <summary>
    /// Form state for the dialog, plus IDataErrorInfo validation that keeps only the first error
    /// found.
    /// </summary>
    class ServiceAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        private string _title;
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        private CodeNamePair _column;
        private bool _isEnabled = true;
        private string _image;
        private string _abstract;
        internal bool ShouldValidate { get; set; }
        private string _description;
        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();
        private bool _hasError;
        private string _firstErrorMessage;


        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }

        public ObservableCollection<CodeNamePair> ColumnList => _columnList;

        public CodeNamePair Column
        {
            get { return _column; }
            set { _column = value; OnPropertyChanged("Column"); }
        }

        public bool IsEnabled { get { return _isEnabled; } set { _isEnabled = value; OnPropertyChanged("IsEnabled"); } }

        public string Image { get { return _image; } set { _image = value; OnPropertyChanged("Image"); } }

        public string Abstract { get { return _abstract; } set { _abstract = value; OnPropertyChanged("Abstract"); } }

        /// <summary>
        /// Raises no change notification; GetModel and SetViewModel move this text to and from the
        /// editor directly.
        /// </summary>
        public string Description { get { return _description; } set { _description = value; } }

        public SeoSettingViewModel SeoSettingViewModel => _seoSettingViewModel;

        public bool HasError => _hasError;
        public string FirstErrorMessage => _firstErrorMessage;

        /// <summary>
        /// Clears only the flag; FirstErrorMessage keeps its old text until the next error is
        /// recorded.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        /// <summary>
        /// Queried once for each bound property. While ShouldValidate is on, the first non-empty
        /// message after Reset sets HasError and FirstErrorMessage, and later messages are returned
        /// but not recorded. While it is off, an empty message is returned.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string message = string.Empty;
                if (ShouldValidate)
                {
                    if (!_hasError && !string.IsNullOrEmpty(message))
                    {
                        _hasError = true;
                        _firstErrorMessage = message;
                    }
                }
                return message;
            }
        }

        public string Error => "";
    }
}
