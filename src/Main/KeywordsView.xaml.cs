using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Tag panel: one KeywordPresenter per keyword; a tag's close button removes it.
    /// </summary>
    public partial class KeywordsView : UserControl
    {
        private List<string> _keywordList = new List<string>();
        private bool _isReadOnly;

        public KeywordsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called after a tag has been removed.
        /// </summary>
        public Action<KeywordPresenter> DeleteCallback { get; set; }

        /// <summary>
        /// Read-only tags show no close button.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
                foreach (KeywordPresenter p in KeywordsWrapper.Children)
                {
                    p.IsEnabled = !value;
                }
            }
        }

        /// <summary>
        /// The keywords shown, in order; setting it replaces the tags.
        /// </summary>
        public List<string> KeywordList
        {
            get
            {
                return _keywordList;
            }
            set
            {
                _keywordList = value == null ? new List<string>() : new List<string>(value);
                KeywordsWrapper.Children.Clear();
                foreach (var keyword in _keywordList)
                {
                    KeywordsWrapper.Children.Add(new KeywordPresenter(keyword, Delete) { IsEnabled = !_isReadOnly });
                }
            }
        }

        public void Clear()
        {
            KeywordList = null;
        }

        private void Delete(KeywordPresenter presenter)
        {
            _keywordList.Remove(presenter.Keyword);
            KeywordsWrapper.Children.Remove(presenter);
            DeleteCallback?.Invoke(presenter);
        }
    }
}
