using System;
using System.Windows;
using System.Windows.Threading;

namespace MarketingPlatform.Client.Dialog
{
    /// <summary>
    /// A message box with one or two lines of text and OK (or OK and Cancel); with autoClose it
    /// closes itself after two seconds.
    /// </summary>
    public partial class DialogMessage : Window
    {
        public DialogMessage(MessageBoxButton button, MessageBoxImage image, string msg1, string msg2 = null, bool autoClose = false)
        {
            InitializeComponent();
            TxtLine1.Text = msg1 ?? "";
            TxtLine2.Text = msg2 ?? "";
            if (button != MessageBoxButton.OKCancel)
            {
                BtnCancel.Visibility = Visibility.Collapsed;
            }
            if (autoClose)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    Close();
                };
                timer.Start();
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
