/*
 * Builds a dialog panel where product titles are listed, combined from region, brand and suffix
 * words, trimmed by hand and saved through a caller-supplied callback. The constructor takes a
 * private copy of the title list, and SyncTitles redraws the KeywordsWrapper grid from that list
 * after every change. Titles that are not yet loaded are fetched when the panel loads, and OK
 * sends them back for saving. Both callbacks run on CustomTaskScheduler.Current, and their
 * continuations run on the UI synchronization context, so grid and dialog calls stay on the UI
 * thread. TitleAddDialogViewModel holds the three word lists that BtnGenerate_Click combines with
 * the product name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Documents;
using Xceed.Wpf.Toolkit.Core.Utilities;
using System.Windows.Media.Effects;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// 标题生成器
    /// </summary>
    public partial class TitleAdd : Grid
    {
        /// <summary>
        /// Working copy of the caller's titles. Every handler edits and replaces its Titles list,
        /// and SyncTitles always renders from it.
        /// </summary>
        public ProductTitles Titles { get; set; }

        /// <summary>
        /// 标题数目
        /// </summary>
        public int MaxTitlesCount 
        {
            get; 
            set; 
        }

        string _productName;
        /// <summary>
        /// Receives the product id and returns the saved titles. It is called only from
        /// TitleAdd_Loaded, and only when ProductId is above 0.
        /// </summary>
        Func<int, BaseModel<TitleListModel>> _loadTitlesCallback;
        /// <summary>
        /// Receives the plain title strings and returns the saved list plus added and skipped
        /// counts. When it is null, OK just closes the dialog.
        /// </summary>
        Func<List<string>, BaseModel<SaveResultTitles>> _editTitlesCallback;

        TitleAddDialogViewModel _viewModel;

        bool _isReadOnly;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isReadOnly">是否只读</param>
        /// <param name="productName">产品名字</param>
        /// <param name="titles">已保存的词，如果Titles.IsLoaded为false，表示需要后台加载</param>
        /// <param name="loadTitlesCallback">加载标题</param>
        /// <param name="editTitlesCallback">编辑标题集合</param>
        public TitleAdd(bool isReadOnly, string productName, ProductTitles titles, Func<int, BaseModel<TitleListModel>> loadTitlesCallback, Func<List<string>, BaseModel<SaveResultTitles>> editTitlesCallback)
        {
            InitializeComponent();
            
            DataContext = _viewModel = new TitleAddDialogViewModel();

            //拷贝词语，防止修改Titles中的TitlesWords集合
            Titles = new ProductTitles
            {
                IsLoaded = titles.IsLoaded,
                ProductId = titles.ProductId,
                Titles = new List<TitleRecordModel>(titles.Titles)
            };

            //按字数升序排列并默认排序
            Titles.Titles = Titles.Titles.OrderBy(p => p.Title.Length).ThenBy(p => p.Title).ToList();

            _loadTitlesCallback = loadTitlesCallback;
            _editTitlesCallback = editTitlesCallback;
            
            Loaded += TitleAdd_Loaded;

            _productName = productName;
            this.TxtName.Text = productName;
            _isReadOnly = isReadOnly;

            if (isReadOnly)
            {
                BtnOk.Visibility = Visibility.Collapsed;
                BtnCancel.Content = "关闭";
            }

            SyncTitles();
        }

        void TitleAdd_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only when the caller passed unloaded titles for an existing product. Otherwise
            // the list from the constructor is shown as it is.
            if (Titles.IsLoaded == false && Titles.ProductId > 0)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                //异步加载
                Task.Factory.StartNew(() =>
                {
                    return _loadTitlesCallback(Titles.ProductId);
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    // Runs on the UI context given below, so the mask can be hidden and the grid
                    // rebuilt directly.
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    // t.Result rethrows any exception the callback raised, wrapped in an
                    // AggregateException, so a failing callback does not reach the error-message
                    // branch.
                    BaseModel<TitleListModel> resp = t.Result;
                    if (resp.IsSuccess)
                    {
                        TitleListModel result = resp.Result;
                        Titles.Titles.Clear();
                        Titles.Titles = result.Rows.ToList();
                        Titles.IsLoaded = true;

                        SyncTitles();
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, resp.Code, resp.Msg, "");
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

                // Runs right after the task is queued, before the result arrives, so the grid
                // shows the current list while the mask is visible. The continuation redraws it
                // again once the load succeeds.
                SyncTitles();
            }
        }

        void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            //检查是否超过最大允许选中的数目
            if (Titles.Titles.Count > MaxTitlesCount)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, string.Format("最多只能选择{0}个标题！", MaxTitlesCount), false);
                return;
            }

            if (_editTitlesCallback != null)
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                Task.Factory.StartNew(() =>
                {
                    // The titles are projected to a new list before the call, so the callback
                    // never sees the TitleRecordModel objects.
                    return _editTitlesCallback(Titles.Titles.Select(p => p.Title).ToList());
                }, System.Threading.CancellationToken.None, TaskCreationOptions.None, CustomTaskScheduler.Current)
                .ContinueWith(t =>
                {
                    ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                    BaseModel<SaveResultTitles> resp = t.Result;
                    if (resp.IsSuccess)
                    {
                        SaveResultTitles result = resp.Result;

                        //更新标题集合。需要重新赋值，不能只去掉新增成功的。否则根据文本的位置和标题集合的位置可能会对应不上
                        Titles.Titles = result.Titles;

                        ThirdLevelMenuButtonDialog.ShowItemsCount(this, "标题", "保存", result.AddedCount, result.SkippedCount);

                        ThirdLevelMenuButtonDialog.Close(this, true);
                    }
                    else
                    {
                        ThirdLevelMenuButtonDialog.ShowErrorMessage(this, resp.Code, resp.Msg, "");
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
                ThirdLevelMenuButtonDialog.Close(this, true);
        }

        void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Puts all titles on the clipboard as one comma-separated Unicode string, for example
            // "A,B,C". An empty list copies an empty string.
            Clipboard.SetData(System.Windows.DataFormats.UnicodeText, string.Join(",", Titles.Titles.Select(p => p.Title)));
        }

        /// <summary>
        /// 同步词
        /// </summary>
        void SyncTitles()
        {
            // Rows and children are rebuilt from scratch on every call, but the column definitions
            // are kept, and n counts them. i is the running cell index: row i / n, column i % n.
            this.KeywordsWrapper.Children.Clear();
            this.KeywordsWrapper.RowDefinitions.Clear();

            int n = this.KeywordsWrapper.ColumnDefinitions.Count;
            int i = 0;
            int count = 0;
            foreach (TitleRecordModel title in Titles.Titles)
            {
                var k = title.Title;

                // Each delete callback captures its own record. Removing it and calling SyncTitles
                // again renumbers the cells of all remaining titles.
                var o = new KeywordPresenter(k, sender =>
                {
                    Titles.Titles.Remove(title);
                    SyncTitles();
                });

                //对于长句，直接起新行
                if (k.Length > 10 && i % n != 0 && (i % (n / 2)) != 0)
                {
                    //跳到这行的最后一个, 跳一格的长度是半行，
                    i += (n / 2 - (i % (n / 2)));
                }

                //开始每行的第0列时，新增加一行
                if (i % n == 0)
                    this.KeywordsWrapper.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Grid.SetRow(o, i / n);
                Grid.SetColumn(o, i % n);

                //对于长句，跨半行
                if (k.Length > 10)
                {
                    Grid.SetColumnSpan(o, n / 2);
                }

                this.KeywordsWrapper.Children.Add(o);
                count++;
                i++;
            }

            // count goes up once per title, so the number shown always equals the number of titles
            // in the list.
            RunKeywordsCount.Text = string.Format("{0}", count);
        }

        /// <summary>
        /// 清空题目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            Titles.Titles.Clear();
            SyncTitles();
        }

        #region event handlers

        void BtnAddRigion_Click(object sender, RoutedEventArgs e)
        {
            // The chosen words are merged into Regions and put first, already selected, only when
            // the dialog returns true.
            var editor = new KeywordsEdit(true, false, null);
            var ret = ThirdLevelMenuButtonDialog.ShowDialog("", editor, new Thickness(20, 20, 20, 10), true, System.Windows.SizeToContent.WidthAndHeight, 955, 630);
            if (ret == true)
            {
                AddNewWordsToCollection(editor.Words, _viewModel.Regions);
            }
        }

        void BtnAddBrand_Click(object sender, RoutedEventArgs e)
        {
            var editor = new KeywordsEdit(false, false, null);
            var ret = ThirdLevelMenuButtonDialog.ShowDialog("添加品牌", editor, null, true, System.Windows.SizeToContent.WidthAndHeight, 955, 630);
            if (ret == true)
            {
                AddNewWordsToCollection(editor.Words, _viewModel.Brands);
            }
        }

        void BtnAddSuffix_Click(object sender, RoutedEventArgs e)
        {
            var editor = new KeywordsEdit(false, false, null);
            var ret = ThirdLevelMenuButtonDialog.ShowDialog("添加修饰词", editor, null, true, System.Windows.SizeToContent.WidthAndHeight, 955, 630);
            if (ret == true)
            {
                AddNewWordsToCollection(editor.Words, _viewModel.Suffixes);
            }
        }

        void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            var btn = ((Button)sender);
            // The button's DataContext is the TitleItem of its list row. The rename is written
            // straight to that item, which raises a change notice for Name.
            var item = btn.DataContext as TitleItem;
            if (item != null)
            {
                var editor = new KeywordsEdit(false, true, null);
                editor.TxtContent.Text = item.Name;
                var ret = ThirdLevelMenuButtonDialog.ShowDialog("编辑词语", editor, null, true, System.Windows.SizeToContent.WidthAndHeight, 955, 630);
                if (ret == true)
                {
                    item.Name = editor.TxtContent.Text;
                }
            }
        }

        void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var btn = ((Button)sender);
            // Removes the row from whatever list its ListBox is bound to. The ItemsSource must
            // implement IList, as the SingleSelectableCollection lists here are expected to.
            var listbox = TreeHelper.FindParent<ListBox>(btn);
            if (listbox != null)
            {
                ((System.Collections.IList)listbox.ItemsSource).Remove(btn.DataContext);
            }
        }

        #endregion

        void BtnGenerate_Click(object sender, RoutedEventArgs e)
        {
            var suffixes = _viewModel.Suffixes.Where(p => p.IsSelected).Select(p => p.Name).ToList();
            // An empty choice is replaced by one empty string, so the loops below still run once
            // and the product name alone can form a title.
            if (suffixes.Count == 0)
                suffixes.Add("");
            var brands = _viewModel.Brands.Where(p => p.IsSelected).Select(p => p.Name).ToList();
            if (brands.Count == 0)
                brands.Add("");
            var regions = _viewModel.Regions.Where(p => p.IsSelected).Select(p => p.Name).ToList();
            if (regions.Count == 0)
                regions.Add("");
            int n = 0;
            //首先生成尽可能多的组合，目的是做去重后仍然有足够多的数量
            var newTitles = new List<string>();
            foreach (var suffix in suffixes)
            {
                foreach (var brand in brands)
                {
                    foreach (var region in regions)
                    {
                        // Example: region "北京", no brand and suffix "厂家直销" give "北京" + product
                        // name + "厂家直销". The result is kept only if, after trimming, it is 7 to 28
                        // characters long.
                        var title = (region + brand + _productName + suffix).Trim();
                        if (title.Length >= 7 && title.Length <= 28)
                        {
                            n++;
                            newTitles.Add(title);
                            // Each break leaves only its own loop, so the same check is repeated
                            // in the two outer loops to stop generating as soon as 2000 titles are
                            // kept.
                            if (n >= 2000)
                                break;
                        }
                    }
                    if (n >= 2000)
                        break;
                }
                if (n >= 2000)
                    break;
            }
            //去重排序
            var newTitles2 = Titles.Titles.Select(p => p.Title).Concat(newTitles).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(p => p.Length).ThenBy(p => p);

            // The right-hand side is fully evaluated by ToList before the assignment. The Id
            // lookup therefore searches the old list, so matched titles keep their Id and new ones
            // get 0. Take(2000) caps the merged list.
            Titles.Titles = newTitles2.Select(p => new TitleRecordModel
                {
                    Id = Titles.Titles.Where(r => r.Title.Equals(p, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()?.Id ?? 0,
                    Title = p
                }).Take(2000).ToList();
            SyncTitles();
        }

        /// <summary>
        /// Merges edited words into one of the view-model lists. A new word replaces any existing
        /// entry with the same name ignoring case, and all new words end up at the front, selected.
        /// </summary>
        internal static void AddNewWordsToCollection(List<string> newWords, SingleSelectableCollection<TitleItem> collection)
        {
            //这个是为了避免已经出现的重复
            for (int i = 0; i < collection.Count; i++)
            {
                if (newWords.Contains(collection[i].Name, StringComparer.OrdinalIgnoreCase))
                {
                    collection.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the item that moved into slot i from
                    // being skipped.
                    i--;
                }
            }
            //这个是为了把新添加的词放到最前面（因为要保证选中的词在前面）
            for (int i = newWords.Count - 1; i >= 0; i--)
            {
                collection.Insert(0, new TitleItem { Name = newWords[i], IsSelected = true });
            }
        }
    }

    public class TitleItem : ViewModelBase
    {
        private string _name;
        private bool _isSelected;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }


        /// <summary>
        /// Plain auto-property: unlike Name and IsSelected, it raises no change notice when set.
        /// </summary>
        public bool CanDelete
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds the three lists that BtnGenerate_Click combines. Regions and Suffixes start with
    /// preset words, Brands starts empty, and no preset is selected, so presets are used only after
    /// the user selects them.
    /// </summary>
    class TitleAddDialogViewModel : ViewModelBase
    {
        private SingleSelectableCollection<TitleItem> _regions = new SingleSelectableCollection<TitleItem>();
        public SingleSelectableCollection<TitleItem> Regions
        {
            get { return _regions; }
        }
        private SingleSelectableCollection<TitleItem> _brands = new SingleSelectableCollection<TitleItem>();
        public SingleSelectableCollection<TitleItem> Brands
        {
            get { return _brands; }
        }
        private SingleSelectableCollection<TitleItem> _suffixes = new SingleSelectableCollection<TitleItem>();
        public SingleSelectableCollection<TitleItem> Suffixes
        {
            get { return _suffixes; }
        }

        public TitleAddDialogViewModel()
        {
            foreach (string p in new[] { "厂家直销", "专业快速", "原装现货", "优惠促销", "性价比最高", "特价批发", "总代直销", "批发代理", "量大从优", "价格实惠", "行业领先", "低价促销", "包邮正品", "哪家好", "哪家专业", "服务周到", "优质服务", "信誉保证", "哪家强", "哪家比较好", "放心省心", "不二之选", "安全可靠" })
            {
                _suffixes.Add(new TitleItem { Name = p });
            }

            foreach (string p in new[] { "北京", "上海", "广州", "深圳" })
            {
                _regions.Add(new TitleItem { Name = p });
            }
        }
    }
}
