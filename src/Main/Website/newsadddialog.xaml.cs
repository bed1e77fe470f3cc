/*
 * Runs a modal dialog for adding or editing a website news item. On load, a background worker
 * fetches the website column list and, if an id was given, the existing item. Its completed
 * handler then fills the view model and the unbound controls on the UI thread. Picking an image
 * uploads it immediately and stores the returned address. OK builds a WebsiteNewsCenterModel from
 * the view model, the HTML editor and the SEO sub-view model, and a second worker sends it to the
 * service. With the flag OK passes, success shows a message and closes the dialog with
 * DialogResult true.
 */
using MarketingPlatform.Client.Model;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Interaction logic for NewsAddDialog.xaml
    /// </summary>
    public partial class NewsAddDialog : Window
    {
        private NewsAddDialogViewModel _viewModel;

        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;

        /// <summary>
        /// Null means a new item: no details are loaded, and the saved model gets Id 0.
        /// </summary>
        private int? _id;

        /// <summary>
        /// Both workers are created on the UI thread, so their RunWorkerCompleted handlers run back
        /// on it and may touch controls. They are started only from Loaded and OK.
        /// </summary>
        public NewsAddDialog(int? Id = null)
        {
            InitializeComponent();

            this.DataContext = _viewModel = new NewsAddDialogViewModel();
            _id = Id;

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            Loaded += NewsAddDialog_Loaded;

            BorderNewsImage.Cursor = Cursors.Hand;
            BorderNewsImage.MouseLeftButtonDown += BorderNewsImage_MouseLeftButtonDown;
        }

        private void NewsAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The mask stays visible until _loadingWorker_RunWorkerCompleted hides it.
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Uploads right after the file is chosen rather than at save time, so the view model and
        /// the preview hold the uploaded address.
        /// </summary>
        private void BorderNewsImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Const.OpenFileDialogImageFilter;
            if (openFileDialog.ShowDialog() == true)
            {
                string imageFile = openFileDialog.FileName;
                FileInfo file = new FileInfo(imageFile);

                // 2097152 bytes is 2 × 1024 × 1024, matching the 2 in the message. Larger files
                // are rejected before any upload.
                if (file.Length > 2097152)
                {
                    ShowMessage(string.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }

                // Kept so that a failed upload, or a preview that cannot be built, restores the
                // earlier image address.
                var previousImageUrl = _viewModel.Image;
                try
                {
                    // The name is "Image", then 15 digits from the yyMMddHHmmssfff format, then
                    // the first 3 characters of a new GUID, then the original extension such as
                    // ".png".
                    string fileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + System.IO.Path.GetExtension(imageFile);
                    // The return value of UploadImage, not the local path, becomes the stored
                    // image and the preview source. new Uri(string) requires it to be absolute,
                    // otherwise the catch below handles the exception.
                    imageFile = UploadImageManager.UploadImage(imageFile, fileName);
                    _viewModel.Image = imageFile;
                    ImageNewsImage.Source = new BitmapImage(new Uri(imageFile));
                }
                catch (Exception ex)
                {
                    _viewModel.Image = previousImageUrl;
                    Common.Logger.Log(ex.Message, true, true, "BorderNewsImage_MouseLeftButtonDown");
                    ShowMessage(ex.Message, false);
                }
            }
        }

        #region MultiThread
        /// <summary>
        /// Runs on a worker thread and calls the service synchronously. results[0] is the column
        /// response and results[1] the details response, which stays null for a new item; the
        /// completed handler checks for that null.
        /// </summary>
        void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] results = new object[]
            {
                Service.GetWebsiteColumnsByParentId(3, true),
                null,
            };

            if (_id != null)
            {
                results[1] = Service.GetWebsiteNewsCenterDetails(_id.Value);
            }
            else
            {
                // set default enabled to be true
                _viewModel.IsEnabled = true;
            }

            e.Result = results;
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // If DoWork threw, reading e.Result throws with that exception as the inner exception.
            object[] results = (object[])e.Result;

            var response1 = (BaseModel<WebsiteColumnRecordModel[]>)results[0];
            if (response1.IsSuccess == true)
            {
                // Each column becomes a CodeNamePair whose Code is its Id as text. SetViewModel
                // compares against that form and GetModel parses it.
                _viewModel.ColumnList.Clear();
                foreach (var item in response1.Result)
                {
                    var columnItem = new CodeNamePair() { Name = item.Text, Code = string.Format("{0}", item.Id) };

                    _viewModel.ColumnList.Add(columnItem);
                }

                // The first column is preselected. For an edit, SetViewModel below then moves the
                // selection to the item's own NodeId, which is why the columns are filled before
                // the details.
                if (_viewModel.ColumnList.Count > 0)
                {
                    _viewModel.Column = _viewModel.ColumnList[0];
                }
            }
            else if (App.Current.ShouldShowErrorMessage(response1.Code))
            {
                ShowMessage(response1.Msg);
            }

            var response2 = (BaseModel<WebsiteNewsCenterModel>)results[1];
            if (response2 != null)
            {
                if (response2.IsSuccess == true)
                {
                    var data = response2.Result;
                    SetViewModel(data);
                }
                else if (App.Current.ShouldShowErrorMessage(response2.Code))
                {
                    ShowMessage(response2.Msg);
                }
            }
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            object[] results = (object[])e.Result;

            // results[1] is the flag the caller passed in. True reloads an empty model into the
            // form and keeps the dialog open; false confirms and closes.
            var response = ((BaseModel<object>)results[0]);
            if (response.IsSuccess == true)
            {
                if ((bool)results[1] == true)
                {
                    Reset();
                }
                else
                {
                    ShowMessage("保存成功！", true);
                    this.DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(response.Code))
            {
                ShowMessage(response.Msg);
            }
        }

        /// <summary>
        /// Passes args[1] through unchanged so the completed handler can choose between reset and
        /// close.
        /// </summary>
        void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;

            object[] results = new object[2];

            results[0] = Service.AddOrEditWebsiteNewsCenter((WebsiteNewsCenterModel)args[0]);
            results[1] = args[1];

            e.Result = results;
        }
        #endregion

        #region MessageDialog
        /// <summary>
        /// Blocks until the message window closes, with MessageMask covering the dialog meanwhile.
        /// autoClose is handed to DialogMessage.
        /// </summary>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window w = new Dialog.DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose);
            w.Owner = this;

            MessageMask.Visibility = Visibility.Visible;

            w.ShowDialog();

            MessageMask.Visibility = Visibility.Collapsed;
        }
        #endregion

        public void Refresh()
        {
        }

        /// <summary>
        /// Loads the values of a freshly constructed model into the form, image preview and editor
        /// included.
        /// </summary>
        private void Reset()
        {
            SetViewModel(new WebsiteNewsCenterModel());
        }

        /// <summary>
        /// Copies a model into the view model and into the controls that are set directly: the
        /// image preview and the HTML editor.
        /// </summary>
        private void SetViewModel(WebsiteNewsCenterModel model)
        {
            _viewModel.Title = model.Title;
            _viewModel.Description = model.Desc;
            _viewModel.Abstract = model.ContentInfo;
            _viewModel.Author = model.Author;
            _viewModel.From = model.Source;
            _viewModel.Image = model.ImageUrl;
            _viewModel.IsEnabled = model.State;
            _viewModel.IsHot = model.IsHot;
            _viewModel.IsNew = model.IsNew;

            // Column codes are Id strings, so NodeId is formatted as text and compared ordinally.
            // If no column matches, the current selection is kept.
            string nodeIdStr = $"{model.NodeId}";
            foreach (var item in _viewModel.ColumnList)
            {
                if (item.Code.Equals(nodeIdStr, StringComparison.Ordinal))
                {
                    _viewModel.Column = item;
                    break;
                }
            }

            // An empty ImageUrl falls back to the packaged placeholder image. A non-empty one must
            // be an absolute URI.
            if (string.IsNullOrEmpty(model.ImageUrl))
            {
                ImageNewsImage.Source = new BitmapImage(new Uri(@"/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ImageNewsImage.Source = new BitmapImage(new Uri(model.ImageUrl));
            }

            TxtMainEditor.HtmlText = model.Desc;

            var seoVM = _viewModel.SeoSettingViewModel;
            seoVM.IsAuto = model.Auto;
            seoVM.Title = model.MetaTitle;
            seoVM.Keywords = model.MetaKeyword;
            seoVM.Description = model.MetaDesc;
        }

        /// <summary>
        /// Reads the editor's HTML into Description first, so the model gets the editor's current
        /// text rather than the last bound value.
        /// </summary>
        private WebsiteNewsCenterModel GetModel()
        {
            _viewModel.Description = TxtMainEditor.HtmlText;

            // perform real property synchronization since we have multiple layer binding

            var model = new WebsiteNewsCenterModel();
            model.Id = _id ?? 0;
            model.Title = _viewModel.Title;
            model.ContentInfo = _viewModel.Abstract;
            model.Desc = _viewModel.Description;
            model.ImageUrl = _viewModel.Image;
            model.Author = _viewModel.Author;
            model.Source = _viewModel.From;
            model.IsNew = _viewModel.IsNew;
            model.IsHot = _viewModel.IsHot;
            model.State = _viewModel.IsEnabled;

            int nodeId;
            // A null Column or a non-numeric code leaves NodeId at the model's default.
            if (int.TryParse(_viewModel.Column?.Code, out nodeId))
            {
                model.NodeId = nodeId;
            }

            var seoVM = _viewModel.SeoSettingViewModel;
            model.Auto = seoVM.IsAuto;
            model.MetaTitle = seoVM.Title;
            // Keywords are normalized by BusinessHelper before saving. SetViewModel loads
            // MetaKeyword back without that step.
            model.MetaKeyword = BusinessHelper.GetKeywordsWithNormalizedComma(seoVM.Keywords);
            model.MetaDesc = seoVM.Description;

            return model;
        }

        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;

            _viewModel.Reset();

            // all the binding should be updated anyway
            this.DataContext = null;
            this.DataContext = _viewModel;
        }

        #region click events
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The mask is hidden again in _saveWorker_RunWorkerCompleted.
            LoadingMask.Visibility = Visibility.Visible;

            var model = GetModel();
            // GetModel runs here on the UI thread because it reads the editor control. false tells
            // the completed handler to close the dialog on success.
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
        #endregion
    }
}
