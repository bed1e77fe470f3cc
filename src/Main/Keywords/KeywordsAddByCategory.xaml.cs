/*
 * Builds keyword combinations from a product name, or in export mode from the selected primary
 * keywords, joined with the selected regions, prefixes and suffixes. Seven checkboxes in
 * GenerationRulesWrapper pick which patterns apply. Generate runs RefreshKeywords, which fills
 * _currentKeywords, and SyncKeywords hands that list to KeywordsView. KeywordsView's KeywordList
 * then feeds the count, copy, export and save actions. In normal mode the list is trimmed,
 * stripped of existing keywords and checked through a callback on a background task; OK merges it
 * with the existing keywords and saves through a second callback. In export mode these checks are
 * skipped and OK writes the list to a UTF-8 text file.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MarketingPlatform.Client.Common;
using System.Windows.Input;
using MarketingPlatform.Client.Model;
using System.Text.RegularExpressions;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Microsoft.Win32;
using System.IO;
using System.Text;

namespace MarketingPlatform.Client.Keywords
{
    public partial class KeywordsAddByCategory : Grid
    {
        /// <summary>
        /// Holds the four selectable word collections (PrimaryKeywords, Regions, Prefixes,
        /// Suffixes) and is also the DataContext the XAML binds to.
        /// </summary>
        private KeywordsAddByCategoryDialogViewModel _viewModel;
        /// <summary>
        /// Keywords the product already has, parsed from the constructor string; used to exclude
        /// duplicates and to limit how many more may be added.
        /// </summary>
        private List<string> _keywordsList;

        private string _productName;
        /// <summary>
        /// Starts as the constructor's string and is replaced in AddKeywords by the comma-joined
        /// merged list, so readers of Keywords see the saved value after OK.
        /// </summary>
        private string _keywords;
        public string Keywords
        {
            get { return _keywords; }
        }

        /// <summary>
        /// Gets the new candidate keywords and returns the subset that passes; the size difference
        /// is reported as filtered by other checks.
        /// </summary>
        private Func<List<string>, BaseModel<List<string>>> _checkKeywordsCallback;
        /// <summary>
        /// Gets the full comma-joined keyword string to persist; when null, AddKeywords only
        /// reports and closes.
        /// </summary>
        private Func<string, BaseModel<object>> _editKeywordsCallback;

        /// <summary>
        /// Caps both the generated list (via Take) and the existing-plus-new total. Outside export
        /// mode the constructor leaves it at its default of zero, so callers must set it, since
        /// Take(0) yields nothing.
        /// </summary>
        public int MaxKeywordsCount { get; set; }
        /// <summary>
        /// Only forwarded to the KeywordsEdit dialogs; this class does not apply it itself.
        /// </summary>
        private Regex _filterWords;

        private bool _usedForExport;

        /// <summary>
        /// Working list of generated keywords; RefreshKeywords and the delete callback may replace
        /// this reference, not only its contents.
        /// </summary>
        private List<string> _currentKeywords = new List<string>();

        public KeywordsAddByCategory(string productName, string keywords, Func<List<string>, BaseModel<List<string>>> checkKeywordsCallback, Func<string, BaseModel<object>> editKeywordsCallback, Regex filterWords = null, bool usedForExport = false)
        {
            InitializeComponent();
            DataContext = _viewModel = new KeywordsAddByCategoryDialogViewModel();
            _keywords = keywords;
            _keywordsList = BusinessHelper.GetProductKeywords(keywords);
            _checkKeywordsCallback = checkKeywordsCallback;
            _editKeywordsCallback = editKeywordsCallback;
            _filterWords = filterWords;
            _usedForExport = usedForExport;
            //初始化
            var allCheckBoxes = GenerationRulesWrapper.Children.OfType<CheckBox>();
            foreach (var checkBox in allCheckBoxes)
            {
                checkBox.IsChecked = true;
            }
            // Export mode relabels the OK button and rule texts, swaps the product-name area for
            // the primary-keyword list and lifts the count limit.
            if (_usedForExport)
            {
                BtnOk.Content = "导出";
                MaxKeywordsCount = Int32.MaxValue;
                ProductKeywordWrapper.Visibility = Visibility.Collapsed;
                PrimaryKeywordsWrapper.Visibility = Visibility.Visible;
                foreach (var checkBox in allCheckBoxes)
                {
                    var str = checkBox.Content as string;
                    if (str != null)
                        checkBox.Content = str.Replace("产品名称", "主关键词");
                }
            }

            // Shows the size of KeywordsView's initial list once the control has loaded.
            Loaded += (sender, e) =>
            {
                var keywordCount = GetSelectedKeywords().Count;
                RunKeywordsCount.Text = string.Format("{0}", keywordCount);
            };

            _productName = productName;
            if (!String.IsNullOrWhiteSpace(productName))
            {
                TxtName.Text = productName;
            }

            // After the user deletes in KeywordsView, its list becomes the working list, so later
            // syncs and counts match what remains.
            KeywordsView.DeleteCallback = p =>
            {
                _currentKeywords = KeywordsView.KeywordList;
                RunKeywordsCount.Text = string.Format("{0}", _currentKeywords.Count);
            };
        }

        /// <summary>
        /// Regenerates the list from the current selections. In export mode it shows the result at
        /// once; otherwise it filters the result and sends it through _checkKeywordsCallback before
        /// showing it.
        /// </summary>
        private void RefreshKeywords()
        {
            List<string> productKeywords = null;
            // Blank names are skipped, names are trimmed, and duplicates that differ only in case
            // collapse to one entry.
            if (_usedForExport)
                productKeywords = _viewModel.PrimaryKeywords.Where(p => p.IsSelected && !String.IsNullOrWhiteSpace(p.Name)).Select(p => p.Name.Trim()).Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
            else
            {
                productKeywords = new List<string>();
                if (!String.IsNullOrWhiteSpace(_productName))
                {
                    productKeywords.Add(_productName.Trim());
                }
            }
            // Without a base keyword no combination can be formed, so the view is emptied and no
            // callback is made.
            if (productKeywords.Count == 0)
            {
                _currentKeywords.Clear();
                SyncKeywords();

                return;
            }
            // Index 0 to 6 map to prefix, suffix, prefix+suffix, region, region+prefix,
            // region+suffix and region+prefix+suffix patterns.
            var generationRules = GenerationRulesWrapper.Children.OfType<CheckBox>().ToList();
            var regions = _viewModel.Regions.Where(p => p.IsSelected && !String.IsNullOrWhiteSpace(p.Name)).Select(p => p.Name.Trim()).Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
            var prefixes = _viewModel.Prefixes.Where(p => p.IsSelected && !String.IsNullOrWhiteSpace(p.Name)).Select(p => p.Name.Trim()).Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
            var suffixes = _viewModel.Suffixes.Where(p => p.IsSelected && !String.IsNullOrWhiteSpace(p.Name)).Select(p => p.Name.Trim()).Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();

            _currentKeywords.Clear();
            foreach (var productKeyword in productKeywords)
            {
                // The bare base keyword is always included. Example: base A, prefix p, suffix s,
                // region r, all rules on: A, pA, As, pAs, rA, rpA, rAs, rpAs, eight entries.
                _currentKeywords.Add(productKeyword);

                if (generationRules[0].IsChecked == true)
                {
                    foreach (var prefix in prefixes)
                    {
                        _currentKeywords.Add(prefix + productKeyword);
                    }
                }
                if (generationRules[1].IsChecked == true)
                {
                    foreach (var suffix in suffixes)
                    {
                        _currentKeywords.Add(productKeyword + suffix);
                    }
                }
                if (generationRules[2].IsChecked == true)
                {
                    foreach (var prefix in prefixes)
                    {
                        foreach (var suffix in suffixes)
                        {
                            _currentKeywords.Add(prefix + productKeyword + suffix);
                        }
                    }
                }
                if (generationRules[3].IsChecked == true)
                {
                    foreach (var region in regions)
                    {
                        _currentKeywords.Add(region + productKeyword);
                    }
                }
                if (generationRules[4].IsChecked == true)
                {
                    foreach (var region in regions)
                    {
                        foreach (var prefix in prefixes)
                        {
                            _currentKeywords.Add(region + prefix + productKeyword);
                        }
                    }
                }
                if (generationRules[5].IsChecked == true)
                {
                    foreach (var region in regions)
                    {
                        foreach (var suffix in suffixes)
                        {
                            _currentKeywords.Add(region + productKeyword + suffix);
                        }
                    }
                }
                if (generationRules[6].IsChecked == true)
                {
                    foreach (var region in regions)
                    {
                        foreach (var prefix in prefixes)
                        {
                            foreach (var suffix in suffixes)
                            {
                                _currentKeywords.Add(region + prefix + productKeyword + suffix);
                            }
                        }
                    }
                }
            }
            if (_usedForExport)
            {
                // Export keeps every combination, only removing case-insensitive duplicates and
                // ordering shortest first, then alphabetically.
                _currentKeywords = _currentKeywords.Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(p => p.Length).ThenBy(p => p).ToList();
                SyncKeywords();
                return;
            }

            var encoding = Encoding.GetEncoding("gb2312");
            // Drops keywords whose GB2312 byte count exceeds Const.MaxKeywordByteCount, removes
            // duplicates, sorts shortest first and keeps at most MaxKeywordsCount.
            _currentKeywords = _currentKeywords.Where(p => encoding.GetByteCount(p) <= Const.MaxKeywordByteCount).Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(p => p.Length).ThenBy(p => p).Take(MaxKeywordsCount).ToList();

            //过滤重复
            var selectedKeywordsExcepted = _currentKeywords.Except(_keywordsList, StringComparer.CurrentCultureIgnoreCase).ToList();
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // The callback runs on CustomTaskScheduler.Current, and the continuation is scheduled
            // on the captured UI context so the control can be updated there.
            Task.Factory.StartNew(() => _checkKeywordsCallback(selectedKeywordsExcepted), CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                var result = t.Result;
                if (result.IsSuccess)
                {
                    var keywords = result.Result;
                    // Example: 10 candidates sent and 7 returned gives 3 filtered by the callback.
                    var filterdOther = selectedKeywordsExcepted.Count - result.Result.Count;
                    ThirdLevelMenuButtonDialog.ShowKeywordsItemsCount(this, "生成", keywords.Count, _currentKeywords.Count - selectedKeywordsExcepted.Count, filterdOther);
                    _currentKeywords = keywords;
                    SyncKeywords();
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                }
                else
                {
                    // On failure SyncKeywords is not called, so the view keeps the list it showed
                    // before this generation.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Export mode writes the list and returns; normal mode enforces the total limit and then
        /// hands the list to AddKeywords.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (_usedForExport)
            {
                SaveFileDialog sd = new SaveFileDialog()
                {
                    Filter = "文本文件(*.txt)|*.txt",
                    FileName = "关键词.txt"
                };
                if (sd.ShowDialog() == true)
                {
                    try
                    {
                        // Overwrites any existing file and writes one keyword per line in UTF-8.
                        using (var sw = new StreamWriter(sd.FileName, false, Encoding.UTF8))
                        {
                            foreach (var keyword in GetSelectedKeywords())
                            {
                                sw.WriteLine(keyword);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception while opening or writing the file ends in this one
                        // message.
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "关键词导出失败！");
                    }
                }
                return;
            }

            var keywords = GetSelectedKeywords();
            // Example: 180 existing, 30 selected, limit 200 gives 210 > 200, so the message says
            // at most 20 may be chosen.
            if (_keywordsList.Count + keywords.Count > MaxKeywordsCount)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("当前最多只能选择{0}个关键词！", MaxKeywordsCount - _keywordsList.Count));
                return;
            }

            // Filter counts are passed as zero because filtering was already reported during
            // generation.
            AddKeywords(keywords, 0, 0);

        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        /// <summary>
        /// Merges the new keywords ahead of the existing ones, then saves through the callback or
        /// closes at once.
        /// </summary>
        private void AddKeywords(List<string> keywords, int filteredCurrent, int filterdOther)
        {
            // Counted before AddRange, because the merge grows the same list.
            int addedCount = keywords.Count;
            keywords.AddRange(_keywordsList);
            _keywords = string.Join(",", keywords);

            if (_editKeywordsCallback != null)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                // Same pattern as in RefreshKeywords: the save runs in the background and the
                // outcome is handled on the UI context.
                Task.Factory.StartNew(() => _editKeywordsCallback(_keywords), CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                    var result = t.Result;
                    if (result.IsSuccess)
                    {
                        ThirdLevelMenuButtonDialog.ShowKeywordsItemsCount(this, "保存", addedCount, filteredCurrent, filterdOther);
                        // The dialog closes only after a successful save; on error it stays open
                        // so the user can retry.
                        ThirdLevelMenuButtonDialog.Close(this);
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowKeywordsItemsCount(this, "添加", addedCount, filteredCurrent, filterdOther);
                ThirdLevelMenuButtonDialog.Close(this);
            }
        }

        /// <summary>
        /// KeywordsView's list, not _currentKeywords, is treated as the current selection, because
        /// it reflects deletions made in the view.
        /// </summary>
        private List<string> GetSelectedKeywords()
        {
            return KeywordsView.KeywordList;
        }

        private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var keywords = GetSelectedKeywords();
            // Copies the keywords to the clipboard as one comma-separated Unicode string.
            Clipboard.SetData(DataFormats.UnicodeText, string.Join(",", keywords));
        }

        /// <summary>
        /// Shows the working list in KeywordsView and updates the count label to its size.
        /// </summary>
        private void SyncKeywords()
        {
            KeywordsView.KeywordList = _currentKeywords;
            RunKeywordsCount.Text = string.Format("{0}", _currentKeywords.Count);
        }

        /// <summary>
        /// Empties the working list in place, then resyncs so the view and count show zero.
        /// </summary>
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            _currentKeywords.Clear();
            SyncKeywords();
        }

        /// <summary>
        /// Renames a word item in place, only when the edit dialog returns true; the keyword list
        /// is not regenerated until Generate is clicked again.
        /// </summary>
        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var item = btn.DataContext as TitleItem;
            if (item != null)
            {
                var control = new KeywordsEdit(false, true, _filterWords);
                control.TxtContent.Text = item.Name;
                var result = ThirdLevelMenuButtonDialog.ShowDialog("编辑词语", control);
                if (result == true)
                {
                    item.Name = control.TxtContent.Text;
                   
                }
            }
        }

        /// <summary>
        /// Finds the ListBox that holds the clicked button and removes its bound item, so one
        /// handler serves every word list.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var listBox = TreeHelper.FindParent<ListBox>(btn);
            if (listBox != null)
            {
                (listBox.ItemsSource as IList).Remove(btn.DataContext);
            }
        }

        /// <summary>
        /// Words from the dialog go into PrimaryKeywords through TitleAdd.AddNewWordsToCollection,
        /// as in the three handlers below.
        /// </summary>
        private void BtnAddPrimaryKeywords_Click(object sender, RoutedEventArgs e)
        {
            var control = new KeywordsEdit(false, false, _filterWords);
            var result = ThirdLevelMenuButtonDialog.ShowDialog("添加主关键词", control);
            if (result == true)
            {
                TitleAdd.AddNewWordsToCollection(control.Words, _viewModel.PrimaryKeywords);
            }
        }

        private void BtnAddRigion_Click(object sender, RoutedEventArgs e)
        {
            // The region dialog is the only one built with the first flag set to true, and it is
            // shown with no title and custom margins.
            var control = new KeywordsEdit(true, false, _filterWords);
            var result = ThirdLevelMenuButtonDialog.ShowDialog(string.Empty, control, new Thickness(20, 20, 20, 10));
            if (result == true)
            {
                TitleAdd.AddNewWordsToCollection(control.Words, _viewModel.Regions);
            }
        }

        private void BtnAddPrefix_Click(object sender, RoutedEventArgs e)
        {
            var control = new KeywordsEdit(false, false, _filterWords);
            var result = ThirdLevelMenuButtonDialog.ShowDialog("添加前置修饰词", control);
            if (result == true)
            {
                TitleAdd.AddNewWordsToCollection(control.Words, _viewModel.Prefixes);
            }
        }

        private void BtnAddSuffix_Click(object sender, RoutedEventArgs e)
        {
            var control = new KeywordsEdit(false, false, _filterWords);
            var result = ThirdLevelMenuButtonDialog.ShowDialog("添加后置修饰词", control);
            if (result == true)
            {
                TitleAdd.AddNewWordsToCollection(control.Words, _viewModel.Suffixes);
            }
        }

        /// <summary>
        /// In export mode no selected primary keyword would make RefreshKeywords produce an empty
        /// list, so the user is prompted instead.
        /// </summary>
        private void BtnGenerate_Click(object sender, RoutedEventArgs e)
        {
            if (_usedForExport)
            {
                if (_viewModel.PrimaryKeywords.Where(p => p.IsSelected).Count() == 0)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "请添加主关键词！");
                    return;
                }
            }
            RefreshKeywords();
        }
    }
}
