/*
 * Holds the bindable name, QQ and enabled fields of the customer-service dialog, plus validation
 * state that WPF fills in by querying the IDataErrorInfo indexer when the dialog rebinds.
 */
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 新增或编辑线上客服面板视图模型
    /// </summary>
    internal class OnlineCustomServiceAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        private string _name;
        private string _qq;
        /// <summary>
        /// New entries start enabled.
        /// </summary>
        private bool _isEnabled = true;
        private bool _hasError;
        private string _firstErrorMessage;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        /// <summary>
        /// QQ
        /// </summary>
        public string QQ
        {
            get => _qq;
            set
            {
                _qq = value;
                OnPropertyChanged(nameof(QQ));
            }
        }
        /// <summary>
        /// 是否启用线上客服
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public bool HasError => _hasError;
        public string FirstErrorMessage => _firstErrorMessage;

        public void Reset()
        {
            // Only the flag is cleared, so FirstErrorMessage keeps its old text until a new error
            // overwrites it.
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// WPF calls this once per bound property, and it returns an empty string, meaning no
        /// error, whenever ShouldValidate is false.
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
                    }

                    // Only the first non-empty result after a Reset is kept, so later errors leave
                    // the stored message unchanged.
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
        /// Always empty, so WPF reports no error for the object as a whole.
        /// </summary>
        public string Error => "";
    }
}
