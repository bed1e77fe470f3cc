/*
 * Adds or edits one website SEO setting in a modal window. A nullable id passed to the constructor
 * selects the mode: when it is set, the Loaded handler fetches that setting on a background worker
 * and copies it into the nested SeoSettingViewModel. OK builds a WebsiteSeoSettingModel from the
 * view model and saves it on a second worker. On success the window closes with DialogResult true,
 * unless the save was asked to reset the form for another entry instead. Cancel and Close set
 * DialogResult false.
 */
namespace MarketingPlatform.Client.Website
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using Common;
    using Model;

    /// <summary>
    /// SeoSettingEditDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SeoSettingEditDialog : Window
    {
        #region Fields and Properties

        /// <summary>
        /// ViewModel。
        /// </summary>
        private SeoSettingEditDialogViewModel _viewModel;

        /// <summary>
        /// 后台工作线程,获取SEO设置详细信息。
        /// </summary>
        private BackgroundWorker _loadingWorker;

        /// <summary>
        /// 保存SEO设置信息的后台工作线程。
        /// </summary>
        private BackgroundWorker _saveWorker;

        /// <summary>
        /// 修改SEO设置时传入的ID。
        /// 若为null则为添加操作。
        /// </summary>
        private int? _id;

        #endregion

        #region Constructors

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="id">SEO设置的Id,添加时可为空,其余情况下为非空值。</param>
        public SeoSettingEditDialog(int? id = null)
        {
            this.InitializeComponent();

            this.DataContext = _viewModel = new SeoSettingEditDialogViewModel();

            // A null id means add. GetModel turns null into Id 0, and no load is started for it.
            _id = id;

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += new DoWorkEventHandler(_loadingWorker_DoWork);
            _loadingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_loadingWorker_RunWorkerCompleted);

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += new DoWorkEventHandler(_saveWorker_DoWork);
            _saveWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_saveWorker_RunWorkerCompleted);

            // Loading waits for the Loaded event, so the mask and the controls it updates already
            // exist when the fetch begins.
            this.Loaded += new RoutedEventHandler(SeoSettingEditDialog_Loaded);
        }

        #endregion

        #region Background Worker Event Handlers

        /// <summary>
        /// 后台获取SEO设置信息完成后，将数据绑定显示在编辑窗口里。
        /// </summary>
        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // The loading worker puts the service result in element 0 of an object array, and this
            // cast depends on that.
            BaseModel<WebsiteSeoSettingModel> model = (BaseModel<WebsiteSeoSettingModel>)((object[])e.Result)[0];

            if (model.IsSuccess)
            {
                WebsiteSeoSettingModel websiteSeoSettingModel = model.Result;

                // If the fetch fails, the form keeps its initial values and only the message is
                // shown, if the error code calls for one.
                SetViewModel(websiteSeoSettingModel);
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(model.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
                }
            }
        }

        /// <summary>
        /// 后台获取SEO设置详细信息。
        /// </summary>
        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reading _id.Value is valid only because the Loaded handler starts this worker when
            // _id has a value.
            e.Result = new object[] { Service.GetWebsiteSeoSettingDetails(_id.Value) };
        }

        /// <summary>
        /// 后台保存(添加/修改)SEO设置信息完成后：提示成功或者失败。
        /// </summary>
        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // Element 0 is the service result. Element 1 is the reset flag passed through
            // unchanged from RunWorkerAsync.
            object[] objs = (object[])e.Result;
            BaseModel<object> model = (BaseModel<object>)objs[0];

            if (model.IsSuccess)
            {
                // True keeps the window open and clears the form for another entry. False closes
                // the window. BtnOk always passes false.
                if ((bool)objs[1])
                {
                    Reset();
                }
                else
                {
                    // Setting DialogResult on a window opened with ShowDialog closes it and
                    // returns true to the caller.
                    this.DialogResult = true;
                }
            }
            else
            {
                if (App.Current.ShouldShowErrorMessage(model.Code))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, model.Msg, true);
                }
            }
        }

        /// <summary>
        /// 后台保存(添加/修改)SEO设置信息。
        /// </summary>
        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;
            
            e.Result = new object[] { Service.AddOrEditWebsiteSeoSetting((WebsiteSeoSettingModel)args[0]), args[1] };
        }

        #endregion

        #region Window Event Handlers

        /// <summary>
        /// 若为修改操作，则获取SEO设置信息并显示于界面上。
        /// 否则为添加操作,不进行数据加载操作。
        /// </summary>
        private void SeoSettingEditDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // In add mode nothing is fetched and the form starts with the view model's initial
            // values.
            if (_id.HasValue)
            {
                LoadingMask.Visibility = Visibility.Visible;

                _loadingWorker.RunWorkerAsync();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 刷新视图。
        /// </summary>
        public void Refresh()
        {
            
        }

        /// <summary>
        /// 重置数据。
        /// </summary>
        private void Reset()
        {
            // Reset clears the form by copying whatever a newly constructed WebsiteSeoSettingModel
            // holds into the view model.
            SetViewModel(new WebsiteSeoSettingModel());
        }

        /// <summary>
        /// 显示一个SEO设置实例对象的数据到编辑窗口中。
        /// </summary>
        /// <param name="model">SEO设置实例对象。</param>
        private void SetViewModel(WebsiteSeoSettingModel model)
        {
            // 根vm
            SeoSettingViewModel vm = _viewModel.SeoSettingViewModel;

            // The four fields map one-to-one onto GetModel's assignments, so a new field needs to
            // be added in both methods.
            vm.IsAuto = model.Auto;
            vm.Title = model.MetaTitle;
            vm.Keywords = model.MetaKeyword;
            vm.Description = model.MetaDesc;
        }

        /// <summary>
        /// 获取添加/修改SEO设置所需要的参数。
        /// </summary>
        /// <returns>SEO设置实例。</returns>
        private WebsiteSeoSettingModel GetModel()
        {
            // Id 0 is sent when adding; an edit sends the id the window was opened with.
            WebsiteSeoSettingModel model = new WebsiteSeoSettingModel
            {
                Id = _id == null ? 0 : _id.Value,                                     
            };

            // 根vm
            SeoSettingViewModel vm = _viewModel.SeoSettingViewModel;

            model.Auto = vm.IsAuto;
            model.MetaTitle = vm.Title;
            // Only the keywords get the comma normalisation, the title and description go out as
            // typed.
            model.MetaKeyword = BusinessHelper.GetKeywordsWithNormalizedComma(vm.Keywords);
            model.MetaDesc = vm.Description;
            
            return model;
        }
        
        #endregion

        #region Control Event Handlers

        /// <summary>
        /// 点击确定按钮:(添加/修改)SEO设置信息。
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;

            WebsiteSeoSettingModel model = GetModel();

            // The false flag makes a successful save close the window rather than reset it.
            _saveWorker.RunWorkerAsync(new object[] { model, false });
        }

        /// <summary>
        /// 取消。
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // This closes the window without saving.
            this.DialogResult = false;
        }

        /// <summary>
        /// 关闭按钮。
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        
        #endregion                      
    }

    /// <summary>
    /// SeoSettingEditDialog的ViewModel。
    /// </summary>
    class SeoSettingEditDialogViewModel : ViewModelBase
    {
        #region Fields and Properties

        private SeoSettingViewModel _seoSettingViewModel = new SeoSettingViewModel();
        /// <summary>
        /// The property has only a getter, so SetViewModel and GetModel always work on the same
        /// nested instance.
        /// </summary>
        public SeoSettingViewModel SeoSettingViewModel
        {
            get { return _seoSettingViewModel; }
        }
        #endregion
    }
}
