/*
 * Adds or edits a website solution in a modal dialog. On Loaded, a worker fetches the column list
 * and, when editing, the solution's details; the completed handler fills ColumnList and pushes the
 * details into the view model and controls through SetViewModel. Clicking the image box uploads a
 * chosen file and shows it. OK validates the fields, builds a WebsiteSolutionModel with GetModel
 * and saves it on a second worker, whose completed handler either closes with DialogResult true or
 * clears the form through Reset. LoadingMask covers the window while either worker runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// SolutionAddDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SolutionAddDialog
    {
        private SolutionAddDialogViewModel _viewModel;
        private BackgroundWorker _loadingWorker;
        private BackgroundWorker _saveWorker;
        /// <summary>
        /// Null when adding and the solution's Id when editing. It decides whether details are
        /// loaded, and it becomes the saved model's Id, which is 0 for a new solution.
        /// </summary>
        private int? _id;

        /// <summary>
        /// 构造函数 (添加编辑通用)
        /// </summary>
        /// <param name="id">添加时为null,编辑时为解决方案的Id</param>
        public SolutionAddDialog(int? id = null)
        {
            InitializeComponent();
            DataContext = _viewModel = new SolutionAddDialogViewModel();
            _id = id;

            _loadingWorker = new BackgroundWorker();
            _loadingWorker.DoWork += _loadingWorker_DoWork;
            _loadingWorker.RunWorkerCompleted += _loadingWorker_RunWorkerCompleted;

            _saveWorker = new BackgroundWorker();
            _saveWorker.DoWork += _saveWorker_DoWork;
            _saveWorker.RunWorkerCompleted += _saveWorker_RunWorkerCompleted;

            // Hooked outside design mode only, so the designer never triggers the service calls
            // that the load makes.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Loaded += SolutionAddDialog_Loaded;
            }
            
            // 注册图片点击事件
            BorderSolutionImage.Cursor = Cursors.Hand;
            BorderSolutionImage.MouseLeftButtonDown += BorderSolutionImage_MouseLeftButtonDown;
        }

        private void BorderSolutionImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 文件对话窗口
            var dialog = new OpenFileDialog {Filter = Const.OpenFileDialogImageFilter};
            // Cancelling the file picker leaves the current image unchanged.
            if (dialog.ShowDialog() != true) return;

            var file = dialog.FileName;

            // 校验大小
            var fileInfo = new FileInfo(file);
            // 2097152 bytes is 2 × 1024 × 1024, the 2 M limit that the message names; a larger
            // file is rejected before any upload.
            if (fileInfo.Length > 2097152)
            {
                ShowMessage(string.Format("文件大小在{0}M以内！", 2), false);
                return;
            }

            // 记录原图片，上传失败时恢复
            string oldImage = _viewModel.Image;

            try
            {
                // 上传图片
                string newFileName = "Image" + DateTime.Now.ToString("yyMMddHHmmssfff")
                               + Guid.NewGuid().ToString().Substring(0, 3) + Path.GetExtension(file);
                // file now holds what UploadImage returns, which is stored as Image and must form
                // an absolute Uri. If it does not, new Uri throws and the catch block restores the
                // previous image.
                file = UploadImageManager.UploadImage(file, newFileName);

                // 使用图片控件显示图片文件
                _viewModel.Image = file;
                ImageSolutionImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(file));

            }
            catch (Exception ex)
            {
                _viewModel.Image = oldImage;
                Logger.Log(ex.Message, true, true, "BorderSolutionImage_MouseLeftButtonDown");
                ShowMessage(ex.Message, false);
            }
        }

        private void _loadingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] result = new object[2];

            result[0] = Service.GetWebsiteColumnsByParentId(6, true);

            // When adding, result[1] stays null and a new solution defaults to enabled.
            if (_id.HasValue) result[1] = Service.GetWebsiteSolutionDetails(_id.Value);
            else _viewModel.IsEnabled = true;

            e.Result = result;
        }

        private void _loadingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            // 获取专栏列表
            var objects = (object[])e.Result;
            var model1 = (BaseModel<WebsiteColumnRecordModel[]>)objects[0];
            if (model1.IsSuccess)
            {
                // Unlike the service list, this list has no All entry, so it is cleared entirely.
                _viewModel.ColumnList.Clear();
                foreach (var p in model1.Result)
                {
                    var pair = new CodeNamePair
                    {
                        Name = p.Text,
                        Code = string.Format("{0}", p.Id)
                    };
                    _viewModel.ColumnList.Add(pair);
                }

                if (_viewModel.ColumnList.Count > 0)
                {
                    // Defaults to the first column; when editing, SetViewModel below then selects
                    // the solution's own column.
                    _viewModel.Column = _viewModel.ColumnList[0];
                }
            }
            else if (App.Current.ShouldShowErrorMessage(model1.Code))
            {
                ShowMessage(model1.Msg);
            }

            var model2 = (BaseModel<WebsiteSolutionModel>)objects[1];
            // model2 is null in add mode, so only an edit applies loaded details.
            if (model2 != null)
            {
                if (model2.IsSuccess)
                {
                    WebsiteSolutionModel solution = model2.Result;
                    SetViewModel(solution);
                }
                else if (App.Current.ShouldShowErrorMessage(model2.Code))
                {
                    ShowMessage(model2.Msg);
                }
            }     
        }

        private void _saveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Collapsed;

            object[] result = (object[])e.Result;
            var model1 = (BaseModel<object>)result[0];
            if (model1.IsSuccess)
            {
                // result[1] is the flag that BtnOk_Click passed in. It passes false, so a save
                // from it shows the success message and closes; true would instead clear the form
                // for another entry.
                if ((bool)result[1])
                {
                    Reset();
                }
                else
                {
                    ShowMessage("保存成功！", true);
                    // Setting DialogResult closes this modal window, and the caller's ShowDialog
                    // returns true.
                    DialogResult = true;
                }
            }
            else if (App.Current.ShouldShowErrorMessage(model1.Code))
            {
                ShowMessage(model1.Msg);
            }
        }

        private void _saveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;

            // The flag in args[1] is passed through unchanged so the completed handler can choose
            // between closing and resetting.
            e.Result = new[]
            {
                Service.AddOrEditWebsiteSolution((WebsiteSolutionModel) args[0]),
                args[1]
            };
        }

        private void SolutionAddDialog_Loaded(object sender, RoutedEventArgs e)
        {
            LoadingMask.Visibility = Visibility.Visible;
            _loadingWorker.RunWorkerAsync(); 
        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            // The message box is modal and owned by this dialog; MessageMask covers the dialog
            // until the message box closes.
            var dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose) { Owner = this };
            MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            MessageMask.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {
            // We need nothing.
        }

        #region 业务逻辑

        private void Reset()
        {
            // Applying an empty model clears every field and makes the image fall back to the
            // packaged background.
            SetViewModel(new WebsiteSolutionModel());
        }

        private void SetViewModel(WebsiteSolutionModel model)
        {
            _viewModel.Title = model.Title;                  //  解决方案名称
            _viewModel.Abstract = model.ContentInfo;         // 解决方案摘要
            _viewModel.Description = model.Desc;             // 解决方案详细
            _viewModel.Image = model.ImageUrl;               // 解决方案图片
            _viewModel.IsEnabled = model.State;              // 解决方案是否启用

            // NodeId is formatted the same way the column codes were built from Id, so an ordinal
            // match finds its column. Without a match, the current Column is left as it was.
            var id = string.Format("{0}", model.NodeId);
            foreach (var item in _viewModel.ColumnList)
            {
                if (item.Code.Equals(id, StringComparison.Ordinal))
                {
                    _viewModel.Column = item;
                    break;
                }
            }

            // An empty ImageUrl shows a packaged background; otherwise ImageUrl must be an
            // absolute URI for the Uri constructor.
            if (string.IsNullOrEmpty(model.ImageUrl))
            {
                ImageSolutionImage.Source = new System.Windows.Media.Imaging.BitmapImage(
                    new Uri("/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute)
                    );
            }
            else
            {
                ImageSolutionImage.Source = new System.Windows.Media.Imaging.BitmapImage(
                    new Uri(model.ImageUrl));
            }

            // The rich editor is filled directly, and GetModel copies its HtmlText back into
            // Description before saving.
            TxtMainEditor.HtmlText = model.Desc;

            var seo = _viewModel.SeoSettingViewModel;    // SEO选项
            seo.IsAuto = model.Auto;                     // 自动获取标题关键字描述
            seo.Title = model.MetaTitle;                 // SEO标题
            seo.Keywords = model.MetaKeyword;            // SEO关键字，以逗号分隔
            seo.Description = model.MetaDesc;            // 搜索结果中对网站的描述
        }

        /// <summary>
        /// 获取当前页面上的模型
        /// </summary>
        /// <returns></returns>
        private WebsiteSolutionModel GetModel()
        {
            // The editor's text is read back here, so Description matches the editor only at save
            // time.
            _viewModel.Description = TxtMainEditor.HtmlText;
            
            var model = new WebsiteSolutionModel
            {
                Id = _id ?? 0,                                  // 解决方案Id(不填为添加，填了为修改)
                Title = _viewModel.Title,                       // 解决方案名称
                ContentInfo = _viewModel.Abstract,              // 解决方案摘要
                Desc = _viewModel.Description,                  // 解决方案详细
                ImageUrl = _viewModel.Image,                   // 解决方案图片
                State = _viewModel.IsEnabled,                   // 解决方案是否启用
            };

            // 专栏
            int nodeId;
            // TryParse fails on a null Column or a non-numeric code, which leaves NodeId at its
            // default.
            if (int.TryParse(_viewModel.Column?.Code, out nodeId))
            {
                model.NodeId = nodeId;
            }

            // 使用SEO设置
            var seo = _viewModel.SeoSettingViewModel;
            model.Auto = seo.IsAuto;                     // 自动获取标题关键字描述
            model.MetaTitle = seo.Title;                 // SEO标题
            model.MetaKeyword = BusinessHelper.GetKeywordsWithNormalizedComma(seo.Keywords); // SEO关键字，以逗号分隔
            model.MetaDesc = seo.Description;            // 搜索结果中对网站的描述

            return model;
        }

        #endregion

        #region WPF

        /// <summary>
        /// 设置是否验证,并重置输入错误
        /// </summary>
        /// <param name="shouldValidate">是否应该验证输入</param>
        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;

            // Clearing and reassigning DataContext makes every binding re-read the view model, so
            // validation now runs across all bound fields.
            _viewModel.Reset();
            DataContext = null;
            DataContext = _viewModel;
        }

        #endregion

        #region WPF Event

        /// <summary>
        /// 确定按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            SetValidatable(true);
            // If there is any validation error, the first message is shown and nothing is saved.
            if (_viewModel.HasError)
            {
                ShowMessage(_viewModel.FirstErrorMessage);
                return;
            }

            // The mask stays up until the save worker's completed handler hides it.
            LoadingMask.Visibility = Visibility.Visible;

            var model = GetModel();
            _saveWorker.RunWorkerAsync(new object[]
            {
                model,
                false
            });
        }

        /// <summary>
        /// 取消按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result, discarding the entries.
            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
