/*
 * Shows and edits the signed-in user's company and contact details, and submits them as a draft or
 * for review. Refresh reloads the user from the server off the UI thread, then Reset copies
 * App.Current.UserModel into a CompanyInfoViewModel and picks read-only or editable from the audit
 * state. Three image borders let the user pick a local file, which is held in memory and shown at
 * once. GetModel turns the view model back into a UserModel, sending local images as base64 and
 * server images as their URLs. The save buttons validate, send through Service.EditUserInfo and
 * then report to BackCallback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.Threading.Tasks;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// 公司信息 控件，给菜单界面使用、也可以给新建向导界面使用
    /// </summary>
    public partial class CompanyInfo : Grid, IRefreshable, IInitializable
    {
        /// <summary>
        /// Created once in the constructor and reused for the control's lifetime. It is also the
        /// DataContext, so each value written here reaches the bindings.
        /// </summary>
        private CompanyInfoViewModel _viewModel;
        /// <summary>
        /// Set only at the end of SetReadOnly. Every click handler checks it first and does nothing
        /// while it is true.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Makes Initialize run Refresh only on its first call.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Handlers are attached here, and only here, so they stay attached for the control's whole
        /// life. SetReadOnly only changes cursors, and each handler checks _isReadOnly itself.
        /// </summary>
        public CompanyInfo()
        {
            InitializeComponent();

            // The same instance goes into the field and into DataContext, so bindings and
            // code-behind always work on one object.
            this.DataContext = this._viewModel = new CompanyInfoViewModel();

            // The hand cursor is only the starting state; SetReadOnly later sets it to Arrow or
            // Hand to match the audit state.
            this.BorderCompanyLogo.Cursor = System.Windows.Input.Cursors.Hand;
            this.BorderCompanyLogo.MouseLeftButtonDown += BorderCompanyLogo_MouseLeftButtonDown;
            this.BorderWechart.Cursor = System.Windows.Input.Cursors.Hand;
            this.BorderWechart.MouseLeftButtonDown += BorderWechart_MouseLeftButtonDown;
            this.BorderBusinessLicense.Cursor = System.Windows.Input.Cursors.Hand;
            this.BorderBusinessLicense.MouseLeftButtonDown += BorderBusinessLicense_MouseLeftButtonDown;

            // Focus is set on Loaded and not in the constructor, because an element cannot take
            // keyboard focus before it is in the visual tree.
            this.Loaded += (sender, e) =>
            {
                this.TxtCompanyName.Focus();
            };

            // The watermark and hint text for the website box come from Util.DecryptString at
            // runtime, not from XAML.
            TxtWebsite.Watermark = Util.DecryptString("LAHgRchlgTyQm8v/jR6gmnx8pTFThPlqAax+YIqsOO4=");
            TxtWebsiteHint.Text = Util.DecryptString("9s1Wk9JwW6UD8kkGoHiHqhnhBYW0FPyBtiGCxsogScfMX0tmqRjJn1OoLIJoSbPt");
        }

        /// <summary>
        /// Set by the host screen. It gets true after a submission for review, and false after a
        /// draft save or when the read-only Back button is pressed. When null, the read-only layout
        /// hides the Back button.
        /// </summary>
        public Action<bool> BackCallback
        {
            get;
            set;
        }

        /// <summary>
        /// Must be called on the UI thread, because the continuation runs on the synchronization
        /// context captured when the call starts. completedCallback is never invoked here.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

            // RefreshUserInfo blocks, so it runs on CustomTaskScheduler.Current. The continuation
            // comes back to the UI thread before it touches any control.
            Task.Factory.StartNew<BaseModel<UserModel>>(() => { return App.Current.RefreshUserInfo(); }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {

                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    // t.Result rethrows as an AggregateException if RefreshUserInfo threw, and the
                    // loading mask has already been hidden by then. On success, Reset reads the
                    // refreshed App.Current.UserModel.
                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        this.Reset();
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg, "");
                    }
                }
            , TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Allows the control to be initialized lazily when first shown. Repeat calls do nothing;
        /// call Refresh directly to reload.
        /// </summary>
        public void Initialize(object data = null)
        {
            // The flag is set before Refresh starts, so a second call made while the first load is
            // still running does not start another one.
            if (!this._isInitialized)
            {
                this._isInitialized = true;

                Refresh(null);
            }
        }

        /// <summary>
        /// Picks a local image for the Wechart slot. The other two image handlers follow the same
        /// steps with their own view model fields and Image control.
        /// </summary>
        private void BorderWechart_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this._isReadOnly)
            {
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Const.OpenFileDialogImageFilter;
            if (dialog.ShowDialog() == true)
            {
                string file = dialog.FileName;
                FileInfo fi = new FileInfo(file);
                // Rejects files larger than Const.MaxImageSizeMB megabytes. For example, if that
                // value is 2, the limit is 2 × 1024 × 1024 = 2,097,152 bytes.
                if (fi.Length > Const.MaxImageSizeMB * 1024 * 1024)
                {
                    ShowMessage(String.Format("文件大小在{0}M以内！", 2));
                    return;
                }
                // The previous flag, path and stream are saved so the catch block can restore the
                // slot exactly as it was.
                bool originalHasWechat = this._viewModel.HasWechat;
                string originalWechatPath = this._viewModel.WechatPath;
                Stream originalWechatStream = this._viewModel.WechatStream;
                try
                {


                    // The whole file is copied into a MemoryStream so the file handle is closed
                    // when the using block ends. The stream is kept for the BitmapImage and later
                    // for GetModel's base64 encoding.
                    using (FileStream fs = System.IO.File.OpenRead(file))
                    {
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        MemoryStream ms = new MemoryStream(bytes);
                        this._viewModel.WechatStream = ms;
                    }
                    // The path is now local, with no "http" prefix. That prefix is how GetModel
                    // decides to encode the stream rather than send the path.
                    this._viewModel.HasWechat = true;
                    this._viewModel.WechatPath = file;

                    // Source is assigned only after EndInit succeeds. If decoding throws, the old
                    // image stays on screen, which matches the restored fields.
                    BitmapImage bi = new BitmapImage();

                    bi.BeginInit();
                    bi.StreamSource = this._viewModel.WechatStream;
                    bi.EndInit();
                    this.ImageWechart.Source = bi;

                }
                catch (Exception ex)
                {
                    // Restores the saved values so the view model never points at a file that
                    // could not be shown. The failure is logged, and no message is shown to the
                    // user.
                    this._viewModel.HasWechat = originalHasWechat;
                    this._viewModel.WechatPath = originalWechatPath;
                    this._viewModel.WechatStream = originalWechatStream;
                    Logger.Log(ex.Message, true, true, "BorderWechart_MouseLeftButtonDown");
                }
            }

        }

        /// <summary>
        /// Same steps as the Wechart handler, applied to the company logo fields and
        /// ImageCompanyLogo.
        /// </summary>
        private void BorderCompanyLogo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this._isReadOnly)
            {
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Const.OpenFileDialogImageFilter;
            if (dialog.ShowDialog() == true)
            {
                string file = dialog.FileName;
                FileInfo fi = new FileInfo(file);
                if (fi.Length > Const.MaxImageSizeMB * 1024 * 1024)
                {
                    ShowMessage(String.Format("文件大小在{0}M以内！", 2));
                    return;
                }
                // The saved values are put back in the catch block if reading or decoding the new
                // file fails.
                bool originalHasCompanyLogo = this._viewModel.HasCompanyLogo;
                string originalCompanyLogoPath = this._viewModel.CompanyLogoPath;
                Stream originalCompanyLogoStream = this._viewModel.CompanyLogoStream;
                try
                {


                    using (FileStream fs = System.IO.File.OpenRead(file))
                    {
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        MemoryStream ms = new MemoryStream(bytes);
                        this._viewModel.CompanyLogoStream = ms;
                    }
                    this._viewModel.HasCompanyLogo = true;
                    this._viewModel.CompanyLogoPath = file;
                    BitmapImage bi = new BitmapImage();

                    bi.BeginInit();
                    bi.StreamSource = this._viewModel.CompanyLogoStream;
                    bi.EndInit();
                    this.ImageCompanyLogo.Source = bi;
                }
                catch (Exception ex)
                {
                    // Rollback keeps flag, path and stream consistent with the logo that is still
                    // displayed.
                    this._viewModel.HasCompanyLogo = originalHasCompanyLogo;
                    this._viewModel.CompanyLogoPath = originalCompanyLogoPath;
                    this._viewModel.CompanyLogoStream = originalCompanyLogoStream;
                    Logger.Log(ex.Message, true, true, "BorderCompanyLogo_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Same steps as the Wechart handler, applied to the business licence fields and
        /// ImageBusinessLicense.
        /// </summary>
        private void BorderBusinessLicense_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this._isReadOnly)
            {
                return;
            }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Const.OpenFileDialogImageFilter;
            if (dialog.ShowDialog() == true)
            {
                string file = dialog.FileName;
                FileInfo fi = new FileInfo(file);
                if (fi.Length > Const.MaxImageSizeMB * 1024 * 1024)
                {
                    ShowMessage(String.Format("文件大小在{0}M以内！", 2));
                    return;
                }
                // Saved so a failed load leaves the licence slot unchanged.
                bool originalHasBusinessLicense = this._viewModel.HasBusinessLicense;
                string originalBusinessLicensePath = this._viewModel.BusinessLicensePath;
                Stream originalBusinessLicenseStream = this._viewModel.BusinessLicenseStream;
                try
                {

                    using (FileStream fs = System.IO.File.OpenRead(file))
                    {
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        MemoryStream ms = new MemoryStream(bytes);
                        this._viewModel.BusinessLicenseStream = ms;
                    }
                    this._viewModel.HasBusinessLicense = true;
                    this._viewModel.BusinessLicensePath = file;
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = this._viewModel.BusinessLicenseStream;
                    bi.EndInit();
                    this.ImageBusinessLicense.Source = bi;
                }
                catch (Exception ex)
                {
                    // Restores the licence slot; ImageBusinessLicense was not reassigned, so it
                    // still shows the old image.
                    this._viewModel.HasBusinessLicense = originalHasBusinessLicense;
                    this._viewModel.BusinessLicensePath = originalBusinessLicensePath;
                    this._viewModel.BusinessLicenseStream = originalBusinessLicenseStream;
                    Logger.Log(ex.Message, true, true, "BorderBusinessLicense_MouseLeftButtonDown");
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole form from App.Current.UserModel. Refresh calls it after a successful
        /// reload.
        /// </summary>
        public void Reset()
        {
            // Validation is switched off before loading, so the freshly loaded server values do
            // not show errors straight away.
            this.SetValidatable(false, true);

            this.SetViewModel();

            // The form starts read-only. Only the states listed in the switch unlock it; any other
            // state, including ones added later, stays locked.
            bool isReadOnly = true;

            // Audit.State is cast to UserStatus, so its numeric values must match the enum.
            UserStatus state = (UserStatus)(App.Current.UserModel.Audit.State);

            switch (state)
            {
                case UserStatus.Draft:
                case UserStatus.Failure:
                case UserStatus.FilesFailure:
                    isReadOnly = false;
                    break;
                default:
                    break;
            }

            // SetReadOnly runs after SetViewModel, so the Back button's visibility reflects the
            // BackCallback that is set at this moment.
            this.SetReadOnly(isReadOnly);



            // The state message is always copied, but it is shown only in the Failure state. In
            // Draft or FilesFailure it stays hidden even though the form is editable.
            this.TxtErrorInfo.Text = App.Current.UserModel.Audit.StateMsg;

            if (state == UserStatus.Failure)
            {
                this.TxtErrorInfo.Visibility = Visibility.Visible;
            }
            else
            {
                this.TxtErrorInfo.Visibility = Visibility.Collapsed;
            }

            // Scrolls back to the top, so a reload never leaves the user partway down the old
            // form.
            this.UserInfoWrapper.ScrollToTop();
        }

        /// <summary>
        /// Switches every input between editable and locked, and turns BtnSaveDraft into a Back
        /// button when locked.
        /// </summary>
        private void SetReadOnly(bool isReadOnly)
        {
            // Clears validation again, so errors from an earlier editable session do not stay on a
            // now locked form.
            this.SetValidatable(false, true);

            this.TxtCompanyName.IsReadOnly = isReadOnly;
            this.TxtCompanyIntroduction.IsReadOnly = isReadOnly;
            if (isReadOnly)
            {
                this.TxtIndustryName.Cursor = Cursors.Arrow;
                this.BorderCompanyLogo.Cursor = Cursors.Arrow;
                this.BorderWechart.Cursor = Cursors.Arrow;
                this.BorderBusinessLicense.Cursor = Cursors.Arrow;
            }
            else
            {
                this.TxtIndustryName.Cursor = Cursors.Hand;
                this.BorderCompanyLogo.Cursor = Cursors.Hand;
                this.BorderWechart.Cursor = Cursors.Hand;
                this.BorderBusinessLicense.Cursor = Cursors.Hand;
            }

            this.TxtWebsite.IsReadOnly = isReadOnly;

            this.TxtAddress.IsReadOnly = isReadOnly;

            this.TxtContacterName.IsReadOnly = isReadOnly;
            this.TxtContacterQQ.IsReadOnly = isReadOnly;
            this.TxtContacterMobile.IsReadOnly = isReadOnly;
            this.TxtContacterMobile2.IsReadOnly = isReadOnly;

            // In read-only mode BtnSaveDraft shows "返回" and acts as Back; BtnSaveDraft_Click uses
            // _isReadOnly to tell the two roles apart.
            if (isReadOnly)
            {
                this.Radio1.IsEnabled = false;
                this.Radio2.IsEnabled = false;

                this.BorderCompanyLogo.Cursor = Cursors.Arrow;
                this.BorderBusinessLicense.Cursor = Cursors.Arrow;

                this.BtnSaveDraft.Content = "返回";
                this.BtnSave.Visibility = Visibility.Collapsed;

                // With no BackCallback there is nowhere to go back to, so the button is hidden
                // instead.
                if (this.BackCallback == null)
                {
                    this.BtnSaveDraft.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.BtnSaveDraft.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.Radio1.IsEnabled = true;
                this.Radio2.IsEnabled = true;

                this.BorderCompanyLogo.Cursor = Cursors.Hand;
                this.BorderBusinessLicense.Cursor = Cursors.Hand;

                this.BtnSaveDraft.Content = "保存草稿";
                this.BtnSaveDraft.Visibility = Visibility.Visible;
                this.BtnSave.Visibility = Visibility.Visible;
            }

            // Set last, so click handlers see the new mode only after every control has been
            // updated.
            this._isReadOnly = isReadOnly;
        }

        /// <summary>
        /// Submits for review. It needs a full validation pass, an industry, and confirmation that
        /// the details cannot be changed afterwards.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // isSaveDraft is false here, so the view model applies its submit rules rather than
            // the draft rules.
            this.SetValidatable(true, false);
            if (this._viewModel.HasError)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, _viewModel.FirstErrorMessage, false);
                return;
            }

            // The model is built on the UI thread before the task starts, because GetModel reads
            // and writes the view model.
            var model = this.GetModel();

            // Industry is "" when no categories are set. That case is caught here, separately from
            // the view model errors.
            if (String.IsNullOrWhiteSpace(model.CompanyInfo.Industry))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "行业是必选项！", false);
                return;
            }

            // The dialog mask covers this control only while the blocking confirm dialog is open.
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            bool? dialogResult = MainWindow.Current.ShowDialog("公司信息提交审核后不可更改", "", "", "");
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            if (dialogResult == true)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                // The background task runs only after the user confirms.
                Task.Factory.StartNew<BaseModel<object>>(() =>
                {
                    BaseModel<object> result = Service.EditUserInfo(model, false);

                    // User info is reloaded even when the edit failed. That reload's own result is
                    // ignored, and only the edit result is reported.
                    App.Current.RefreshUserInfo();

                    return result;
                }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "提交成功", "我们会在24小时之内审核。", true);
                        // true tells the host that the data was submitted for review.
                        if (this.BackCallback != null)
                        {
                            this.BackCallback(true);
                        }
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg, "");
                    }
                }
                , TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Saves a draft, or acts as Back while the form is read-only.
        /// </summary>
        private void BtnSaveDraft_Click(object sender, RoutedEventArgs e)
        {
            // In read-only mode this button is "返回", so it only calls BackCallback(false) and
            // never saves.
            if (this._isReadOnly)
            {
                if (this.BackCallback != null)
                {
                    this.BackCallback(false);
                }

                return;
            }

            // isSaveDraft is true, so the view model can apply looser draft rules. Unlike submit,
            // there is no industry check and no confirmation.
            this.SetValidatable(true, true);
            if (!_viewModel.HasError)
            {
                var model = GetModel();

                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                // Same background pattern as submit. The only difference is the draft flag passed
                // to EditUserInfo.
                Task.Factory.StartNew<BaseModel<object>>(() =>
                {
                    BaseModel<object> result = Service.EditUserInfo(model, true);

                    App.Current.RefreshUserInfo();

                    return result;
                }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "保存成功", true);
                        if (this.BackCallback != null)
                        {
                            // false tells the host that only a draft was saved.
                            this.BackCallback(false);
                        }
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg, "");
                    }
                }
                , TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                string error = this._viewModel.FirstErrorMessage;
                ThirdLevelMenuButtonDialog.ShowMessage(this, error, false);
            }
        }

        /// <summary>
        /// Every call sets both flags, resets the view model's validation state and rebinds the
        /// form.
        /// </summary>
        private void SetValidatable(bool shouldValidate, bool isSaveDraft)
        {
            this._viewModel.IsSaveDraft = isSaveDraft;
            this._viewModel.ShouldValidate = shouldValidate;
            this._viewModel.Reset();
            // Assigning the same instance to DataContext raises no change, so it is cleared first
            // to force every binding to read its value again.
            this.DataContext = null;
            this.DataContext = this._viewModel;

        }

        /// <summary>
        /// Shows a message through the application's main window, which must be a MainWindow, or
        /// the cast throws.
        /// </summary>
        private void ShowMessage(string message)
        {
            ((MainWindow)(Application.Current.MainWindow)).ShowMessage(message, false);
        }

        /// <summary>
        /// Joins the non-blank parts with "-" in the order area code, number, extension. For
        /// example, "010", "1234567" and "89" give "010-1234567-89", and a blank area code gives
        /// "1234567-89".
        /// </summary>
        private string GetTel(string areaCode, string telephone, string extension)
        {
            string tel = "";
            if (!String.IsNullOrWhiteSpace(areaCode))
            {
                tel = areaCode;
            }
            if (!String.IsNullOrWhiteSpace(telephone))
            {
                if (!String.IsNullOrWhiteSpace(tel))
                {
                    tel = tel + "-" + telephone;
                }
                else
                {
                    tel = telephone;
                }
            }
            // The extension is tested with IsNullOrEmpty, unlike the other two parts, which use
            // IsNullOrWhiteSpace.
            if (!String.IsNullOrEmpty(extension))
            {
                if (!String.IsNullOrWhiteSpace(tel))
                {
                    tel = tel + "-" + extension;
                }
                else
                {
                    tel = extension;
                }
            }
            return tel;
        }

        /// <summary>
        /// Converts the view model into the UserModel sent to EditUserInfo. A path starting with
        /// "http" is an image already on the server and is sent as is; any other non-empty path is
        /// a file picked here, and its stream is sent as base64.
        /// </summary>
        private UserModel GetModel()
        {
            string companyLogoPath = this._viewModel.CompanyLogoPath;
            // An empty path is sent unchanged, so an empty image slot goes out empty.
            if (!String.IsNullOrEmpty(this._viewModel.CompanyLogoPath) && !this._viewModel.CompanyLogoPath.StartsWith("http"))
            {
                companyLogoPath = Util.GetImageBase64String(this._viewModel.CompanyLogoStream);
            }

            string wechartPath = this._viewModel.WechatPath;
            if (!String.IsNullOrEmpty(this._viewModel.WechatPath) && !this._viewModel.WechatPath.StartsWith("http"))
            {
                wechartPath = Util.GetImageBase64String(this._viewModel.WechatStream);
            }

            string businessLicensePath = this._viewModel.BusinessLicensePath;
            if (!String.IsNullOrEmpty(this._viewModel.BusinessLicensePath) && !this._viewModel.BusinessLicensePath.StartsWith("http"))
            {
                businessLicensePath = Util.GetImageBase64String(this._viewModel.BusinessLicenseStream);
            }

            // Writes the tidied name back into the view model, so the user sees it too. For
            // example, " 李 " becomes "李", and a single character then becomes "李经理".
            if (this._viewModel.ContacterName != null)
            {
                this._viewModel.ContacterName = BusinessHelper.RemoveWhiteSpace(this._viewModel.ContacterName);

                if (this._viewModel.ContacterName.Length == 1)
                {
                    this._viewModel.ContacterName += "经理";
                }
            }
            // Runs after the suffix step, so any "小姐" in the name, typed or not, becomes "女士".
            if (this._viewModel.ContacterName != null)
            {
                this._viewModel.ContacterName=this._viewModel.ContacterName.Replace("小姐", "女士");
            }
            // IndustryCategoryIndex is a 1-based count into IndustryCategories, and the Id at
            // index - 1 is sent. For example, with three categories and index 3, the Id of element
            // [2] is used. Sex is "1" for male and "2" otherwise.
            return new UserModel()
            {
                UserInfo=new User()
                {
                    Name=this._viewModel.ContacterName,
                    Sex = this._viewModel.IsMale ? "1" : "2",
                    Mobile = this._viewModel.ContacterMobile,
                    MobileBackup = this._viewModel.ContacterMobile2,
                    QQ = this._viewModel.ContacterQQ,
                },
                CompanyInfo=new Company()
                {
                    Name =this._viewModel.CompanyName,
                    Industry = (this._viewModel.IndustryCategories == null || this._viewModel.IndustryCategories.Length == 0) ? "" : this._viewModel.IndustryCategories[this._viewModel.IndustryCategoryIndex - 1].Id.ToString(),
                    Website = this._viewModel.Website,
                    Address = this._viewModel.Address,
                    CompanyLogo = companyLogoPath,
                    QRCode = wechartPath,
                    CompanyLicense = businessLicensePath,
                    Introduce = this._viewModel.CompanyIntroduction,
                }
            };
        }

        /// <summary>
        /// Copies App.Current.UserModel into the view model. It assumes CompanyInfo and UserInfo
        /// are both present.
        /// </summary>
        private void SetViewModel()
        {
            Company company = App.Current.UserModel.CompanyInfo;
            User user = App.Current.UserModel.UserInfo;
            this._viewModel.CompanyName = company.Name;
            this._viewModel.CompanyIntroduction = company.Introduce;
            this._viewModel.IndustryCategories = company.IndustryDesc;
            this._viewModel.Website = company.Website;
            this._viewModel.Address = company.Address;
            // The index is set to the array length, which selects the last and deepest category.
            // With no IndustryDesc, the previous index and description stay in place.
            if (company.IndustryDesc != null)
            {
                this._viewModel.IndustryCategoryIndex = company.IndustryDesc.Length;
                this._viewModel.IndustryDescription = BusinessHelper.GetIndustryDescription(company.IndustryDesc, company.IndustryDesc.Length);
            }
           
            this._viewModel.CompanyLogoPath = company.CompanyLogo;
            this._viewModel.BusinessLicensePath = company.CompanyLicense;
            this._viewModel.WechatPath = company.QRCode;
            this._viewModel.ContacterName = user.Name;
            this._viewModel.IsMale = user.Sex == "1";
            this._viewModel.ContacterMobile = user.Mobile;
            this._viewModel.ContacterMobile2 = user.MobileBackup;
            this._viewModel.ContacterQQ = user.QQ;

            // Only server URLs are downloaded into the Image controls, and only then is the slot
            // marked as holding an image. Has* flags are never cleared here, so one set in an
            // earlier session stays true.
            if (!String.IsNullOrEmpty(this._viewModel.CompanyLogoPath) && this._viewModel.CompanyLogoPath.StartsWith("http"))
            {
                this._viewModel.HasCompanyLogo = true;
                Util.ManualImageDownload(this.ImageCompanyLogo, this._viewModel.CompanyLogoPath);
            }

            if (!String.IsNullOrEmpty(this._viewModel.WechatPath) && this._viewModel.WechatPath.StartsWith("http"))
            {
                this._viewModel.HasWechat = true;
                Util.ManualImageDownload(this.ImageWechart, this._viewModel.WechatPath);
            }
            if (!String.IsNullOrEmpty(this._viewModel.BusinessLicensePath) && this._viewModel.BusinessLicensePath.StartsWith("http"))
            {
                this._viewModel.HasBusinessLicense = true;
                Util.ManualImageDownload(this.ImageBusinessLicense, this._viewModel.BusinessLicensePath);
            }
        }

        /// <summary>
        /// Opens the industry picker on the name box. It uses a Preview event, so the click is
        /// handled before the read-only text box receives it.
        /// </summary>
        private void TxtIndustryName_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this._isReadOnly)
            {
                return;
            }

            // Starts the picker from the current categories and index, so it opens on the
            // selection already made.
            IndustrySelector industrySelector = new IndustrySelector();
            industrySelector.Initialize(this._viewModel.IndustryCategories, this._viewModel.IndustryCategoryIndex);

            bool? dialogResult = ThirdLevelMenuButtonDialog.ShowDialog("行业选择", industrySelector, null, true, SizeToContent.Manual, 873, 480);
            

            // A cancelled dialog, or one confirmed with no categories, leaves the current industry
            // unchanged.
            if (dialogResult == true)
            {
                if (industrySelector.IndustryCategories != null && industrySelector.IndustryCategories.Length > 0)
                {
                    // The description is built from the selector's own array and index before they
                    // are stored, so all three values always describe the same selection.
                    this._viewModel.IndustryDescription= BusinessHelper.GetIndustryDescription(industrySelector.IndustryCategories, industrySelector.Index);
                    this._viewModel.IndustryCategories = industrySelector.IndustryCategories;
                    this._viewModel.IndustryCategoryIndex= industrySelector.Index;
                }
            }

        }

        /// <summary>
        /// Opens the system browser at an address that Util.DecryptString produces at runtime.
        /// </summary>
        private void HyperlinkMakeLogoOnLine_Click(object sender, RoutedEventArgs e)
        {
            Util.StartBrowser(Util.DecryptString("P7W8dIvNkRpPnSVXFrrWkbuM08Cda8HbwMGog1NJKPw="));
        }
    }
}
