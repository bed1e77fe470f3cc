/*
 * Binding state for the category dialog, with IDataErrorInfo validation that stays off until
 * ShouldValidate is set. While validation is on, the indexer records the first non-empty message
 * it returns in HasError and FirstErrorMessage. Reset clears the flag so a new pass can record
 * again.
 */
using MarketingPlatform.Client.Model;
using System.Windows;
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    class ProductCategoryAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        public ProductCategoryAddDialogViewModel()
        {
        }

        string _parentColumnName;
        public string ParentColumnName
        {
            get
            {
                return _parentColumnName;
            }
            set
            {
                _parentColumnName = value;
                OnPropertyChanged("ParentColumnName");
            }
        }

        string _productCategory;
        public string ProductCategory
        {
            get
            {
                return _productCategory;
            }
            set
            {
                _productCategory = value;
                OnPropertyChanged("ProductCategory");
            }
        }

        /// <summary>
        /// New categories default to enabled.
        /// </summary>
        bool _isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        bool _hasError = false;
        public bool HasError
        {
            get
            {
                return _hasError;
            }
        }

        string _firstErrorMessage;
        public string FirstErrorMessage
        {
            get
            {
                return _firstErrorMessage;
            }
        }

        /// <summary>
        /// FirstErrorMessage is left as it is; it is only replaced when the next error is recorded.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; } = false;

        public string this[string propertyName]
        {
            get
            {
                string message = "";

                if (ShouldValidate)
                {
                    switch (propertyName)
                    {
                        case "ProductCategory":
                            break;
                    }

                    // Only the first error after a Reset is kept. Later messages are still
                    // returned to their bindings but do not overwrite FirstErrorMessage.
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
        /// No object-level error is ever reported; all messages come through the indexer.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }
    }
}
