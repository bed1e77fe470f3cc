using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The login window: log in, register and reset the password. After a sign-in it hides and
    /// runs the main module (the first time) or shows its main window again.
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call after construction. This sets branding from OEM and may queue an auto-login from
        /// the saved token.
        /// </summary>
        public void Initialize()
        {
            Title = OEM.ProductName;
            var icon = new BitmapImage(new Uri("pack://application:,,," + OEM.LoginWindowIcon));
            ImageIcon.Source = icon;
            Icon = icon;
            TextBlockCopyright.Text = OEM.Copyright;
            if (string.IsNullOrEmpty(OEM.PolicyLink))
            {
                // With no policy link there is nothing to open, so the link text is hidden.
                TextBlockPolicy.Visibility = Visibility.Collapsed;
            }

            // The saved session is tried once the dispatcher runs, so the window exists by then.
            if (!string.IsNullOrEmpty(HttpClientHelper.LastToken))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A failed auto-login may show its message and leaves the login form in place.
                    if (Check(ServiceLogin.AutoLogin()))
                    {
                        OnSignedIn();
                    }
                }));
            }
        }

        /// <summary>
        /// Stays hidden after a timed restart (/r) until the tray asks for the window.
        /// </summary>
        public new void Show()
        {
            // This hides Window.Show with 'new', so a call through a Window-typed reference
            // bypasses this check.
            if (!Launcher.ShouldHideForRestart)
            {
                base.Show();
            }
        }

        public void ShowMessage(string msg1, string msg2, bool autoClose)
        {
            var dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, msg1, msg2, autoClose);
            dialog.Border.BorderThickness = new Thickness(1);
            // WPF rejects an owner that has never been shown, so a hidden login window centres the
            // dialog on screen instead.
            if (IsVisible)
            {
                dialog.Owner = this;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            dialog.ShowDialog();
        }

        /// <summary>
        /// The tray brings this window back, so closing only hides it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling keeps this instance usable, so it can be shown again later.
            e.Cancel = true;
            Hide();
        }

        private void OnSignedIn()
        {
            var assemblies = ServiceLogin.GetUpdateAssemblies();
            // Only code 0 replaces UpdateAssemblyList. On failure the previous list stays.
            if (assemblies.Code == 0)
            {
                Launcher.UpdateAssemblyList = assemblies.Result;
            }
            Hide();
            // The main module is run only on the first sign-in. Later sign-ins invoke the
            // callback, which does nothing while unset.
            if (!Launcher.IsMainAssemblyLoaded)
            {
                Launcher.ShowMainWindowAndRunApp();
            }
            else
            {
                Launcher.ShowMainWindowCallback?.Invoke();
            }
        }

        /// <summary>
        /// Shows the message of a failed result; true when the result succeeded.
        /// </summary>
        private bool Check<T>(BaseModel<T> result)
        {
            // Some failure codes pass without a message, but they still return false.
            if (!result.IsSuccess && Launcher.ShouldShowErrorMessage(result.Code))
            {
                ShowMessage(result.Msg, null, false);
            }
            return result.IsSuccess;
        }

        private static string GetMd5Hex(string text)
        {
            using (var md5 = MD5.Create())
            {
                // This produces 32 lower-case hex characters from the UTF-8 bytes. For example,
                // "abc" gives "900150983cd24fb0d6963f7d28e17f72".
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        private void StartCountdown(Button button)
        {
            // With a start value of 60, the button reads "60 秒", then 59 down to 1, and re-enables
            // on the 60th tick.
            var counter = BusinessConstLogin.CheckCodeTimeoutDefault;
            button.IsEnabled = false;
            button.Content = string.Format("{0} 秒", counter);
            // DispatcherTimer ticks on the UI thread, so the button can be changed directly.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += (sender, e) =>
            {
                if (--counter <= 0)
                {
                    timer.Stop();
                    button.Content = "获取验证码";
                    button.IsEnabled = true;
                }
                else
                {
                    button.Content = string.Format("{0} 秒", counter);
                }
            };
            timer.Start();
        }

        private void ShowPanel(UIElement panel)
        {
            // Exactly one panel shows. Passing any other element collapses all three.
            PanelLogin.Visibility = panel == PanelLogin ? Visibility.Visible : Visibility.Collapsed;
            PanelRegister.Visibility = panel == PanelRegister ? Visibility.Visible : Visibility.Collapsed;
            PanelForgot.Visibility = panel == PanelForgot ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            // The mobile is trimmed, but the password is hashed exactly as typed, spaces included.
            if (Check(ServiceLogin.Login(TxtLoginMobile.Text.Trim(), GetMd5Hex(TxtLoginPassword.Password))))
            {
                OnSignedIn();
            }
        }

        private void BtnRegisterCode_Click(object sender, RoutedEventArgs e)
        {
            if (Check(ServiceLogin.SendRegisterCheckCode(TxtRegisterMobile.Text.Trim())))
            {
                // The countdown starts only after a code was sent, which blocks repeat requests
                // until it ends.
                StartCountdown(BtnRegisterCode);
            }
        }

        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            // The server signs the new user in.
            if (Check(ServiceLogin.Register(TxtRegisterMobile.Text.Trim(), TxtRegisterCode.Text.Trim(), TxtRegisterPassword.Password)))
            {
                OnSignedIn();
            }
        }

        private void BtnForgotCode_Click(object sender, RoutedEventArgs e)
        {
            if (Check(ServiceLogin.SendForgotPasswordCheckCode(TxtForgotMobile.Text.Trim())))
            {
                StartCountdown(BtnForgotCode);
            }
        }

        private void BtnResetPassword_Click(object sender, RoutedEventArgs e)
        {
            if (Check(ServiceLogin.ResetPassword(TxtForgotMobile.Text.Trim(), TxtForgotCode.Text.Trim(), TxtForgotPassword.Password)))
            {
                // The login field is prefilled with the reset mobile, so only the new password
                // needs typing.
                TxtLoginMobile.Text = TxtForgotMobile.Text.Trim();
                ShowPanel(PanelLogin);
                ShowMessage("密码修改成功！", null, true);
            }
        }

        private void HyperlinkRegister_Click(object sender, RoutedEventArgs e)
        {
            ShowPanel(PanelRegister);
        }

        private void HyperlinkForgot_Click(object sender, RoutedEventArgs e)
        {
            ShowPanel(PanelForgot);
        }

        private void HyperlinkBack_Click(object sender, RoutedEventArgs e)
        {
            ShowPanel(PanelLogin);
        }

        private void HyperlinkPolicy_Click(object sender, RoutedEventArgs e)
        {
            Util.StartBrowser(OEM.PolicyLink);
        }
    }
}
