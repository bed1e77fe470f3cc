/*
 * Shows the signed-in user's account pages as a tab control: a company-information child form, a
 * password reset form with an SMS check-code countdown, and a view model that checks company and
 * contact fields through IDataErrorInfo. Saving runs through two BackgroundWorkers that call
 * Service.EditUserInfo off the UI thread, one as a draft and one as a final submission. Their
 * completion handlers hide the loading mask, reload the cached user info, put the home view back
 * into the host tab and then run SaveCompleteCallback. The view model keeps only the first failing
 * field's message until Reset, checks nothing unless ShouldValidate is set, and skips the
 * required-field rules when IsSaveDraft is true.
 */
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MarketingPlatform.Client.Home
{
    /// <summary>
    /// UserInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfo : TabControl, IRefreshable
    {
        /// <summary>
        /// 视图模型
        /// </summary>
        UserInfoViewModel _viewModel;

        /// <summary>
        /// 密码找回验证码是否已经发送
        /// </summary>
        bool _isResetPasswordRequestCodeSended;

        /// <summary>
        /// 密码找回验证码倒计时定时器
        /// </summary>
        DispatcherTimer _timerResetPasswordRequestCode;

        /// <summary>
        /// 密码找回验证码倒计时计数器
        /// </summary>
        int _counterResetPassword;

        /// <summary>
        /// 保存完成后回调
        /// </summary>

        public Action SaveCompleteCallback
        {
            // Both save completion handlers run this callback, and only after the save and the
            // user-info reload have both succeeded; a null value is allowed and simply skipped.
            get { return _saveCompleteCallback; }
            set { _saveCompleteCallback = value; }
        }

        /// <summary>
        /// 保存信息成功后回调
        /// </summary>
        Action _saveCompleteCallback;

        /// <summary>
        /// 保存信息后台进程
        /// </summary>
        BackgroundWorker _saveWorker;

        /// <summary>
        /// 保存信息草稿后台进程
        /// </summary>
        BackgroundWorker _saveDraftWorker;

        /// <summary>
        /// 标签栏索引
        /// </summary>
        TabItem _tabItemIndex;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tabItemIndex"></param>
        public UserInfo(TabItem tabItemIndex)
        {
            // InitializeComponent must run first, because it assigns the named elements such as
            // CompanyInfo that the last line of the constructor uses.
            InitializeComponent();
            // A single view model instance serves as both the DataContext and the field, so
            // bindings and code-behind read and write the same state.
            DataContext = _viewModel = new UserInfoViewModel();
            // Every way out of this control (save, cancel, password change, Refresh, the child's
            // back action) leaves by replacing this tab's Content with App.Current.Home.
            this._tabItemIndex = tabItemIndex;

            // The draft worker's DoWork passes true as the second argument of EditUserInfo. Both
            // workers expect a UserModel as their argument; DoWork casts it with "as", so any
            // other object reaches the service as null.
            _saveDraftWorker = new BackgroundWorker();
            _saveDraftWorker.DoWork += _saveDraftWorker_DoWork;
            _saveDraftWorker.RunWorkerCompleted += _saveDraftWorker_RunWorkerCompleted;

            // The final-submission worker is wired the same way, but its DoWork passes false to
            // EditUserInfo.
            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            // The child form's back action ignores the result it is given and always returns this
            // tab to the home view.
            this.CompanyInfo.BackCallback = (result) => { _tabItemIndex.Content = App.Current.Home; };
        }

        /// <summary>
        /// Completion handler for a final submission. It hides the loading mask before checking the
        /// outcome, so the mask clears on both success and failure.
        /// </summary>
        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
            var result = e.Result as BaseModel<object>;
            if (result.IsSuccess)
            {
                // After a successful submission the cached user info is reloaded before leaving,
                // so the home view is built from the updated account.
                MainWindow.Current.ShowMessage("提交成功", "我们会在24小时之内审核。", true);
                // 保存成功回到主页
                Common.Logger.Log("UserInfo.BtnSave_Click.RefreshUserInfo.", true, true, "_saveWorker_RunWorkerCompleted");
                // RefreshUserInfo runs synchronously on the UI thread. Navigation home and the
                // callback happen only when the reload succeeds; otherwise its error is shown and
                // this view stays open.
                var userModel = App.Current.RefreshUserInfo();
                if (userModel.IsSuccess == true)
                {
                    _tabItemIndex.Content = App.Current.Home;
                    if (_saveCompleteCallback != null)
                    {
                        _saveCompleteCallback();
                    }
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, userModel.Code, userModel.Msg, "");
                }
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg, "");
            }
        }

        /// <summary>
        /// DoWork runs on a worker thread, so it touches no UI element; it only calls the service
        /// and passes the returned BaseModel back through e.Result.
        /// </summary>
        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var result = Service.EditUserInfo(e.Argument as UserModel, false);

            e.Result = result;
        }

        /// <summary>
        /// Completion handler for a draft save. It follows the same steps as the submission
        /// handler, but shows an auto-closing "saved" message through the dialog helper instead of
        /// the review notice.
        /// </summary>
        private void _saveDraftWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

            var result = e.Result as BaseModel<object>;

            if (result.IsSuccess)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "保存成功", true);
                
                // 保存成功回到主页
                Common.Logger.Log("UserInfo.BtnSaveDraft_Click.RefreshUserInfo.", true, true, "_saveDraftWorker_RunWorkerCompleted");
                var userModel = App.Current.RefreshUserInfo();
                if (userModel.IsSuccess == true)
                {
                    _tabItemIndex.Content = App.Current.Home;
                    if (_saveCompleteCallback != null)
                    {
                        _saveCompleteCallback();
                    }
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, userModel.Code, userModel.Msg, "");
                }
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg, "");
            }
        }

        /// <summary>
        /// Same as the submission DoWork, except that EditUserInfo receives true for the draft
        /// save.
        /// </summary>
        private void _saveDraftWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var result = Service.EditUserInfo(e.Argument as UserModel, true);

            e.Result = result;
        }

        #region IRefreshable 成员

        /// <summary>
        /// Refresh never calls completedCallback; it only puts the home view back into the host
        /// tab.
        /// </summary>
        public void Refresh(Action completedCallback = null)
        {
            _tabItemIndex.Content = App.Current.Home;
        }

        #endregion IRefreshable 成员

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Clears the company child form, refills the mobile box with the login name, empties
            // the check code and the new password, and selects the first tab.
            CompanyInfo.Reset();
            Model.User userInfo = App.Current.UserModel.UserInfo;
            TxtMobile.Text = userInfo.LoginName;
            TxtCheckCode.Text = "";
            TxtResetPasswordPassword.Password = "";
            this.SelectedIndex = 0;
        }


        /// <summary>
        /// Calls that pass only a message bind to this overload rather than to the internal one
        /// with an optional autoClose parameter, because C# prefers the candidate that needs no
        /// default value. Those calls therefore show a non-closing message on the main window.
        /// </summary>
        private void ShowMessage(string message)
        {
            (Application.Current.MainWindow as MainWindow).ShowMessage(message, false);
        }

        /// <summary>
        /// 确定修改密码按钮单击事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The new password and the check code are read straight from the controls, not from
            // the view model.
            string newPassword = TxtResetPasswordPassword.Password;
            string checkCode = TxtCheckCode.Text;
            string message;
            // The check code is validated before the password, and the first failure is shown and
            // stops the handler, so no request reaches the server.
            if (!BusinessHelper.CheckCheckCode(checkCode, /*isSaveDraft = */false, out message))
            {
                ShowMessage(message);
                return;
            }
            if (!BusinessHelper.CheckPassword(newPassword, /*isNullable = */ true, /*isSaveDraft = */false, out message))
            {
                ShowMessage(message);
                return;
            }
            // Runs synchronously on the UI thread and identifies the account by the cached login
            // name, not by the mobile text box.
            var res = ServiceLogin.ResetPassword(App.Current.UserModel.UserInfo.LoginName, checkCode, newPassword);
            if (res.IsSuccess)
            {
                // Two arguments bind to the internal overload, so this success message uses the
                // masked, auto-closing dialog.
                ShowMessage("密码修改成功！", true);
                Common.Logger.Log("UserInfo.BtnOk_Click.RefreshUserInfo.", true, true, "BtnOk_Click");
                var userModel = App.Current.RefreshUserInfo();
                if (userModel.IsSuccess == true)
                {
                    _tabItemIndex.Content = App.Current.Home;
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, userModel.Code, userModel.Msg, "");
                }
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowErrorMessage(this, res.Code, res.Msg, "");
            }
        }

        /// <summary>
        /// 取消修改密码按钮单击事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only switches the tab back home; the password and check-code fields keep
            // their contents until Reset.
            _tabItemIndex.Content = App.Current.Home;
        }
        
        /// <summary>
        /// 获取密码找回验证码链接单击事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_TextBlockResetPassword_Click(object sender, RoutedEventArgs e)
        {
            // While a sent code's countdown is running, the flag is true and further clicks do
            // nothing.
            if (!_isResetPasswordRequestCodeSended)
            {
                var loginName = App.Current.UserModel.UserInfo.LoginName;
                // The timer is created once and reused, and its Tick handler is attached only on
                // creation, so repeated requests never stack handlers.
                if (_timerResetPasswordRequestCode == null)
                {
                    _timerResetPasswordRequestCode = new DispatcherTimer();
                    _timerResetPasswordRequestCode.Interval = TimeSpan.FromSeconds(1);
                    // Each second the counter drops by one. At zero or below, the link comes back,
                    // the counter hides, a new request is allowed and the timer stops. For
                    // example, a start value of 3 shows "3 秒", then "2 秒" and "1 秒", and the link
                    // returns on the third tick.
                    _timerResetPasswordRequestCode.Tick += (s, re) =>
                        {
                            //更新倒计时显示
                            if (--_counterResetPassword <= 0)
                            {
                                TextBlockResetPassword.Visibility = Visibility.Visible;
                                TextBlockResetPasswordCounter.Visibility = Visibility.Collapsed;
                                _isResetPasswordRequestCodeSended = false;
                                _timerResetPasswordRequestCode.Stop();
                            }
                            else
                            {
                                TextBlockResetPasswordCounter.Text = string.Format("{0} 秒", _counterResetPassword);
                            }
                        };
                }

                //连接服务器，获取短信验证码
                var result = ServiceLogin.SendForgotPasswordCheckCode(loginName);
                // On failure the flag stays false and the timer is not started, so the user can
                // ask for a code again straight away.
                if (result.IsSuccess == false)
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg, "");
                    return;
                }
                else
                {
                    _isResetPasswordRequestCodeSended = true;
                }
                // The counter is shown right away because the first tick only arrives after a full
                // one-second interval.
                _counterResetPassword = Const.CheckCodeTimeoutDefault;
                TextBlockResetPassword.Visibility = Visibility.Collapsed;
                TextBlockResetPasswordCounter.Visibility = Visibility.Visible;
                TextBlockResetPasswordCounter.Text = string.Format("{0} 秒", _counterResetPassword);
                _timerResetPasswordRequestCode.Start();
            }
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="message">消息</param>
        /// <param name="autoClose">自动关闭</param>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            // The modal dialog is owned by the main window, and this view's mask stays visible for
            // as long as ShowDialog blocks, then is hidden again.
            Window dialogMessage = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose);
            dialogMessage.Owner = Application.Current.MainWindow;
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            dialogMessage.ShowDialog();
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// 用户信息数据类(呈现/编辑都使用)，完成字段验证逻辑
    /// </summary>
    class UserInfoViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// 如果为 true，字段验证失败
        /// </summary>
        bool _hasError;

        /// <summary>
        /// 如果为 true，字段验证失败
        /// </summary>
        public bool HasError
        {
            // Set only by the indexer and cleared only by Reset, so it stays true after the user
            // corrects the field, until Reset runs.
            get { return _hasError; }
        }

        /// <summary>
        /// 第一项验证失败的消息
        /// </summary>
        string _firstErrorMessage;

        /// <summary>
        /// 第一项验证失败的消息
        /// </summary>
        public string FirstErrorMessage
        {
            // Holds the message of the first property that failed since the last Reset; later
            // failures do not replace it.
            get { return _firstErrorMessage; }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset()
        {
            // Only the flag is cleared; the old message text remains until the next failure
            // overwrites it.
            _hasError = false;
        }

        /// <summary>
        /// 如果为 true，需要校验字段
        /// </summary>
        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// 如果为 true，保存草稿
        /// </summary>
        internal bool IsSaveDraft { get; set; }

        #region 企业信息

        #region 属性（非校验）

        /// <summary>
        /// 公司名称
        /// </summary>
        string _companyName;

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                _companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }


        /// <summary>
        /// 网址
        /// </summary>
        string _website;

        /// <summary>
        /// 网址
        /// </summary>
        public string Website
        {
            get { return _website; }
            set
            {
                _website = value;
                OnPropertyChanged("Website");
            }
        }

        /// <summary>
        /// 地址
        /// </summary>
        string _address;

        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        /// <summary>
        /// 行业类别数组
        /// </summary>
        public TreeNode[] IndustryCategories { get; set; }

        /// <summary>
        /// 行业类别索引值
        /// </summary>
        public int IndustryCategoryIndex { get; set; }

        /// <summary>
        /// 行业描述
        /// </summary>
        string _industryDescription;

        /// <summary>
        /// 行业描述
        /// </summary>
        public string IndustryDescription
        {
            get { return _industryDescription; }
            set
            {
                _industryDescription = value;
                OnPropertyChanged("IndustryDescription");
            }
        }

        /// <summary>
        /// 公司介绍
        /// </summary>
        string _companyIntroduction;

        /// <summary>
        /// 公司信息字数统计
        /// </summary>
        int _companyIntroductionWordCount;

        /// <summary>
        /// 公司信息
        /// </summary>
        public string CompanyIntroduction
        {
            get { return _companyIntroduction; }
            set
            {
                _companyIntroduction = value;
                OnPropertyChanged("CompanyIntroduction");
                // The count is the raw Length, whitespace included, while validation trims first:
                // "  abc  " counts 7 here but is checked as 3.
                CompanyIntroductionWordCount = value == null ? 0 : value.Length;

            }
        }

        /// <summary>
        /// 公司信息字数统计
        /// </summary>
        public int CompanyIntroductionWordCount
        {
            get { return _companyIntroductionWordCount; }
            set
            {
                _companyIntroductionWordCount = value;
                OnPropertyChanged("CompanyIntroductionWordCount");
            }
        }

        /// <summary>
        /// 公司标志是否已经设置
        /// </summary>
        bool _hasCompanyLogo;

        /// <summary>
        /// 公司标志是否已经设置
        /// </summary>
        public bool HasCompanyLogo
        {
            get { return _hasCompanyLogo; }
            set
            {
                _hasCompanyLogo = value;
                OnPropertyChanged("HasCompanyLogo");
            }
        }

        /// <summary>
        /// 公司标志路径
        /// </summary>
        public string CompanyLogoPath { get; set; }

        /// <summary>
        /// 公司标志文件流
        /// </summary>
        public System.IO.Stream CompanyLogoSteam { get; set; }

        /// <summary>
        /// 营业执照是否已经设置
        /// </summary>
        bool _hasBusinessLicense;

        /// <summary>
        /// 营业执照是否已经设置
        /// </summary>
        public bool HasBusinessLicense
        {
            get { return _hasBusinessLicense; }
            set
            {
                _hasBusinessLicense = value;
                OnPropertyChanged("HasBusinessLicense");
            }
        }

        /// <summary>
        /// 营业执照路径
        /// </summary>
        public string BusinessLicensePath { get; set; }

        /// <summary>
        /// 营业执照文件流
        /// </summary>
        public System.IO.Stream BusinessLicenseStream { get; set; }

        #endregion 属性（非校验）

        #endregion 企业信息

        #region 个人信息

        #region 属性（非校验）

        /// <summary>
        /// 姓名
        /// </summary>
        string _contacterName;

        /// <summary>
        /// 姓名
        /// </summary>
        public string ContacterName
        {
            get { return _contacterName; }
            set
            {
                _contacterName = value;
                OnPropertyChanged("ContacterName");
            }
        }

        /// <summary>
        /// 性别
        /// </summary>
        bool _isMale = true;
        /// <summary>
        /// 性别
        /// </summary>
        public bool IsMale
        {
            get { return _isMale; }
            set
            {
                _isMale = value;
                OnPropertyChanged("IsMale");
            }
        }

        /// <summary>
        /// 区域代码
        /// </summary>
        string _contacterAreaCode;

        /// <summary>
        /// 区域代码
        /// </summary>
        public string ContacterAreaCode
        {
            get { return _contacterAreaCode; }
            set
            {
                _contacterAreaCode = value;
                OnPropertyChanged("ContacterAreaCode");
            }
        }

        /// <summary>
        /// 电话机号码
        /// </summary>
        string _contacterTel;

        /// <summary>
        /// 电话机号码
        /// </summary>
        public string ContacterTel
        {
            get { return _contacterTel; }
            set
            {
                _contacterTel = value;
                OnPropertyChanged("ContacterTel");
            }
        }

        /// <summary>
        /// 分机号码
        /// </summary>
        string _contacterExtension;

        /// <summary>
        /// 分机号码
        /// </summary>
        public string ContacterExtension
        {
            get { return _contacterExtension; }
            set
            {
                _contacterExtension = value;
                OnPropertyChanged("ContacterExtension");
            }
        }

        /// <summary>
        /// 手机
        /// </summary>
        string _contacterMobile;

        /// <summary>
        /// 手机
        /// </summary>
        public string ContacterMobile
        {
            get { return _contacterMobile; }
            set
            {
                _contacterMobile = value;
                OnPropertyChanged("ContacterMobile");
            }
        }

        /// <summary>
        /// 备用手机
        /// </summary>
        string _contacterMobile2;

        /// <summary>
        /// 备用手机
        /// </summary>
        public string ContacterMobile2
        {
            get { return _contacterMobile2; }
            set
            {
                _contacterMobile2 = value;
                OnPropertyChanged("ContacterMobile2");
            }
        }

        /// <summary>
        /// QQ
        /// </summary>
        string _contacterQQ;

        /// <summary>
        /// QQ
        /// </summary>
        public string ContacterQQ
        {
            get { return _contacterQQ; }
            set
            {
                _contacterQQ = value;
                OnPropertyChanged("ContacterQQ");
            }
        }

        #endregion 属性（非校验）

        #endregion 个人信息

        #region IDataErrorInfo 成员

        /// <summary>
        /// Validates one property per call and returns "" when it passes, when the name has no
        /// rule, or when ShouldValidate is false. Inside a case, later checks overwrite earlier
        /// ones, so the last failing check wins. For example, an empty CompanyName outside draft
        /// mode gets the required message, while a 120-character name passes that check and then
        /// gets the length message.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string message = "";
                if (ShouldValidate)
                {
                    switch (propertyName)
                    {
                        case "CompanyName":
                            // The required rule applies only outside draft mode, but the
                            // 100-character limit also applies to drafts.
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(this.CompanyName))
                                message = "“名称”是必填项！";
                            if (this.CompanyName != null && this.CompanyName.Length > 100)
                                message = "“名称”最长 100 个字符！";
                            break;
                        case "IndustryDescription":
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(this.IndustryDescription))
                                message = "“行业”是必选项！";
                            break;
                        case "Website":
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(this.Website))
                                message = "“网址”是必选项！";
                            // An empty website passes the format check, so its only message can
                            // come from the required rule above. A non-empty value must start with
                            // http, https or ftp followed by "://", and its host must contain at
                            // least one dot.
                            bool isUrl = string.IsNullOrWhiteSpace(this.Website) ||
                                System.Text.RegularExpressions.Regex.IsMatch(this.Website, @"^(http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,?^=%&:/~\+#]*[\w\-\?^=%&/~\+#])?$");
                            if (!isUrl)
                            {
                                message = "“网址”格式不正确";
                            }
                            break;
                        case "HasBusinessLicense":
                            if (!IsSaveDraft && !HasBusinessLicense)
                                message = "“营业执照”是必选项！";
                            break;
                        case "Address":
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(this.Address))
                                message = "“地址”是必填项！";
                            break;
                        case "CompanyIntroduction":
                            if (!IsSaveDraft)
                            {
                                // Checks the trimmed length against 100 to 800 inclusive: 99
                                // non-space characters fail and 100 pass. Drafts skip this rule
                                // entirely.
                                int len = CompanyIntroduction == null? 0: CompanyIntroduction.Trim().Length;
                                if (len < 100 || len > 800)
                                {
                                    message = "“介绍”内容在100-800字之间！";
                                }
                            }
                            break;
                        case "ContacterName":
                            if (!IsSaveDraft && string.IsNullOrEmpty(this.ContacterName))
                                message = "“姓名”是必填项！";
                            if (this.ContacterName != null && this.ContacterName.Length > 5)
                                message = "“姓名”最长 5 个字符！";
                            break;
                        case "ContacterAreaCode":
                            if (!IsSaveDraft && string.IsNullOrEmpty(this.ContacterAreaCode))
                                message = "“区号”是必填项！";
                            // The helper always assigns message through its out parameter, so the
                            // required message from the line above is always replaced. On failure
                            // the generic format text replaces it again; on success the helper's
                            // own text is returned. The telephone, mobile and QQ cases work the
                            // same way.
                            bool result = BusinessHelper.CheckAreaCode(this.ContacterAreaCode, IsSaveDraft, out message);
                            if (!result)
                                message = "“区号”格式不正确！";
                            break;
                        case "ContacterTel":
                            if (!IsSaveDraft && string.IsNullOrEmpty(this.ContacterTel))
                                message = "“号码”是必填项！";
                            result = BusinessHelper.CheckTel(this.ContacterTel, IsSaveDraft, out message);
                            if (!result)
                                message = "“号码”格式不正确！";
                            break;
                        case "ContacterExtension":
                            // An empty extension is never checked, in draft mode or not.
                            if (!string.IsNullOrEmpty(this.ContacterExtension))
                            {
                                result = BusinessHelper.CheckExtension(this.ContacterExtension, IsSaveDraft, out message);
                                if (!result)
                                {
                                    message = "“分机号码”格式不正确！";
                                }
                            }
                            break;
                        case "ContacterMobile":
                            if (!IsSaveDraft && string.IsNullOrEmpty(this.ContacterMobile))
                                message = "“手机”是必填项！";
                            result = BusinessHelper.CheckMobile(this.ContacterMobile, IsSaveDraft, out message);
                            if (!result)
                                message = "“手机”格式不正确！";
                            break;
                        case "ContacterMobile2":
                            // Passes true where the other checks pass IsSaveDraft, so the backup
                            // mobile number is treated the same in both modes. The duplicate check
                            // comes after and overrides any format message.
                            result = BusinessHelper.CheckMobile(this.ContacterMobile2, /*isNullable = */true, out message);
                            if (!result)
                                message = "“备用手机”格式不正确！";
                            if (!string.IsNullOrEmpty(this.ContacterMobile2)
                                && !string.IsNullOrEmpty(this.ContacterMobile)
                                && this.ContacterMobile == this.ContacterMobile2)
                                message = "“备用手机”与“手机”重复！";
                            break;
                        case "ContacterQQ":
                            if (!IsSaveDraft && string.IsNullOrEmpty(this.ContacterQQ))
                                message = "“QQ”是必填项！";
                            result = BusinessHelper.CheckQQ(this.ContacterQQ, IsSaveDraft, out message);
                            if (!result)
                                message = "“QQ”格式不正确！";
                            break;
                        default:
                            break;
                    }

                    // Only the first non-empty message since Reset is recorded; later ones are
                    // returned to the binding but not stored.
                    if (!_hasError && !string.IsNullOrEmpty(message))
                    {
                        _hasError = true;
                        _firstErrorMessage = message;
                    }
                }
                return message;
            }
        }

        /// <summary>
        /// Always empty, so no object-level error is ever reported; all messages come from the
        /// per-property indexer.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }

        #endregion IDataErrorInfo 成员
    }
}
