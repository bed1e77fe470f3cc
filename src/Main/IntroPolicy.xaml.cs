using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client.Common
{
    /// <summary>
    /// The introduction terms; the dialog returns true when the user agrees.
    /// </summary>
    public partial class IntroPolicy : Grid
    {
        public IntroPolicy()
        {
            InitializeComponent();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, true);
        }
    }
}
