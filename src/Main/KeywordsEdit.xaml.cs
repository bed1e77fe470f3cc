/*
 * Collects keywords typed one per line or separated by commas, optionally adding region names
 * picked in a RegionSelector dialog. It closes its host dialog with true only when no word matches
 * the filter pattern. After region selection and on OK, the text is split the same way: blanks are
 * dropped, entries are trimmed, and duplicates are removed ignoring case. The result is exposed
 * through Words.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Text.RegularExpressions;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// KeywordsEdit.xaml 的交互逻辑
    /// </summary>
    public partial class KeywordsEdit : Grid
    {
        /// <summary>
        /// Optional pattern of forbidden text. When it is null, every word is accepted.
        /// </summary>
        private Regex _filterWords;
        public List<string> Words
        {
            get
            {
                return _words;
            }
        }

        /// <summary>
        /// The last confirmed region choice, passed into the next RegionSelector. It stays null
        /// until a selection is first confirmed.
        /// </summary>
        private List<RegionSelectedInfo> _selectedRegions;
        private List<string> _words;

        public KeywordsEdit(bool showSelectRegion, bool isEdit, Regex filterWords)
        {
            InitializeComponent();

            _filterWords = filterWords;
            BtnSelectRegion.Visibility = showSelectRegion ? Visibility.Visible : Visibility.Collapsed;
            // Edit mode becomes a single-line box that does not accept Return. The region button
            // is hidden even if showSelectRegion asked for it.
            if (isEdit)
            {
                Height = 100;
                TxtHint.Visibility = Visibility.Hidden;
                BtnSelectRegion.Visibility = Visibility.Hidden;
                TxtContent.Height = 27;
                TxtContent.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                TxtContent.AcceptsReturn = false;
            }

            Loaded += (sender, e) =>
            {
                TxtContent.Focus();
                if (!string.IsNullOrEmpty(TxtContent.Text))
                {
                    // Selecting from Text.Length puts the caret after the last character.
                    TxtContent.Select(TxtContent.Text.Length, 1);
                }
            };
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        private void BtnSelectRegion_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new RegionSelector(_selectedRegions);

            if (ThirdLevelMenuButtonDialog.ShowDialog("", dialog, new Thickness(20, 20, 20, 10), true, SizeToContent.Manual, 1050, 650, null) == true)
            {
                _selectedRegions = dialog.SelectedList;

                var regions = dialog.SelectedRegions;
                if(regions.Count > 0)
                {
                    var content = TxtContent.Text ?? "";
                    // Typed words come first and the chosen regions are appended; case-insensitive
                    // Distinct keeps the first occurrence. For example, "北京,杭州" with regions 北京
                    // and 上海 gives 北京, 杭州, 上海, written back one per line.
                    _words = content.Split(new string[] { Environment.NewLine, "\r", "\n", "，", ",", }, StringSplitOptions.RemoveEmptyEntries).Where(p=>!string.IsNullOrWhiteSpace(p)).Select(p=>p.Trim()).Concat(regions).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                    TxtContent.Text = string.Join(Environment.NewLine, _words);

                    if (!string.IsNullOrEmpty(TxtContent.Text))
                    {
                        TxtContent.Select(TxtContent.Text.Length, 1);
                    }
                }
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var content = TxtContent.Text ?? "";
            // Line breaks, full-width commas and ASCII commas all separate words. For example, " a
            // ,A，b" gives a and b, because "A" matches "a" ignoring case and the first spelling is
            // kept.
            _words = content.Split(new string[] { Environment.NewLine, "\r", "\n", "，", "," }, StringSplitOptions.RemoveEmptyEntries).Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

            if (_filterWords != null)
            {
                // The first word containing a match stops the close, and the message names both
                // the word and the matched text. Words already holds the new list at that point.
                foreach(var word in _words)
                {
                    var match = _filterWords.Match(word);
                    if(match.Success)
                    {
                        var errorMessage = "'" + word + "'包含非法词'" + match.Value + "'";
                        ThirdLevelMenuButtonDialog.ShowMessage(this, errorMessage, false);
                        return;
                    }
                }
            }

            if (!string.IsNullOrEmpty(TxtContent.Text))
            {
                TxtContent.Select(TxtContent.Text.Length, 1);
            }
            ThirdLevelMenuButtonDialog.Close(this, true);
        }
    }
}
