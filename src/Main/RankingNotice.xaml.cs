using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Tells when a ranking was taken and lets the user open the search or the snapshot; the
    /// choice is in ReturnValue when the dialog returns true.
    /// </summary>
    public partial class RankingNotice : Grid
    {
        public enum ReturnAction
        {
            SearchKeywords,
            ViewSnapshot
        }

        public RankingNotice()
        {
            InitializeComponent();
        }

        public string DateTimeString
        {
            get { return RunDateTime.Text; }
            set { RunDateTime.Text = value; }
        }

        public ReturnAction ReturnValue { get; private set; }

        private void BtnSearchKeywords_Click(object sender, RoutedEventArgs e)
        {
            ReturnValue = ReturnAction.SearchKeywords;
            ThirdLevelMenuButtonDialog.Close(this, true);
        }

        private void BtnViewSnapshot_Click(object sender, RoutedEventArgs e)
        {
            ReturnValue = ReturnAction.ViewSnapshot;
            ThirdLevelMenuButtonDialog.Close(this, true);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }
    }
}
