/*
 * Lets the user pick an industry category up to three levels deep, either by stepping through
 * three tabs of radio buttons or by keyword search. Top-level categories are fetched once into an
 * application-wide list, and each lower level is fetched when its parent is clicked. Service calls
 * run on a background scheduler, and their results are applied back on the UI thread. The chosen
 * chain is kept in _industryCategories, with _index counting the filled slots. The hosting dialog
 * closes with true when a node without children is reached or a search result is confirmed, and
 * with false on cancel, while Initialize pre-fills an earlier choice.
 */
using Newtonsoft.Json;
using MarketingPlatform.Client.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// 行业选择组件。本控件用于产品详细页的行业选择模块。
    /// 如果用户已做了选择，请调用 Initialize() 方法回填已选择的层级。
    /// </summary>
    public partial class IndustrySelector : Grid
    {
        /// <summary>
        /// 已选择的行业分类数组。索引0为一级分类，索引1为二级分类，以此类推。
        /// </summary>
        public TreeNode[] IndustryCategories { get { return _industryCategories; } }

        /// <summary>
        /// 层级索引。如果是三级联动菜单，顶层是1，最大是3；
        /// 如果是搜索结果，则最大为搜索结果中最深层级节点的索引值，
        /// 比如是三级层级，则最大为3。
        /// </summary>
        public int Index { get { return _index; } }

        /// <summary>
        /// 如果用户从菜单选择，表示选中了哪些层级；如果从搜索结果中选择，
        /// 就是树上的某个节点从顶层到最深层的一条链。
        /// </summary>
        private TreeNode[] _industryCategories = new TreeNode[3];

        /// <summary>
        /// 和 _industryCategories 搭配使用，以表达选择的层级数量。
        /// </summary>
        private int _index;

        //
        //由于一级菜单独立业务需求，因此控件初始化时需要立即加载一级菜单数据。
        //对于一级菜单，只有第一次打开控件时加载数据，以后再开时无需再做加载数据。
        //
        private bool _firstLevelIndustriesInitialized = false;

        public IndustrySelector()
        {
            InitializeComponent();

            // Loaded can run more than once, so the panel reuses the shared App.Current list
            // whenever it already holds items. The service is asked for top-level categories,
            // using an empty parent id, only while that list is empty.
            Loaded += (sender, e) =>
             {
                 this.TxtKeyword.Focus();

                 //更新1级菜单数据。
                 if (App.Current.FirstLevelIndustryList.Count == 0)
                 {
                     ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

                     // The call runs on CustomTaskScheduler.Current, but the continuation is bound
                     // to the captured synchronization context. Because of that, the mask, the
                     // shared list and the new buttons are only touched on the UI thread.
                     Task.Factory.StartNew(() => Service.GetIndustryCategoriesByParent(""), CancellationToken.None,
                     TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith((t) =>
                     {
                         ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                         var model = t.Result;

                         if (model.IsSuccess)
                         {
                             // The fetched rows are appended to the application-wide list, so
                             // later selectors build their first level from this cache without
                             // another request.
                             App.Current.FirstLevelIndustryList.AddRange(model.Result.Rows);
                             InitFirstLevelIndustries();
                         }
                         else
                             ThirdLevelMenuButtonDialog.ShowErrorMessage(this, model.Code, model.Msg);

                     }, TaskScheduler.FromCurrentSynchronizationContext());
                 }
                 else
                     InitFirstLevelIndustries();
             };

            //默认选中1级菜单。
            RadioButtonFirst.IsChecked = true;

            //清除选择提示。
            TxtIndicator.Text = "";

            //复位层级索引。
            _index = 0;
        }

        //初始化1级行业菜单
        private void InitFirstLevelIndustries()
        {
            // Without this flag, a second Loaded would add a second copy of every top-level button
            // to WrapPanelWrapper1.
            if (!_firstLevelIndustriesInitialized)
            {
                _firstLevelIndustriesInitialized = true;

                foreach (TreeNode dataItem in App.Current.FirstLevelIndustryList)
                {
                    // Each button carries its TreeNode in Tag, and the click handler casts it back
                    // to find which category was chosen.
                    RadioButton rb = new RadioButton() { Content = dataItem.Name, Tag = dataItem, Style = (Style)Resources["IndustryRadioButtonStyle"] };
                    rb.Click += RadioButtonFirstIndustry_Click;
                    WrapPanelWrapper1.Children.Add(rb);
                }
            }
        }

        /// <summary>
        /// 初始化组件。如果用户已做了选择，则需要初始化组件的选择层级。
        /// </summary>
        /// <param name="industryCategories">已选择的行业分类数据</param>
        /// <param name="index">层级索引，即已选择的层级数量。</param>
        public void Initialize(TreeNode[] industryCategories, int index)
        {
            //将_industryCategories回填已选择的行业分类数据
            for (var i = 0; i < index; i++)
                _industryCategories[i] = industryCategories[i];
            // Only the first index entries are copied, and the rest of the three-slot array is
            // left as it was. An index above 3, or above industryCategories.Length, makes the copy
            // throw IndexOutOfRangeException.
            _index = index;

            //显示行业分类提示
            TxtIndicator.Text = BusinessHelper.GetIndustryDescription(_industryCategories, _index);
        }

        //响应1级行业菜单
        private void RadioButtonFirstIndustry_Click(object sender, RoutedEventArgs e)
        {
            // Buttons left over from a previously chosen first-level item are removed, so the
            // children of the new parent are not mixed with them.
            WrapPanelWrapper2.Children.Clear();//释放Wrap2的内存占用

            // Setting IsChecked from code does not raise Click, so the tab handler does not run
            // here and the panel visibility is switched by hand below.
            RadioButtonSecond.IsChecked = true;

            WrapPanelWrapper1.Visibility = Visibility.Collapsed;
            WrapPanelWrapper2.Visibility = Visibility.Visible;

            TreeNode dataItem = (sender as RadioButton).Tag as TreeNode;

            //回填1级数据
            _industryCategories[0] = dataItem;
            // Choosing a first-level item resets the count to 1. Deeper slots from an earlier pick
            // stay in the array, but anything that reads only the first _index entries ignores
            // them.
            _index = 1;

            //没有2级节点，直接返回！
            if (!dataItem.HasChildren)
            {
                // A node without children is a complete answer, so the dialog closes with true and
                // a chain of one entry.
                ThirdLevelMenuButtonDialog.Close(this, true);
                return;
            }

            //根据行业分类显示行业分类提示
            TxtIndicator.Text = BusinessHelper.GetIndustryDescription(_industryCategories, _index);

            //获取2级数据
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            // The clicked node's Id, as a string, is the parent id for the second-level request.
            // The threading split is the same as for the first-level load.
            Task.Factory.StartNew(() => Service.GetIndustryCategoriesByParent(dataItem.Id.ToString()), CancellationToken.None,
            TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith((t) =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var model = t.Result;

                if (model.IsSuccess)
                {
                    foreach (TreeNode dataItem1 in model.Result.Rows)
                    {
                        RadioButton rb = new RadioButton() { Content = dataItem1.Name, Tag = dataItem1, Style = (Style)this.Resources["IndustryRadioButtonStyle"] };
                        rb.Click += RadioButtonSecondCategory_Click;
                        WrapPanelWrapper2.Children.Add(rb);
                    }
                }
                else
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, model.Code, model.Msg);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        //响应2级行业菜单
        private void RadioButtonSecondCategory_Click(object sender, RoutedEventArgs e)
        {
            // Third-level buttons from an earlier second-level pick are dropped before the new
            // request is made.
            WrapPanelWrapper3.Children.Clear();//释放Wrap3的内存占用

            RadioButtonThird.IsChecked = true;

            WrapPanelWrapper2.Visibility = Visibility.Collapsed;
            WrapPanelWrapper3.Visibility = Visibility.Visible;

            TreeNode dataItem = (sender as RadioButton).Tag as TreeNode;

            //回填2级数据
            _industryCategories[1] = dataItem;
            // As on level 1, the count is set to exactly 2, and any stale third slot falls outside
            // it.
            _index = 2;

            //没有3级节点，直接返回！
            if (!dataItem.HasChildren)
            {
                ThirdLevelMenuButtonDialog.Close(this, true);
                return;
            }

            //根据行业分类显示行业分类提示
            TxtIndicator.Text = BusinessHelper.GetIndustryDescription(_industryCategories, _index);

            //获取3级数据
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);
            Task.Factory.StartNew(() => Service.GetIndustryCategoriesByParent(dataItem.Id.ToString()), CancellationToken.None,
            TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith((t) =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);
                // The panel is cleared again inside the continuation before buttons are added. If
                // two responses arrive, the one that lands last leaves only its own buttons.
                WrapPanelWrapper3.Children.Clear();
                var model = t.Result;

                if (model.IsSuccess)
                {
                    foreach (TreeNode dataItem1 in model.Result.Rows)
                    {
                        RadioButton rb = new RadioButton() { Content = dataItem1.Name, Tag = dataItem1, Style = (Style)this.Resources["IndustryRadioButtonStyle"] };
                        rb.Click += RadioButtonThirdCategory_Click;
                        WrapPanelWrapper3.Children.Add(rb);
                    }
                }
                else
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, model.Code, model.Msg);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        //响应3级行业菜单
        private void RadioButtonThirdCategory_Click(object sender, RoutedEventArgs e)
        {
            TreeNode dataitem = (sender as RadioButton).Tag as TreeNode;

            //回填3级数据
            _industryCategories[2] = dataitem;
            // Level 3 is the deepest the menu reaches, so any third-level click finishes the
            // selection with three entries and closes with true.
            _index = 3;
            ThirdLevelMenuButtonDialog.Close(this, true);
        }

        //点击radiobutton first
        private void RadioButtonFirst_Click(object sender, RoutedEventArgs e)
        {
            // Leaving search mode hides the result list and BtnOk, and brings back the menu area
            // with only the first-level panel shown.
            TxtNoSearchResult.Visibility = Visibility.Collapsed;
            ListBoxSearchResult.Visibility = Visibility.Collapsed;
            BtnOk.Visibility = Visibility.Collapsed;

            WrapPanelWrapper.Visibility = Visibility.Visible;
            WrapPanelWrapper1.Visibility = Visibility.Visible;
            WrapPanelWrapper2.Visibility = Visibility.Collapsed;
            WrapPanelWrapper3.Visibility = Visibility.Collapsed;

            // This only raises the count and never lowers it: 0 becomes 1, while 2 or 3 stays as
            // it is.
            if (_index < 1)
                _index = 1;
        }

        //点击radiobutton second
        private void RadioButtonSecond_Click(object sender, RoutedEventArgs e)
        {
            TxtNoSearchResult.Visibility = Visibility.Collapsed;
            ListBoxSearchResult.Visibility = Visibility.Collapsed;
            BtnOk.Visibility = Visibility.Collapsed;

            // The second tab needs a first-level choice, and clicking one already sets _index to
            // 1. Below that, the user is sent back to the first tab.
            if (_index < 1)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请先选择一级分类！", false);
                RadioButtonFirst.IsChecked = true;
                return;
            }

            WrapPanelWrapper.Visibility = Visibility.Visible;
            WrapPanelWrapper1.Visibility = Visibility.Collapsed;
            WrapPanelWrapper2.Visibility = Visibility.Visible;
            WrapPanelWrapper3.Visibility = Visibility.Collapsed;

            // The same raise-only rule applies here: 1 becomes 2, while 3 stays 3.
            if (_index < 2)
                _index = 2;
        }

        //点击radiobutton third
        private void RadioButtonThird_Click(object sender, RoutedEventArgs e)
        {
            TxtNoSearchResult.Visibility = Visibility.Collapsed;
            ListBoxSearchResult.Visibility = Visibility.Collapsed;
            BtnOk.Visibility = Visibility.Collapsed;

            if (_index < 1)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请先选择一级分类！", false);
                RadioButtonFirst.IsChecked = true;
                return;
            }

            // The user is sent to the nearest tab that can supply the missing level: a count of 0
            // goes to the first tab and a count of 1 goes to the second.
            if (_index < 2)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请先选择二级分类！", false);
                RadioButtonSecond.IsChecked = true;
                return;
            }

            // Unlike the other two tabs, this one leaves _index unchanged.
            WrapPanelWrapper.Visibility = Visibility.Visible;
            WrapPanelWrapper1.Visibility = Visibility.Collapsed;
            WrapPanelWrapper2.Visibility = Visibility.Collapsed;
            WrapPanelWrapper3.Visibility = Visibility.Visible;
        }

        //搜索输入框按下enter按键
        private void TxtKeyword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Enter key reuses the search path, which ignores its sender and event arguments,
            // so null is passed for both.
            if (e.Key == Key.Return)
                this.BtnSearch_Click(null, null);
        }

        //搜索
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            string keyword = TxtKeyword.Text;

            // Blank or whitespace-only input does nothing and shows no message.
            if (string.IsNullOrWhiteSpace(keyword)) return;

            // The length check is made after trimming, so " a " is rejected while "ab" goes on to
            // search.
            if (keyword.Trim().Length < 2)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "搜索关键字至少2个字符！", false);
                return;
            }

            // The result list takes over the whole menu area. BtnOk_Click later tells search mode
            // from menu mode by whether ListBoxSearchResult is visible.
            WrapPanelWrapper.Visibility = Visibility.Collapsed;
            ListBoxSearchResult.Visibility = Visibility.Visible;
            BtnOk.Visibility = Visibility.Visible;

            TxtNoSearchResult.Visibility = Visibility.Collapsed;

            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, true);

            Task.Factory.StartNew(() => Service.GetIndustryCategoriesByKeyword(keyword), CancellationToken.None,
            TaskCreationOptions.None, CustomTaskScheduler.Current).ContinueWith((t) =>
            {
                ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(this, false);

                var model = t.Result;

                if (model.IsSuccess)
                {
                    // Each row is one chain of nodes that leads to a match.
                    TreeNode[][] industryCategoriesList = model.Result.Rows;

                    // Both a null row set and an empty one are treated as no match, and the list
                    // and BtnOk are hidden again.
                    if (industryCategoriesList == null || industryCategoriesList.Length == 0)
                    {
                        TxtNoSearchResult.Visibility = Visibility.Visible;
                        ListBoxSearchResult.Visibility = Visibility.Collapsed;
                        BtnOk.Visibility = Visibility.Collapsed;
                        return;
                    }

                    IndustryDialogViewModel vm = new IndustryDialogViewModel();

                    foreach (TreeNode[] industryCategories in industryCategoriesList)
                    {
                        // The chain is reversed in place, so the array held by the service result
                        // is itself changed. It is then stored as the choice, with its full length
                        // as the level count.
                        Array.Reverse(industryCategories);
                        var industry = new IndustryDialogViewModel.IndustryDescription()
                        {
                            Name = BusinessHelper.GetIndustryDescription(industryCategories, industryCategories.Length),
                            IndustryCategories = industryCategories
                        };
                        // Each entry pairs a text label, built from the whole chain, with the
                        // chain that is applied when the entry is confirmed.
                        vm.IndustryCategories.Add(industry);
                    }

                    // A new view model is assigned on every search, so the results of the previous
                    // search are replaced rather than extended.
                    ListBoxSearchResult.DataContext = vm;
                }
                else
                    ThirdLevelMenuButtonDialog.ShowErrorMessage(this, model.Code, model.Msg);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        //取消
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling closes with false and leaves _industryCategories and _index as they were.
            ThirdLevelMenuButtonDialog.Close(this, false);
        }

        //确定
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // In menu mode there is nothing to read here, so the dialog closes with true and keeps
            // the chain the menu clicks built.
            if (ListBoxSearchResult.Visibility == Visibility.Visible)
            {
                var industry = ListBoxSearchResult.SelectedValue as IndustryDialogViewModel.IndustryDescription;

                if (industry != null)
                {
                    // The array is replaced by the result's own array rather than copied into the
                    // three slots. Its length can therefore differ from 3, and _index is set to
                    // match it.
                    _industryCategories = industry.IndustryCategories;
                    _index = industry.IndustryCategories.Length;
                }
                else
                {
                    // With no entry selected, the dialog stays open.
                    ThirdLevelMenuButtonDialog.ShowMessage(this, "请选择行业分类！", false);
                    return;
                }
            }

            ThirdLevelMenuButtonDialog.Close(this, true);
        }

        //用户在搜索结果中双击鼠标左键
        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click takes the same confirm path as BtnOk, including the message shown
            // when nothing is selected.
            this.BtnOk_Click(this, null);
        }
    }

    /// <summary>
    /// Holds the search results that ListBoxSearchResult binds to. Each result is a display label
    /// plus the chain of nodes it stands for.
    /// </summary>
    class IndustryDialogViewModel : ViewModelBase
    {
        public IndustryDialogViewModel()
        {
        }

        /// <summary>
        /// The collection is created once and exposed read-only, and entries are only ever added to
        /// it. Being observable lets the bound list box see each added entry.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<IndustryDescription> _IndustryCategories = new System.Collections.ObjectModel.ObservableCollection<IndustryDescription>();
        public System.Collections.ObjectModel.ObservableCollection<IndustryDescription> IndustryCategories
        {
            get
            {
                return _IndustryCategories;
            }
        }

        public class IndustryDescription
        {
            public string Name { get; set; }
            public TreeNode[] IndustryCategories { get; set; }
        }
    }
}
