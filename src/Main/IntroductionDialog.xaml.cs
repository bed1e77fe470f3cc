/*
 * Edits one product introduction record in a modal window, using either a rich-text editor or a
 * plain text box with a live length counter, as the record's flags choose. All server work comes
 * from callbacks that the caller passes in. When the window loads, a record with a positive Id has
 * its content fetched in the background and is then redrawn by Reset. On OK the content is
 * validated and then committed through the edit callback. Background calls run on
 * CustomTaskScheduler.Current, and their continuations return to the UI synchronization context,
 * so controls are only touched there.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System.Web;
using System.Threading.Tasks;
using Xceed.Wpf.Toolkit;
using System.Dynamic;
namespace MarketingPlatform.Client
{
    /// <summary>
    /// IntroductionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class IntroductionDialog : Window
    {
        public int MaxKeywordsCount { get; set; }

        /// <summary>
        /// The record being edited. The constructor clears its Content, the load and commit
        /// continuations write Content, Id, Ids and flags back into it, and the add callback can
        /// replace it with a different record.
        /// </summary>
        private ProductIntroductionRecord _dataItem;
        private Action<RichTextEditor> _initRichTextCallback;
        /// <summary>
        /// Saves the record and returns the stored introduction. The bool is CommitIntroduction's
        /// ignoreSimilarity argument, which is always false here because the OK button is its only
        /// caller.
        /// </summary>
        private Func<ProductIntroductionRecord, bool, BaseModel<Model.Introduction>> _editIntroductionCallback;
        private Func<int, BaseModel<Model.Introduction>> _loadIntroductionCallback;
        /// <summary>
        /// Called after the first successful save of a record. A non-null return becomes the next
        /// record to edit in this same window, and null closes the dialog with true.
        /// </summary>
        private Func<ProductIntroductionRecord, ProductIntroductionRecord> _addCallback;
        /// <summary>
        /// Consulted only while labelling the OK button of an editable record that is not yet
        /// added. It picks between the save-and-continue label and the plain add label.
        /// </summary>
        private Func<bool> _canContinueCallback;
        /// <summary>
        /// Returns an error message for the given content; null or empty lets the commit go ahead.
        /// </summary>
        private Func<string, string> _introductionValidationCallback;
        public IntroductionDialog(ProductIntroductionRecord dataItem, Action<RichTextEditor> initRichTextCallback, Func<ProductIntroductionRecord, bool, BaseModel<Model.Introduction>> editIntroductionCallback,
            Func<int, BaseModel<Model.Introduction>> loadIntroductionCallback, Func<ProductIntroductionRecord, ProductIntroductionRecord> addCallback, Func<bool> canContinueCallback, Func<string, string> introductionValidationCallback)
        {
            InitializeComponent();

            _dataItem = dataItem;
            // Content is cleared before anything is shown. Only Window_Loaded refills it, and only
            // for Id > 0, so a record with Id 0 or less opens empty.
            _dataItem.Content = "";
            _initRichTextCallback = initRichTextCallback;
            _editIntroductionCallback = editIntroductionCallback;
            _loadIntroductionCallback = loadIntroductionCallback;
            _addCallback = addCallback;
            _canContinueCallback = canContinueCallback;
            _introductionValidationCallback = introductionValidationCallback;

            Reset();
        }

        /// <summary>
        /// Rebuilds every control from _dataItem in a fixed order: read-only state, which editor is
        /// visible, button label and width, title, and then content and focus. It is called from
        /// the constructor, after a successful load, and after the add callback swaps in a new
        /// record.
        /// </summary>
        private void Reset()
        {
            TxtContent.IsReadOnly = _dataItem.IsReadOnly;
            TxtContent2.IsReadOnly = _dataItem.IsReadOnly;

            if(_dataItem.IsRichText)
            {
                BorderContent.Visibility = Visibility.Visible;
                TxtContent2.Visibility = Visibility.Hidden;
		        TxtPolicy.Visibility = Visibility.Visible;
                // An empty OEM text leaves the policy text as it already is.
                if (!string.IsNullOrEmpty(OEMInfo.IntroductionDialogPolicyText))
                {
                    TxtPolicy.Text = OEMInfo.IntroductionDialogPolicyText;
                }
                if (_initRichTextCallback != null)
                {
                    _initRichTextCallback(TxtContent);
                }

                // Messages raised by the rich editor go through this window's masked message box
                // and never auto-close.
                TxtContent.ShowMessageCallback = (msg) =>
                    {
                        ShowMessage(msg, false);
                    };
            }
            else
            {
                BorderContent.Visibility = Visibility.Hidden;
                TxtContent2.Visibility = Visibility.Visible;
                // TextBox treats MaxLength 0 as no limit, which matches hiding the limit label
                // below for values of 0 or less. For example, TextBoxMaxLength 200 caps input at
                // 200 characters and shows "200".
                TxtContent2.MaxLength = _dataItem.TextBoxMaxLength;
		        TxtPolicy.Visibility = Visibility.Hidden;

                if (_dataItem.TextBoxMaxLength > 0)
                {
                    MaxLengthWrapper.Visibility = Visibility.Visible;
                    TxtMaxLength.Text = string.Format("{0}", _dataItem.TextBoxMaxLength);
                }
                else
                {
                    MaxLengthWrapper.Visibility = Visibility.Hidden;
                }
            }

            if (_dataItem.IsReadOnly)
            {
                BtnCancel.Content = "关闭";
                BtnOk.Visibility = Visibility.Hidden;
            }
            else
            {
                // An already-added record gets the modify label. Otherwise the label depends on
                // _canContinueCallback, and the longer continue label gets width 150 instead of
                // 100.
                if(_dataItem.IsAdded)
                {
                    BtnOk.Content = "修改";
                    BtnOk.Width = 100;
                }
                else
                {
                    if(_canContinueCallback != null && _canContinueCallback())
                    {
                        BtnOk.Content = "保存并继续添加";
                        BtnOk.Width = 150;
                    }
                    else
                    {
                        BtnOk.Content = "添加";
                        BtnOk.Width = 100;
                    }
                }
            }

            // With no Name the title is a generic label plus Index; for example, Index 3 gives "素材
            // 3".
            if (string.IsNullOrEmpty(_dataItem.Name))
            {
                TxtTitle.Text = string.Format("素材 {0}", _dataItem.Index);
            }
            else
            {
                TxtTitle.Text = string.Format("{0} {1}", _dataItem.Name, _dataItem.Index);
            }

            if (_dataItem.IsRichText)
            {
                // Content is applied last, after the visible editor has been chosen, so focus goes
                // to the editor that is actually shown.
                TxtContent.HtmlText = _dataItem.Content;

                TxtContent.MainRichTextBox.Focus();
            }
            else
            {
                TxtContent2.Text = _dataItem.Content;

                // The counter comes from BusinessHelper.GetTextLengthWithTrimed rather than
                // Text.Length. TxtContent2_TextChanged refreshes it on every edit.
                TxtCurrentLength.Text = string.Format("{0}", BusinessHelper.GetTextLengthWithTrimed(TxtContent2.Text));

                TxtContent2.Focus();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only stored records (Id > 0) are fetched. The mask blocks the window until the
            // continuation hides it.
            if(_dataItem.Id > 0)
            {
                LoadingMask.Visibility = Visibility.Visible;

                Task.Factory.StartNew(() =>
                {
                    return _loadIntroductionCallback(_dataItem.Id);
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    LoadingMask.Visibility = Visibility.Hidden;

                    var r = t.Result;

                    if (r.IsSuccess)
                    {
                        var product = r.Result;

                        // On success the server text replaces the cleared Content and Reset
                        // redraws the editor with it. On failure the record keeps its empty
                        // content and only the error is shown.
                        _dataItem.Content = product.Introduce;
                        _dataItem.IsLoaded = true;

                        Reset();
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, r.Code, r.Msg, "");
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Blocks until the message box is closed, with MessageMask shown over the dialog for that
        /// time. Setting Owner keeps the box attached to this window.
        /// </summary>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window w = new DialogMessage(System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk, message, "", autoClose);
            w.Owner = this;

            MessageMask.Visibility = Visibility.Visible;
            w.ShowDialog();
            MessageMask.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Reads content from whichever editor Reset made visible, lets the validation callback
        /// veto it with a message, and then commits. Only exceptions raised synchronously here are
        /// caught; the commit's background work reports through its own continuation.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string content = "";
                if (_dataItem.IsRichText)
                {
                    content = TxtContent.HtmlText;
                }
                else
                {
                    content = TxtContent2.Text;
                }

                if(_introductionValidationCallback != null)
                {
                    string message = _introductionValidationCallback(content);
                    if(!string.IsNullOrEmpty(message))
                    {
                        ShowMessage(message);
                        return;
                    }
                }

                CommitIntroduction(content, false);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message);
            }
        }

        private void CommitIntroduction(string content, bool ignoreSimilarity)
        {
            // The new content goes into the record before the save, so the edit callback sees it.
            // oldContent lets a rejected save put the previous text back.
            var oldContent = _dataItem.Content;
            _dataItem.Content = content;
            LoadingMask.Visibility = Visibility.Visible;

            Task.Factory.StartNew(() =>
            {
                return _editIntroductionCallback(_dataItem, ignoreSimilarity);
            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                LoadingMask.Visibility = Visibility.Hidden;

                var r2 = t.Result;

                if (r2.IsSuccess)
                {
                    // On success the record adopts the server's Id and Ids and is marked loaded,
                    // so later saves act on the stored entry.
                    _dataItem.Id = r2.Result.Id;
                    _dataItem.Ids = r2.Result.Ids;
                    _dataItem.IsLoaded = true;

                    // A non-blank message other than "ok" is still shown to the user even though
                    // the save succeeded.
                    if(!string.IsNullOrWhiteSpace(r2.Msg) && !r2.Msg.Equals("ok"))
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, r2.Msg, true);
                    }

                    // Modifying an added record closes with DialogResult true. A first add marks
                    // the record added, then either moves on to the record returned by the add
                    // callback or closes when there is none.
                    if (_dataItem.IsAdded)
                    {
                        DialogResult = true;
                    }
                    else
                    {
                        _dataItem.IsAdded = true;

                        if (_addCallback != null)
                        {
                            var d = _addCallback(_dataItem);
                            if (d != null)
                            {
                                _dataItem = d;

                                Reset();
                            }
                            else
                            {
                                DialogResult = true;
                            }
                        }
                        else
                        {
                            DialogResult = true;
                        }
                    }
                }
                else
                {
                    // The content is rolled back and the message shown only when
                    // ShouldShowErrorMessage accepts the code. Otherwise the new content stays in
                    // the record and nothing is displayed.
                    if (App.Current.ShouldShowErrorMessage(r2.Code))
                    {
                        _dataItem.Content = oldContent;
                        ShowMessage(r2.Msg);
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A record that was never added is handed back with empty content, while an added
            // record keeps its saved content. BtnClose_Click repeats the same steps.
            if(!_dataItem.IsAdded)
            {
                _dataItem.Content = "";
            }

            DialogResult = false;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            if (!_dataItem.IsAdded)
            {
                _dataItem.Content = "";
            }

            DialogResult = false;
        }

        private void TxtContent2_TextChanged(object sender, TextChangedEventArgs e)
        {
            TxtCurrentLength.Text = string.Format("{0}", BusinessHelper.GetTextLengthWithTrimed(TxtContent2.Text));
        }

        private void Hyperlink_ViewPolicy(object sender, RoutedEventArgs e)
        {
            Util.StartBrowser(@"http://help.example/helpvw235.html");
        }
    }
}
