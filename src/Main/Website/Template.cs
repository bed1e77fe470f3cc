/*
 * Shows one website template as a tile. The constructor fills the name, thumbnail and button label
 * from the record. The enable button passes the record to EnableTemplateCallback, and both the
 * preview button and a left click on the thumbnail open the record's Url in a browser.
 */
using System;
using MarketingPlatform.Client.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Interaction logic for Template.xaml
    /// </summary>
    public partial class Template : Grid
    {
        private Model.WebsiteTemplateRecordModel _dataItem;

        public Action<Model.WebsiteTemplateRecordModel> EnableTemplateCallback { get; set; }

        public Template(Model.WebsiteTemplateRecordModel dataItem)
        {
            InitializeComponent();
            _dataItem = dataItem;
            TxtName.Text = dataItem.Title;
            // Thumbnail may be a relative or absolute URI; a null value makes the Uri constructor
            // throw before the tile is finished.
            ImageWebsite.Source = new BitmapImage(new Uri(dataItem.Thumbnail, UriKind.RelativeOrAbsolute));
            // The button label depends on whether the website service is already available for
            // this record.
            if (_dataItem.WebsiteServiceAvailable)
            {
                BtnStart.Content = "启用";
            }
            else
            {
                BtnStart.Content = "开通";
            }
            // The name is filled but hidden; Hidden, unlike Collapsed, keeps the space it takes in
            // the layout.
            this.TxtName.Visibility = Visibility.Hidden;
        }

        public Model.WebsiteTemplateRecordModel DataItem
        {
            get { return _dataItem; }
        }

        private void ButtonEnable_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no callback has been assigned.
            this.EnableTemplateCallback?.Invoke(_dataItem);
        }

        private void ButtonPreview_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(_dataItem.Url))
            {
                Util.StartBrowser(_dataItem.Url);
            }
        }

        private void ImageWebsite_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reuses the preview handler, which reads neither sender nor args, so passing nulls is
            // fine.
            ButtonPreview_Click(null, null);
        }
    }
}
