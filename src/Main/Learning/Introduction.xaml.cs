/*
 * Shows one IntroductionRecordModel as a WPF grid card with its title, description and optional
 * image. Clicking the preview button or the image opens a modal IntroductionBrowser that shows the
 * record's content title and content. Mouse enter and leave switch the card's border, title and
 * button colors between a green highlight and gray normal brushes, which are held in static fields
 * shared by all cards.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace MarketingPlatform.Client.Learning
{
    /// <summary>
    /// Introduction.xaml 的交互逻辑
    /// </summary>
    public partial class Introduction : Grid
    {
        public Introduction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the record's text into the card. The image source is left unset when Image is
        /// null or empty.
        /// </summary>
        public Introduction(IntroductionRecordModel dataItem)
        {
            InitializeComponent();

            _dataItem = dataItem;

            TxtTitle.Text = dataItem.Title;
            TxtDescription.Text = dataItem.Description;
            if (!string.IsNullOrEmpty(dataItem.Image))
            {
                ImageIntroduction.Source = new BitmapImage(new Uri(dataItem.Image, UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// Stays null when the parameterless constructor is used, so the null-conditional reads in
        /// ButtonPreview_Click then pass null for both title and content.
        /// </summary>
        private IntroductionRecordModel _dataItem;
        public IntroductionRecordModel DataItem
        {
            get
            {
                return _dataItem;
            }
        }

        private void ButtonPreview_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new IntroductionBrowser(_dataItem?.ContentTitle, _dataItem?.Content);
            // Owning the dialog by the main window ties it to that window, and ShowDialog blocks
            // until the dialog is closed.
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        private void ImageWebsite_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reuses the preview handler, which never reads its sender or event args, so passing
            // nulls is harmless.
            ButtonPreview_Click(null, null);
        }

        /// <summary>
        /// Created once and shared by every card instance, so the hover handlers only swap
        /// references and never allocate new brushes.
        /// </summary>
        private static SolidColorBrush _NormalBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e2e2e2"));
        private static SolidColorBrush _NormalTitleBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666"));
        private static SolidColorBrush _NormalButtonBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbb"));
        private static SolidColorBrush _GreenBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00c27b"));
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            BorderWrapper.BorderBrush = _GreenBrush;
            TxtTitle.Foreground = _GreenBrush; 
            BtnPreview.BorderBrush = _GreenBrush;
            BtnPreview.Background = _GreenBrush;
            BtnPreview.Foreground = Brushes.White;
        }

        /// <summary>
        /// The button's text reuses the gray button-border brush, and its fill goes back to
        /// transparent.
        /// </summary>
        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            BorderWrapper.BorderBrush = _NormalBorderBrush;
            TxtTitle.Foreground = _NormalTitleBrush;
            BtnPreview.BorderBrush = _NormalButtonBorderBrush;
            BtnPreview.Background = Brushes.Transparent;
            BtnPreview.Foreground = _NormalButtonBorderBrush;
        }
    }
}
