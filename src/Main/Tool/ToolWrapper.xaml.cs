/*
 * Hosts buttons that each open a keyword tool in a dialog with a 20,20,20,10 margin.
 */
namespace MarketingPlatform.Client.Tool
{
    using MarketingPlatform.Client.Keywords;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Xceed.Wpf.Toolkit;

    public partial class ToolWrapper : Grid
	{
        public ToolWrapper()
		{
			this.InitializeComponent();
		}

        private void BtnKeywordsTemplate_Click(object sender, RoutedEventArgs e)
        {
            KeywordsAddByCategory control = new KeywordsAddByCategory(null, "", null, null, null, true);
            // This dialog keeps a fixed 950 by 650 size.
            ThirdLevelMenuButtonDialog.ShowDialog("", control, new Thickness(20, 20, 20, 10), true, SizeToContent.Manual, 950, 650, null);
        }

        private void BtnKeywordsSearch_Click(object sender, RoutedEventArgs e)
        {
            KeywordsAddBySearch control = new KeywordsAddBySearch(null, "", null, null, true);
            // This dialog sizes itself to its content, so the 955 by 630 values are not a fixed
            // size.
            ThirdLevelMenuButtonDialog.ShowDialog("", control, new Thickness(20, 20, 20, 10), true, SizeToContent.WidthAndHeight, 955, 630, null);
        }
    }
}
