using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Placeholder page for features not offered yet (opened by name from Home.Index).
    /// </summary>
    public partial class CommingSoon : Grid
    {
        public CommingSoon()
        {
            InitializeComponent();
        }
    }
}
