/*
 * Lets the user pick search engines from check boxes built from the given list, all checked at
 * first, and returns the choice through DialogResult and SelectedCodeList. An entry whose code is
 * "0" acts as the "all" box. CheckBox_Click pushes the "all" box's state to every other box, and
 * sets it to checked, unchecked or indeterminate from theirs. OK is refused with a message while
 * nothing is checked; Escape and Cancel set DialogResult to false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client
{
    /// Interaction logic for RefreshSearchEngineSelector.xaml 
    public partial class RefreshSearchEngineSelector : Window
    {
        /// 搜索引擎
        public List<string> SelectedCodeList
        {
            get
            {
                var result = new List<string>();

                var checkBoxList = SelectorWrapper.Children.OfType<CheckBox>().ToList();
                var allEngine = checkBoxList.FirstOrDefault(p => (string)p.Tag == "0" && p.IsChecked == true);
                var existEngine = checkBoxList.Where(p => (string)p.Tag != "0" && p.IsChecked == true).ToList();

                // A checked "all" box wins: with codes "0","1","2" all checked the result is just
                // ["0"], while with only "2" checked it is ["2"]. An indeterminate "all" counts as
                // unchecked here.
                if (allEngine != null)
                    result.Add("0");
                else
                    result.AddRange(existEngine.Select(p => (string)p.Tag));

                return result;
            }
        }

        /// 显示搜索引擎列表
        /// 搜索引擎列表
        public RefreshSearchEngineSelector(List<CodeNamePair> engineList)
        {
            InitializeComponent();
            PreviewKeyDown += new KeyEventHandler(ReleaseOptionDialog_PreviewKeyDown);

            var style = (Style)Application.Current.Resources["CheckBoxStyle"];
            var verticalMargin = 8;

            // Six or more engines shrink each box's top and bottom margin from 8 to 2, so six
            // boxes take 24 units of spacing instead of 96.
            if (engineList.Count >= 6)
            {
                verticalMargin = 2;
            }
            foreach (var engine in engineList)
            {
                var checkBox = new CheckBox()
                {
                    IsChecked = true,
                    Style = style,
                    FontSize = 16,
                    Margin = new Thickness(0, verticalMargin, 0, verticalMargin),
                    Content = engine.Name,
                    Tag = engine.Code
                };
                checkBox.Click += new RoutedEventHandler(CheckBox_Click);

                SelectorWrapper.Children.Add(checkBox);
            }
        }

        /// 处理全部
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBoxList = SelectorWrapper.Children.OfType<CheckBox>().ToList();
            var allEngine = checkBoxList.FirstOrDefault(p => (string)p.Tag == "0");

            // Without an "all" box there is nothing to keep in step, so each click only toggles
            // its own box.
            if (allEngine == null)
            {
                return;
            }

            var existEngine = checkBoxList.Where(p => (string)p.Tag != "0").ToList();
            var currentChecked = (CheckBox)sender;
            // A null state is taken as checked.
            var isCurrentChecked = currentChecked.IsChecked ?? true;
            if ((string)currentChecked.Tag == "0")
            {
                // Checking or unchecking "all" copies that state to every individual box.
                foreach (var ee in existEngine)
                {
                    ee.IsChecked = isCurrentChecked;
                }
            }
            else
            {
                if (isCurrentChecked)
                {
                    // After a check, "all" becomes checked only once every individual box is
                    // checked, otherwise indeterminate; for example, two of three checked leaves
                    // it null.
                    if (existEngine.All(p => p.IsChecked == true))
                    {
                        allEngine.IsChecked = true;
                    }
                    else
                    {
                        allEngine.IsChecked = null;
                    }
                }
                else
                {
                    // After an uncheck, "all" is cleared only when no individual box is left
                    // checked, otherwise it becomes indeterminate.
                    if (existEngine.All(p => p.IsChecked == false))
                    {
                        allEngine.IsChecked = false;
                    }
                    else
                    {
                        allEngine.IsChecked = null;
                    }
                }
            }
        }

        private void ReleaseOptionDialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                DialogResult = false;
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// 取消对话框
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// 确定对话框
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Any box with IsChecked true counts, including "all"; if none is checked, the message
            // is shown and the window stays open.
            var engineExist = SelectorWrapper.Children.OfType<CheckBox>().Where(p => p.IsChecked == true).Any();
            if (!engineExist)
            {
                ThirdLevelMenuButtonDialog.ShowMessage(this, "请选择搜索引擎！", false);
                return;
            }
            DialogResult = true;
        }

        private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }
    }
}
