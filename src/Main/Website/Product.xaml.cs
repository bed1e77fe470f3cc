/*
 * Edits a product listing for a site: it fills a ProductViewModel from a ProductSiteModel, lets
 * the user change the name, brand, price, unit, keywords, images and two lists of introduction
 * records, and sends the result back through Service.EditProductSite. LoadProduct runs Reset and
 * then SetViewModel, which fills the view model and rebuilds the image grid, keyword count and
 * both introduction grids through the Sync methods. The two save buttons validate the form, build
 * a model with GetModel, upload local images and save on CustomTaskScheduler.Current, then report
 * the result on the UI thread and call SaveCompleteCallback. The _isReadOnly and _canEditContent
 * flags decide which controls and records can be edited, and SetReadOnly reads _canEditContent, so
 * SetCanEditContent has to be called first. Editing the product name rewrites the keywords through
 * templates kept in _keywordsFormatList.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Common;
using System.Collections.Generic;
using Microsoft.Win32;
using MarketingPlatform.Client.Dialog;
using System.Text.RegularExpressions;
using MarketingPlatform.Client.Keywords;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit;
using System.Threading.Tasks;
using System.Threading;
using System.ComponentModel;
using System.Text;
using Newtonsoft.Json;

namespace MarketingPlatform.Client.Website
{
    public partial class Product : ScrollViewer
    {
        /// <summary>
        /// Serves as the DataContext for the XAML bindings and holds the record lists that
        /// SyncImage, SyncIntroduction and SyncIntroParagraph draw.
        /// </summary>
        private ProductViewModel _viewModel;
        /// <summary>
        /// The image control the mouse last hovered over while the edit and delete overlay was
        /// shown for it. BtnEditImage_Click and BtnDeleteImage_Click act on this control, and it
        /// stays null until the first hover.
        /// </summary>
        private Image _editImage;

        /// <summary>
        /// Set to true after a successful save, or when the read-only "back" button is used.
        /// Closing only asks whether to save while this is false.
        /// </summary>
        private bool _closeNormal;

        /// <summary>
        /// Set by SetReadOnly. When true and _canEditContent is false, the page is view-only. When
        /// both are true, an existing product is being edited and keyword imports are written to
        /// the server straight away.
        /// </summary>
        private bool _isReadOnly = false;
        private bool _canEditContent = false;

        /// <summary>
        /// The trimmed product name that the current keywords were last derived from.
        /// TxtProductName_TextChanged swaps this text for the new name inside each keyword.
        /// </summary>
        private string _previousProductName;
        /// <summary>
        /// Keyword templates in which the product name was replaced by "{0}". They are built on the
        /// first name edit after the keywords came from elsewhere, and reused on each later name
        /// edit.
        /// </summary>
        private List<string> _keywordsFormatList = new List<string>();
        /// <summary>
        /// True while the keyword list was last produced by TxtProductName_TextChanged, so the
        /// stored templates are reused. Every other way of setting keywords clears it, so the
        /// templates are rebuilt from the list on the next name edit.
        /// </summary>
        private bool _isKeywordsLastUpdatedByProductName;

        /// <summary>
        /// Called with true after the server accepts a save, and with false when the read-only
        /// "back" button closes the page without saving.
        /// </summary>
        public Action<bool> SaveCompleteCallback { get; internal set; }

        public Product()
        {
            InitializeComponent();

            // The same instance is kept in _viewModel so code-behind changes show up through the
            // bindings.
            DataContext = _viewModel = new ProductViewModel();
            Loaded += new RoutedEventHandler((sender, e) =>
            {
                TxtProductName.Focus();
            });

            // The intro policy wrapper stays visible only for agent ids 3, 32 and 37. For every
            // other agent id it is collapsed.
            if (OEM.AgentId != 3 && OEM.AgentId != 32 && OEM.AgentId != 37)
            {
                this.IntroPolicyWrapper.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// Reset clears the form first. The id must be set before SetViewModel, because
        /// SetViewModel stamps _viewModel.ProductId onto each image record it creates and the Sync
        /// methods copy it onto every record.
        /// </summary>
        public void LoadProduct(ProductSiteModel model)
        {
            Reset();
            _viewModel.ProductTitles.Reset();

            _viewModel.ProductId = model.Id;
            SetViewModel(model);
        }
        /// <summary>
        /// Called by the host with the close event's arguments. It asks the user only when the page
        /// was not closed through a successful save or "back", and only when there is something
        /// editable to save. A true answer cancels the close and starts the save, whose success
        /// sets _closeNormal and calls SaveCompleteCallback. Any other answer lets the close go
        /// ahead without saving.
        /// </summary>
        public void Closing(CancelEventArgs e)
        {
            // In view-only mode nothing can be saved, so no prompt is shown.
            var shouldNotSave = _isReadOnly && !_canEditContent;
            if (!_closeNormal && !shouldNotSave)
            {
                // Asks "save draft?" in the normal editing mode and "save?" when _canEditContent
                // allows direct edits. The choice matches which save method runs below.
                var message = "是否保存草稿？";
                if (_canEditContent)
                {
                    message = "是否保存？";
                }
                // The dialog mask covers this page only while the modal question is open.
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                var result = MainWindow.Current.ShowDialog(message, "", "否", "是");
                ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                if (result == true)
                {
                    // Cancels the close so the page stays open while the asynchronous save runs.
                    // The save's own success path then reports completion.
                    e.Cancel = true;
                    if (_canEditContent)
                    {
                        BtnSave_Click(null, null);
                    }
                    else
                    {
                        BtnSaveDraft_Click(null, null);
                    }
                }
            }
        }
        /// <summary>
        /// Switches the buttons between the editable layout and the read-only layout. It changes
        /// only controls and the flag, so image and introduction records already built by
        /// SetViewModel keep the IsReadOnly value they were created with.
        /// </summary>
        public void SetReadOnly(bool isReadOnly)
        {
            // Turns validation off in draft mode and rebinds, so error markers from an earlier
            // save attempt disappear.
            SetValidatable(false, true);
            BtnEditProductName.Visibility = Visibility.Collapsed;

            // The brand stays editable in read-only mode when _canEditContent is set, even though
            // the product name is locked.
            var isReadOnlyBrand = isReadOnly;
            if (isReadOnly && _canEditContent)
            {
                isReadOnlyBrand = false;
            }
            TxtProductName.IsReadOnly = isReadOnly;
            TxtProductBrand.IsReadOnly = isReadOnlyBrand;
            if (isReadOnly)
            {
                // In read-only mode the draft button becomes "back". BtnSaveDraft_Click closes
                // without saving when _isReadOnly is true.
                BtnSaveDraft.Content = "返回";
                if (_canEditContent)
                {
                    // With _canEditContent the main button reads "save", and BtnSave_Click shows
                    // "save succeeded" instead of the review notice because _isReadOnly is true.
                    BtnSave.Visibility = Visibility.Visible;
                    BtnSave.Content = "保存";
                    IntroBtnWrapper.Visibility = Visibility.Visible;
                    IntroParagraphBtnWrapper.Visibility = Visibility.Visible;
                    BtnAdd.Visibility = Visibility.Visible;
                    BtnSearch.Visibility = Visibility.Visible;
                    BtnImport.Visibility = Visibility.Visible;
                }
                else
                {
                    // In view-only mode every editing entry point is hidden: save, both
                    // introduction adders, and the keyword add, search and import buttons.
                    BtnSave.Visibility = Visibility.Collapsed;
                    IntroBtnWrapper.Visibility = Visibility.Collapsed;
                    IntroParagraphBtnWrapper.Visibility = Visibility.Collapsed;
                    BtnAdd.Visibility = Visibility.Collapsed;
                    BtnSearch.Visibility = Visibility.Collapsed;
                    BtnImport.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // In the editable layout the buttons read "save draft" and "submit for review",
                // which map to Flag 0 and Flag 1 in GetModel.
                BtnSaveDraft.Content = "保存草稿";
                BtnSave.Content = "提交审核";
                BtnSave.Visibility = Visibility.Visible;
                IntroBtnWrapper.Visibility = Visibility.Visible;
                IntroParagraphBtnWrapper.Visibility = Visibility.Visible;
                BtnAdd.Visibility = Visibility.Visible;
                BtnSearch.Visibility = Visibility.Visible;
                BtnImport.Visibility = Visibility.Visible;
            }
            // SetViewModel, SyncImage, SyncIntroduction and the save handlers read this flag
            // later. Setting it here does not redraw the existing records.
            _isReadOnly = isReadOnly;
        }
        public void SetCanEditContent(bool canEditContent)
        {
            // Only stores the flag. It takes effect on the next SetReadOnly, SetViewModel or Sync
            // call.
            _canEditContent = canEditContent;
        }
        /// <summary>
        /// Empties the form by loading a blank ProductSiteModel through SetViewModel, which clears
        /// the lists and redraws the grids. ProductId is set to 0 afterwards because SetViewModel
        /// never assigns it.
        /// </summary>
        public void Reset()
        {
            SetValidatable(false, true);
            var model = new ProductSiteModel();
            SetViewModel(model);
            _viewModel.ProductId = 0;

            this.TxtErrorInfo.Visibility = Visibility.Collapsed;

            // A reused page opens at the top instead of keeping the old scroll position.
            ScrollToTop();
        }

        /// <summary>
        /// Submits the product, or saves it directly when the page is in read-only edit mode. The
        /// checks run in this order: at least one keyword, keyword byte length, view model errors,
        /// then the price parse in GetModel. The first failure shows a message and stops.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Turns on validation with IsSaveDraft false, so HasError covers the rules for a full
            // submission and GetModel later writes Flag 1.
            SetValidatable(true, false);

            string msg = "";
            // A null list and an empty list both fail, because ?.Count gives null for a null list
            // and "null > 0" is false.
            if (!(_viewModel.ProductKeywords?.Count > 0))
            {
                msg = "“产品关键词”是必选项！";
                ThirdLevelMenuButtonDialog.ShowMessage(this, msg, false);
                return;
            }

            // Length is counted in GB2312 bytes: an ASCII character counts one byte and a Chinese
            // character counts two. The message therefore reports the limit as MaxKeywordByteCount
            // / 2 characters. Only the first keyword over the limit is named, cut to 30 characters
            // plus "...".
            var tooLongKeyword = _viewModel.ProductKeywords.FirstOrDefault(p => Encoding.GetEncoding("GB2312").GetByteCount(p) > Const.MaxKeywordByteCount);
            if (tooLongKeyword != null)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("关键词 '{0}' 字数超过{1}！", tooLongKeyword.Length > 30 ? tooLongKeyword.Substring(0, 30) + "..." : tooLongKeyword, Const.MaxKeywordByteCount / 2), false);
                return;
            }
            if (_viewModel.HasError)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, _viewModel.FirstErrorMessage, false);
                return;
            }

            // GetModel returns null only after it has shown its own message about an unparsable
            // price.
            var model = GetModel();
            if (model == null)
            {
                return;
            }

            // The loading mask stays up until the continuation hides it, whatever the outcome.
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                // Local images are uploaded before the save so that model.Images holds the paths
                // the upload returned. UploadImage also writes those paths back into the records,
                // so a record whose returned path starts with "http" is not uploaded again on the
                // next attempt.
                UploadImage(model);
                return Service.EditProductSite(model);
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)

            .ContinueWith(t =>
            {
                // The continuation runs on the captured UI synchronization context, because it
                // touches controls and the view model.
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                // A fault in either the upload or the save ends up here. The inner exception's
                // message is shown, and when it is empty the fallback text is "save failed" in
                // read-only edit mode and "submit failed" otherwise.
                if (t.Exception != null)
                {
                    msg = t.Exception?.InnerException?.Message;
                    if (string.IsNullOrEmpty(msg))
                    {
                        if (_isReadOnly)
                        {
                            msg = "保存失败！";
                        }
                        else
                        {
                            msg = "提交失败！";
                        }
                    }
                    ThirdLevelMenuButtonDialog.ShowMessage(this, msg, false);
                    return;
                }

                // Result is read only after a fault has been ruled out, so reading it doesn't
                // rethrow the task's exception.
                var r = t.Result;
                if (r.IsSuccess)
                {
                    // Read-only edit mode says "saved". A submission says "submitted" and adds the
                    // notice that review happens within 24 hours.
                    if (_isReadOnly)
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "保存成功！", true);
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "提交成功", "我们会在24小时之内审核。", true);
                    }
                    // Marks the page as closed normally before the callback runs, so a close
                    // triggered from the callback does not ask again.
                    _closeNormal = true;
                    if (SaveCompleteCallback != null)
                    {
                        SaveCompleteCallback(true);
                    }

                }
                else if (r.Code == 18)
                {
                    // For result code 18 the server's message is shown and the main window
                    // switches to the account view. No callback is made.
                    ThirdLevelMenuButtonDialog.ShowMessage(this, r.Msg, false);
                    MainWindow.Current.JumpToAccount();
                }
                else
                {
                    // Every other failure code goes through ShowErrorMessage, which receives the
                    // code as well as the message.
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, r.Code, r.Msg);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Saves the product as a draft with Flag 0. In read-only mode the same button means "back"
        /// and closes without saving.
        /// </summary>
        private void BtnSaveDraft_Click(object sender, RoutedEventArgs e)
        {
            // In read-only mode the button reads "back": it marks the page closed normally and
            // reports false to the host without calling the server.
            if (_isReadOnly)
            {
                _closeNormal = true;
                if (SaveCompleteCallback != null)
                {
                    SaveCompleteCallback(false);
                }
                return;
            }
            // A draft without a product name cannot keep its keywords. The user confirms that
            // saving will clear them, and the keywords are cleared locally before the request is
            // sent. Declining cancels the save.
            if (string.IsNullOrWhiteSpace(_viewModel.ProductName))
            {
                if (_viewModel.ProductKeywords?.Count > 0)
                {
                    var result = MainWindow.Current.ShowDialog("产品名称为空，保存会清空所有关键词！", "", "", "");
                    if (result == true)
                    {
                        _viewModel.ProductKeywords.Clear();
                        SyncKeywordCount();
                    }
                    else
                    {
                        return;
                    }
                }
            }
            // A null keyword list is treated as empty, so the length check below works even when
            // no keywords were ever loaded.
            var keywords = _viewModel.ProductKeywords ?? new List<string>();

            var tooLongKeyword = keywords.FirstOrDefault(p => Encoding.GetEncoding("GB2312").GetByteCount(p) > Const.MaxKeywordByteCount);
            if (tooLongKeyword != null)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("关键词 '{0}' 字数超过{1}！", tooLongKeyword.Length > 30 ? tooLongKeyword.Substring(0, 30) + "..." : tooLongKeyword, Const.MaxKeywordByteCount / 2), false);
                return;
            }
            // Validates with IsSaveDraft true. GetModel reads that flag into Flag 0.
            SetValidatable(true, true);
            if (!_viewModel.HasError)
            {
                var model = GetModel();
                if (model != null)
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                    // Uses the same upload-then-save chain as BtnSave_Click. Every failure code,
                    // including 18, goes through ShowErrorMessage here.
                    Task.Factory.StartNew(() =>
                    {
                        UploadImage(model);
                        return Service.EditProductSite(model);
                    }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                    {
                        ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                        if (t.Exception != null)
                        {
                            var msg = t.Exception?.InnerException?.Message;
                            if (string.IsNullOrEmpty(msg))
                            {
                                // When the exception has no message, the fallback is "save
                                // failed".
                                msg = "保存失败！";
                            }
                            ThirdLevelMenuButtonDialog.ShowMessage(this, msg, false);
                            return;
                        }

                        var r = t.Result;
                        if (r.IsSuccess)
                        {
                            ThirdLevelMenuButtonDialog.ShowMessage(this, "保存成功", true);
                            _closeNormal = true;
                            if (SaveCompleteCallback != null)
                            {
                                SaveCompleteCallback(true);
                            }
                        }
                        else
                        {
                            ThirdLevelMenuButtonDialog.ShowErrorMessage(this, r.Code, r.Msg);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            else
            {
                // Only the first validation error is shown, and nothing is sent.
                var msg = _viewModel.FirstErrorMessage;
                ThirdLevelMenuButtonDialog.ShowMessage(this, msg, false);

            }
        }

        /// <summary>
        /// Runs inside the background save task. Each record with IsAdded whose Path is non-empty
        /// and does not start with "http" counts as a local file: its stream bytes are uploaded and
        /// Path is replaced with the returned value. Every added record's Path, uploaded or already
        /// remote, is then appended to model.Images in list order. The placeholder record, whose
        /// IsAdded is false, is skipped.
        /// </summary>
        private void UploadImage(ProductSiteModel model)
        {
            foreach (var image in _viewModel.ProductImageRecordList)
            {
                if (image.IsAdded)
                {
                    var imageOriginalPath = image.Path;
                    if (!string.IsNullOrEmpty(imageOriginalPath) && !imageOriginalPath.StartsWith("http"))
                    {
                        var imageFileSource = image.Stream.ToArray();
                        // The upload name is the local time to the millisecond as 15 digits, then
                        // the first three characters of a new GUID, then a fixed ".jpg" extension
                        // whatever the source format was.
                        var fileName = DateTime.Now.ToString("yyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3) + ".jpg";
                        image.Path = UploadImageManager.UploadImage(imageFileSource, fileName);
                    }
                    model.Images.Add(image.Path);
                }
            }
        }

        /// <summary>
        /// Sets the draft and validation flags and calls _viewModel.Reset. It then sets DataContext
        /// to null and back, which makes every binding re-read the view model so validation
        /// reflects the new flags.
        /// </summary>
        private void SetValidatable(bool shouldValidate, bool isSaveDraft)
        {
            _viewModel.IsSaveDraft = isSaveDraft;
            _viewModel.ShouldValidate = shouldValidate;
            _viewModel.Reset();

            // Rebinding writes TxtProductName.Text again, which would raise TextChanged and
            // rewrite the keywords. The handler is detached for the rebind and attached again
            // afterwards.
            TxtProductName.TextChanged -= TxtProductName_TextChanged;

            DataContext = null;
            DataContext = _viewModel;

            TxtProductName.TextChanged += TxtProductName_TextChanged;
        }
        /// <summary>
        /// Builds the request model from the view model and the checkbox. It returns null only when
        /// the price text cannot be parsed.
        /// </summary>
        private ProductSiteModel GetModel()
        {
            var keywords = _viewModel.ProductKeywords;
            // A blank price becomes 0. Any other text has to parse as a decimal in the current
            // culture: "12.5" gives 12.5, while "abc" shows the "numbers only" message and returns
            // null.
            decimal price = 0;
            if (!string.IsNullOrWhiteSpace(_viewModel.Price))
            {
                var tryParseResult = decimal.TryParse(_viewModel.Price, out price);
                if (!tryParseResult)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "“价格”输入不正确！只能输入数字。", false);
                    return null;
                }
            }
            // Flag is 0 for a draft and 1 for a submission. The keyword list is assigned as the
            // same instance the view model holds.
            var model = new ProductSiteModel
            {
                Id = _viewModel.ProductId,
                Flag = _viewModel.IsSaveDraft ? 0 : 1,
                ProductName = _viewModel.ProductName?.Trim(),
                Price = price,
                Brand = _viewModel.Brand,
                ProUnit = _viewModel.Unit?.Trim(),
                Keywords = keywords,
                Images = new List<string>()
            };

            // Only records with IsAdded contribute their ids, in display order. The trailing
            // unsaved record is left out.
            model.IntroIds = new List<int>();
            foreach (var item in _viewModel.ProductIntroductionRecordList)
            {
                if (item.IsAdded)
                {
                    model.IntroIds.Add(item.Id);
                }
            }

            model.IntroParagraphIds = new List<int>();
            foreach (var item in _viewModel.ProductIntroParagraphRecordList)
            {
                if (item.IsAdded)
                {
                    model.IntroParagraphIds.Add(item.Id);
                }
            }

            // The checkbox value is written to both the model and the view model, so the view
            // model matches what is sent.
            model.IsCustomerExt = _viewModel.CustomerExt = CheckBoxAddIntroduction.IsChecked == true;
            model.IsCombinIntro = _viewModel.IsCombinIntro;
            model.IsIssuePicture = _viewModel.IsIssuePicture;
            return model;
        }

        /// <summary>
        /// Copies a ProductSiteModel into the view model and rebuilds every dependent part of the
        /// page. It does not set ProductId, so callers set the id before calling it.
        /// </summary>
        private void SetViewModel(ProductSiteModel model)
        {

            // An audit with state 2 shows its StateMsg in the error banner. Any other state, or no
            // audit, hides the banner.
            if (model.Audit != null && model.Audit.State == 2)
            {
                this.TxtErrorInfo.Text = model.Audit.StateMsg;
                this.TxtErrorInfo.Visibility = Visibility.Visible;
            }
            else
            {
                this.TxtErrorInfo.Visibility = Visibility.Collapsed;
            }

            // The name is assigned with TextChanged detached so loading does not trigger keyword
            // rewriting. The trimmed loaded name then becomes the baseline for later edits.
            TxtProductName.TextChanged -= TxtProductName_TextChanged;
            _viewModel.ProductName = model.ProductName;
            _previousProductName = _viewModel.ProductName?.Trim();
            TxtProductName.TextChanged += TxtProductName_TextChanged;

            _viewModel.Brand = model.Brand;
            // The decimal is turned into text with the current culture, so a price of 0 shows as
            // "0".
            _viewModel.Price = string.Format("{0}", model.Price);
            _viewModel.Unit = model.ProUnit;


            _viewModel.ProductImageRecordList.Clear();
            _viewModel.ProductIntroductionRecordList.Clear();
            _viewModel.ProductIntroParagraphRecordList.Clear();

            // A null keyword list is replaced with an empty one, because SyncKeywordCount and the
            // save paths read .Count directly.
            _viewModel.ProductKeywords = model.Keywords ?? new List<string>();
            _viewModel.DeletedImageIdList.Clear();
            _viewModel.DeletedIntroductionIdList.Clear();
            if (model.Images != null)
            {
                foreach (var imageUrl in model.Images)
                {
                    // Loaded images are remote paths with IsAdded true. They are read-only only in
                    // view-only mode.
                    var item = new ProductImageRecord
                    {
                        IsAdded = true,
                        IsReadOnly = !_canEditContent && _isReadOnly,
                        Path = imageUrl,
                        ProductId = _viewModel.ProductId,
                    };
                    _viewModel.ProductImageRecordList.Add(item);
                }
            }
            // Loaded introductions carry only their id and a 1-based index, and IsLoaded is false
            // because their content is not part of this model. The IsRichText value set here is
            // overwritten to false by SyncIntroduction.
            var index = 1;
            if(model.IntroIds != null)
            {
                foreach (var introId in model.IntroIds)
                {
                    var item = new ProductIntroductionRecord
                    {
                        Name = "原创描述",
                        Index = index++,
                        Id = introId,
                        IsAdded = true,
                        IsLoaded = false,
                        IsReadOnly = !_canEditContent && _isReadOnly,
                        IsRichText = true,
                    };

                    _viewModel.ProductIntroductionRecordList.Add(item);
                }
            }
            // Material paragraphs are numbered from 1 again, separately from the original
            // descriptions.
            index = 1;
            if (model.IntroParagraphIds != null)
            {
                foreach (var introId in model.IntroParagraphIds)
                {
                    var item = new ProductIntroductionRecord
                    {
                        Name = "素材段落",
                        Index = index++,
                        Id = introId,
                        IsAdded = true,
                        IsLoaded = false,
                        IsReadOnly = !_canEditContent && _isReadOnly,
                        IsRichText = true,
                    };

                    _viewModel.ProductIntroParagraphRecordList.Add(item);
                }
            }
            // The grids are redrawn only after all lists are filled. Clearing
            // _isKeywordsLastUpdatedByProductName makes the next name edit rebuild its templates
            // from the loaded keywords.
            SyncImage();
            _isKeywordsLastUpdatedByProductName = false;
            SyncKeywordCount();
            SyncIntroduction();
            SyncIntroParagraph();
            _viewModel.CustomerExt = model.IsCustomerExt;
            _viewModel.IsCombinIntro = model.IsCombinIntro;
            _viewModel.IsIssuePicture = model.IsIssuePicture;
            // The checkbox is set last from the loaded flag, because GetModel reads the checkbox
            // and not the view model.
            CheckBoxAddIntroduction.IsChecked = _viewModel.CustomerExt;

        }
        /// <summary>
        /// Shows an OK/Cancel message owned by the main window and returns the dialog's nullable
        /// result as is.
        /// </summary>
        internal bool? ShowMessageResult(string message)
        {
            var wnd = new DialogMessage(MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, message, "", false);
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            return wnd.ShowDialog();
        }
        /// <summary>
        /// Opens the category keyword picker. The filter-word list is fetched first on the
        /// background scheduler and turned into a case-insensitive regex, which the picker
        /// receives.
        /// </summary>
        private void BtnAddKeywords_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() =>
            {
                // When the filter-word request fails, the list stays empty and no words are
                // filtered out by this step.
                var filterWords = new List<string>();
                var filterResult = Service.CheckFilterWordsFusion("0");
                if (filterResult.IsSuccess)
                {
                    filterWords = filterResult.Result.Keywords;
                }
                // Each word is escaped, so characters such as "." or "+" match literally. The
                // words are then joined with "|" as alternatives.
                return new Regex(string.Join("|", filterWords.Select(p => Regex.Escape(p))), RegexOptions.IgnoreCase);
                
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var regex = t.Result;
                // With _canEditContent the picker gets EditKeywords and can write keywords to the
                // server directly. Otherwise it gets null.
                Func<string, BaseModel<object>> editKeywords = this.EditKeywords;
                if (!this._canEditContent)
                    editKeywords = null;
                // The product name is checked only after the filter words have been fetched, and
                // the loading mask is already hidden at this point.
                if (string.IsNullOrWhiteSpace(_viewModel.ProductName))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "请填写产品名称！", false);
                    return;
                }
                var keywordsLayout = new KeywordsAddByCategory(_viewModel.ProductName, string.Join(",", _viewModel.ProductKeywords ?? new List<string>()), CheckKeywords, editKeywords, regex, false);
                // The picker is limited to the site's keyword cap.
                keywordsLayout.MaxKeywordsCount = Const.MaxKeywordCountSite;
                var wnd = ThirdLevelMenuButtonDialog.ShowDialog("", keywordsLayout, new Thickness(20, 20, 20, 10), true, SizeToContent.Manual, 950, 650, null);
                if (wnd == true)
                {
                    // The picker's result is parsed by BusinessHelper.GetProductKeywords. Because
                    // it came from the picker and not from a name edit, the name-template flag is
                    // cleared.
                    _viewModel.ProductKeywords = BusinessHelper.GetProductKeywords(keywordsLayout.Keywords);
                    _isKeywordsLastUpdatedByProductName = false;
                    SyncKeywordCount();
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Accepts any list unchanged as a success with Code 0. The keyword dialogs use it as their
        /// check callback, and ImportKeywords uses it to wrap its result.
        /// </summary>
        private BaseModel<List<string>> CheckKeywords(List<string> keywords)
        {
            return new BaseModel<List<string>>() { Code = 0, Msg = "", Result = keywords };
        }
        /// <summary>
        /// Opens the search-based keyword picker. Unlike the category picker, it never receives an
        /// edit callback or a filter regex.
        /// </summary>
        private void BtnSearchKeywords_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_viewModel.ProductName))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请填写产品名称！", false);
                return;
            }
            Func<string, BaseModel<object>> editKeywords = null;
            // The current keywords are passed as one comma-joined string. This relies on
            // ProductKeywords being non-null, which SetViewModel ensures.
            var keywordsLayout = new KeywordsAddBySearch(_viewModel.ProductName, string.Join(",", _viewModel.ProductKeywords), CheckKeywords, editKeywords, false);
            keywordsLayout.MaxKeywordCount = Const.MaxKeywordCountSite;
            var wnd = ThirdLevelMenuButtonDialog.ShowDialog("", keywordsLayout, new Thickness(20, 20, 20, 10), true, SizeToContent.WidthAndHeight, 955, 630);
            if (wnd == true)
            {
                _viewModel.ProductKeywords = BusinessHelper.GetProductKeywords(keywordsLayout.Keywords);
                _isKeywordsLastUpdatedByProductName = false;
                SyncKeywordCount();
            }
        }
        /// <summary>
        /// Imports keywords from a text file. The file may separate keywords with ASCII commas,
        /// full-width commas or line breaks.
        /// </summary>
        private void BtnImportKeywords_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_viewModel.ProductName))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请填写产品名称！", false);
                return;
            }

            var dialog = new OpenFileDialog
            {
                Filter = "文本文件(*.txt)|*.txt"
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // Util.GetEncoding chooses the encoding for the file, so files written in
                    // different encodings can be read.
                    Encoding encoding = Util.GetEncoding(dialog.FileName);

                    var text = File.ReadAllText(dialog.FileName, encoding);
                    var currentKeywords = _viewModel.ProductKeywords;
                    var encodingGb2312 = Encoding.GetEncoding("GB2312");
                    // Blank entries and entries over the GB2312 byte limit are dropped without a
                    // message, and the rest are trimmed and made unique ignoring case. The length
                    // check happens before trimming, so surrounding spaces count toward the limit.
                    // For example, "a, B\r\nb,," gives ["a", "B"].
                    var keywords = text.Split(new[] { ',', '，', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Where(p => !string.IsNullOrWhiteSpace(p) && encodingGb2312.GetByteCount(p) <= Const.MaxKeywordByteCount).Select(p => p.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                    ImportKeywords(currentKeywords, keywords, false);
                }
                catch (Exception ex)
                {
                    // Read and split failures are logged and reported with a generic "import
                    // failed" message.
                    Logger.LogException(ex);
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "关键词导入失败！", false);
                }
            }
        }
        /// <summary>
        /// Checks the parsed keywords against the server's filter words and the product name, then
        /// merges the survivors into the list. With autoFilter false, the first keyword containing
        /// a filter word stops the import with Code -10. With autoFilter true, such keywords are
        /// skipped.
        /// </summary>
        private void ImportKeywords(List<string> currentKeywords, List<string> newKeywords, bool autoFilter)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew<BaseModel<List<string>>>(() =>
            {
                var filterWords = new List<string>();
                var filterResult = Service.CheckFilterWordsFusion("0");
                if (filterResult.IsSuccess)
                {
                    filterWords = filterResult.Result.Keywords;
                }
                // The regex is built the same way as in BtnAddKeywords_Click: escaped words joined
                // with "|", ignoring case.
                var regex = new Regex(string.Join("|", filterWords.Select(p => Regex.Escape(p))), RegexOptions.IgnoreCase);


                var newKeywordsValid = new List<string>();
                foreach (var item in newKeywords)
                {
                    var match = regex.Match(item);
                    if (match.Success)
                    {
                        if (autoFilter)
                        {
                            continue;
                        }
                        return new BaseModel<List<string>> { Code = -10, Msg = "'" + item + "'包含非法词'" + match.Value + "'", Result = null };
                    }
                    newKeywordsValid.Add(item);
                }


                // The distinct characters of the product name, upper-cased, are what
                // BusinessHelper.CheckKeyword compares each upper-cased keyword against. Callers
                // have already made sure the name is not blank.
                var checkCharacters = _viewModel.ProductName.Distinct().Select(p => char.ToUpper(p));
                // Except compares with default string equality, so it is case-sensitive. It also
                // removes duplicates among the new keywords.
                var keywordsValid = newKeywordsValid.Where(p => BusinessHelper.CheckKeyword(p.ToUpper(), checkCharacters)).Except(currentKeywords).ToList();


                return CheckKeywords(keywordsValid);
            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
            .ContinueWith(t =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                var r = t.Result;
                if (r.IsSuccess)
                {
                    // Only as many keywords as fit under MaxKeywordCountSite are kept. With a cap
                    // of 200 and 190 existing keywords, 15 valid ones are cut to 10. If the list
                    // is already at or over the cap, Take returns nothing.
                    var keywords = r.Result.Take(Const.MaxKeywordCountSite - currentKeywords.Count).ToList();
                    // filteredCount includes every keyword dropped at this stage (filter words,
                    // the name check, duplicates and the cap). For 15 parsed and 10 kept, it is 5.
                    // Entries dropped earlier while the file was parsed are not counted.
                    var filteredCount = newKeywords.Count - keywords.Count;
                    AddKeywordsByImport(keywords, currentKeywords, filteredCount);
                }
                else
                {
                    // A filter-word hit offers to filter automatically. Accepting runs the whole
                    // import again with autoFilter true, which can no longer return Code -10.
                    if (!autoFilter && r.Code == -10 && r.Msg.Contains("包含非法词"))
                    {
                        ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
                        var result = MainWindow.Current.ShowDialog(r.Msg + Environment.NewLine + "是否自动过滤？", "", "否", "是");
                        ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
                        if (result == true)
                        {
                            ImportKeywords(currentKeywords, newKeywords, true);
                        }
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, r.Code, r.Msg);
                    }

                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// New keywords come first, followed by existing ones not already present, with exact-match
        /// de-duplication from Union. With _canEditContent the merged list is written to the server
        /// first and applied locally only if that succeeds. Otherwise it is applied locally and
        /// sent with the next save.
        /// </summary>
        private void AddKeywordsByImport(List<string> keywords, List<string> currentKeywords, int filteredCount)
        {
            var keywordsList = keywords.Union(currentKeywords).ToList();
            var result = string.Join(",", keywordsList);
            if (_canEditContent)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                Task.Factory.StartNew(() =>
                {
                    return this.EditKeywords(result);
                }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    var r = t.Result;
                    if (r.IsSuccess)
                    {
                        // The count dialog reports how many keywords were imported and how many
                        // were filtered out.
                        ThirdLevelMenuButtonDialog.ShowItemsCount(this, "关键词", "导入", keywords.Count(), filteredCount, true);
                        _viewModel.ProductKeywords = keywordsList;
                        _isKeywordsLastUpdatedByProductName = false;
                        SyncKeywordCount();
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, r.Code, r.Msg);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
                ThirdLevelMenuButtonDialog.ShowItemsCount(this, "关键词", "导入", keywords.Count(), filteredCount, true);
                _viewModel.ProductKeywords = keywordsList;
                _isKeywordsLastUpdatedByProductName = false;
                SyncKeywordCount();
            }
        }

        /// <summary>
        /// Writes the keywords one per line in UTF-8, shortest first and then in default string
        /// order. This is the same line-based format BtnImportKeywords reads back. The suggested
        /// file name wraps the product name in square brackets.
        /// </summary>
        private void BtnExportKeywords_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                Filter = "文本文件(*.txt)|*.txt",
                FileName = "[" + _viewModel.ProductName + "]-关键词.txt",
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(dialog.FileName, false, Encoding.UTF8))
                    {
                        var keywords = _viewModel.ProductKeywords.OrderBy(p => p.Length).ThenBy(p => p);
                        foreach (var keyword in keywords)
                        {
                            sw.WriteLine(keyword);
                        }
                    }
                }
                catch (Exception)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "关键词导出失败！", false);
                }
            }
        }
        /// <summary>
        /// Saves a three-line sample in the same one-keyword-per-line UTF-8 format that the import
        /// expects.
        /// </summary>
        private void Hyperlink_ImportReference(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                Filter = "文本文件(*.txt)|*.txt",
                FileName = "关键词导入模板样例.txt"
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(dialog.FileName, false, Encoding.UTF8))
                    {
                        foreach (var item in new[] { "关键词1", "关键词2", "关键词3" })
                        {
                            sw.WriteLine(item);
                        }
                    }
                }
                catch (Exception)
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "关键词导入模板样例保存失败！", false);
                }
            }
        }

        /// <summary>
        /// Id 0 marks an image never saved on the server, so only records with a real id are added
        /// to DeletedImageIdList. SyncImage then redraws the grid and adds the add-image
        /// placeholder again if there is room.
        /// </summary>
        private void RemoveImage(ProductImageRecord item)
        {
            if (item.Id != 0)
            {
                _viewModel.DeletedImageIdList.Add(item.Id);
            }
            _viewModel.ProductImageRecordList.Remove(item);
            SyncImage();
        }

        /// <summary>
        /// Works like RemoveImage: records saved on the server go into DeletedIntroductionIdList
        /// before the record is removed and the grid is redrawn.
        /// </summary>
        private void RemoveIntroduction(ProductIntroductionRecord item)
        {
            if(item.Id != 0)
            {
                _viewModel.DeletedIntroductionIdList.Add(item.Id);
            }
            _viewModel.ProductIntroductionRecordList.Remove(item);
            SyncIntroduction();
        }

        /// <summary>
        /// Callback for the introduction control and dialog. It appends the finished record and
        /// returns a fresh unsaved record for the next entry. The new Index is computed after the
        /// add, so adding a third record gives the next one index 4. The new record gets ProductId
        /// 0 unless _canEditContent is set.
        /// </summary>
        private ProductIntroductionRecord AddIntroduction(ProductIntroductionRecord item)
        {
            _viewModel.ProductIntroductionRecordList.Add(item);
            return new ProductIntroductionRecord
            {
                Name = "原创描述",
                Index = _viewModel.ProductIntroductionRecordList.Count + 1,
                ProductId = _canEditContent ? _viewModel.ProductId : 0,
                IsAdded = false,
                IsRichText = false,
            };
        }

        /// <summary>
        /// Sends the edited text together with the ids of every added original description in
        /// display order. IgnoreSimilarity is passed through as the caller chose it.
        /// </summary>
        private BaseModel<Model.Introduction> EditIntroduction(ProductIntroductionRecord record, bool ignoreSimilarity)
        {
            return Service.EditProductIntroductionSite(new ProductIntroductionSiteModel
            {
                Id = record.Id,
                ProId = record.ProductId,
                Introduction = record.Content,
                IntroductionIds = _viewModel.ProductIntroductionRecordList.Where(p => p.IsAdded).Select(p => p.Id).ToArray(),
                IgnoreSimilarity = ignoreSimilarity
            });
        }

        /// <summary>
        /// Fetches the stored content of one original description by id.
        /// </summary>
        private BaseModel<Model.Introduction> LoadIntroduction(int id)
        {
            return Service.GetIntroductionDetailSite(id);
        }
        private string CheckIntroduction(string introduction)
        {
            return "";
        }
        /// <summary>
        /// Works like RemoveIntroduction, but for material paragraphs and
        /// DeletedIntroParagraphIdList.
        /// </summary>
        private void RemoveIntroParagraph(ProductIntroductionRecord item)
        {
            if (item.Id != 0)
            {
                _viewModel.DeletedIntroParagraphIdList.Add(item.Id);
            }
            _viewModel.ProductIntroParagraphRecordList.Remove(item);
            SyncIntroParagraph();
        }

        /// <summary>
        /// One selection can carry several paragraph ids in item.Ids, and each id becomes its own
        /// added record with consecutive indexes. For example, Index 3 with Ids [11, 12] adds
        /// records 3 and 4. The incoming record itself is never added, so empty or null Ids add
        /// nothing. Records made here get the paragraph length cap, and SyncIntroParagraph
        /// renumbers everything later.
        /// </summary>
        private ProductIntroductionRecord AddIntroParagraph(ProductIntroductionRecord item)
        {
            if (item.Ids != null && item.Ids.Count > 0)
            {
                var index = item.Index;
                foreach (var itemId in item.Ids)
                {
                    var intro = new ProductIntroductionRecord
                    {
                        Content = "",
                        Id = itemId,
                        Index = index++,
                        IsAdded = true,
                        IsLoaded = false,
                        IsReadOnly = item.IsReadOnly,
                        IsRichText = item.IsRichText,
                        Name = item.Name,
                        ProductId = item.ProductId,
                        TextBoxMaxLength = Const.MaxIntroParagraphWordCountSite,
                        CanClosable = item.CanClosable,
                    };
                    _viewModel.ProductIntroParagraphRecordList.Add(intro);
                }
            }
            // Returns a fresh blank record for the next entry, numbered one past the current
            // count, as AddIntroduction does.
            return new ProductIntroductionRecord
            {
                Name = "素材段落",
                Index = _viewModel.ProductIntroParagraphRecordList.Count + 1,
                ProductId = _canEditContent ? _viewModel.ProductId : 0,
                IsAdded = false,
                IsRichText = false,
            };
        }

        /// <summary>
        /// Has the same shape as EditIntroduction, but sends the ids of the added material
        /// paragraphs to the paragraph endpoint.
        /// </summary>
        private BaseModel<Model.Introduction> EditIntroParagraph(ProductIntroductionRecord record, bool ignoreSimilarity)
        {
            return Service.EditProductIntroParagraphSite(new ProductIntroductionSiteModel
            {
                Id = record.Id,
                ProId = record.ProductId,
                Introduction = record.Content,
                IntroductionIds = _viewModel.ProductIntroParagraphRecordList.Where(p => p.IsAdded).Select(p => p.Id).ToArray(),
                IgnoreSimilarity = ignoreSimilarity
            });
        }

        /// <summary>
        /// Fetches the stored content of one material paragraph by id.
        /// </summary>
        private BaseModel<Model.Introduction> LoadIntroParagraph(int id)
        {
            return Service.GetIntroParagraphDetailSite(id);
        }
        private string CheckIntroParagraph(string introduction)
        {
            return "";
        }
        /// <summary>
        /// Writes the keywords straight to the server for the current ProductId. The comma-joined
        /// string is parsed with BusinessHelper.GetProductKeywords, the same parser the pickers'
        /// results use. It is passed to the category picker and called by AddKeywordsByImport only
        /// when _canEditContent is set.
        /// </summary>
        private BaseModel<object> EditKeywords(string keywords)
        {
            return Service.EditKeywordsSite(new ProductKeywordsSiteModel
            {
                ProId = _viewModel.ProductId,
                Keywords = BusinessHelper.GetProductKeywords(keywords)
            });
        }

        /// <summary>
        /// Passed to the introduction controls and dialogs as their continue check. It returns true
        /// unconditionally.
        /// </summary>
        private bool CanContinue()
        {
            return true;
        }

        /// <summary>
        /// Keeps the image grid in step with ProductImageRecordList. It stamps the current
        /// ProductId onto every record, adds the add-image placeholder when allowed, resizes the
        /// rows, removes controls for deleted records, creates controls for new records, then sets
        /// each control's source, cursor and cell.
        /// </summary>
        private void SyncImage()
        {
            // Finds a record not yet added, which is the placeholder tile, if one exists.
            ProductImageRecord addImage = null;
            foreach (var item in _viewModel.ProductImageRecordList)
            {
                item.ProductId = _viewModel.ProductId;
                if (!item.IsAdded)
                {
                    addImage = item;
                }
            }

            // The placeholder is added when the page is editable, when the list is empty, or when
            // _canEditContent is set. It is only added when no placeholder exists yet and the list
            // is below MaxImageCountSite. A view-only page with images therefore shows no add
            // tile.
            if (!_isReadOnly || _viewModel.ProductImageRecordList.Count == 0 || _canEditContent)
            {
                if (addImage == null && _viewModel.ProductImageRecordList.Count < Const.MaxImageCountSite)
                {
                    _viewModel.ProductImageRecordList.Add(new ProductImageRecord { ProductId = _viewModel.ProductId, IsAdded = false });
                }
            }

            var colums = ImageWrapper.ColumnDefinitions.Count;
            // Rows are count / columns + 1. With 4 columns, 5 records need 2 rows, and 4 records
            // also get 2 rows.
            var rows = _viewModel.ProductImageRecordList.Count / colums + 1;


            var rowIndex = ImageWrapper.RowDefinitions.Count - rows;
            while (rowIndex-- > 0)
            {
                ImageWrapper.RowDefinitions.RemoveAt(ImageWrapper.RowDefinitions.Count - 1);
            }
            rowIndex = rows - ImageWrapper.RowDefinitions.Count;
            while (rowIndex-- > 0)
            {
                ImageWrapper.RowDefinitions.Add(new RowDefinition());
            }

            // Controls whose Tag record is no longer in the list are removed from the grid and
            // from the working list.
            var images = ImageWrapper.Children.OfType<Image>().ToList();
            foreach (var image in images.Where(p => !_viewModel.ProductImageRecordList.Contains(p.Tag)).ToList())
            {
                ImageWrapper.Children.Remove(image);
                images.Remove(image);
            }

            // New controls are paired with records by position: the control at position
            // images.Count belongs to the record at that index. This holds because surviving
            // controls keep the order of their records and new records are appended at the end.
            var imageIndex = _viewModel.ProductImageRecordList.Count - images.Count;
            while (imageIndex-- > 0)
            {
                var item = _viewModel.ProductImageRecordList[images.Count];
                var image = new Image
                {
                    Width = 120,
                    Height = 120,
                    Margin = new Thickness(4),
                    Tag = item
                };

                _viewModel.ProductImageRecordList[images.Count].Image = image;
                image.MouseMove += Image_MouseMove;
                image.MouseLeftButtonDown += Image_MouseLeftButtonDown;
                // Each new image goes in before the grid's last child, so that child stays last in
                // Children.
                ImageWrapper.Children.Insert(ImageWrapper.Children.Count - 1, image);
                images.Add(image);
            }

            var columns = ImageWrapper.ColumnDefinitions.Count;
            var index = 0;
            // Each record's control gets its source and cell in list order. With 4 columns, the
            // record at index 5 goes to row 1, column 1.
            foreach (var item in _viewModel.ProductImageRecordList)
            {
                var image = images[index];

                if (item.IsAdded)
                {
                    // Remote paths load from their URL. Local images are decoded from their
                    // stream, which is rewound first because an earlier decode leaves its position
                    // at the end.
                    if (item.Path != null && item.Path.StartsWith("http"))
                    {
                        image.Source = new BitmapImage(new Uri(item.Path, UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        var bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        item.Stream.Position = 0;
                        bitmapImage.StreamSource = item.Stream;
                        bitmapImage.EndInit();

                        image.Source = bitmapImage;
                    }
                }
                else
                {
                    // The placeholder shows the packed background image from the Main assembly's
                    // resources.
                    image.Source = new BitmapImage(new Uri("/Main;component/images/keywords/background.png", UriKind.RelativeOrAbsolute));
                }

                // In view-only mode the arrow cursor signals that clicking does nothing, which
                // Image_MouseLeftButtonDown enforces.
                if (_isReadOnly && !_canEditContent)
                {
                    image.Cursor = Cursors.Arrow;
                }
                else
                {
                    image.Cursor = Cursors.Hand;
                }

                Grid.SetRow(image, index / columns);
                Grid.SetColumn(image, index % columns);
                index++;
            }
        }

        /// <summary>
        /// Renumbers the original descriptions from 1, stamps them with the current ProductId, and
        /// rebuilds their grid from scratch. Each control gets this method back as its refresh
        /// callback, plus the remove, edit, load, add and check callbacks.
        /// </summary>
        private void SyncIntroduction()
        {
            var index = 1;
            ProductIntroductionRecord addRecord = null;
            foreach (var item in _viewModel.ProductIntroductionRecordList)
            {
                item.Index = index++;
                item.ProductId = _viewModel.ProductId;
                if (!item.IsAdded)
                {
                    // The unsaved entry keeps ProductId 0 unless _canEditContent is set, matching
                    // what AddIntroduction and BtnAddIntro_Click assign.
                    addRecord = item;
                    if (!_canEditContent)
                    {
                        addRecord.ProductId = 0;
                    }
                }
                // A close button appears only on an added, editable record, and never when
                // _canEditContent is set. Every record is also forced to plain text here.
                item.CanClosable = !item.IsReadOnly && item.IsAdded && !_canEditContent;
                item.IsRichText = false;
            }

            IntroductionWrapper.Children.Clear();
            IntroductionWrapper.RowDefinitions.Clear();
            var columns = IntroductionWrapper.ColumnDefinitions.Count;
            index = 0;
            foreach (var item in _viewModel.ProductIntroductionRecordList)
            {
                // A new Auto-height row starts every `columns` items. With 3 columns, 7 records
                // make 3 rows, and the seventh sits at row 2, column 0.
                if (index % columns == 0)
                {
                    IntroductionWrapper.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                var introControl = new Introduction(item, SyncIntroduction, RemoveIntroduction, null, EditIntroduction, LoadIntroduction, AddIntroduction, CanContinue, CheckIntroduction) { Margin = new Thickness(5) };
                Grid.SetRow(introControl, index / columns);
                Grid.SetColumn(introControl, index % columns);
                IntroductionWrapper.Children.Add(introControl);
                index++;
            }
        }

        /// <summary>
        /// Works like SyncIntroduction for the material paragraph list and grid, wiring the
        /// paragraph versions of the callbacks.
        /// </summary>
        private void SyncIntroParagraph()
        {
            var index = 1;
            ProductIntroductionRecord addRecord = null;
            foreach (var item in _viewModel.ProductIntroParagraphRecordList)
            {
                item.Index = index++;
                item.ProductId = _viewModel.ProductId;
                if (!item.IsAdded)
                {
                    addRecord = item;
                    if (!_canEditContent)
                    {
                        addRecord.ProductId = 0;
                    }
                }
                item.CanClosable = !item.IsReadOnly && item.IsAdded && !_canEditContent;
                item.IsRichText = false;
            }

            IntroParagraphWrapper.Children.Clear();
            IntroParagraphWrapper.RowDefinitions.Clear();
            var columns = IntroParagraphWrapper.ColumnDefinitions.Count;
            index = 0;
            foreach (var item in _viewModel.ProductIntroParagraphRecordList)
            {
                if (index % columns == 0)
                {
                    IntroParagraphWrapper.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                var introControl = new Introduction(item, SyncIntroParagraph, RemoveIntroParagraph, null, EditIntroParagraph, LoadIntroParagraph, AddIntroParagraph, CanContinue, CheckIntroParagraph) { Margin = new Thickness(5) };
                Grid.SetRow(introControl, index / columns);
                Grid.SetColumn(introControl, index % columns);
                IntroParagraphWrapper.Children.Add(introControl);
                index++;
            }
        }

        /// <summary>
        /// Shows the keyword count. It relies on ProductKeywords not being null.
        /// </summary>
        private void SyncKeywordCount()
        {
            RunKeywordsCount.Text = string.Format("{0}", _viewModel.ProductKeywords.Count);
        }

        /// <summary>
        /// Opens the keyword list for viewing, and for editing unless the page is view-only.
        /// Accepting the dialog replaces the list with the dialog's KeywordList.
        /// </summary>
        private void BtnViewKeywords_Click(object sender, RoutedEventArgs e)
        {
            var keywordsLayout = new ProductKeywordsView(_viewModel.ProductKeywords, _isReadOnly && !_canEditContent);
            var wnd = ThirdLevelMenuButtonDialog.ShowDialog("查看关键词", keywordsLayout, null, true, SizeToContent.Manual, 955, 630, this);
            if (wnd == true)
            {
                _viewModel.ProductKeywords = keywordsLayout.KeywordList;
                SyncKeywordCount();
            }
        }
        /// <summary>
        /// Moves the edit and delete overlay onto the hovered image's grid cell and remembers that
        /// image for the overlay buttons. Placeholder tiles and view-only mode get no overlay.
        /// </summary>
        void Image_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isReadOnly && !_canEditContent)
            {
                return;
            }
            var imageControl = (Image)sender;
            if (((ProductImageRecord)imageControl.Tag).IsAdded)
            {
                var row = Grid.GetRow(imageControl);
                var col = Grid.GetColumn(imageControl);
                Grid.SetRow(ImageEditButtonWrapper, row);
                Grid.SetColumn(ImageEditButtonWrapper, col);
                ImageEditButtonWrapper.Visibility = Visibility.Visible;
                _editImage = imageControl;
            }
        }

        /// <summary>
        /// Hides the overlay as soon as the mouse leaves it.
        /// </summary>
        private void GridImageEditButtonWrapper_MouseLeave(object sender, MouseEventArgs e)
        {
            var wrapper = (Grid)sender;
            wrapper.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Clicking the placeholder starts a multi-file add. Clicking an existing image replaces it
        /// with one chosen file. It is also called from BtnEditImage_Click with null event args,
        /// which it does not read.
        /// </summary>
        void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var image = (Image)sender;
            var info = (ProductImageRecord)image.Tag;

            if (_isReadOnly && !_canEditContent)
            {
                return;
            }
            if (!info.IsAdded)
            {
                AddImageBatch(info);
            }
            else
            {
                var dialog = new OpenFileDialog
                {
                    Filter = Const.OpenFileDialogImageFilter
                };
                if (dialog.ShowDialog() == true)
                {
                    var filePath = dialog.FileName;
                    var originalPath = info.Path;
                    // The record's current path, stream and added state are captured so any
                    // failure below can restore them.
                    var originalStream = info.Stream;
                    var originalIsAdded = info.IsAdded;
                    try
                    {
                        using (var fileStream = File.OpenRead(filePath))
                        {
                            // The whole file is read into memory here, so the using block can
                            // close the file before the background task runs.
                            byte[] data = new byte[fileStream.Length];
                            fileStream.Read(data, 0, data.Length);
                            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                            Task.Factory.StartNew(() =>
                            {
                                // Passes the bytes by ref to ImageUtils.EnsureImageSize with
                                // 204800 and true, which may replace the array. The continuation
                                // uses whatever array results.
                                ImageUtils.EnsureImageSize(ref data, 204800, true);
                            }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                            {
                                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                                if (t.Exception != null)
                                {
                                    var msg = t.Exception?.InnerException?.Message;
                                    ThirdLevelMenuButtonDialog.ShowMessage(this, "上传图片失败！", msg, false);
                                    return;
                                }
                                try
                                {
                                    // The record now holds the processed bytes and the local file
                                    // path. UploadImage uploads such a path on the next save
                                    // because it does not start with "http".
                                    MemoryStream stream = new MemoryStream(data);
                                    info.Stream = stream;
                                    info.Path = filePath;
                                    info.IsAdded = true;


                                    var bitmapImage = new BitmapImage();
                                    bitmapImage.BeginInit();
                                    bitmapImage.StreamSource = info.Stream;
                                    bitmapImage.EndInit();

                                    image.Source = bitmapImage;

                                    // NotifyHasProductImageChanged is raised so the view model
                                    // sees the new image. SyncImage then redraws the grid.
                                    _viewModel.NotifyHasProductImageChanged();
                                    SyncImage();
                                }
                                catch (Exception ex)
                                {
                                    // A failure while decoding the new bytes restores the record's
                                    // previous path, stream and state, so the old image stays in
                                    // place.
                                    info.Path = originalPath;
                                    info.Stream = originalStream;
                                    info.IsAdded = originalIsAdded;
                                    Logger.Log(Logger.GetExceptionDetails(ex), true, true, "Image_MouseLeftButtonDown");
                                    ThirdLevelMenuButtonDialog.ShowMessage(this, "上传图片失败！", ex.Message, false);
                                }
                            }, TaskScheduler.FromCurrentSynchronizationContext());

                            
                        }
                    }
                    catch (Exception ex)
                    {
                        info.Path = originalPath;
                        info.Stream = originalStream;
                        info.IsAdded = originalIsAdded;
                        Logger.Log(Logger.GetExceptionDetails(ex), true, true, "Image_MouseLeftButtonDown");
                        ThirdLevelMenuButtonDialog.ShowMessage(this, "上传图片失败！", ex.Message, false);
                    }
                }
            }
        }
        /// <summary>
        /// Lets the user pick several images, but uses only as many as there are free slots. With a
        /// cap of 10 and 7 added images, choosing 5 files uses the first 3. The two error arrays
        /// hold one short message and one detail message per file, by index.
        /// </summary>
        private void AddImageBatch(ProductImageRecord imageInfoAdd)
        {
            var dialog = new OpenFileDialog
            {
                Filter = Const.OpenFileDialogImageFilter,
                Multiselect = true,
            };
            if (dialog.ShowDialog() == true)
            {
                var maxFilesCount = Const.MaxImageCountSite - _viewModel.ProductImageRecordList.Count(p => p.IsAdded);
                var fileNames = dialog.FileNames.Take(maxFilesCount).ToArray();
                var errorMsgs = new string[fileNames.Length];
                var errorMsgs2 = new string[fileNames.Length];
                AddImageBatch(imageInfoAdd, fileNames, 0, errorMsgs, errorMsgs2);
            }
        }
        /// <summary>
        /// Processes one file per call. The next call starts from this call's continuation, or from
        /// its catch block, so files are handled strictly one after another. The first file fills
        /// the clicked placeholder and later files are appended as new records. Errors are recorded
        /// by index and reported once the last file is done.
        /// </summary>
        private void AddImageBatch(ProductImageRecord imageInfoAdd, string[] fileNames, int index, string[] errorMsgs, string[] errorMsgs2)
        {
            var filePath = fileNames[index];
            var originalPath = imageInfoAdd.Path;
            var originalStream = imageInfoAdd.Stream;
            var originalIsAdded = imageInfoAdd.IsAdded;
            try
            {
                using (var fileStream = File.OpenRead(filePath))
                {
                    byte[] data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
                    Task.Factory.StartNew(() =>
                    {
                        ImageUtils.EnsureImageSize(ref data, 204800, true);
                        try
                        {
                            MemoryStream stream = new MemoryStream(data);
                            // Only the first file reuses the clicked placeholder record. Each
                            // later file gets a new record with the current ProductId.
                            if (index == 0)
                            {
                                imageInfoAdd.Stream = stream;
                                imageInfoAdd.Path = filePath;
                                imageInfoAdd.IsAdded = true;
                            }
                            else
                            {
                                var item = new ProductImageRecord
                                {
                                    Stream = stream,
                                    Path = filePath,
                                    IsReadOnly = !_canEditContent && _isReadOnly,
                                    IsAdded = true,
                                    ProductId = _viewModel.ProductId,
                                };

                                _viewModel.ProductImageRecordList.Add(item);
                            }
                            return new BaseModel<object> { Code = 0, Msg = "" };
                        }
                        catch (Exception ex)
                        {
                            // When the first file fails, the placeholder gets back its previous
                            // state. The exception is rethrown so the task faults and the
                            // continuation records the error.
                            if (index == 0)
                            {
                                imageInfoAdd.Path = originalPath;
                                imageInfoAdd.Stream = originalStream;
                                imageInfoAdd.IsAdded = originalIsAdded;
                            }
                            Logger.Log(Logger.GetExceptionDetails(ex), true, true, "AddImageBatch");
                            throw;
                        }
                    }, CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith(t =>
                    {
                        ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                        if (t.Exception != null)
                        {
                            var msg = t.Exception?.InnerException?.Message;
                            errorMsgs[index] = "上传图片失败！";
                            errorMsgs2[index] = msg;
                        }
                        else if (!t.Result.IsSuccess)
                        {
                            errorMsgs[index] = t.Result.Msg;
                        }

                        // The chain moves on whether or not this file failed. The last file
                        // triggers the final refresh and error report.
                        if (index < fileNames.Length - 1)
                        {
                            AddImageBatch(imageInfoAdd, fileNames, index + 1, errorMsgs, errorMsgs2);
                        }
                        else
                        {
                            AddImageBatchComplete(errorMsgs, errorMsgs2);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    
                }
            }
            catch (Exception ex)
            {
                // Synchronous failures, such as a file that cannot be opened, are recorded the
                // same way, and the chain still continues with the next file.
                if (index == 0)
                {
                    imageInfoAdd.Path = originalPath;
                    imageInfoAdd.Stream = originalStream;
                    imageInfoAdd.IsAdded = originalIsAdded;
                }
                errorMsgs[index] = "上传图片失败！";
                errorMsgs2[index] = ex.Message;
                Logger.Log(Logger.GetExceptionDetails(ex), true, true, "AddImageBatch");

                if (index < fileNames.Length - 1)
                {
                    AddImageBatch(imageInfoAdd, fileNames, index + 1, errorMsgs, errorMsgs2);
                }
                else
                {
                    AddImageBatchComplete(errorMsgs, errorMsgs2);
                }
            }
        }
        /// <summary>
        /// Redraws the grid once for the whole batch, then shows only the first recorded error,
        /// with its detail text.
        /// </summary>
        private void AddImageBatchComplete(string[] errorMsgs, string[] errorMsgs2)
        {
            _viewModel.NotifyHasProductImageChanged();
            SyncImage();

            for (int i = 0; i < errorMsgs.Length; i++)
            {
                if (!string.IsNullOrEmpty(errorMsgs[i]))
                {
                    ThirdLevelMenuButtonDialog.ShowMessage(this, errorMsgs[i], errorMsgs2[i], false);
                    break;
                }
            }
        }

        private void BtnEditImage_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the click handler to replace the image under the overlay, then hides the
            // overlay.
            Image_MouseLeftButtonDown(_editImage, null);
            ImageEditButtonWrapper.Visibility = Visibility.Collapsed;
        }

        private void BtnDeleteImage_Click(object sender, RoutedEventArgs e)
        {
            // Removes the record behind the image under the overlay, which RemoveImage queues for
            // server deletion if it has an id.
            var info = (ProductImageRecord)_editImage.Tag;
            RemoveImage(info);
            ImageEditButtonWrapper.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Rewrites the keyword list so the keywords follow the product name. Keywords that don't
        /// contain the old name exactly once are dropped, which matches the warning shown by
        /// BtnEditProductName_Click. A blank name changes nothing, and _previousProductName keeps
        /// the last non-blank name.
        /// </summary>
        private void TxtProductName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_viewModel.ProductName))
            {
                return;
            }
            var keywordsList = new List<string>();
            var previousFormat = "";
            // On later edits the stored templates are reused. Each template is first filled with
            // the previous name. If the name did not get shorter and that keyword already contains
            // the new trimmed name ignoring case, the keyword is kept and its template is rebuilt
            // around the new name. Otherwise the template is filled with the new name. For
            // example, with template "green {0}", previous "tea" and new "teas", "green tea" does
            // not contain "teas", so the result is "green teas".
            if (_isKeywordsLastUpdatedByProductName)
            {
                for (int i = 0; i < _keywordsFormatList.Count; i++)
                {
                    var format = _keywordsFormatList[i];
                    var keywordOrigin = string.Format(format, _previousProductName);
                    if (_viewModel.ProductName?.Trim().Length >= _previousProductName?.Trim().Length)
                    {
                        if (keywordOrigin.IndexOf(_viewModel.ProductName?.Trim(), StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            keywordsList.Add(keywordOrigin);
                            _keywordsFormatList[i] = keywordOrigin.Replace(_viewModel.ProductName?.Trim(), "{0}");
                            continue;
                        }
                    }
                    keywordsList.Add(string.Format(format, _viewModel.ProductName?.Trim()));
                }
                // Rebuilt templates can end up the same, for example when a longer name takes in
                // text that used to be fixed. Both lists are therefore de-duplicated ignoring
                // case.
                _keywordsFormatList = _keywordsFormatList.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                keywordsList = keywordsList.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            }
            else
            {
                // On the first edit after keywords came from elsewhere, templates are built from
                // the current keywords. Only keywords containing the previous name exactly once
                // are used, taken shortest first. For example, with previous "tea", "green tea"
                // gives "green {0}", while "tea tea" is dropped.
                _keywordsFormatList.Clear();
                if (!string.IsNullOrWhiteSpace(_previousProductName))
                {
                    foreach (var item in _viewModel.ProductKeywords.OrderBy(p => p.Length).ThenBy(p => p).Where(p => CheckKeywords(p)).ToList())
                    {
                        // When the name grows and a keyword already contains the new name, the
                        // keyword is kept as is and its template is taken around the new name.
                        // Otherwise the previous name is swapped for the new one.
                        if (_viewModel.ProductName?.Trim().Length > _previousProductName?.Trim().Length)
                        {
                            if (item.IndexOf(_viewModel.ProductName?.Trim(), StringComparison.OrdinalIgnoreCase) > -1)
                            {
                                previousFormat = item.Replace(_viewModel.ProductName?.Trim(), "{0}");
                                keywordsList.Add(item);
                            }
                            else
                            {
                                previousFormat = item.Replace(_previousProductName, "{0}");
                                keywordsList.Add(string.Format(previousFormat, _viewModel.ProductName));
                            }
                        }
                        else
                        {
                            previousFormat = item.Replace(_previousProductName, "{0}");
                            keywordsList.Add(string.Format(previousFormat, _viewModel.ProductName));
                        }
                        _keywordsFormatList.Add(previousFormat);
                    }
                }
                _keywordsFormatList = _keywordsFormatList.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                keywordsList = keywordsList.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                // Later edits reuse these templates until another keyword source clears the flag.
                _isKeywordsLastUpdatedByProductName = true;
            }
            // The new list passes through BusinessHelper.GetFilteredProductKeywords before it
            // replaces the old one. The trimmed new name then becomes the baseline for the next
            // edit.
            _viewModel.ProductKeywords = BusinessHelper.GetFilteredProductKeywords(keywordsList);
            SyncKeywordCount();
            _previousProductName = _viewModel.ProductName?.Trim();
        }
        /// <summary>
        /// Returns true when there is no previous name, or when the keyword contains the previous
        /// name exactly once, with its first and last occurrence at the same index. For example,
        /// with "tea", "tea cup" gives 0 and 0 and passes, while "tea tea" gives 0 and 4 and fails.
        /// </summary>
        private bool CheckKeywords(string keywords)
        {
            if (string.IsNullOrWhiteSpace(_previousProductName))
            {
                return true;
            }
            int offset = 0;
            int idx = keywords.IndexOf(_previousProductName);
            offset = idx;
            if (idx != -1 && offset == keywords.LastIndexOf(_previousProductName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlocks the product name only after the user confirms the warning that changing it
        /// deletes keywords not containing the name. It then focuses the box and moves the
        /// selection start to the end of the text.
        /// </summary>
        private void BtnEditProductName_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, true);
            var result = MainWindow.Current.ShowDialog("更改产品名称会删除不包含产品名称的关键词", "", "", "");
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(this, false);
            if (result == true)
            {
                TxtProductName.IsReadOnly = false;
                BtnEditProductName.Visibility = Visibility.Collapsed;
                TxtProductName.Focus();
                if (!string.IsNullOrEmpty(TxtProductName.Text))
                {
                    TxtProductName.Select(TxtProductName.Text.Length, 1);
                }
            }
        }

        /// <summary>
        /// Opens the add dialog with a blank original description. The AddIntroduction callback
        /// appends finished records, and the grid is redrawn after the dialog closes, however it
        /// was closed. CanClosable is false here because IsAdded is still false.
        /// </summary>
        private void BtnAddIntro_Click(object sender, RoutedEventArgs e)
        {
            var record = new ProductIntroductionRecord
            {
                Name = "原创描述",
                Index = _viewModel.ProductIntroductionRecordList.Count + 1,
                ProductId = _canEditContent ? _viewModel.ProductId : 0,
                IsAdded = false,
                IsReadOnly = !_canEditContent && _isReadOnly,
                TextBoxMaxLength = Const.MaxIntroductionWordCountKeywords,
            };
            record.CanClosable = !record.IsReadOnly && record.IsAdded && !_canEditContent;
            var wnd = new IntroductionDialog(record, null, EditIntroduction, LoadIntroduction, AddIntroduction, CanContinue, CheckIntroduction);
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            wnd.ShowDialog();
            SyncIntroduction();
        }

        private void BtnSearchIntro_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_viewModel.ProductName))
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请填写产品名称！", false);
                return;
            }
        }

        private void BtnIntroDemo_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Works like BtnAddIntro_Click for material paragraphs. The blank record gets
        /// TextBoxMaxLength 0, while records created from selected ids in AddIntroParagraph get the
        /// paragraph length cap.
        /// </summary>
        private void BtnAddIntroParagraph_Click(object sender, RoutedEventArgs e)
        {
            var record = new ProductIntroductionRecord
            {
                Name = "素材段落",
                Index = _viewModel.ProductIntroParagraphRecordList.Count + 1,
                ProductId = _canEditContent ? _viewModel.ProductId : 0,
                IsAdded = false,
                IsReadOnly = !_canEditContent && _isReadOnly,
                TextBoxMaxLength = 0,
            };
            record.CanClosable = !record.IsReadOnly && record.IsAdded && !_canEditContent;
            var wnd = new IntroductionDialog(record, null, EditIntroParagraph, LoadIntroParagraph, AddIntroParagraph, CanContinue, CheckIntroParagraph);
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            wnd.ShowDialog();
            SyncIntroParagraph();
        }

        private void BtnIntroParagraphDemo_Click(object sender, RoutedEventArgs e)
        {
            Util.StartBrowser(Util.DecryptString(""));
        }

        /// <summary>
        /// Shows the introduction policy. Accepting it ticks the checkbox that GetModel sends as
        /// IsCustomerExt.
        /// </summary>
        private void Hyperlink_IntroPolicy_Click(object sender, RoutedEventArgs e)
        {
            var wnd = ThirdLevelMenuButtonDialog.ShowDialog("", new MarketingPlatform.Client.Common.IntroPolicy(), null, true, SizeToContent.WidthAndHeight, 955, 630, null);
            if (wnd == true)
            {
                this.CheckBoxAddIntroduction.IsChecked = true;
            }
        }
    }
}
