/*
 * Code-behind for a modal dialog that creates or edits one channel cooperation entry. On Loaded, a
 * background worker fetches the column choices, and also the entry's details when an id was given.
 * It fills the column list first, then copies the details into the view model, the rich-text
 * editor and the SEO settings. Clicking the image border picks a local file of at most 2 MB,
 * uploads it and shows the returned address. OK forces validation, builds a model from the view
 * model and editor, and saves it on a second worker, closing with DialogResult true on success.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website {
    /// <summary>
    /// Interaction logic for ChannelCooperationAddDialog.xaml
    /// </summary>
    public partial class ChannelCooperationAddDialog {
        private readonly ChannelCooperationAddDialogViewModel _viewModel;
        private readonly BackgroundWorker _loadingWorker;
        private readonly BackgroundWorker _saveWorker;

        /// <summary>
        /// Null means the dialog creates a new entry. A value selects the entry to load and is sent
        /// as the model Id when saving; a null id is sent as 0.
        /// </summary>
        private readonly int? _id;

        public ChannelCooperationAddDialog(int? id = null) {
            InitializeComponent();
            DataContext = _viewModel = new ChannelCooperationAddDialogViewModel();
            _id = id;
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;
            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;
            // Loaded is hooked only outside the designer, so the designer never triggers the
            // service calls made by the loading worker.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
                Loaded += ChannelCooperationAddDialog_Loaded;
            }
            BorderChannelCooperationImage.Cursor = Cursors.Hand;
            BorderChannelCooperationImage.MouseLeftButtonDown += BorderChannelCooperationImage_MouseLeftButtonDown;
        }

        private void BorderChannelCooperationImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var dialog = new OpenFileDialog {
                Filter = Const.OpenFileDialogImageFilter
            };
            if (dialog.ShowDialog() == true) {
                var filePath = dialog.FileName;
                var fileInfo = new FileInfo(filePath);
                // 2097152 bytes is 2 × 1024 × 1024, the 2 MB limit named in the message. Larger
                // files are rejected before any upload happens.
                if (fileInfo.Length > 2097152) { //2MB
                    ShowMessage(String.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }

                // Kept so the previous address can be restored on failure. If UploadImage throws,
                // Image is still unchanged. A failure while building the BitmapImage happens after
                // Image was already overwritten, so the restore matters there.
                var originImagePath = _viewModel.Image;
                try {
                    // Builds a unique upload name from "Image", a 15-digit timestamp running from
                    // year down to milliseconds, the first three characters of a new GUID and the
                    // original extension, e.g. "Image" + 15 digits + 3 hex characters + ".png".
                    string fileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(filePath);
                    // The upload returns the address used from here on, in place of the local
                    // path.
                    filePath = UploadImageManager.UploadImage(filePath, fileName);
                    _viewModel.Image = filePath;
                    ImageChannelCooperationImage.Source = new BitmapImage(new Uri(filePath));
                } catch(Exception ex) {
                    _viewModel.Image = originImagePath;
                    MarketingPlatform.Client.Common.Logger.Log(ex.Message, true, true, "BorderChannelCooperationImage_MouseLeftButtonDown");
                    ShowMessage(ex.Message, false);
                }
            }
        }

        #region Data

        void _loadingWorker_DoWork(object sender, DoWorkEventArgs e) {
            object[] result = new object[2];
            // Column choices are always fetched. Details are fetched only when an id was given, so
            // result[1] stays null for a new entry.
            result[0] = Service.GetWebsiteColumnsByParentId(4, true);
            if (_id != null) {
                result[1] = Service.GetWebsiteChannelCooperationDetails((int)_id);
            }
            else {
                _viewModel.IsEnabled = true;
            }

            e.Result = result;
        }

        void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            LoadingMask.Visibility = System.Windows.Visibility.Collapsed;
            // result[0] holds the column list and result[1] the entry details or null. Columns are
            // filled first so that SetViewModel can match the entry's NodeId against them.
            object[] result = e.Result as object[];
            BaseModel<WebsiteColumnRecordModel[]> columnsModel = result[0] as BaseModel<WebsiteColumnRecordModel[]>;
            if (columnsModel.IsSuccess) {
                _viewModel.ColumnList.Clear();
                foreach (var channelModel in columnsModel.Result) {
                    var model = new CodeNamePair() {
                        Name = channelModel.Text,
                        Code = string.Format("{0}", channelModel.Id),
                    };
                    _viewModel.ColumnList.Add(model);
                }
                // Defaults the selection to the first column; for an existing entry, SetViewModel
                // below may replace it.
                if (_viewModel.ColumnList.Count > 0) {
                    _viewModel.Column = _viewModel.ColumnList[0];
                }
            }
            else if (App.Current.ShouldShowErrorMessage(columnsModel.Code)) {
                ShowMessage(columnsModel.Msg, false);
            }

            // The as-cast yields null for a new entry, which skips the details step.
            var model1 = result[1] as BaseModel<WebsiteChannelCooperationModel>;
            if (model1 != null) {
                if (model1.IsSuccess) {
                    var channelCooperationModel = model1.Result;
                    SetViewModel(channelCooperationModel);
                }
                else if (App.Current.ShouldShowErrorMessage(model1.Code)) {
                    ShowMessage(model1.Msg, false);
                }
            }
        }

        void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            LoadingMask.Visibility = System.Windows.Visibility.Collapsed;
            object[] result = e.Result as object[];

            BaseModel<object> model = result[0] as BaseModel<object>;
            if (model.IsSuccess) {
                // result[1] echoes the flag passed to RunWorkerAsync. True clears the form for
                // another entry; false reports success and closes the dialog. BtnOk_Click always
                // passes false.
                if ((bool)result[1]) {
                    Reset();
                }
                else {
                    ShowMessage("保存成功！", true);
                    DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(model.Code)) {
                
                ShowMessage(model.Msg, false);
            }
        }

        /// <summary>
        /// Runs off the UI thread. The argument array is {model, flag}, and the flag is handed
        /// through unchanged to the completion handler.
        /// </summary>
        void _saveWorker_DoWork(object sender, DoWorkEventArgs e) {
            object[] arg = e.Argument as object[];
            object[] result = new object[2];
            result[0] = Service.AddOrEditWebsiteChannelCooperation(arg[0] as WebsiteChannelCooperationModel);
            result[1] = arg[1];
            e.Result = result;
        }

#endregion

        private void ChannelCooperationAddDialog_Loaded(object sender, RoutedEventArgs e) {
            LoadingMask.Visibility = System.Windows.Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shows a modal message owned by this dialog, with MessageMask visible only while it is
        /// open. ShowDialog blocks until the message closes.
        /// </summary>
        internal void ShowMessage(string message, bool autoClose = false) {
            var dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, "", autoClose) { Owner = this };
            MessageMask.Visibility = System.Windows.Visibility.Visible;
            dialog.ShowDialog();
            MessageMask.Visibility = System.Windows.Visibility.Collapsed;
        }

        #region IRefr()

        public void Refresh() {

        }

        #endregion

        #region Load Data

        /// <summary>
        /// Clears the fields by applying an empty model. The column selection stays as it is unless
        /// a column code matches the empty model's NodeId.
        /// </summary>
        void Reset() {
            var channelCooperationModel = new WebsiteChannelCooperationModel();
            SetViewModel(channelCooperationModel);
        }

        void SetViewModel(WebsiteChannelCooperationModel model) {
            _viewModel.Title = model.Title;
            _viewModel.Description = model.Desc;
            _viewModel.Image = model.ImageUrl;
            _viewModel.IsEnabled = model.State;
            _viewModel.Abstract = model.ContentInfo;
            // Column codes are the column ids formatted as text, so NodeId is formatted the same
            // way and compared ordinally. With no match, the current selection is left alone.
            var nodeIdString = string.Format("{0}", model.NodeId);
            foreach (var item in _viewModel.ColumnList) {
                if (item.Code.Equals(nodeIdString, StringComparison.Ordinal)) {
                    _viewModel.Column = item;
                    break;
                }
            }
            // An empty or null address falls back to a packaged placeholder image.
            if (String.IsNullOrEmpty(model.ImageUrl)) {
                ImageChannelCooperationImage.Source = new BitmapImage(new Uri("/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
            }
            else {
                ImageChannelCooperationImage.Source = new BitmapImage(new Uri(model.ImageUrl));
            }
            // The description is pushed into the editor here and read back from it in GetModel,
            // because the editor's HTML is not bound to the view model.
            TxtMainEditor.HtmlText = model.Desc;
            var seoSettingViewModel = _viewModel.SeoSettingViewModel;
            seoSettingViewModel.IsAuto = model.Auto;
            seoSettingViewModel.Title = model.MetaTitle;
            seoSettingViewModel.Keywords = model.MetaKeyword;
            seoSettingViewModel.Description = model.MetaDesc;
        }

        WebsiteChannelCooperationModel GetModel() {
            // Copies the editor's current HTML into Description first, so the model gets what the
            // user typed.
            _viewModel.Description = TxtMainEditor.HtmlText;
            var model = new WebsiteChannelCooperationModel() {
                Id = _id != null ? (int)_id : 0,
                Title = _viewModel.Title,
                Desc = _viewModel.Description,
                ImageUrl = _viewModel.Image,
                ContentInfo = _viewModel.Abstract,
                State = _viewModel.IsEnabled,
            };
            int columnId;
            // NodeId is set only when a column is selected and its code parses as an integer;
            // otherwise it keeps the model's default.
            if (int.TryParse(_viewModel.Column?.Code, out columnId)) {
                model.NodeId = columnId;
            }
            var seoSettingViewModel = _viewModel.SeoSettingViewModel;
            model.Auto = seoSettingViewModel.IsAuto;
            model.MetaTitle = seoSettingViewModel.Title;
            // Keywords pass through BusinessHelper.GetKeywordsWithNormalizedComma before saving.
            model.MetaKeyword = BusinessHelper.GetKeywordsWithNormalizedComma(seoSettingViewModel.Keywords);
            model.MetaDesc = seoSettingViewModel.Description;
            return model;
        }

        #endregion

        /// <summary>
        /// Clears the error flag, then detaches and reattaches the DataContext. This makes the
        /// bindings re-read their values and query the view model's indexer with ShouldValidate on.
        /// </summary>
        void SetValidatable(bool shouldValidate) {
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();
            DataContext = null;
            DataContext = _viewModel;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e) {
            SetValidatable(true);
            if (_viewModel.HasError) {
                ShowMessage(_viewModel.FirstErrorMessage, false);
                return;
            }

            // The mask covers the dialog until the save completion handler collapses it.
            LoadingMask.Visibility = Visibility.Visible;
            var model = GetModel();
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }
    }
}
