// Stand-in written for this client (only what it uses): text and password boxes that show a watermark while empty.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(WatermarkTextBox));

        public WatermarkTextBox()
        {
            Template = CreateTemplate();
        }

        /// <summary>
        /// Shown in grey while Text is empty.
        /// </summary>
        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// A border around the text host (PART_ContentHost) with the watermark beneath it.
        /// </summary>
        private static ControlTemplate CreateTemplate()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.SetValue(SnapsToDevicePixelsProperty, true);

            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.SetValue(MarginProperty, new TemplateBindingExtension(PaddingProperty));

            var watermark = new FrameworkElementFactory(typeof(ContentPresenter), "PART_Watermark");
            watermark.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(WatermarkProperty));
            watermark.SetValue(VerticalAlignmentProperty, new TemplateBindingExtension(VerticalContentAlignmentProperty));
            watermark.SetValue(MarginProperty, new Thickness(2, 0, 2, 0));
            watermark.SetValue(TextElement.ForegroundProperty, Brushes.Gray);
            watermark.SetValue(IsHitTestVisibleProperty, false);
            watermark.SetValue(VisibilityProperty, Visibility.Collapsed);

            var host = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost");
            host.SetValue(FocusableProperty, false);
            host.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, new TemplateBindingExtension(HorizontalScrollBarVisibilityProperty));
            host.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, new TemplateBindingExtension(VerticalScrollBarVisibilityProperty));

            grid.AppendChild(watermark);
            grid.AppendChild(host);
            border.AppendChild(grid);

            var template = new ControlTemplate(typeof(WatermarkTextBox)) { VisualTree = border };
            // TextBox coerces a null Text to "", so one trigger covers both.
            var empty = new Trigger { Property = TextProperty, Value = "" };
            // This shows the watermark whenever Text is empty, even while the box has focus.
            // Xceed's WatermarkTextBox hides it on focus unless KeepWatermarkOnGotFocus is set.
            empty.Setters.Add(new Setter(VisibilityProperty, Visibility.Visible, "PART_Watermark"));
            template.Triggers.Add(empty);
            return template;
        }
    }

    /// <summary>
    /// A PasswordBox (which cannot be derived from) with a watermark laid over it while the password is empty.
    /// </summary>
    public class WatermarkPasswordBox : UserControl
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(WatermarkPasswordBox),
                new PropertyMetadata(null, (d, e) => ((WatermarkPasswordBox)d)._watermark.Content = e.NewValue));

        private readonly PasswordBox _passwordBox = new PasswordBox();
        private readonly ContentPresenter _watermark = new ContentPresenter
        {
            Margin = new Thickness(4, 0, 4, 0),
            VerticalAlignment = VerticalAlignment.Center,
            IsHitTestVisible = false
        };

        public WatermarkPasswordBox()
        {
            TextElement.SetForeground(_watermark, Brushes.Gray);
            _passwordBox.PasswordChanged += (s, e) => UpdateWatermark();
            var grid = new Grid();
            grid.Children.Add(_passwordBox);
            grid.Children.Add(_watermark);
            Content = grid;
        }

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public string Password
        {
            get { return _passwordBox.Password; }
            set { _passwordBox.Password = value; }
        }

        private void UpdateWatermark()
        {
            _watermark.Visibility = _passwordBox.Password.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
