/*
 * Holds the editable state behind the enterprise info page: the sub-enterprise rows, the image
 * URLs, the contact fields, the profile text and a nested SEO settings view model. Every settable
 * property except Description raises PropertyChanged, so the code-behind keeps the HTML editor and
 * Description in step by hand. It also implements IDataErrorInfo, with a HasError flag that
 * latches during validation until Reset clears it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    class EnterpriseInfoViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Get-only. EnterpriseInfo clears and refills this instance after each sub-enterprise
        /// load.
        /// </summary>
        private ObservableCollection<SubEnterpriseRecord> _records = new ObservableCollection<SubEnterpriseRecord>();
        public ObservableCollection<SubEnterpriseRecord> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// Holds a URL, either loaded from the server or returned by an upload. Null or empty means
        /// no logo, and the view then shows a placeholder.
        /// </summary>
        private string _logoImage;
        public string LogoImage
        {
            get { return _logoImage; }
            set
            {
                _logoImage = value;
                OnPropertyChanged("LogoImage");
            }
        }

        private string _wechatImage;
        public string WechatImage
        {
            get { return _wechatImage; }
            set
            {
                _wechatImage = value;
                OnPropertyChanged("WechatImage");
            }
        }

        private string _iconImage;
        public string IconImage
        {
            get { return _iconImage; }
            set
            {
                _iconImage = value;
                OnPropertyChanged("IconImage");
            }
        }

        private string _enterpriseImage;
        public string EnterpriseImage
        {
            get { return _enterpriseImage; }
            set
            {
                _enterpriseImage = value;
                OnPropertyChanged("EnterpriseImage");
            }
        }

        /// <summary>
        /// This has no change notification. EnterpriseInfo writes it together with the editor in
        /// SetViewModel and reads the editor back in GetModel.
        /// </summary>
        public string Description { get; set; }

        private string _website;
        public string Website
        {
            get { return _website; }
            set
            {
                _website = value;
                OnPropertyChanged("Website");
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        private string _tel;
        public string Tel
        {
            get { return _tel; }
            set
            {
                _tel = value;
                OnPropertyChanged("Tel");
            }
        }

        private string _fax;
        public string Fax
        {
            get { return _fax; }
            set
            {
                _fax = value;
                OnPropertyChanged("Fax");
            }
        }

        private string _mail;
        public string Mail
        {
            get { return _mail; }
            set
            {
                _mail = value;
                OnPropertyChanged("Mail");
            }
        }

        private string _mobile;
        public string Mobile
        {
            get { return _mobile; }
            set
            {
                _mobile = value;
                OnPropertyChanged("Mobile");
            }
        }
        /// <summary>
        /// Created once and get-only. SetViewModel fills its fields and GetModel reads them.
        /// </summary>
        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();
        public SeoSettingViewModel SeoSettingViewModel
        {
            get { return _seoSettingViewModel; }
        }
        /// <summary>
        /// Once set to true, it stays true until Reset is called.
        /// </summary>
        private bool _hasError;
        public bool HasError
        {
            get { return _hasError; }
        }

        public void Reset()
        {
            _hasError = false;
        }

        /// <summary>
        /// The error flag can only be raised while this is true.
        /// </summary>
        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// WPF calls this for each bound property that validates through IDataErrorInfo, and any
        /// non-empty string it returns is shown as that property's error. The flag is raised only
        /// while ShouldValidate is on and a message is produced.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = "";
                if (ShouldValidate)
                {
                    if (!_hasError && !string.IsNullOrEmpty(result))
                    {
                        _hasError = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Always empty, so no object-level error is ever reported.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }
    }
}
