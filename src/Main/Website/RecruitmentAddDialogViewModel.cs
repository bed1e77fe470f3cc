/*
 * Holds the state the recruitment dialog binds to. Each scalar setter stores its value and raises
 * OnPropertyChanged with the property name. Each option list is a get-only ObservableCollection
 * created once, which the dialog clears and refills in place, so bindings to the collection object
 * stay valid. Selections are CodeNamePair items taken from those lists. Description and the nested
 * SEO settings object raise no notification from this class; the dialog writes them directly.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// 招聘添加编辑框ViewModel
    /// </summary>
    public class RecruitmentAddDialogViewModel : ViewModelBase
    {
        #region Propertys
        /// <summary>
        /// Sent as the model's JobName.
        /// </summary>
        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 人数
        /// </summary>
        private int _count;
        /// <summary>
        /// Sent as JobNum. Being an int, it is never empty, and it starts at 0.
        /// </summary>
        public int Count
        {
            get { return _count; }
            set
            {
                _count = value;
                OnPropertyChanged("Count");
            }
        }

        /// <summary>
        /// No setter exists, so the instance is never replaced; the dialog only clears and refills
        /// it.
        /// </summary>
        ObservableCollection<CodeNamePair> _jobCategoryList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 工作性质列表
        /// </summary>
        public ObservableCollection<CodeNamePair> JobCategoryList
        {
            get { return _jobCategoryList; }
        }

        /// <summary>
        /// 工作性质
        /// </summary>
        private CodeNamePair _jobCategory;
        /// <summary>
        /// The dialog selects this by matching Name when loading and sends its Name as WorkType
        /// when saving.
        /// </summary>
        public CodeNamePair JobCategory
        {
            get { return _jobCategory; }
            set
            {
                _jobCategory = value;
                OnPropertyChanged("JobCategory");
            }
        }

        /// <summary>
        /// 年龄要求
        /// </summary>
        private string _ageRequirement;
        /// <summary>
        /// Free text sent as the model's Age.
        /// </summary>
        public string AgeRequirement
        {
            get { return _ageRequirement; }
            set
            {
                _ageRequirement = value;
                OnPropertyChanged("AgeRequirement");
            }
        }

        ObservableCollection<CodeNamePair> _provinceList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 省级列表
        /// </summary>
        public ObservableCollection<CodeNamePair> ProvinceList
        {
            get { return _provinceList; }
        }

        /// <summary>
        /// 省级
        /// </summary>
        private CodeNamePair _province;
        /// <summary>
        /// Changing the province in the dialog rebuilds CityList, and on save the Code of this item
        /// is sent as ProvinceId.
        /// </summary>
        public CodeNamePair Province
        {
            get { return _province; }
            set
            {
                _province = value;
                OnPropertyChanged("Province");
            }
        }

        ObservableCollection<CodeNamePair> _cityList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 市级列表
        /// </summary>
        public ObservableCollection<CodeNamePair> CityList
        {
            get { return _cityList; }
        }

        /// <summary>
        /// 市级
        /// </summary>
        private CodeNamePair _city;
        /// <summary>
        /// Its Code is sent as CityId and its Name as City.
        /// </summary>
        public CodeNamePair City
        {
            get { return _city; }
            set
            {
                _city = value;
                OnPropertyChanged("City");
            }
        }

        ObservableCollection<CodeNamePair> _educationList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 学历列表
        /// </summary>
        public ObservableCollection<CodeNamePair> EducationList
        {
            get { return _educationList; }
        }

        /// <summary>
        /// 学历
        /// </summary>
        private CodeNamePair _education;
        /// <summary>
        /// Sent by Name as the model's Edu.
        /// </summary>
        public CodeNamePair Education
        {
            get { return _education; }
            set
            {
                _education = value;
                OnPropertyChanged("Education");
            }
        }

        ObservableCollection<CodeNamePair> _paymentList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 薪资列表
        /// </summary>
        public ObservableCollection<CodeNamePair> PaymentList
        {
            get { return _paymentList; }
        }

        /// <summary>
        /// 薪资
        /// </summary>
        private CodeNamePair _payment;
        /// <summary>
        /// Sent by Name as the model's Salary.
        /// </summary>
        public CodeNamePair Payment
        {
            get { return _payment; }
            set
            {
                _payment = value;
                OnPropertyChanged("Payment");
            }
        }

        ObservableCollection<CodeNamePair> _workingExperienceList = new ObservableCollection<CodeNamePair>();
        /// <summary>
        /// 工作年限列表
        /// </summary>
        public ObservableCollection<CodeNamePair> WorkingExperienceList
        {
            get { return _workingExperienceList; }
        }

        /// <summary>
        /// 工作年限
        /// </summary>
        private CodeNamePair _workingExperience;
        /// <summary>
        /// Sent by Name as the model's WorkYear.
        /// </summary>
        public CodeNamePair WorkingExperience
        {
            get { return _workingExperience; }
            set
            {
                _workingExperience = value;
                OnPropertyChanged("WorkingExperience");
            }
        }


        /// <summary>
        /// 简介
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// SEO设置
        /// </summary>
        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();
        /// <summary>
        /// Get-only; the dialog reads and writes IsAuto, Title, Keywords and Description on this
        /// single instance.
        /// </summary>
        public SeoSettingViewModel SeoSettingViewModel
        {
            get { return _seoSettingViewModel; }
        }

        /// <summary>
        /// Starts true, so a new posting is enabled unless changed. SetViewModel overwrites it with
        /// the record's State, and GetModel sends it back as State.
        /// </summary>
        bool _isEnabled = true;
        /// <summary>
        /// 显示
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        #endregion
    }
}
