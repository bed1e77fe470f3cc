/*
 * Runs a modal dialog that creates or edits one recruitment posting. On Loaded it shows a loading
 * mask and starts a background worker that fetches the dropdown option lists and, when an id was
 * given, the stored record. The completion handler fills each view model list, selects its first
 * entry as a default, and then applies the record by matching names. Saving goes through a second
 * worker that sends the model built by GetModel and, depending on a flag passed with it, resets
 * the form or closes with DialogResult true. The option data kept in _selectList is reused when
 * the province changes, to rebuild the city list.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// RecruitmentAddDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RecruitmentAddDialog
    {
        /// <summary>
        /// A null Id means a new posting; a value means edit mode, in which the load step fetches
        /// that record and the save sends that Id. The workers are only wired here and started
        /// later from Loaded and the OK button.
        /// </summary>
        public RecruitmentAddDialog(int? Id = null)
        {
            ///
            /// InitializeComponent
            ///
            InitializeComponent();

            ///
            /// DataContext
            ///
            DataContext = _viewModel = new RecruitmentAddDialogViewModel();

            ///
            /// 初始化数据
            ///
            _id = Id;
            
            ///
            /// _loadingWorker
            ///
            _loadingWorker = new BackgroundWorker();
            // BackgroundWorker runs DoWork on a pool thread and raises RunWorkerCompleted on the
            // UI thread, so only the completed handlers touch controls and masks.
            _loadingWorker.DoWork += new DoWorkEventHandler(_loadingWorker_DoWork);
            _loadingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_loadingWorker_RunWorkerCompleted);

            ///
            /// _saveWorker
            ///
            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += new DoWorkEventHandler(_saveWorker_DoWork);
            _saveWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_saveWorker_RunWorkerCompleted);

            ///
            /// Loaded
            ///
            Loaded += new RoutedEventHandler(RecruitmentAddDialog_Loaded);
        }

        /// <summary>
        /// Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RecruitmentAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The mask stays up until _loadingWorker_RunWorkerCompleted collapses it.
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync();
        }

        /// <summary>
        /// _loadingWorker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Slot 0 always holds the option-list response; slot 1 stays null for a new posting,
            // which the completed handler reads as having no record to apply.
            object[] result = new object[2];
            //省市列表
            result[0] = Service.GetWebsiteRecruitmentSelectList();

            // For a new posting IsEnabled is set to true here on the worker thread, the same value
            // the view model already starts with.
            if (_id.HasValue)
            {
                //详情
                result[1] = Service.GetWebsiteRecruitmentDetails(_id.Value);
            }
            else _viewModel.IsEnabled = true;

            e.Result = result;
        }

        /// <summary>
        /// _loadingWorker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;
            object[] result = (object[])e.Result;

            #region selectList
            BaseModel<WebsiteRecruitmentSelectInfo> info = (BaseModel<WebsiteRecruitmentSelectInfo>)result[0];
            if (info.IsSuccess)
            {
                // Kept so ComboBoxProvince_SelectionChanged can look up the cities of another
                // province later without another service call.
                _selectList = info.Result;

                // Each list is cleared before refilling, and Code holds the option's Id as a
                // string, so an Id of 12 becomes "12". The first entry becomes the default
                // selection, which SetViewModel may replace when editing.
                _viewModel.JobCategoryList.Clear();
                foreach (WebsiteColumnRecordModel w in _selectList.Works)
                {
                    CodeNamePair c = new CodeNamePair()
                    {
                        Name = w.Text,
                        Code = string.Format("{0}", w.Id)
                    };
                    _viewModel.JobCategoryList.Add(c);
                }
                if (_viewModel.JobCategoryList.Count > 0)
                {
                    _viewModel.JobCategory = _viewModel.JobCategoryList[0];
                }

                _viewModel.ProvinceList.Clear();
                foreach (WebsiteRecruitmentProvinceInfo p in _selectList.Areas)
                {
                    CodeNamePair c = new CodeNamePair()
                    {
                        Name = p.Text,
                        Code = string.Format("{0}", p.Id)
                    };
                    _viewModel.ProvinceList.Add(c);
                }
                if (_viewModel.ProvinceList.Count > 0)
                {
                    // The city list is seeded from the first area's children so that it matches
                    // this default province.
                    _viewModel.Province = _viewModel.ProvinceList[0];

                    _viewModel.CityList.Clear();
                    foreach (WebsiteRecruitmentCityInfo c in _selectList.Areas[0].Children)
                    {
                        CodeNamePair cnp = new CodeNamePair()
                        {
                            Name = c.Text,
                            Code = string.Format("{0}", c.Id)
                        };
                        _viewModel.CityList.Add(cnp);
                    }
                    if (_viewModel.CityList.Count > 0)
                    {
                        _viewModel.City = _viewModel.CityList[0];
                    }
                }

                _viewModel.EducationList.Clear();
                foreach (WebsiteColumnRecordModel w in _selectList.Edus)
                {
                    CodeNamePair c = new CodeNamePair()
                    {
                        Name = w.Text,
                        Code = string.Format("{0}", w.Id)
                    };
                    _viewModel.EducationList.Add(c);
                }
                if (_viewModel.EducationList.Count > 0)
                {
                    _viewModel.Education = _viewModel.EducationList[0];
                }

                _viewModel.PaymentList.Clear();
                foreach (WebsiteColumnRecordModel w in _selectList.Salarys)
                {
                    CodeNamePair c = new CodeNamePair()
                    {
                        Name = w.Text,
                        Code = string.Format("{0}", w.Id)
                    };
                    _viewModel.PaymentList.Add(c);
                }
                if (_viewModel.PaymentList.Count > 0)
                {
                    _viewModel.Payment = _viewModel.PaymentList[0];
                }

                _viewModel.WorkingExperienceList.Clear();
                foreach (WebsiteColumnRecordModel w in _selectList.WorkYears)
                {
                    CodeNamePair c = new CodeNamePair()
                    {
                        Name = w.Text,
                        Code = string.Format("{0}", w.Id)
                    };
                    _viewModel.WorkingExperienceList.Add(c);
                }
                if (_viewModel.WorkingExperienceList.Count > 0)
                {
                    _viewModel.WorkingExperience = _viewModel.WorkingExperienceList[0];
                }
            }
            else if (App.Current.ShouldShowErrorMessage(info.Code))
            {
                ShowMessage(info.Msg);
            }
            #endregion
            #region details
            // Null for a new posting, so neither branch below runs and the form keeps the defaults
            // chosen above.
            BaseModel<WebsiteRecruitmentModel> detail = (BaseModel<WebsiteRecruitmentModel>)result[1];
            if (detail != null 
                && detail.IsSuccess)
            {
                WebsiteRecruitmentModel model = detail.Result;

                // This must come after the lists are filled, because SetViewModel picks each
                // selection by searching those lists.
                SetViewModel(model);
            }
            else if (detail != null 
                && App.Current.ShouldShowErrorMessage(detail.Code))
            {
                ShowMessage(detail.Msg);
            }
            #endregion
        }

        /// <summary>
        /// _saveWorker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the pair built in BtnOk_Click: the model to send and a bool reset
            // flag, which is passed through unchanged to the completion handler.
            object[] p = (object[])e.Argument;

            object[] result = new object[2];
            result[0] = Service.AddOrEditWebsiteRecruitment((WebsiteRecruitmentModel)p[0]);
            result[1] = p[1];
            e.Result = result;
        }

        /// <summary>
        /// _saveWorker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;
            var result = (object[])e.Result;
            BaseModel<object> info = (BaseModel<object>)result[0];
            if (info.IsSuccess)
            {
                // True clears the form for another entry and keeps the dialog open; false shows an
                // auto-closing message and then closes the dialog.
                if ((bool)result[1])
                {
                    Reset();
                }
                else
                {
                    ShowMessage("保存成功！", true);
                    // Setting DialogResult on a window opened with ShowDialog closes it and
                    // returns this value to the caller.
                    DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(info.Code))
            {
                ShowMessage(info.Msg);
            }
        }

        #region Dialog
        /// <summary>
        /// 提示框
        /// </summary>
        /// <param name="message"></param>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            // ShowDialog blocks until the message is dismissed, so MessageMask covers this dialog
            // only while the message is open.
            Window msg = new Dialog.DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, "", autoClose);
            msg.Owner = this;
            MessageMask.Visibility = Visibility.Visible;
            msg.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }
        #endregion

        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;

        private RecruitmentAddDialogViewModel _viewModel;
        /// <summary>
        /// Also becomes the saved model's Id, with 0 when it is null.
        /// </summary>
        private int? _id = null;
        private WebsiteRecruitmentSelectInfo _selectList = null;

        #region Refresh
        public void Refresh()
        {
        }
        #endregion

        #region Private Method
        private void Reset()
        {
            // Applies a fresh model. Its null names match no list entry, since ordinal Equals with
            // null is false, so the combo selections keep their current values.
            SetViewModel(new WebsiteRecruitmentModel());
        }
        /// <summary>
        /// Copies a record into the view model, editor and SEO settings. Each combo is matched by
        /// display Name with ordinal comparison, not by Code, and a name with no match leaves the
        /// previous selection. The city is searched in CityList as it stands when this runs.
        /// </summary>
        private void SetViewModel(WebsiteRecruitmentModel model)
        {
            _viewModel.Name = model.JobName;
            _viewModel.Description = model.Desc;
            _viewModel.Count = model.JobNum;
            _viewModel.AgeRequirement = model.Age;
            // The record's State is shown through IsEnabled.
            _viewModel.IsEnabled = model.State;

            foreach (var d in _viewModel.JobCategoryList)
            {
                if (d.Name.Equals(model.WorkType, StringComparison.Ordinal))
                {
                    _viewModel.JobCategory = d;
                    break;
                }
            }
            foreach (var d in _viewModel.ProvinceList)
            {
                if (d.Name.Equals(model.Province, StringComparison.Ordinal))
                {
                    _viewModel.Province = d;
                    break;
                }
            }
            foreach (var d in _viewModel.CityList)
            {
                if (d.Name.Equals(model.City, StringComparison.Ordinal))
                {
                    _viewModel.City = d;
                    break;
                }
            }
            foreach (var d in _viewModel.EducationList)
            {
                if (d.Name.Equals(model.Edu, StringComparison.Ordinal))
                {
                    _viewModel.Education = d;
                    break;
                }
            }
            foreach (var d in _viewModel.PaymentList)
            {
                if (d.Name.Equals(model.Salary, StringComparison.Ordinal))
                {
                    _viewModel.Payment = d;
                    break;
                }
            }
            foreach (var d in _viewModel.WorkingExperienceList)
            {
                if (d.Name.Equals(model.WorkYear, StringComparison.Ordinal))
                {
                    _viewModel.WorkingExperience = d;
                    break;
                }
            }

            // The editor is given the text too, because GetModel reads Description back from the
            // editor rather than from the view model.
            TxtMainEditor.HtmlText = model.Desc;
            
            SeoSettingViewModel seoSettingViewModel = _viewModel.SeoSettingViewModel;
            seoSettingViewModel.IsAuto = model.Auto;
            seoSettingViewModel.Title = model.MetaTitle;
            seoSettingViewModel.Keywords = model.MetaKeyword;
            seoSettingViewModel.Description = model.MetaDesc;
        }
        /// <summary>
        /// Builds the save payload. The editor HTML is copied into Description first, so edits made
        /// in the editor are the ones sent.
        /// </summary>
        private WebsiteRecruitmentModel GetModel()
        {
            _viewModel.Description = TxtMainEditor.HtmlText;

            SeoSettingViewModel seoSettingViewModel = _viewModel.SeoSettingViewModel;

            WebsiteRecruitmentModel model = new WebsiteRecruitmentModel();
            // A new posting is sent with Id 0.
            model.Id = _id ?? 0;
            model.JobName = _viewModel.Name;
            model.JobNum = _viewModel.Count;
            model.Age = _viewModel.AgeRequirement;
            model.Desc = _viewModel.Description;
            model.State = _viewModel.IsEnabled;
            // The null-conditional operators send null names and ids for any combo that has no
            // selection.
            model.WorkType = _viewModel.JobCategory?.Name;
            model.Province = _viewModel.Province?.Name;
            // ProvinceId and CityId take the Code strings, which are the numeric Ids formatted
            // during loading.
            model.ProvinceId = _viewModel.Province?.Code;
            model.City = _viewModel.City?.Name;
            model.CityId = _viewModel.City?.Code;
            model.Edu = _viewModel.Education?.Name;
            model.Salary = _viewModel.Payment?.Name;
            model.WorkYear = _viewModel.WorkingExperience?.Name;
            model.Auto = seoSettingViewModel.IsAuto;
            model.MetaTitle = seoSettingViewModel.Title;
            // Keywords pass through BusinessHelper to normalize their commas before they are sent.
            model.MetaKeyword = BusinessHelper.GetKeywordsWithNormalizedComma(seoSettingViewModel.Keywords);
            model.MetaDesc = seoSettingViewModel.Description;
            return model;
        }
        #endregion

        #region Button Clock
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The mask is collapsed again in _saveWorker_RunWorkerCompleted whether the save
            // succeeds or fails.
            LoadingMask.Visibility =  Visibility.Visible;
            var model = GetModel();

            // False asks the completion handler to close the dialog after a successful save
            // instead of resetting it.
            _saveWorker.RunWorkerAsync(new object[] {model, false});
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion

        #region Event Handler
        private void ComboBoxProvince_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int targetId;
            // The selected province's Code is parsed back to its Id and looked up in
            // _selectList.Areas. If parsing fails or no area matches, CityList is left unchanged.
            if (int.TryParse(_viewModel.Province.Code, out targetId))
            {
                foreach (WebsiteRecruitmentProvinceInfo p in _selectList.Areas)
                {
                    if (p.Id == targetId)
                    {
                        _viewModel.CityList.Clear();
                        foreach (WebsiteRecruitmentCityInfo c in p.Children)
                        {
                            _viewModel.CityList.Add(new CodeNamePair()
                                {
                                    Name = c.Text,
                                    Code = string.Format("{0}", c.Id)
                                });
                        }
                        if (_viewModel.CityList.Count > 0)
                        {
                            // The first city of the new province becomes the default selection.
                            _viewModel.City = _viewModel.CityList[0];
                        }
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
