/*
 * Holds the fields of an SEO task form (a search-engine flag, site address, keywords, and FTP and
 * server login details) as bindable properties, and validates three of them through
 * IDataErrorInfo. Each setter stores the value and then raises a property-changed notification, so
 * WPF bindings that validate on data errors query the indexer again. Validation runs only while
 * ShouldValidate is true. The indexer latches the first error it finds into HasError and
 * FirstErrorMessage, so a caller should call Reset, trigger validation, and only then read those
 * two values.
 */
namespace MarketingPlatform.Client.Seo
{
    using System.ComponentModel;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 任务信息视图模型类
    /// </summary>
    class TaskInfoViewModel : ViewModelBase, IDataErrorInfo
    {
        #region 字段及属性

        /// <summary>
        /// 所选搜索引擎
        /// </summary>
        private bool _hasSearchEngine;

        /// <summary>
        /// 网站域名
        /// </summary>
        private string _website;

        /// <summary>
        /// 关键词
        /// </summary>
        private string _keywords;

        /// <summary>
        /// FTP地址
        /// </summary>
        private string _ftpAddress;

        /// <summary>
        /// FTP端口
        /// </summary>
        private string _ftpPort;

        /// <summary>
        /// FTP账号
        /// </summary>
        private string _ftpAccount;

        /// <summary>
        /// FTP密码
        /// </summary>
        private string _ftpPassword;

        /// <summary>
        /// 服务器地址
        /// </summary>
        private string _serverAddress;

        /// <summary>
        /// 服务器账号
        /// </summary>
        private string _serverAccount;

        /// <summary>
        /// 服务器密码
        /// </summary>
        private string _serverPassword;

        /// <summary>
        /// 是否应该校验
        /// </summary>
        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// 获取或设置所选搜索引擎
        /// </summary>
        public bool HasSearchEngine
        {
            get
            {
                return _hasSearchEngine;
            }
            set
            {
                _hasSearchEngine = value;
                // The notified name comes from the lambda's member, so it matches the property
                // name. That name must match the case labels in the indexer (e.g.
                // "HasSearchEngine") for this property to be validated.
                OnPropertyChanged(GetMemberName(() => HasSearchEngine).Name);
            }
        }

        /// <summary>
        /// 获取或设置网站域名
        /// </summary>
        public string Website
        {
            get
            {
                return _website;
            }
            set
            {
                _website = value;
                OnPropertyChanged(GetMemberName(() => Website).Name);
            }
        }

        /// <summary>
        /// 获取或设置关键词
        /// </summary>
        public string Keywords
        {
            get
            {
                return _keywords;
            }
            set
            {
                _keywords = value;
                OnPropertyChanged(GetMemberName(() => Keywords).Name);
            }
        }

        /// <summary>
        /// 获取或设置FTP地址
        /// </summary>
        public string FtpAddress
        {
            get
            {
                return _ftpAddress;
            }
            set
            {
                _ftpAddress = value;
                OnPropertyChanged(GetMemberName(() => FtpAddress).Name);
            }
        }

        /// <summary>
        /// 获取或设置FTP端口
        /// </summary>
        public string FtpPort
        {
            get
            {
                return _ftpPort;
            }
            set
            {
                _ftpPort = value;
                OnPropertyChanged(GetMemberName(() => FtpPort).Name);
            }
        }


        /// <summary>
        /// 获取或设置FTP账号
        /// </summary>
        public string FtpAccount
        {
            get
            {
                return _ftpAccount;
            }
            set
            {
                _ftpAccount = value;
                OnPropertyChanged(GetMemberName(() => FtpAccount).Name);
            }
        }


        /// <summary>
        /// 获取或设置FTP密码
        /// </summary>
        public string FtpPassword
        {
            get
            {
                return _ftpPassword;
            }
            set
            {
                _ftpPassword = value;
                OnPropertyChanged(GetMemberName(() => FtpPassword).Name);
            }
        }

        /// <summary>
        /// 获取或设置服务器地址
        /// </summary>
        public string ServerAddress
        {
            get
            {
                return _serverAddress;
            }
            set
            {
                _serverAddress = value;
                OnPropertyChanged(GetMemberName(() => ServerAddress).Name);
            }
        }

        /// <summary>
        /// 获取或设置服务器账号
        /// </summary>
        public string ServerAccount
        {
            get
            {
                return _serverAccount;
            }
            set
            {
                _serverAccount = value;
                OnPropertyChanged(GetMemberName(() => ServerAccount).Name);
            }
        }

        /// <summary>
        /// 获取或设置服务器密码
        /// </summary>
        public string ServerPassword
        {
            get
            {
                return _serverPassword;
            }
            set
            {
                _serverPassword = value;
                OnPropertyChanged(GetMemberName(() => ServerPassword).Name);
            }
        }

        /// <summary>
        /// Latches to true on the first failing property and stays true until Reset, however many
        /// later properties pass.
        /// </summary>
        private bool _hasError = false;

        public bool HasError
        {
            get { return _hasError; }
        }

        /// <summary>
        /// Holds the message of the first failure since the last Reset. Later failures never
        /// overwrite it while _hasError is set.
        /// </summary>
        private string _firstErrorMessage = null;

        public string FirstErrorMessage
        {
            get { return _firstErrorMessage; }
        }

        /// <summary>
        /// Clears only the flag: FirstErrorMessage keeps its old text until the next failing
        /// property replaces it.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        #endregion 字段及属性

        /// <summary>
        /// Returns "" when the value is valid, when ShouldValidate is false, or for any property
        /// without a case here. So the FTP and server fields never produce an error.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = "";
                if (ShouldValidate)
                {
                    switch (propertyName)
                    {
                        case "HasSearchEngine":
                            // HasSearchEngine is a plain bool, so false is the only way this check
                            // fails.
                            if (!HasSearchEngine)
                            {
                                result = "“搜索引擎”是必选项！";
                            }
                            break;
                        case "Website":
                            // The whitespace test runs first, so a null Website never reaches
                            // Regex.IsMatch, which throws on null input.
                            if (string.IsNullOrWhiteSpace(Website))
                            {
                                result = "“网站域名”是必填项！";
                            }
                            else if (!Regex.IsMatch(Website, "^(http|ftp|https):\\/\\/[\\w\\-_]+(\\.[\\w\\-_]+)+([\\w\\-\\.,?^=%&:/~\\+#]*[\\w\\-\\?^=%&/~\\+#])?$"))
                            {
                                result = "“网站域名”格式不正确";
                            }
                            break;
                        case "Keywords":
                            if (string.IsNullOrWhiteSpace(Keywords))
                            {
                                result = "“关键词”是必填项！";
                            }
                            break;
                        default:
                            break;
                    }
                    // Only the first non-empty result since Reset is recorded. If both Website and
                    // Keywords are empty, whichever property the binding queries first provides
                    // FirstErrorMessage.
                    if (!_hasError && !string.IsNullOrEmpty(result))
                    {
                        _hasError = true;
                        _firstErrorMessage = result;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Always empty, so no object-level error is ever reported; errors surface only per
        /// property through the indexer.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }
    }
}
