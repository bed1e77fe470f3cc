/*
 * Form dialog for submitting a new SEO task. The website, keywords, FTP and server fields live in
 * a TaskInfoViewModel used as the DataContext, while the search engines are picked with check
 * boxes. Saving turns validation on, stops at the first error, and builds a SeoTaskModel from the
 * view model and the checked boxes. That model is sent through Service.AdSeoTask on a background
 * scheduler, and the reply is handled on the UI thread, where success closes the dialog with true.
 * Check box clicks keep the view model's HasSearchEngine flag in step with the engine selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Core.Utilities;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client.Seo
{
    /// <summary>
    /// 任务详情
    /// </summary>
    public partial class TaskInfo
    {
        private TaskInfoViewModel _viewModel;

        /// <summary>
        /// 保存完成的回调函数
        /// </summary>
        public Action SaveCompleteCallback { get; internal set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public TaskInfo()
        {
            InitializeComponent();

            DataContext = _viewModel = new TaskInfoViewModel();

            TxtDomain.Watermark = Util.DecryptString(""); // 可输入多个域名，换行分隔
            TxtDomainHint.Text = Util.DecryptString(""); // 最多可输入 {0} 个域名

        }

        /// <summary>
        /// 设置是否只读
        /// </summary>
        /// <param name="isReadOnly">是否只读</param>
        private void SetReadOnly(bool isReadOnly)
        {
            // Walks every logical child of the form. Text boxes become read-only and check boxes
            // are disabled; all other elements are left as they are.
            IEnumerable<DependencyObject> textBoxList = TreeHelper.FindLogicalChildren<DependencyObject>(this);
            foreach (DependencyObject p in textBoxList)
            {
                WatermarkTextBox textBox = p as WatermarkTextBox;
                if (textBox != null)
                {
                    textBox.IsReadOnly = isReadOnly;
                    continue;
                }
                CheckBox checkBox = p as CheckBox;
                if (checkBox != null)
                {
                    checkBox.IsEnabled = !isReadOnly;
                }
            }
        }

        /// <summary>
        /// 重置表单
        /// </summary>
        private void Reset()
        {
            // Validation is switched off, and its errors cleared, before the fields are emptied.
            SetValidatable(false);

            IEnumerable<DependencyObject> textBoxList = TreeHelper.FindLogicalChildren<DependencyObject>(this);
            foreach (DependencyObject p in textBoxList)
            {
                WatermarkTextBox textBox = p as WatermarkTextBox;
                if (textBox != null)
                {
                    textBox.Text = "";
                    continue;
                }
                CheckBox checkBox = p as CheckBox;
                if (checkBox != null)
                {
                    checkBox.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 设置表单是否可验证
        /// </summary>
        /// <param name="shouldValidate">是否可验证</param>
        private void SetValidatable(bool shouldValidate)
        {
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset(); // 清除错误
            // 重新加载验证提示小红点
            DataContext = null;
            // Setting DataContext to null and back detaches and reattaches every binding on the
            // form, so the controls re-read the view model and its current errors.
            DataContext = _viewModel;
        }

        /// <summary>
        /// 获取模型
        /// </summary>
        /// <returns></returns>
        private SeoTaskModel GetModel()
        {
            // Takes the Tag of each checked engine box, comma-joined in panel order. The test
            // IsChecked == true leaves out unchecked and indeterminate boxes, and when no box is
            // checked the result is an empty string.
            string searchEngine = string.Join(",", SearchEngineWrapper.Children
                .OfType<CheckBox>().Where(p => p.IsChecked == true).Select(p => p.Tag.ToString()));

            // Keywords are entered one per line. The text is split on CR and LF, blank lines are
            // dropped, entries are trimmed, and duplicates are removed ignoring case, keeping the
            // first spelling. For example, the lines "seo", " SEO ", "" and "web" become
            // "seo,web".
            string keywords = string.Join(",", _viewModel.Keywords.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToArray());

            int? ftpPort = null;
            int port;
            // A blank port is sent as null, and "21" becomes 21; int.TryParse also accepts
            // surrounding spaces. Anything else, such as "21a", shows a message and makes the
            // method return null.
            if (!string.IsNullOrWhiteSpace(_viewModel.FtpPort))
            {
                if (int.TryParse(_viewModel.FtpPort, out port))
                {
                    ftpPort = port;
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "“端口”输入不正确！只能输入数字。", false);
                    return null;
                }
            }

            return new SeoTaskModel
            {
                SearchEngine = searchEngine,
                Website = _viewModel.Website?.Trim(),
                Keywords = string.Join(",", keywords),
                FtpAddress = _viewModel.FtpAddress?.Trim(),
                FtpPort = ftpPort,
                FtpAccount = _viewModel.FtpAccount?.Trim(),
                FtpPassword = _viewModel.FtpPassword?.Trim(),
                ServerAddress = _viewModel.ServerAddress?.Trim(),
                ServerAccount = _viewModel.ServerAccount?.Trim(),
                ServerPassword = _viewModel.ServerPassword?.Trim()
            };
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation is turned on and the form rebound here, so HasError reflects the current
            // input. Only the first error message is shown.
            SetValidatable(true);

            if (_viewModel.HasError)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, _viewModel.FirstErrorMessage, false);
                return;
            }

            // A null model means the port was rejected and its message already shown, so nothing
            // is sent.
            SeoTaskModel model = GetModel();
            if (model != null)
            {
                // The mask is shown before the request starts and hidden first thing in the
                // continuation, whatever the outcome.
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                Task.Factory.StartNew(() =>
                {
                    return Service.AdSeoTask(model);
                }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    // The continuation runs on the synchronization context captured when Save was
                    // clicked, so it can touch the dialog; t.Result is the service reply.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    var resModel = t.Result;
                    // On success the dialog closes with true. On failure it stays open for another
                    // attempt, and a message appears only when ShouldShowErrorMessage accepts the
                    // reply code.
                    if (resModel.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "提交成功！", true);
                        ThirdLevelMenuButtonDialog.Close(this, true);
                    }
                    else
                    {
                        if (App.Current.ShouldShowErrorMessage(resModel.Code))
                        {
                            ThirdLevelMenuButtonDialog.ShowMessage(this, resModel.Msg, true);
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        /// <summary>
        /// 单击选择/取消选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same engine selection as GetModel. HasSearchEngine becomes true as soon as
            // one engine box is checked and false when none is.
            string searchEngine = string.Join(",", SearchEngineWrapper.Children
                .OfType<CheckBox>().Where(p => p.IsChecked == true).Select(p => p.Tag.ToString()));
            if (string.IsNullOrEmpty(searchEngine))
            {
                _viewModel.HasSearchEngine = false;
            }
            else
            {
                _viewModel.HasSearchEngine = true;
            }
        }
    }
}
