/*
 * Shows and edits the website's enterprise profile and a grid of sub-enterprises. Refresh makes
 * sure the current service site model is loaded, then Initialize either shows a placeholder panel
 * for some site codes or loads the profile and the sub-enterprise list on two BackgroundWorkers.
 * Their completion handlers run on the UI thread and fill EnterpriseInfoViewModel. Picking an
 * image uploads it at once and stores the returned URL in the view model. BtnOk builds a
 * WebsiteEnterpriseModel with GetModel and saves it on a third worker, and adding, editing or
 * deleting a sub-enterprise always ends by reloading the list.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System.IO;
using Xceed.Wpf.Toolkit;
using Microsoft.Win32;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// EnterpriseInfo.xaml 的交互逻辑
    /// </summary>
    public partial class EnterpriseInfo : ScrollViewer, IRefreshable
    {
        #region fields
        /// <summary>
        /// This is the same instance as DataContext. The code-behind writes to it directly, and the
        /// bindings pick up the changes.
        /// </summary>
        private EnterpriseInfoViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _loadingSubEnterpriseWorker;
        private BackgroundWorker _saveWorker;
        #endregion

        /// <summary>
        /// The worker handlers are attached once here. Only the logo and WeChat borders get their
        /// cursor and click handler in code.
        /// </summary>
        public EnterpriseInfo()
        {
            InitializeComponent();
            this.DataContext = _viewModel = new EnterpriseInfoViewModel();
            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += new DoWorkEventHandler(_loadingWorker_DoWork);
            _loadingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_loadingWorker_RunWorkerCompleted);

            _loadingSubEnterpriseWorker = new BackgroundWorker();
            _loadingSubEnterpriseWorker.DoWork += new DoWorkEventHandler(_loadingSubEnterpriseWorker_DoWork);
            _loadingSubEnterpriseWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_loadingSubEnterpriseWorker_RunWorkerCompleted);

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += new DoWorkEventHandler(_saveWorker_DoWork);
            _saveWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_saveWorker_RunWorkerCompleted);

            BorderLogo.Cursor = Cursors.Hand;
            BorderLogo.MouseLeftButtonDown += new MouseButtonEventHandler(BorderLogo_MouseLeftButtonDown);

            BorderWechat.Cursor = Cursors.Hand;
            BorderWechat.MouseLeftButtonDown += new MouseButtonEventHandler(BorderWechat_MouseLeftButtonDown);
        }

        /// <summary>
        /// Expects BaseModel_CurrentServiceSiteModel to be set already, which Refresh ensures
        /// before calling it.
        /// </summary>
        private void Initialize()
        {
            var model = App.Current.BaseModel_CurrentServiceSiteModel;

            // For these three site codes, only the ShouldStartService panel is shown and no data
            // is loaded.
            if (model.Code == 2008 || model.Code == 16 || model.Code == 17)
            {
                ShouldStartService.Visibility = Visibility.Visible;
                MainWrapper.Visibility = Visibility.Collapsed;
            }
            else
            {
                MainWrapper.Visibility = Visibility.Visible;
                ShouldStartService.Visibility = Visibility.Collapsed;
                // RunWorkerAsync throws InvalidOperationException on a busy worker. This guard
                // lets repeated refreshes skip the load instead of failing.
                if (!_loadingWorker.IsBusy)
                {
                    // Both loading workers share this one mask, and whichever finishes first hides
                    // it.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                    _loadingWorker.RunWorkerAsync();
                }
                RefreshSubEnterpriseList();
            }
        }

        #region IRefreshable 成员

        /// <summary>
        /// Fetches the service site model only when none is cached, then runs Initialize. Later
        /// calls reuse the cached model.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            if (App.Current.BaseModel_CurrentServiceSiteModel == null)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                // The fetch runs on CustomTaskScheduler.Current. The continuation runs on the
                // synchronization context captured here, so Refresh must be called from the UI
                // thread for the control updates to be allowed.
                Task.Factory
                    .StartNew(() => { return Service.GetCurrentServiceSite(); }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                    .ContinueWith(t =>
                    {
                        ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                        App.Current.BaseModel_CurrentServiceSiteModel = t.Result;
                        Initialize();
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                Initialize();
            }
        }
        /// <summary>
        /// Reloads the sub-enterprise grid unless a load is already running. The completion handler
        /// replaces the rows.
        /// </summary>
        private void RefreshSubEnterpriseList()
        {
            if (!_loadingSubEnterpriseWorker.IsBusy)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                _loadingSubEnterpriseWorker.RunWorkerAsync();
            }
        }
        #endregion

        /// <summary>
        /// Lets the user pick an image, uploads it and shows it as the WeChat image. The URL is
        /// sent to the server only on save.
        /// </summary>
        private void BorderWechat_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = Const.OpenFileDialogImageFilter;
            if (ofd.ShowDialog() == true)
            {
                string fileName = ofd.FileName;
                FileInfo fileInfo = new FileInfo(fileName);
                // 2097152 is 2 × 1024 × 1024, the 2 in the message. A 2097152-byte file passes and
                // a 2097153-byte file is rejected.
                if (fileInfo.Length > 2097152L)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }
                // Saved first so the catch can put back the previous URL if uploading or
                // previewing fails.
                string oldImage = _viewModel.WechatImage;
                try
                {
                    // The upload name is "Image", a 15-digit timestamp (yyMMddHHmmssfff), the
                    // first 3 hex characters of a new Guid and the picked file's extension with
                    // its dot, such as ".png". Two picks in the same millisecond still differ
                    // through the Guid part.
                    string saveFileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    string result = UploadImageManager.UploadImage(fileName, saveFileName);
                    _viewModel.WechatImage = result;
                    // new Uri without a UriKind needs an absolute URI. If it throws, the catch has
                    // already set WechatImage and puts back the old value.
                    ImageWechat.Source = new BitmapImage(new Uri(result));
                }
                catch (Exception ex)
                {
                    _viewModel.WechatImage = oldImage;
                    Logger.Log(ex.Message, true, true, "BorderWechat_MouseLeftButtonDown");
                    ThirdLevelMenuButtonDialog.ShowMessage(this, ex.Message, false);
                }
            }
        }
        /// <summary>
        /// Same steps as the WeChat handler, but it targets LogoImage and the ImageLogo preview.
        /// </summary>
        private void BorderLogo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = Const.OpenFileDialogImageFilter;
            if (ofd.ShowDialog() == true)
            {
                string fileName = ofd.FileName;
                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Length > 2097152L)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }
                string oldImage = _viewModel.LogoImage;
                try
                {
                    string saveFileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    string result = UploadImageManager.UploadImage(fileName, saveFileName);
                    _viewModel.LogoImage = result;
                    ImageLogo.Source = new BitmapImage(new Uri(result));
                }
                catch (Exception ex)
                {
                    _viewModel.LogoImage = oldImage;
                    Logger.Log(ex.Message, true, true, "BorderLogo_MouseLeftButtonDown");
                    ThirdLevelMenuButtonDialog.ShowMessage(this, ex.Message, false);
                }
            }
        }
        /// <summary>
        /// Uses the icon file filter and sets no preview. On failure it only logs and shows no
        /// message.
        /// </summary>
        private void BorderIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = Const.OpenFileDialogIconFilter;
            if (ofd.ShowDialog() == true)
            {
                string fileName = ofd.FileName;
                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Length > 2097152L)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }
                string oldImage = _viewModel.IconImage;
                try
                {
                    string saveFileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    string result = UploadImageManager.UploadImage(fileName, saveFileName);
                    _viewModel.IconImage = result;
                }
                catch (Exception ex)
                {
                    _viewModel.IconImage = oldImage;
                    Logger.Log(ex.Message, true, true, "BorderIcon_MouseLeftButtonDown");
                }
            }
        }
        /// <summary>
        /// Uploads the enterprise image without a preview. On failure it restores the old URL, logs
        /// the error and shows the message.
        /// </summary>
        private void BorderEnterprise_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = Const.OpenFileDialogImageFilter;
            if (ofd.ShowDialog() == true)
            {
                string fileName = ofd.FileName;
                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Length > 2097152L)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("文件大小在{0}M以内！", 2), false);
                    return;
                }
                string oldImage = _viewModel.EnterpriseImage;
                try
                {
                    string saveFileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(fileName);
                    string result = UploadImageManager.UploadImage(fileName, saveFileName);
                    _viewModel.EnterpriseImage = result;
                }
                catch (Exception ex)
                {
                    _viewModel.EnterpriseImage = oldImage;
                    Logger.Log(ex.Message, true, true, "BorderEnterprise_MouseLeftButtonDown");
                    ThirdLevelMenuButtonDialog.ShowMessage(this, ex.Message, false);
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. The result reaches _loadingWorker_RunWorkerCompleted through
        /// e.Result.
        /// </summary>
        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = Service.GetWebsiteEnterpriseDetails();
        }
        #region
        /// <summary>
        /// Runs on the UI thread. It rebuilds the grid rows from the service result or reports the
        /// error.
        /// </summary>
        void _loadingSubEnterpriseWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            var result = (BaseModel<WebsiteSubEnterpriseListModel>)e.Result;
            if (result.IsSuccess)
            {
                // The grid is cleared before refilling, so repeated refreshes don't duplicate
                // rows.
                _viewModel.Records.Clear();
                int index = 0;
                // Index is the 1-based row number: the first row gets 1 and the third gets 3. The
                // server field names are mapped to the record's shorter names.
                foreach (var model in result.Result.Rows)
                {
                    _viewModel.Records.Add(new SubEnterpriseRecord()
                    {
                        Id = model.Id,
                        Index = ++index,
                        Address = model.Address,
                        Email = model.Email,
                        Fax = model.Fax,
                        Mobile = model.MobilePhone,
                        Name = model.CompanyName,
                        Tel = model.Phone
                    });
                }
            }
            else
            {
                // Only result codes that App.Current.ShouldShowErrorMessage accepts are shown to
                // the user.
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }
            }
        }
        private void _loadingSubEnterpriseWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = Service.GetWebsiteSubEnterpriseList();
        }
        #endregion

        void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            var result = (BaseModel<WebsiteEnterpriseModel>)e.Result;
            if (result.IsSuccess)
            {
                SetViewModel(result.Result);
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }
            }
        }

        /// <summary>
        /// Reads the model from index 0 of the argument array. The service result is wrapped in a
        /// one-element array, and the completed handler unwraps it.
        /// </summary>
        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var args = (Object[])e.Argument;
            var model = (WebsiteEnterpriseModel)args[0];
            e.Result = new object[]{
                Service.EditWebsiteEnterprise(model)
            };

        }

        /// <summary>
        /// Hides the mask that BtnOk_Click showed. It closes with true only after a successful
        /// save.
        /// </summary>
        void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            var result = (BaseModel<Object>)((Object[])e.Result)[0];
            if (result.IsSuccess)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "保存成功！", true);
                ThirdLevelMenuButtonDialog.Close(this, true);
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(result.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                }
            }
        }

        /// <summary>
        /// Copies the loaded profile into the view model and the nested SEO settings, then sets the
        /// editor and the preview images.
        /// </summary>
        private void SetViewModel(WebsiteEnterpriseModel model)
        {
            _viewModel.LogoImage = model.Logo;
            _viewModel.WechatImage = model.QRCode;
            _viewModel.IconImage = model.Icon;
            _viewModel.EnterpriseImage = model.CompanyImage;
            _viewModel.Description = model.CompanyProfile;
            _viewModel.Website = model.Website;
            _viewModel.Name = model.CompanyName;
            _viewModel.Address = model.Address;
            _viewModel.Tel = model.Tel;
            _viewModel.Fax = model.Fax;
            _viewModel.Mail = model.Email;
            _viewModel.Mobile = model.Mobile;
            // Description raises no change notification, so the HTML editor is given the text
            // directly.
            TxtMainEditor.HtmlText = _viewModel.Description;
            var seoSettingViewModel = _viewModel.SeoSettingViewModel;
            seoSettingViewModel.IsAuto = model.Auto;
            seoSettingViewModel.Title = model.MetaTitle;
            seoSettingViewModel.Keywords = model.MetaKeywords;
            seoSettingViewModel.Description = model.MetaDescription;
            // An empty logo falls back to the packaged background image through a relative pack
            // path. A non-empty value has to be an absolute URL.
            if(string.IsNullOrEmpty(model.Logo))
            {
                ImageLogo.Source = new BitmapImage(new Uri("/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ImageLogo.Source = new BitmapImage(new Uri(model.Logo));
            }
            if(string.IsNullOrEmpty(model.QRCode))
            {
                ImageWechat.Source = new BitmapImage(new Uri("/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ImageWechat.Source = new BitmapImage(new Uri(model.QRCode));
            }
        }

        /// <summary>
        /// The reverse of SetViewModel. It first copies the editor's HTML into Description, because
        /// the editor is not bound to it, and then maps each field back to its server name.
        /// </summary>
        private WebsiteEnterpriseModel GetModel()
        {
            _viewModel.Description =  TxtMainEditor.HtmlText;
            var seoSettingViewModel = _viewModel.SeoSettingViewModel;
            return new WebsiteEnterpriseModel()
            {
                Logo = _viewModel.LogoImage,
                QRCode = _viewModel.WechatImage,
                Icon = _viewModel.IconImage,
                CompanyImage = _viewModel.EnterpriseImage,
                CompanyProfile = _viewModel.Description,
                Website = _viewModel.Website,
                CompanyName = _viewModel.Name,
                Address = _viewModel.Address,
                Tel = _viewModel.Tel,
                Fax = _viewModel.Fax,
                Email = _viewModel.Mail,
                Mobile = _viewModel.Mobile,
                Auto = seoSettingViewModel.IsAuto,
                MetaTitle = seoSettingViewModel.Title,
                MetaKeywords = BusinessHelper.GetKeywordsWithNormalizedComma(seoSettingViewModel.Keywords),
                MetaDescription = seoSettingViewModel.Description
            };
        }

        /// <summary>
        /// Closes with false and saves nothing.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        /// <summary>
        /// The mask shown here is hidden in _saveWorker_RunWorkerCompleted, whether the save
        /// succeeds or fails.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            var model = GetModel();
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }

        private void DataGridRow_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The record comes from the clicked button's row DataContext. If it isn't a
        /// SubEnterpriseRecord, nothing happens.
        /// </summary>
        private void ButtonOperationEdit_Click(object sender, RoutedEventArgs e)
        {
            var model = ((Button)sender).DataContext as SubEnterpriseRecord;

            if (model != null)
            {
                // Passes the record's Id. BtnAdd_Click passes null instead.
                SubEnterpriseAddDialog p = new SubEnterpriseAddDialog(model.Id);
                p.Owner = Application.Current.MainWindow;
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                // ShowDialog blocks until the dialog closes, so the mask covers only that time.
                // The list is reloaded afterwards whatever the dialog's result.
                p.ShowDialog();
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                RefreshSubEnterpriseList();
            }
        }

        /// <summary>
        /// Opens the same dialog with no id, then reloads the list after it closes.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            SubEnterpriseAddDialog p = new SubEnterpriseAddDialog(null);
            p.Owner = Application.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this,true);
            p.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            RefreshSubEnterpriseList();
        }

        /// <summary>
        /// Deletes at once with no confirmation. The service call runs on the UI thread, and the
        /// list is reloaded even when no record was found.
        /// </summary>
        private void ButtonOperationDelete_Click(object sender, RoutedEventArgs e)
        {
            var model = ((Button)sender).DataContext as SubEnterpriseRecord;

            if (model != null)
            {
                var result = Service.DeleteWebsiteSubEnterprise(model.Id);
                if (result.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "删除成功", true);
                }
                else
                {
                    if (App.Current.ShouldShowErrorMessage(result.Code))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, result.Msg, true);
                    }
                }

            }
            RefreshSubEnterpriseList();
        }
    }
    /// <summary>
    /// One grid row per sub-enterprise. Its auto-properties raise no change notifications, so rows
    /// are replaced on each reload rather than updated in place.
    /// </summary>
    public class SubEnterpriseRecord : ViewModelBase
    {

        public int Id { get; set; }

        public int Index { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Tel { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }
    }
}
