/*
 * Code-behind for a start-service Grid panel; the constructor only calls InitializeComponent to
 * build it from markup.
 */
using System.Windows;

using System.Windows.Controls;



using System.Windows.Automation.Peers;




using MarketingPlatform.Client.Model;



namespace MarketingPlatform.Client.Website

{
    public partial class ShouldStartService : Grid

    {

        public ShouldStartService()

        {

            InitializeComponent();

        }



        private void BtnStartService_Click(object sender, RoutedEventArgs e)

        {



        }

    }

}
