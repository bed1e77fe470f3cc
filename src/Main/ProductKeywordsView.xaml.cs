/*
 * Shows a keyword list in a panel hosted by ThirdLevelMenuButtonDialog, either editable or
 * read-only, and closes that dialog with true from OK or false from Close. Both constructors hand
 * the list to KeywordsView, which then holds the current keywords. Keywords and KeywordList read
 * back from KeywordsView rather than from the field. The count label is set once in Init and
 * resynced after each delete callback and after clearing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace MarketingPlatform.Client
{
    /// ProductKeywordsView.xaml 的交互逻辑
    public partial class ProductKeywordsView : Grid, IRefreshable
    {
        #region Private fields
        bool _isInitialized;
        bool _isReadOnly;
        List<string> _keywordList = new List<string>();
        #endregion
        public ProductKeywordsView(string keywords, bool isReadOnly)
        {
            InitializeComponent();
            // Splits on both the ASCII and the full-width comma and drops empty pieces, so
            // "a,b，,c" gives three keywords; a null string throws here.
            _keywordList = keywords.Split(new char[] { ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
            _isReadOnly = isReadOnly;
            Init();
        }

        public ProductKeywordsView(List<string> keywordList, bool isReadOnly)
        {
            InitializeComponent();
            _isReadOnly = isReadOnly;
            _keywordList = keywordList;
            Init();
        }

        /// 初始化
        private void Init()
        {
            // Read-only mode hides clearing and OK and relabels the remaining button, so the
            // dialog can only be closed with false.
            BtnClearKeywords.Visibility = _isReadOnly ? Visibility.Collapsed : Visibility.Visible;
            if (_isReadOnly)
            {
                BtnOk.Visibility = Visibility.Collapsed;
                BtnClose.Content = "关闭";
            }
            KeywordsView.IsReadOnly = _isReadOnly;
            KeywordsView.KeywordList = _keywordList;
            RunKeywordsCount.Text = string.Format("{0}", _keywordList.Count);
            // KeywordsView invokes this after removing a keyword, keeping the count label in step
            // with the list.
            KeywordsView.DeleteCallback = new System.Action<KeywordPresenter>((p) =>
            {
                SyncKeywordCount();
            });
        }

        /// 关键词
        public string Keywords
        {
            get
            {
                // Always rejoins with the ASCII comma, so the earlier example reads back as
                // "a,b,c" whichever commas the input used.
                return string.Join(",", KeywordsView.KeywordList);
            }
        }

        /// 关键词列表
        public List<string> KeywordList
        {
            get
            {
                return KeywordsView.KeywordList;
            }
        }

        /// 初始化
        public void Initialize()
        {
            if (!_isInitialized)
            {
                _isInitialized = true;
            }
        }

        /// 加载数据
        public void Refresh(System.Action completedCallback = null)
        {
            Initialize();
        }

        /// 同步关键词数量显示
        void SyncKeywordCount()
        {
            RunKeywordsCount.Text = string.Format("{0}", KeywordsView.KeywordList.Count);
        }

        private void BtnClearKeywords_Click(object sender, RoutedEventArgs e)
        {
            KeywordsView.Clear();
            SyncKeywordCount();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, true);
        }
    }
}
