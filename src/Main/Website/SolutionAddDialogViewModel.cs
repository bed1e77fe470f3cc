/*
 * Holds the fields of the solution add dialog and reports validation through IDataErrorInfo. The
 * display properties are read by bound controls, and the setters raise PropertyChanged so those
 * controls refresh. The SEO settings are a nested view model that is created with the instance and
 * exposed read-only. Validation only runs while ShouldValidate is true. During a pass, each
 * indexer call can record the first non-empty message into HasError and FirstErrorMessage, and
 * Reset clears the flag before the next pass.
 */
using MarketingPlatform.Client.Model;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// SolutionAddDialog的ViewModel
    /// </summary>
    class SolutionAddDialogViewModel : ViewModelBase, IDataErrorInfo
    {
        #region 页面展示信息属性

        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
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

        /// <summary>
        /// The collection is created once and only has a getter, so callers add and remove items in
        /// this same collection and existing bindings keep seeing it.
        /// </summary>
        private ObservableCollection<CodeNamePair> _columnList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 栏目可选项列表
        /// </summary>
        public ObservableCollection<CodeNamePair> ColumnList
        {
            get { return _columnList; }
        }

        private CodeNamePair _column;
        /// <summary>
        /// 栏目。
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

        private bool _isEnabled = true;
        /// <summary>
        /// 启用状态
        /// </summary>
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

        private string _image;
        /// <summary>
        /// 展示图片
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

        private string _abstract;
        /// <summary>
        /// 摘要
        /// </summary>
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

        private string _description;
        /// <summary>
        /// 解决方案描述
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            // The setter stores the value without raising PropertyChanged, so a value set from
            // code is not pushed to a bound control.
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Built together with the dialog and read-only, so the SEO fields are edited on this one
        /// nested instance.
        /// </summary>
        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();
        /// <summary>
        /// SEO信息
        /// </summary>
        public SeoSettingViewModel SeoSettingViewModel
        {
            get
            {
                return _seoSettingViewModel;
            }
        }

        #endregion

        #region 验证实现

        /// <summary>
        /// Latched by the indexer: once it is true it stays true until Reset is called, so only the
        /// first failing property's message is kept.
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
            // Clears only the flag; FirstErrorMessage keeps its old text until a later error
            // overwrites it.
            _hasError = false;
        }

        /// <summary>
        /// 是否允许验证
        /// </summary>
        internal bool ShouldValidate { get; set; }

        /// <summary>
        /// Bindings that validate through IDataErrorInfo call this indexer once per bound property.
        /// While ShouldValidate is false it returns an empty string for every property, so no error
        /// is shown before validation is switched on.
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
                        case "Title":
                            break;
                        default:
                            break;
                    }
                    // Records a message only if none has been recorded since the last Reset. For
                    // example, if property A and then property B both failed, FirstErrorMessage
                    // would hold A's message.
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
        /// The object-level error is always empty; errors are reported only per property, through
        /// the indexer.
        /// </summary>
        public string Error
        {
            get { return ""; }
        }
        #endregion
    }
}
