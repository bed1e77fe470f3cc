/*
 * Bindable state for the add/edit dialog: text fields, the column choices and selection, the
 * enabled flag, the image address and a nested SEO settings model. Most setters raise
 * PropertyChanged so bindings refresh. Description does not, since the dialog reads and writes it
 * alongside the editor itself. The IDataErrorInfo part keeps a sticky first-error flag. The dialog
 * calls Reset, turns on ShouldValidate and rebinds, then reads HasError and FirstErrorMessage.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website {
    class ChannelCooperationAddDialogViewModel : ViewModelBase, IDataErrorInfo {

        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public ObservableCollection<CodeNamePair> ColumnList {
            get {
                return _columnList;
            }
        }
        
        public CodeNamePair Column {
            get {
                return _column;
            }
            set {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

        public bool IsEnabled {
            get {
                return _isEnabled;
            }
            set {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Image {
            get {
                return _image;
            }
            set {
                _image = value;
                OnPropertyChanged("Image");
            }
        }

        public string Abstract {
            get {
                return _abstract;
            }
            set {
                _abstract = value;
                OnPropertyChanged("Abstract");
            }
        }

        /// <summary>
        /// The setter raises no change notification; the dialog copies this value to and from the
        /// rich-text editor itself.
        /// </summary>
        public string Description {
            get {
                return _description;
            }
            set {
                _description = value;
            }
        }

        /// <summary>
        /// Read-only; the same instance lasts for the dialog's life, and SetViewModel and GetModel
        /// copy the SEO fields into and out of it.
        /// </summary>
        public SeoSettingViewModel SeoSettingViewModel {
            get {
                return _seoSettingViewModel;
            }
        }

        #region IDataErrorInfo

        public bool HasError {
            get {
                return _hasError;
            }
        }

        public string FirstErrorMessage {
            get {
                return _firstErrorMessage;
            }
        }

        /// <summary>
        /// Clears only the flag; FirstErrorMessage keeps its last text until a new error replaces
        /// it.
        /// </summary>
        public void Reset() {
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; }
        
        /// <summary>
        /// This is the only place _hasError is set. It is raised for the first non-empty message
        /// while ShouldValidate is on, and stays raised until Reset.
        /// </summary>
        public string this[string propertyName] {
            get {
                string message = "";
                if (ShouldValidate) {
                    if (!_hasError && !String.IsNullOrEmpty(message)) {
                        _hasError = true;
                        _firstErrorMessage = message;
                    }
                }
                return message;
            }
        }

        public string Error {
            get { return ""; }
        }

        #endregion

        #region Fields

        private string _title;
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        private CodeNamePair _column;
        /// <summary>
        /// New entries start enabled.
        /// </summary>
        private bool _isEnabled = true;
        private string _image;
        private string _abstract;
        private string _description;
        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();

        //For validation
        private bool _hasError = false;
        private string _firstErrorMessage;

        #endregion
    }
}
