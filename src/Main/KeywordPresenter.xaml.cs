/*
 * Shows one keyword as a removable tag. A close button appears only while the control is enabled,
 * and clicking it passes this control to the owner's callback so the owner can remove it. The
 * Keyword property keeps the stored string and the displayed text in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// KeywordPresenter.xaml 的交互逻辑
    /// </summary>
    public partial class KeywordPresenter : UserControl
    {
        private Action<KeywordPresenter> _closeCallback;
        private string _keyword;
        public KeywordPresenter(string keyword, Action<KeywordPresenter> closeCallback)
        {
            InitializeComponent();

            _keyword = keyword;
            _closeCallback = closeCallback;

            TxtKeywords.Text = keyword;

            IsEnabledChanged += KeywordsPresenter_IsEnabledChanged;
        }

        /// <summary>
        /// When enabled, the text gets a 20-unit right margin so it clears the close button. When
        /// disabled, the button is hidden and the margin shrinks to 5.
        /// </summary>
        void KeywordsPresenter_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
            {
                TxtKeywords.Margin = new Thickness(5, 3, 20, 4);
                BtnClose.Visibility = Visibility.Visible;
            }
            else
            {
                TxtKeywords.Margin = new Thickness(5, 3, 5, 4);
                BtnClose.Visibility = Visibility.Hidden;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // With no callback, clicking close does nothing.
            _closeCallback?.Invoke(this);
        }

        public string Keyword
        {
            get
            {
                return _keyword;
            }
            set
            {
                _keyword = value;
                TxtKeywords.Text = _keyword;
            }
        }
    }
}
