using System.Collections.Generic;
using System.Windows;
using MarketingPlatform.Client.Model;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The main module. Launcher.ShowMainWindowAndRunApp creates it once per process and runs it;
    /// it shows the main window and joins it to the launcher's hooks. The main window is hidden,
    /// never closed, so that a later login shows it again without a second Run.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }

        public static new App Current
        {
            get { return (App)Application.Current; }
        }

        /// <summary>
        /// The signed-in user, loaded before the main window shows.
        /// </summary>
        public UserModel UserModel { get; private set; }

        /// <summary>
        /// The website service of the user, as api/site/getcurrentservice last answered; null until a page fetched it.
        /// </summary>
        public BaseModel<CurrentServiceSiteModel> BaseModel_CurrentServiceSiteModel { get; set; }

        /// <summary>
        /// True while the website service is not known to be open: not fetched yet, not bought (2008, 16) or expired (17).
        /// </summary>
        public bool ShouldStartWebsiteService
        {
            get
            {
                var model = BaseModel_CurrentServiceSiteModel;
                return model == null || model.Code == 2008 || model.Code == 16 || model.Code == 17;
            }
        }

        /// <summary>
        /// The home page, the content of the main window's home tab.
        /// </summary>
        public MarketingPlatform.Client.Home.Index Home { get; private set; }

        public List<TreeNode> FirstLevelIndustryList { get; } = new List<TreeNode>();

        public bool ShouldShowErrorMessage(int code)
        {
            return Launcher.ShouldShowErrorMessage(code);
        }

        /// <summary>
        /// Loads the user again; it touches no control, so worker threads may call it.
        /// </summary>
        public BaseModel<UserModel> RefreshUserInfo()
        {
            var result = Service.GetUserInfo();
            if (result.IsSuccess)
            {
                UserModel = result.Result;
            }
            return result;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Launcher.LogoutCallback = Logout;
            Launcher.ShowMainWindowCallback = ShowMainWindow;
            Launcher.MainWindowShowMessageCallback = (msg1, msg2, autoClose) => MarketingPlatform.Client.MainWindow.Current.ShowMessage(msg1, msg2, autoClose);
            Launcher.ShouldExit = () => MainWindow.Visibility != Visibility.Visible || MarketingPlatform.Client.MainWindow.Current.ShowDialog("确定要退出吗？", "", "取消", "退出") == true;

            Home = new MarketingPlatform.Client.Home.Index();
            MainWindow = new MainWindow();
            Launcher.MainWindow = MainWindow;
            ShowMainWindow();
        }

        /// <summary>
        /// After a login: the new user's data, then the main window on its home tab; after a timed restart (/r)
        /// the window stays hidden until the tray asks for it.
        /// </summary>
        public void ShowMainWindow()
        {
            Launcher.HasLogout = 0;
            BaseModel_CurrentServiceSiteModel = null;
            RefreshUserInfo();
            Launcher.CurrentWindow = MainWindow;
            if (!Launcher.ShouldHideForRestart)
            {
                MainWindow.Show();
                MainWindow.Activate();
            }
            MarketingPlatform.Client.MainWindow.Current.ShowHome();
        }

        /// <summary>
        /// Hides the main window and shows the login window again; the next start does not log in by itself.
        /// </summary>
        public void Logout()
        {
            HttpClientHelper.LastToken = "";
            MainWindow.Hide();
            Launcher.CurrentWindow = Launcher.LoginWindow;
            Launcher.LoginWindow.Show();
            Launcher.LoginWindow.Activate();
        }
    }
}
