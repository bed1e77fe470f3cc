using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using Microsoft.Win32;

namespace MarketingPlatform.Client.Keywords
{
    /// <summary>
    /// Keywords from the search engines' suggestions (BusinessHelper.GetSuggestion), added like
    /// KeywordsAddByCategory adds its generated ones.
    /// </summary>
    public partial class KeywordsAddBySearch : Grid
    {
        /// <summary>
        /// Parsed once from the constructor's keywords. Searches filter against it and OK adds its
        /// count to the limit check.
        /// </summary>
        private List<string> _keywordsList;
        private string _keywords;
        private Func<List<string>, BaseModel<List<string>>> _checkKeywordsCallback;
        private Func<string, BaseModel<object>> _editKeywordsCallback;
        private bool _usedForExport;

        /// <summary>
        /// keywords is the product's current keyword string; the chosen keywords are put before it.
        /// When usedForExport is true there is no limit and OK writes a text file.
        /// </summary>
        public KeywordsAddBySearch(string productName, string keywords, Func<List<string>, BaseModel<List<string>>> checkKeywordsCallback, Func<string, BaseModel<object>> editKeywordsCallback, bool usedForExport)
        {
            InitializeComponent();
            _keywords = keywords;
            _keywordsList = BusinessHelper.GetProductKeywords(keywords);
            _checkKeywordsCallback = checkKeywordsCallback;
            _editKeywordsCallback = editKeywordsCallback;
            _usedForExport = usedForExport;
            TxtSearch.Text = productName;
            if (_usedForExport)
            {
                BtnOk.Content = "导出";
                MaxKeywordCount = int.MaxValue;
            }
            // A keyword removed in the view updates the count label straight away.
            KeywordsView.DeleteCallback = p => SyncKeywordCount();
        }

        /// <summary>
        /// Outside export mode this stays 0 unless the caller sets it. OK then refuses as soon as
        /// the product or the selection has any keyword.
        /// </summary>
        public int MaxKeywordCount { get; set; }

        public string Keywords
        {
            get { return _keywords; }
        }

        private void SyncKeywordCount()
        {
            RunKeywordsCount.Text = string.Format("{0}", KeywordsView.KeywordList.Count);
        }

        private void ShowKeywords(List<string> keywords)
        {
            KeywordsView.KeywordList = keywords;
            SyncKeywordCount();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only or null input counts as empty.
            var text = TxtSearch.Text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请输入要搜索的关键词！");
                return;
            }
            // Exported keywords skip the check callback.
            var checkKeywords = _usedForExport ? null : _checkKeywordsCallback;
            // Local copies are what the background task reads.
            var existing = _keywordsList;
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // Except is a set operation, so repeated suggestions also collapse to one, in
            // first-seen order.
            Task.Factory.StartNew(() =>
            {
                // Like the category dialog: keywords already on the product are left out and the
                // rest go through the check callback.
                var keywords = BusinessHelper.GetSuggestion(text).Except(existing, StringComparer.CurrentCultureIgnoreCase).ToList();
                return checkKeywords == null ? new BaseModel<List<string>> { Result = keywords } : checkKeywords(keywords);
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var result = t.Result;
                if (result.IsSuccess)
                {
                    ShowKeywords(result.Result);
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            ShowKeywords(null);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // A copy, so the AddRange below does not change the view's list.
            var keywords = new List<string>(KeywordsView.KeywordList);
            if (_usedForExport)
            {
                var sd = new SaveFileDialog { Filter = "文本文件(*.txt)|*.txt", FileName = "关键词.txt" };
                if (sd.ShowDialog() == true)
                {
                    try
                    {
                        // One keyword per line. Encoding.UTF8 writes a byte-order mark at the
                        // start of the file.
                        File.WriteAllLines(sd.FileName, keywords, Encoding.UTF8);
                    }
                    catch (Exception)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "关键词导出失败！");
                    }
                }
                // Export never closes the dialog, whether or not a file was written.
                return;
            }
            // Example: 3 keywords on the product and a limit of 10 allow 7 new ones. Picking 8 is
            // refused and the message shows 7.
            if (_keywordsList.Count + keywords.Count > MaxKeywordCount)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("当前最多只能选择{0}个关键词！", MaxKeywordCount - _keywordsList.Count));
                return;
            }
            int addedCount = keywords.Count;
            // Chosen keywords come first. Chosen [a, b] and existing [x] give "a,b,x".
            keywords.AddRange(_keywordsList);
            // Set before the save, so Keywords returns the new string even if the save below
            // fails.
            _keywords = string.Join(",", keywords);
            if (_editKeywordsCallback == null)
            {
                // With no edit callback nothing is saved here; the dialog closes and the caller
                // reads Keywords.
                ThirdLevelMenuButtonDialog.ShowKeywordsItemsCount(this, "添加", addedCount, 0, 0);
                ThirdLevelMenuButtonDialog.Close(this, true);
                return;
            }
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() => _editKeywordsCallback(_keywords), CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var result = t.Result;
                if (result.IsSuccess)
                {
                    ThirdLevelMenuButtonDialog.ShowKeywordsItemsCount(this, "保存", addedCount, 0, 0);
                    ThirdLevelMenuButtonDialog.Close(this, true);
                }
                else
                {
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, result.Code, result.Msg);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
