/*
 * Shows one article in a dialog. The constructor puts the given title into TxtTitle and the given
 * HTML into TxtContent. Once the window has loaded, the content box is made read-only. The OK
 * button ends the dialog with DialogResult true and the close button ends it with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Learning
{
    /// <summary>
    /// 文章阅读
    /// </summary>
    public partial class IntroductionBrowser
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        public IntroductionBrowser(string title, string content)
        {
            InitializeComponent();

            TxtTitle.Text = title;
            TxtContent.HtmlText = content;
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TxtContent.IsReadOnly = true;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
