using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The main window: one tab for the home page and one for each first-level menu.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly HashSet<object> _initializedTabContents = new HashSet<object>();
        private int _loadingCount;

        public static MainWindow Current { get; private set; }

        public MainWindow()
        {
            InitializeComponent();
            Current = this;
            TabItemSite.Content = new Website.SiteWrapper();
            TabItemProduct.Content = new Website.ProductWrapper();
            TabItemData.Content = new Data.DataWrapper();
            TabItemLearning.Content = new Learning.LearningWrapper();
            TabItemTool.Content = new Tool.ToolWrapper();
            Title = OEMInfo.ProductName;
        }

        /// <summary>
        /// Selects the home tab with the home page in it, and loads the home page.
        /// </summary>
        public void ShowHome()
        {
            TabItemHome.Content = App.Current.Home;
            if (TabMain.SelectedItem == TabItemHome)
            {
                App.Current.Home.Refresh();
            }
            TabMain.SelectedItem = TabItemHome;
        }

        /// <summary>
        /// A page is initialized the first time its tab is selected and refreshed every later time.
        /// </summary>
        private void TabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != TabMain || !(TabMain.SelectedItem is TabItem tabItem))
            {
                return;
            }
            var content = tabItem.Content;
            if (content is IInitializable initializable && _initializedTabContents.Add(content))
            {
                initializable.Initialize();
            }
            else
            {
                (content as IRefreshable)?.Refresh();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The application runs once per process, so the window only hides; the tray brings it back.
            e.Cancel = true;
            Hide();
        }

        public void SetLoadingMaskVisible(bool visible)
        {
            _loadingCount = visible ? _loadingCount + 1 : System.Math.Max(0, _loadingCount - 1);
            LoadingMask.Visibility = _loadingCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetDialogMaskVisible(bool visible)
        {
            MessageMask.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowMessage(string msg, bool autoClose)
        {
            ShowMessage(msg, "", autoClose);
        }

        public void ShowMessage(string msg1, string msg2, bool autoClose)
        {
            ShowMessage(new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, msg1, msg2, autoClose));
        }

        public void ShowMessage(List<Run> msg1, List<Run> msg2, bool autoClose)
        {
            var dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, "", "", autoClose);
            dialog.TxtLine1.Inlines.Clear();
            dialog.TxtLine2.Inlines.Clear();
            if (msg1 != null)
                dialog.TxtLine1.Inlines.AddRange(msg1);
            if (msg2 != null)
                dialog.TxtLine2.Inlines.AddRange(msg2);
            ShowMessage(dialog);
        }

        private void ShowMessage(DialogMessage dialog)
        {
            SetDialogMaskVisible(true);
            ShowOwned(dialog);
            SetDialogMaskVisible(false);
        }

        /// <summary>
        /// A confirm box; true when the user chose yes. Empty button texts keep the box's own.
        /// </summary>
        public bool? ShowDialog(string msg1, string msg2 = "", string noText = "", string yesText = "")
        {
            var dialog = new DialogMessage(MessageBoxButton.OKCancel, MessageBoxImage.Question, msg1, msg2);
            if (!string.IsNullOrEmpty(yesText))
                dialog.BtnOk.Content = yesText;
            if (!string.IsNullOrEmpty(noText))
                dialog.BtnCancel.Content = noText;
            return ShowOwned(dialog);
        }

        private bool? ShowOwned(Window dialog)
        {
            if (IsVisible)
                dialog.Owner = this;
            // A Grid-content message box gets a fixed 400 by 300 size, as in ThirdLevelMenuButtonDialog.
            if (dialog.Content is Grid)
            {
                dialog.Width = 400;
                dialog.Height = 300;
            }
            return dialog.ShowDialog();
        }

        public void Logout()
        {
            App.Current.Logout();
        }

        public void JumpToAccount()
        {
            var userInfo = new Home.UserInfo(TabItemHome);
            userInfo.Reset();
            // Selected first: selecting the tab refreshes its content, and UserInfo's refresh goes back home.
            TabMain.SelectedItem = TabItemHome;
            TabItemHome.Content = userInfo;
        }

        public void JumpToKeywordsAddProduct()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("添加产品", "MarketingPlatform.Client.Website.ProductAdd");
        }

        public void JumpToKeywordsProductList()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("产品列表", "MarketingPlatform.Client.Website.ProductList");
        }

        public void JumpToWebsiteStartService()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("开通服务", "MarketingPlatform.Client.Website.StartService");
        }

        public void JumpToVisitorCountDataList()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("访客分析", "MarketingPlatform.Client.Website.VisitorAnalysisList");
        }

        public void JumpToKeywordsCountDataList()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("关键词排名", "MarketingPlatform.Client.Website.KeywordsList");
        }

        // The keywords, SMS and traffic-task modules are not part of this client: their jumps show the coming-soon page.
        public void JumpToKeywordsStartService()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("关键词服务", "MarketingPlatform.Client.CommingSoon");
        }

        public void JumpToSmsStartService()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("短信服务", "MarketingPlatform.Client.CommingSoon");
        }

        public void JumpToTrafficTask()
        {
            ThirdLevelMenuButtonDialog.ShowDialog("流量任务", "MarketingPlatform.Client.CommingSoon");
        }
    }
}
