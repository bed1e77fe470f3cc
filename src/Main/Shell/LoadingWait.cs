using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MarketingPlatform.Client.Common
{
    /// <summary>
    /// The overlay a window or dialog shows while it loads: a dimmed layer with a waiting text.
    /// </summary>
    public class LoadingWait : Control
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(LoadingWait), new PropertyMetadata(new CornerRadius()));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// The template is built in code once per type, so every instance gets it unless a style or
        /// the instance sets its own Template.
        /// </summary>
        static LoadingWait()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            // Alpha 0x80 makes the white half transparent, which dims the content underneath
            // without hiding it.
            border.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)));
            // The TemplateBinding lets a host round the overlay to match its own corners.
            border.SetValue(Border.CornerRadiusProperty, new TemplateBindingExtension(CornerRadiusProperty));
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(TextBlock.TextProperty, "正在加载，请稍候…");
            text.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            text.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            border.AppendChild(text);
            // Only this type's default template changes; other Controls keep theirs.
            TemplateProperty.OverrideMetadata(typeof(LoadingWait), new FrameworkPropertyMetadata(new ControlTemplate(typeof(LoadingWait)) { VisualTree = border }));
        }
    }
}
