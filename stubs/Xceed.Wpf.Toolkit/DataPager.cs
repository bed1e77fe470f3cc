// Stand-in written for this client (only what it uses): a pager with previous/next buttons and "第 n / m 页".
using System;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class DataPager : UserControl
    {
        /// <summary>
        /// The current page, 1-based, two-way by default. Every change, from a button or through a binding,
        /// raises PageChanged after the new value is in place.
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(DataPager),
                new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPageIndexChanged));

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(DataPager),
                new FrameworkPropertyMetadata(10, (d, e) => ((DataPager)d).Update()));

        public static readonly DependencyProperty TotalCountProperty =
            DependencyProperty.Register("TotalCount", typeof(int), typeof(DataPager),
                new FrameworkPropertyMetadata(0, (d, e) => ((DataPager)d).Update()));

        private readonly Button _previous = new Button { Content = "上一页", Padding = new Thickness(8, 2, 8, 2) };
        private readonly Button _next = new Button { Content = "下一页", Padding = new Thickness(8, 2, 8, 2) };
        private readonly TextBlock _text = new TextBlock { Margin = new Thickness(10, 0, 10, 0), VerticalAlignment = VerticalAlignment.Center };

        public event EventHandler<PageChangedEventArgs> PageChanged;

        public DataPager()
        {
            _previous.Click += (s, e) => SetCurrentValue(PageIndexProperty, PageIndex - 1);
            _next.Click += (s, e) => SetCurrentValue(PageIndexProperty, PageIndex + 1);
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(_previous);
            panel.Children.Add(_text);
            panel.Children.Add(_next);
            Content = panel;
            Update();
        }

        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        private static void OnPageIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pager = (DataPager)d;
            pager.Update();
            pager.PageChanged?.Invoke(pager, new PageChangedEventArgs());
        }

        private void Update()
        {
            int pageCount = PageSize > 0 ? Math.Max(1, (TotalCount + PageSize - 1) / PageSize) : 1;
            _text.Text = string.Format("第 {0} / {1} 页", PageIndex, pageCount);
            _previous.IsEnabled = PageIndex > 1;
            _next.IsEnabled = PageIndex < pageCount;
        }
    }

    /// <summary>
    /// Passed to PageChanged handlers, which read the new page from the pager (or their bound view model).
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
    }
}
