/*
 * Read-only window that shows one feedback entry's content, date and mobile number, copied from a
 * FeedbackRecord into text boxes. ShowMessage opens an owned modal message with a mask over this
 * window, and both buttons close it with a false DialogResult.
 */
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// FeedbackViewDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackViewDialog : Window
    {
        int? _id;
        public FeedbackViewDialog(int? id = null)
        {
            InitializeComponent();
            _id = id;

        }

        public FeedbackViewDialog(FeedbackRecord record)
        {
            InitializeComponent();
            this.TxtContent.Text = record.Content;
            this.TxtDate.Text = record.Date;
            this.TxtMobile.Text = record.Mobile;

        }

        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Information, message, autoClose: autoClose);
            dialog.Owner = this;
            this.MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            this.MessageMask.Visibility = Visibility.Collapsed;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns false to the
            // caller.
            this.DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
