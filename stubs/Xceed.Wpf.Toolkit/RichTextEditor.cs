// Stand-in written for this client (only what it uses): a RichTextBox whose content is kept as simple HTML.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Xceed.Wpf.Toolkit
{
    public class RichTextEditor : UserControl
    {
        /// <summary>
        /// The content as HTML: one &lt;p&gt;..&lt;/p&gt; per paragraph, line breaks as &lt;br/&gt;, text
        /// HTML-escaped; "" when the editor is empty. Reading in other HTML keeps only its paragraphs' text.
        /// </summary>
        public static readonly DependencyProperty HtmlTextProperty =
            DependencyProperty.Register("HtmlText", typeof(string), typeof(RichTextEditor),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHtmlTextChanged));

        private bool _isUpdating;

        public RichTextEditor()
        {
            MainRichTextBox = new RichTextBox { VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            MainRichTextBox.TextChanged += (s, e) =>
            {
                if (!_isUpdating)
                {
                    _isUpdating = true;
                    SetCurrentValue(HtmlTextProperty, ToHtml(MainRichTextBox.Document));
                    _isUpdating = false;
                }
            };
            Content = MainRichTextBox;
        }

        public RichTextBox MainRichTextBox { get; private set; }

        public string HtmlText
        {
            get { return (string)GetValue(HtmlTextProperty); }
            set { SetValue(HtmlTextProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return MainRichTextBox.IsReadOnly; }
            set { MainRichTextBox.IsReadOnly = value; }
        }

        /// <summary>
        /// Set by the host to show the editor's messages.
        /// </summary>
        public Action<string> ShowMessageCallback { get; set; }

        private static void OnHtmlTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (RichTextEditor)d;
            if (editor._isUpdating)
            {
                return;
            }
            editor._isUpdating = true;
            BlockCollection blocks = editor.MainRichTextBox.Document.Blocks;
            blocks.Clear();
            string html = (string)e.NewValue;
            if (!string.IsNullOrEmpty(html))
            {
                MatchCollection matches = Regex.Matches(html, @"<p\b[^>]*>(.*?)</p>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var parts = matches.Count > 0 ? matches.Cast<Match>().Select(m => m.Groups[1].Value) : new[] { html };
                foreach (string part in parts)
                {
                    string text = Regex.Replace(part, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
                    text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
                    var paragraph = new Paragraph();
                    string[] lines = text.Replace("\r", "").Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (i > 0)
                        {
                            paragraph.Inlines.Add(new LineBreak());
                        }
                        paragraph.Inlines.Add(new Run(lines[i]));
                    }
                    blocks.Add(paragraph);
                }
            }
            editor._isUpdating = false;
        }

        private static string ToHtml(FlowDocument document)
        {
            if (string.IsNullOrWhiteSpace(new TextRange(document.ContentStart, document.ContentEnd).Text))
            {
                return "";
            }
            var html = new StringBuilder();
            foreach (Block block in document.Blocks)
            {
                string text = new TextRange(block.ContentStart, block.ContentEnd).Text.TrimEnd('\r', '\n');
                html.Append("<p>").Append(WebUtility.HtmlEncode(text).Replace("\r\n", "<br/>").Replace("\n", "<br/>")).Append("</p>");
            }
            return html.ToString();
        }
    }
}
