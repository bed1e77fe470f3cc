/*
 * Implements a menu button that shows an icon, a title and an optional description, and on click
 * opens a modal dialog hosting the class named by StartupClass. The Title and Description setters
 * share the same layout rule: with no description the title spans both grid rows and is centered,
 * otherwise it takes one row and sits at the bottom. Because both setters apply that rule, the two
 * can be set in either order. The dialog size and SizeToContent mode are read from this button's
 * properties at click time.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Interaction logic for ThirdLevelMenuButton.xaml
    /// </summary>
    public partial class ThirdLevelMenuButton : Button
    {
        string _icon;
        string _title;
        string _description;
        string _startupClass;

        /// <summary>
        /// Default dialog size; on click it is passed unchanged to the dialog, whose own defaults
        /// are also 955 by 630.
        /// </summary>
        public int DialogWidth { get; set; } = 955;
        public int DialogHeight { get; set; } = 630;

        public ThirdLevelMenuButton()
        {
            InitializeComponent();
        }

        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                // A null or empty icon leaves whatever image was shown before in place.
                if (!string.IsNullOrEmpty(_icon))
                {
                    // The URI may be relative or absolute, and the image element is sized to the
                    // bitmap's pixel dimensions, so a 48x48 file draws at 48 by 48.
                    var bitmapImage = new BitmapImage(new System.Uri(_icon, System.UriKind.RelativeOrAbsolute));
                    ImageBackground.Source = bitmapImage;
                    ImageBackground.Width = bitmapImage.PixelWidth;
                    ImageBackground.Height = bitmapImage.PixelHeight;
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                TxtTitle.Text = _title;
                // The layout depends on the description already stored, so a later Description
                // assignment reapplies the same rule.
                if (string.IsNullOrEmpty(_description))
                {
                    Grid.SetRowSpan(TxtTitle, 2);
                    TxtTitle.VerticalAlignment = VerticalAlignment.Center;
                }
                else
                {
                    Grid.SetRowSpan(TxtTitle, 1);
                    TxtTitle.VerticalAlignment = VerticalAlignment.Bottom;
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                TxtDescription.Text = _description;
                if (string.IsNullOrEmpty(_description))
                {
                    Grid.SetRowSpan(TxtTitle, 2);
                    TxtTitle.VerticalAlignment = VerticalAlignment.Center;
                }
                else
                {
                    Grid.SetRowSpan(TxtTitle, 1);
                    TxtTitle.VerticalAlignment = VerticalAlignment.Bottom;
                }
            }
        }

        public string StartupClass
        {
            get { return _startupClass; }
            set { _startupClass = value; }
        }

        public SizeToContent SizeToContent { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Without a startup class the click does nothing.
            if (string.IsNullOrEmpty(_startupClass))
                return;
            // Opens the dialog with a 20,40,20,10 content margin, transparency allowed and no
            // initialization data.
            ThirdLevelMenuButtonDialog.ShowDialog(TxtTitle.Text, _startupClass, new Thickness(20, 40, 20, 10), true, null, SizeToContent, DialogWidth, DialogHeight);
        }
    }
}
