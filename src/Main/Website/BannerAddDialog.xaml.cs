/*
 * Runs a modal dialog that adds a banner, or edits one when an id is given, with two
 * BackgroundWorkers making the service calls off the UI thread. On Loaded, the loading worker
 * fetches the column list and, when editing, the banner details, and fills
 * BannerAddDialogViewModel. Its completion handler then pushes the details into the form through
 * SetViewModel. OK and OK-and-continue build a WebsiteBannerModel with GetModel and hand it to the
 * save worker, which returns the service reply together with the continue flag. Completion then
 * either clears the form for another entry or closes with DialogResult true, and LoadingMask is
 * shown before each worker starts and hidden in each completion handler.
 */
using System;
using MarketingPlatform.Client.Common;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MarketingPlatform.Client.Website
{
    public partial class BannerAddDialog : Window
    {
        /// <summary>
        /// Bound as DataContext and used by both the UI thread and the loading worker, which fills
        /// ColumnList and may set IsEnabled.
        /// </summary>
        BannerAddDialogViewModel _viewModel;
        BackgroundWorker _loadingWorker, _saveWorker;
        /// <summary>
        /// Banner being edited; null means add mode, and GetModel then sends 0 as the Id.
        /// </summary>
        int? _id;
        public BannerAddDialog(int? id = null)
        {
            InitializeComponent();
            this.DataContext = _viewModel = new BannerAddDialogViewModel();
            _id = id;
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;
            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;
            // The data load is tied to Loaded rather than the constructor, so it starts when the
            // window is first shown.
            this.Loaded += BannerAddDialog_Loaded;

            TxtHyperlink.Watermark = Util.DecryptString("");
        }

        void BannerAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The mask stays up until _loadingWorker_RunWorkerCompleted collapses it.
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }

        void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // e.Result is the two-slot array from _loadingWorker_DoWork: slot 0 holds the column
            // list reply, slot 1 the banner details, or null in add mode.
            if (e.Result != null)
            {
                object[] result = (object[])e.Result;

                Model.BaseModel<Model.WebsiteColumnRecordModel[]> websiteColumnManagementColumnList = (Model.BaseModel<Model.WebsiteColumnRecordModel[]>)result[0];
                // A failed column load stops here only when its code is one that should be shown.
                // Otherwise it falls through, and slot 1 is null because DoWork returned before
                // filling it, so the null check below skips the details.
                if (!websiteColumnManagementColumnList.IsSuccess && App.Current.ShouldShowErrorMessage(websiteColumnManagementColumnList.Code))
                {
                    this.ShowMessage(websiteColumnManagementColumnList.Msg);
                    return;
                }

                Model.BaseModel<Model.WebsiteBannerModel> websiteBannerDetails = (Model.BaseModel<Model.WebsiteBannerModel>)result[1];
                // Null in add mode, where the form keeps the defaults set during loading.
                if (websiteBannerDetails != null)
                {
                    if (websiteBannerDetails.IsSuccess)
                    {
                        Model.WebsiteBannerModel model = websiteBannerDetails.Result;
                        SetViewModel(model);
                    }
                    else if (App.Current.ShouldShowErrorMessage(websiteBannerDetails.Code))
                        this.ShowMessage(websiteBannerDetails.Msg, false);
                }
            }
        }

        void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] result = new object[2];//0->获取栏目 ，1详细信息

            // The array is attached before any service call, so an early return still delivers
            // slot 0 to the completion handler.
            e.Result = result;

            Model.BaseModel<Model.WebsiteColumnRecordModel[]> websiteColumnManagementColumnList = Service.GetWebsiteColumnManagementColumnSelectList(true);
            result[0] = websiteColumnManagementColumnList;
            if (!websiteColumnManagementColumnList.IsSuccess)
            {
                return;
            }

            // Only edit mode fetches details; add mode just turns IsEnabled on.
            if (_id != null)
            {
                //编辑Banner
                result[1] = Service.GetWebsiteBannerDetails((int)_id);
            }
            else
            {
                //添加Banner
                _viewModel.IsEnabled = true;
            }

            // ColumnList returns CommonList.WebsiteBaseNodeList, so this clears and refills that
            // shared list rather than one owned by the dialog.
            _viewModel.ColumnList.Clear();
            foreach (var it in websiteColumnManagementColumnList.Result)
            {
                // Entries with Id -1 are left out, and each other column becomes a pair whose Code
                // is the id as text; for example, Id 12 gives Code "12", which SetViewModel
                // matches and GetModel parses back.
                if (it.Id != -1)
                {
                    Model.CodeNamePair pair = new Model.CodeNamePair()
                    {
                        Name = it.Text,
                        Code = string.Format("{0}", it.Id)
                    };

                    _viewModel.ColumnList.Add(pair);
                }
            }
            // The first column is preselected; in edit mode SetViewModel later replaces it with
            // the banner's own column when a match exists.
            if (_viewModel.ColumnList.Count > 0)
                _viewModel.Column = _viewModel.ColumnList[0];
        }

        void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // Slot 0 is the service reply and slot 1 the continue flag passed in by the button
            // handler.
            object[] result = (object[])e.Result;

            Model.BaseModel<object> baseModel = (Model.BaseModel<object>)result[0];
            if (baseModel.IsSuccess)
            {
                // Save-and-continue clears the form through Reset and keeps the dialog open. A
                // plain save shows an auto-closing notice and closes the dialog with DialogResult
                // true.
                if ((bool)result[1])
                {
                    Reset();
                }
                else
                {
                    this.ShowMessage("保存成功！", true);
                    this.DialogResult = true;
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(baseModel.Code))
                    this.ShowMessage(baseModel.Msg);
            }
        }

        void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] param = (object[])e.Argument;
            // The continue flag is copied through unchanged so the completion handler knows which
            // button started the save.
            e.Result = new object[] { Service.AddOrEditWebsiteBanner((Model.WebsiteBannerModel)param[0]), param[1] };
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            // Opened as a modal child of this window; MessageMask is visible only while ShowDialog
            // blocks.
            Window msg = new Dialog.DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose)
            {
                Owner = this
            };
            MessageMask.Visibility = Visibility.Visible;
            msg.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {

        }

        private void Reset()
        {
            // Blanks the form by loading an empty model with IsEnable true. The selected column
            // moves to the entry matching the new model's default NodeId, or stays as it was when
            // none matches.
            this.SetViewModel(new Model.WebsiteBannerModel() { IsEnable = true });
        }

        private void SetViewModel(Model.WebsiteBannerModel model)
        {
            _viewModel.Name = model.Name;
            _viewModel.Hyperlink = model.Url;
            _viewModel.Image = model.Image;
            _viewModel.IsEnabled = model.IsEnable;

            // The column is chosen by an ordinal string match of NodeId against the Code strings
            // built during loading; with no match the current selection is kept.
            string code = string.Format("{0}", model.NodeId);
            foreach (var item in _viewModel.ColumnList)
            {
                if (item.Code.Equals(code, StringComparison.Ordinal))
                {
                    _viewModel.Column = item;
                    break;
                }
            }


            // An empty image path falls back to the packaged banner_background.png. A stored path
            // goes to the Uri(string) constructor, which needs an absolute URI.
            if (string.IsNullOrEmpty(model.Image))
                ImageBanner.Source = new BitmapImage(new Uri("/Main;component/images/website/banner_background.png", UriKind.RelativeOrAbsolute));
            else
                ImageBanner.Source = new BitmapImage(new Uri(model.Image));
        }

        private Model.WebsiteBannerModel GetModel()
        {
            Model.WebsiteBannerModel model = new Model.WebsiteBannerModel()
            {
                Id = _id ?? 0,
                Name = _viewModel.Name,
                Url = _viewModel.Hyperlink,
                Image = _viewModel.Image,
                IsEnable = _viewModel.IsEnabled
            };
            int nodeId;
            // A missing selection or a Code that isn't an integer leaves NodeId at the model's
            // default.
            if (int.TryParse(_viewModel.Column?.Code, out nodeId))
                model.NodeId = nodeId;

            return model;
        }

        private void SetValidatable(bool shouldValidate)
        {
            // Turns validation on and clears the old error flag. Detaching and reattaching the
            // DataContext then makes WPF rebind and query the IDataErrorInfo indexer again, which
            // is what feeds HasError and FirstErrorMessage.
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();
            this.DataContext = null;
            this.DataContext = _viewModel;
        }

        #region Button Events
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);
            // This check runs after the rebind in SetValidatable, so it sees the freshly queried
            // values.
            if (_viewModel.HasError)
            {
                this.ShowMessage(_viewModel.FirstErrorMessage);
                return;
            }

            LoadingMask.Visibility = Visibility.Visible;

            Model.WebsiteBannerModel model = this.GetModel();

            // false marks a plain save, so the completion handler closes the dialog.
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }

        private void BtnOkAndContinue_Click(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;

            Model.WebsiteBannerModel model = this.GetModel();

            // true asks the completion handler to reset the form and stay open after a successful
            // save.
            _saveWorker.RunWorkerAsync(new object[] { model, true });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion

        private void ButtonAddImage_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = Const.OpenFileDialogImageFilter
            };

            if (dialog.ShowDialog() == true)
            {
                string fileName = dialog.FileName;
                FileInfo fileInfo = new FileInfo(fileName);
                // The limit is Const.MaxImageSizeMB megabytes expressed in bytes; a limit of 2
                // gives 1024 × 1024 × 2 = 2,097,152 bytes. A larger file is rejected before any
                // upload.
                if (fileInfo.Length > (1024 * 1024 * Const.MaxImageSizeMB))
                {
                    this.ShowMessage(string.Format("文件大小在{0}M以内！", 2));
                    return;
                }

                string tempImagePath = _viewModel.Image;//防止传图的时候选了新的图片，之前选的就没用了。
                try
                {
                    // The upload name is "Image", a timestamp to the millisecond in
                    // yyMMddHHmmssfff form, the first three characters of a new GUID, and the
                    // original extension.
                    string shortName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    // UploadImage's return value replaces the local path, so Image holds what the
                    // upload returned, and that value is loaded as an absolute URI.
                    fileName = Xceed.Wpf.Toolkit.UploadImageManager.UploadImage(fileName, shortName);
                    _viewModel.Image = fileName;

                    ImageBanner.Source = new BitmapImage(new Uri(fileName));
                }
                catch (Exception ex)
                {
                    // A failed upload or unloadable result puts back the image that was chosen
                    // before.
                    _viewModel.Image = tempImagePath;
                    Common.Logger.Log(ex.Message, true, true, "ButtonAddImage_Click");
                    this.ShowMessage(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Form state for BannerAddDialog; the editable properties raise change notifications so bound
    /// controls follow values set from code.
    /// </summary>
    class BannerAddDialogViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        string _hyperlink;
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
        /// Not owned by this view model: every read returns the shared
        /// CommonList.WebsiteBaseNodeList.
        /// </summary>
        public List<Model.CodeNamePair> ColumnList
        {
            get { return CommonList.WebsiteBaseNodeList; }
        }

        Model.CodeNamePair _column;
        public Model.CodeNamePair Column
        {
            get { return _column; }
            set
            {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

        /// <summary>
        /// Starts true, so a new banner is enabled unless changed.
        /// </summary>
        bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        string _image;
        public string Image
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged("Image");
            }
        }

        string _BannerDescription;
        public string BannerDescription
        {
            get { return _BannerDescription; }
            // Unlike the other properties, it raises no change notification.
            set { _BannerDescription = value; }
        }

        bool _hasError = false;
        public bool HasError
        {
            get { return _hasError; }
        }

        string _firstErrorMessage;
        public string FirstErrorMessage
        {
            get { return _firstErrorMessage; }
        }

        /// <summary>
        /// Clears only the flag; FirstErrorMessage keeps its previous text until a new error
        /// replaces it.
        /// </summary>
        public void Reset()
        {
            this._hasError = false;
        }

        /// <summary>
        /// Set by SetValidatable; while it is false the indexer records nothing into HasError or
        /// FirstErrorMessage.
        /// </summary>
        internal bool ShouldValidate { get; set; }

        public string this[string propertyName]
        {
            get
            {
                string result = "";
                if (this.ShouldValidate)
                {
                    // Only the first failing property is recorded, since _hasError blocks later
                    // ones until Reset.
                    if (!this._hasError && !string.IsNullOrEmpty(result))
                    {
                        this._hasError = true;
                        this._firstErrorMessage = result;
                    }
                }
                return result;
            }
        }

        public string Error
        {
            get { return ""; }
        }
    }
}
