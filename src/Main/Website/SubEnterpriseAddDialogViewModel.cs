/*
 * Holds the six contact fields of the sub-enterprise dialog and reports validation through
 * IDataErrorInfo. Each property raises PropertyChanged when set, so the form follows the dialog's
 * SetViewModel and Reset. Validation runs only while ShouldValidate is true. The dialog turns it
 * on, calls Reset, and rebinds; the indexer then runs once per property and latches the first
 * non-empty message into HasError and FirstErrorMessage.
 */
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// SubEnterpriseAddDialog的ViewModel
    /// </summary>
    class SubEnterpriseAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        #region 页面展示信息属性

        private string _name;
        /// <summary>
        /// 公司名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        private string _address;
        /// <summary>
        /// 地址
        /// </summary>
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        private string _tel;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string Tel
        {
            get
            {
                return _tel;
            }
            set
            {
                _tel = value;
                OnPropertyChanged("Tel");
            }
        }

        private string _fax;
        /// <summary>
        /// 传真
        /// </summary>
        public string Fax
        {
            get
            {
                return _fax;
            }
            set
            {
                _fax = value;
                OnPropertyChanged("Fax");
            }
        }

        private string _email;
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }

        private string _mobile;
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile
        {
            get
            {
                return _mobile;
            }
            set
            {
                _mobile = value;
                OnPropertyChanged("Mobile");
            }
        }

        #endregion

        #region 验证实现

        /// <summary>
        /// Set only by the indexer and cleared only by Reset, so it covers one validation pass.
        /// </summary>
        bool _hasError = false;
        /// <summary>
        /// 是否存在非法值
        /// </summary>
        public bool HasError
        {
            get { return _hasError; }
        }

        string _firstErrorMessage;
        /// <summary>
        /// 第一个错误信息
        /// </summary>
        public string FirstErrorMessage
        {
            get { return _firstErrorMessage; }
        }

        /// <summary>
        /// 重置验证状态
        /// </summary>
        public void Reset()
        {
            // FirstErrorMessage is not cleared here, and its text is meaningful only while
            // HasError is true.
            _hasError = false;
        }

        /// <summary>
        /// 是否允许验证
        /// </summary>
        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// While ShouldValidate is false, every property reports no error, so fields show no errors
        /// before OK is pressed.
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
                        case "Name":
                            break;
                        default:
                            break;
                    }
                    // Only the first message after Reset is kept. Later failing properties still
                    // return their own message to the binding, but they do not replace
                    // FirstErrorMessage.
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
        /// Always empty; errors are reported only per property, through the indexer.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }
        #endregion
    }
}
