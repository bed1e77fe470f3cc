/*
 * Holds the editable company profile and contact fields for a form, raising a change notification
 * from each setter that has a backing field, and validates them through the IDataErrorInfo
 * indexer. Validation runs only while ShouldValidate is set, and IsSaveDraft relaxes the
 * required-field checks while most length and format checks still apply. Each indexer call returns
 * the message for one property. The first non-empty message after Reset is latched into HasError
 * and FirstErrorMessage. A caller can therefore Reset, have every bound property queried, and then
 * read one summary error.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.IO;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client
{
    class CompanyInfoViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Set by the indexer on the first error after Reset and left true by later calls, whatever
        /// they return, until Reset runs again. The message that set it goes into
        /// _firstErrorMessage, which later errors do not replace while the flag is set.
        /// </summary>
        private bool _hasError;
        private string _firstErrorMessage;
        private string _companyName;
        private string _website;
        private string _address;
        private string _industryDescription;
        private string _companyIntroduction;
        private int _companyIntroductionWordCount;
        private bool _hasCompanyLogo;
        private bool _hasWechat;
        private bool _hasBusinessLicense;
        private string _contacterName;
        private string _contacterMobile;
        private string _contacterMobile2;
        private string _contacterQQ;

        public bool HasError { get { return _hasError; } }
        public string FirstErrorMessage { get { return _firstErrorMessage; } }

        /// <summary>
        /// Clears only the flag, so FirstErrorMessage keeps its old text until the next non-empty
        /// message after this call overwrites it.
        /// </summary>
        public void Reset()
        {
            _hasError = false;
        }

        /// <summary>
        /// While false, the indexer returns an empty string for every property and latches nothing.
        /// </summary>
        internal bool ShouldValidate { get; set; }
        /// <summary>
        /// When true, the required checks are skipped. The length and format checks on CompanyName,
        /// Website, ContacterName and ContacterMobile2 still run, and IsSaveDraft is passed on to
        /// the mobile and QQ helpers.
        /// </summary>
        internal bool IsSaveDraft { get; set; }
        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                _companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }
        public string Website
        {
            get { return _website; }
            set
            {
                _website = value;
                OnPropertyChanged("Website");
            }
        }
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
        /// These and the path and stream properties below are auto-properties that raise no change
        /// notification, so a binding sees a new value only when it reads the property again.
        /// </summary>
        public TreeNode[] IndustryCategories { get; set; }
        public int IndustryCategoryIndex { get; set; }
        public string IndustryDescription
        {
            get { return _industryDescription; }
            set
            {
                _industryDescription = value;
                OnPropertyChanged("IndustryDescription");
            }
        }
        public string CompanyIntroduction
        {
            get { return _companyIntroduction; }
            set
            {
                _companyIntroduction = value;
                OnPropertyChanged("CompanyIntroduction");
                // Counts characters of the untrimmed text, with null giving 0. For example, 99
                // characters plus 5 trailing spaces show 104, while the indexer trims and still
                // rejects the text.
                CompanyIntroductionWordCount = value?.Length ?? 0;
            }
        }
        public int CompanyIntroductionWordCount
        {
            get { return _companyIntroductionWordCount; }
            set
            {
                _companyIntroductionWordCount = value;
                OnPropertyChanged("CompanyIntroductionWordCount");
            }
        }

        public bool HasCompanyLogo
        {
            get { return _hasCompanyLogo; }
            set
            {
                _hasCompanyLogo = value;
                OnPropertyChanged("HasCompanyLogo");
            }
        }
        public string CompanyLogoPath { get; set; }
        public Stream CompanyLogoStream { get; set; }
        public bool HasWechat
        {
            get { return _hasWechat; }
            set
            {
                _hasWechat = value;
                OnPropertyChanged("HasWechat");
            }
        }
        public string WechatPath { get; set; }
        public Stream WechatStream { get; set; }
        public bool HasBusinessLicense
        {
            get { return _hasBusinessLicense; }
            set
            {
                _hasBusinessLicense = value;
                OnPropertyChanged("HasBusinessLicense");
            }
        }
        public string BusinessLicensePath { get; set; }
        public Stream BusinessLicenseStream { get; set; }

        public string ContacterName
        {
            get { return _contacterName; }
            set
            {
                _contacterName = value;
                OnPropertyChanged("ContacterName");
            }
        }
        private bool _isMale = true;
        public bool IsMale
        {
            get { return _isMale; }
            set
            {
                _isMale = value;
                OnPropertyChanged("IsMale");
            }
        }
        public string ContacterMobile
        {
            get { return _contacterMobile; }
            set
            {
                _contacterMobile = value;
                OnPropertyChanged("ContacterMobile");
            }
        }
        public string ContacterMobile2
        {
            get { return _contacterMobile2; }
            set
            {
                _contacterMobile2 = value;
                OnPropertyChanged("ContacterMobile2");
            }
        }
        public string ContacterQQ
        {
            get { return _contacterQQ; }
            set
            {
                _contacterQQ = value;
                OnPropertyChanged("ContacterQQ");
            }
        }

        /// <summary>
        /// Implements the IDataErrorInfo per-property lookup. Names without a case, such as IsMale
        /// or HasWechat, always give an empty message.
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
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(CompanyName))
                            {
                                message = "“名称”是必填项！";
                            }
                            // Runs after the required check, so it wins when both apply. For
                            // example, 101 spaces outside a draft are blank and longer than 100,
                            // and they produce the length message.
                            if (CompanyName?.Length > 100)
                            {
                                message = "“名称”最长 100 个字符！";
                            }
                            break;

                        case nameof(IndustryDescription):
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(IndustryDescription))
                            {
                                message = "“行业”是必选项！";
                            }
                            break;

                        case "Website":
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(Website))
                            {
                                message = "“网址”是必选项！";
                            }
                            else
                            {
                                // Only a non-empty value is matched, so in a draft a blank value
                                // passes. The pattern needs an http, https or ftp scheme and ://,
                                // then a host label of letters, digits, underscores or hyphens and
                                // at least one more dot-separated label. An optional tail may
                                // follow, but it must not end in a dot, comma or colon.
                                Regex re = new Regex("^(http|ftp|https):\\/\\/[\\w\\-_]+(\\.[\\w\\-_]+)+([\\w\\-\\.,?^=%&:/~\\+#]*[\\w\\-\\?^=%&/~\\+#])?$");
                                if (!string.IsNullOrWhiteSpace(Website) && !re.IsMatch(Website))
                                {
                                    message = "“网址”格式不正确";
                                }
                            }
                            break;

                        case "HasBusinessLicense":
                            // A bool has no blank state, so outside a draft a false value counts
                            // as the missing licence.
                            if (!IsSaveDraft && !HasBusinessLicense)
                            {
                                message = "“营业执照”是必选项！";
                            }
                            break;

                        case "Address":
                            if (!IsSaveDraft && string.IsNullOrWhiteSpace(Address))
                            {
                                message = "“地址”是必填项！";
                            }
                            break;

                        case "CompanyIntroduction":
                            if (!IsSaveDraft)
                            {
                                // Trims before counting and treats null as 0. Both ends are
                                // inclusive, so 100 and 800 pass while 99 and 801 fail. Drafts
                                // skip this check entirely.
                                var len = CompanyIntroduction?.Trim().Length ?? 0;
                                if (len < 100 || len > 800)
                                {
                                    message = "“介绍”内容在100-800字之间！";
                                }
                            }
                            break;

                        case "ContacterName":
                            // Uses IsNullOrEmpty, so a name made only of spaces passes this
                            // required check, unlike CompanyName. The length limit is checked only
                            // when this branch did not fire, so in a draft an empty name passes
                            // and a six-character name fails.
                            if (!IsSaveDraft && string.IsNullOrEmpty(ContacterName))
                            {
                                message = "“姓名”是必填项！";
                            }
                            else if (ContacterName?.Length > 5)
                            {
                                message = "“姓名”最长 5 个字符！";
                            }
                            break;

                        case "ContacterMobile":
                            if (!IsSaveDraft && string.IsNullOrEmpty(ContacterMobile))
                            {
                                message = "“手机”是必填项！";

                            }
                            if (!BusinessHelper.CheckMobile(ContacterMobile, IsSaveDraft, out message))
                            {
                                message = "“手机”格式不正确！";

                            }
                            break;

                        case "ContacterMobile2":
                            // The backup number always passes true as the second argument, which
                            // the primary number passes only for drafts, so it is judged the same
                            // way in every mode.
                            if (!BusinessHelper.CheckMobile(ContacterMobile2, true, out message))
                            {
                                message = "“备用手机”格式不正确！";
                            }
                            // Runs last, so a duplicate message replaces a format message. The
                            // comparison is exact, so the same digits with different spacing are
                            // not duplicates.
                            if (!string.IsNullOrEmpty(ContacterMobile2) && !string.IsNullOrEmpty(ContacterMobile) && ContacterMobile == ContacterMobile2)
                            {
                                message = "“备用手机”与“手机”重复！";
                            }
                            break;

                        case "ContacterQQ":
                            if (!IsSaveDraft && string.IsNullOrEmpty(ContacterQQ))
                            {
                                message = "“QQ”是必填项！";
                            }
                            if (!BusinessHelper.CheckQQ(ContacterQQ, IsSaveDraft, out message))
                            {
                                message = "“QQ”格式不正确！";
                            }
                            break;

                        default:
                            break;
                    }
                    // Latches only the first error after Reset. If CompanyName and then Address
                    // both fail, FirstErrorMessage holds the CompanyName message, whatever is
                    // checked later.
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
        /// The object-level error is always empty, so every message comes from the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return "";
            }
        }
    }
}
