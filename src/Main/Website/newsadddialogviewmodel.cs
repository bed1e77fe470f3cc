/*
 * Holds the editable state of the news dialog and raises a change notification from every property
 * setter, even when the value is unchanged. ColumnList and SeoSettingViewModel are created once
 * and exposed only through getters, so callers change their contents instead of replacing them.
 * The IDataErrorInfo part checks properties only while ShouldValidate is set. HasError records
 * whether any checked property returned a message since the last Reset.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MarketingPlatform.Client.Website
{
    class NewsAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        private string _title;
        private string _author;
        private string _from;
        private string _abstract;
        private string _description;
        /// <summary>
        /// Filled by the dialog after loading. The instance is never replaced, so bindings to it
        /// stay attached.
        /// </summary>
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        private CodeNamePair _column;

        /// <summary>
        /// Starts as true, so a new item is enabled unless a loaded model or the form sets
        /// otherwise.
        /// </summary>
        private bool _isEnabled = true;

        private string _image;
        private bool _isHot;
        private bool _isNew;

        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                _author = value;
                OnPropertyChanged("Author");
            }
        }

        public string From
        {
            get
            {
                return _from;
            }
            set
            {
                _from = value;
                OnPropertyChanged("From");
            }
        }

        public string Abstract
        {
            get
            {
                return _abstract;
            }
            set
            {
                _abstract = value;
                OnPropertyChanged("Abstract");
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public ObservableCollection<CodeNamePair> ColumnList
        {
            get
            {
                return _columnList;
            }
        }

        /// <summary>
        /// Expected to be one of the ColumnList instances, since the dialog selects by taking an
        /// item from that list.
        /// </summary>
        public CodeNamePair Column
        {
            get
            {
                return _column;
            }
            set
            {
                _column = value;
                OnPropertyChanged("Column");
            }
        }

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

        /// <summary>
        /// Holds the uploaded or loaded image address that the dialog saves as ImageUrl.
        /// </summary>
        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                OnPropertyChanged("Image");
            }
        }

        public bool IsHot
        {
            get
            {
                return _isHot;
            }
            set
            {
                _isHot = value;
                OnPropertyChanged("IsHot");
            }
        }

        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                _isNew = value;
                OnPropertyChanged("IsNew");
            }
        }

        public SeoSettingViewModel SeoSettingViewModel
        {
            get
            {
                return _seoSettingViewModel;
            }
        }

        #region Error
        /// <summary>
        /// Set by the indexer once a checked property yields a non-empty message. Only Reset clears
        /// it.
        /// </summary>
        private bool _hasError;

        public bool HasError
        {
            get
            {
                return _hasError;
            }
        }

        public void Reset()
        {
            _hasError = false;
        }

        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// With ShouldValidate false, every property reports no error. When it is true, an empty
        /// result means valid, and the first non-empty result sets _hasError, which then stays set.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = string.Empty;

                if (ShouldValidate == true)
                {
                    switch (propertyName)
                    {
                        case "Title":
                            break;
                    }

                    if (_hasError == false && result != string.Empty)
                    {
                        _hasError = true;
                    }
                }

                return result;
            }
        }


        /// <summary>
        /// The object-level error is always empty; any messages come from the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
