/*
 * Shows a breakdown of a user's promotion score. The constructor stores a UserScoreModel and calls
 * Reset once, which fills every text, colour and icon from it. The total gets a font size chosen
 * by its digit count, and a green or orange theme depending on whether it reaches Const.BaseScore.
 * Each part score is then drawn in one of up to three states, using the yes22, ia22 or no22 image
 * with green, blue or red text. The four action buttons are hidden first and shown only for parts
 * that fall short. Each one closes the dialog with a true result and hands navigation to
 * MainWindow.Current.
 */
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MarketingPlatform.Client.Home
{
    public partial class UserScoreDialog : Window
    {
        /// <summary>
        /// The brushes are static and shared by every instance. Green marks a passing total or a
        /// part that has met its target.
        /// </summary>
        private static SolidColorBrush _BrushGreen = new SolidColorBrush(Color.FromRgb(0x00, 0xAB, 0x14));
        /// <summary>
        /// Blue goes with the ia22 image: a part above zero that is still below its maximum, or a
        /// login score above zero while HasLogin is false.
        /// </summary>
        private static SolidColorBrush _BrushBlue = new SolidColorBrush(Color.FromRgb(0x03, 0x7A, 0xD1));
        /// <summary>
        /// Orange is used only for the title, score and hint of a total below Const.BaseScore.
        /// </summary>
        private static SolidColorBrush _BrushOrange = new SolidColorBrush(Color.FromRgb(0xff, 0x4e, 0x00));

        /// <summary>
        /// Every value shown comes from this field. It is set once in the constructor and read only
        /// by Reset.
        /// </summary>
        private UserScoreModel _model;

        /// <summary>
        /// InitializeComponent must run before Reset, because Reset writes to the named elements it
        /// creates.
        /// </summary>
        public UserScoreDialog(UserScoreModel model)
        {
            InitializeComponent();
            this._model = model;
            this.Reset();
        }

        private void Reset()
        {
            // With no model nothing is filled in, so every control keeps what the XAML gives it.
            if (this._model == null)
            {
                return;
            }
            int total = this._model.Total;
            this.TxtScore.Text = this._model.Total.ToString();
            double size = 20;
            // The font shrinks as the number gets longer so it still fits. For example, Total
            // 12345 gives "12345", length 5, size 25. Text of seven or more characters keeps the
            // default 20, and a minus sign counts, so -5 has length 2 and gets 50.
            switch (this.TxtScore.Text.Length)
            {
                case 0:
                case 1:
                case 2:
                    size = 50;
                    break;
                case 3:
                    size = 40;
                    break;
                case 4:
                    size = 30;
                    break;
                case 5:
                    size = 25;
                    break;
                case 6:
                    size = 23;
                    break;
            }
            this.TxtScore.FontSize = size;
            // A total of Const.BaseScore or more counts as passing. The hint text below names the
            // same score.
            if (total >= Const.BaseScore)
            {
                // A passing total empties the hint text, so only the failing branch shows the
                // base-score reminder. TxtTitleHint keeps its XAML colour here.
                this.TxtTitle.Text = "您的推广综合评估非常好，请继续保持！";
                this.TxtTitleHint.Text = "";
                this.PathScore.Stroke = _BrushGreen;
                this.TxtScore.Foreground = _BrushGreen;
                this.TxtScoreLabel.Foreground = _BrushGreen;
                this.TxtTitle.Foreground = _BrushGreen;
                this.TxtRange.Foreground = _BrushGreen;
            }
            else
            {
                this.TxtTitle.Text = "您的推广综合评估不理想，需要立即改善！";
                // Const.BaseScore is inserted into the hint, so the reminder always names the same
                // threshold the check above uses.
                this.TxtTitleHint.Text = string.Format("温馨提示：系统基础达标分数为{0}分，您的分数不理想，需要立即改善。您可以参照对比下面的详细分数诊断结果，进行改善和提升。", Const.BaseScore);
                this.PathScore.Stroke = _BrushOrange;
                this.TxtScore.Foreground = _BrushOrange;
                this.TxtScoreLabel.Foreground = _BrushOrange;
                this.TxtTitle.Foreground = _BrushOrange;
                this.TxtTitleHint.Foreground = _BrushOrange;
                this.TxtRange.Foreground = _BrushOrange;
            }

            // Ranking is shown as the percentage of users this score beats. Its colour was already
            // chosen by the pass or fail branch above.
            this.TxtRange.Text = string.Format("-----您已超过{0}%的用户-----", this._model.Ranking);

            //操作按钮
            this.BtnStartServiceKeywords.Visibility = Visibility.Hidden;
            // All four action buttons start hidden, and the checks below only ever make one
            // visible. Hiding them after the checks would undo those results.
            this.BtnAddProductKeywords.Visibility = Visibility.Hidden;
            this.BtnAddIntroductionKeywords.Visibility = Visibility.Hidden;
            this.BtnCertificate.Visibility = Visibility.Hidden;
            //登陆分数
            this.TxtLoginScore.Text = this._model.Login + "分";
            // Login has no maximum to compare against; HasLogin decides between green and blue. A
            // score of zero or less shows no22 in red, and no button is tied to login.
            if (this._model.Login > 0)
            {
                if (this._model.HasLogin)
                {
                    this.ImageLoginScore.Source = new BitmapImage(new Uri("/Main;component/images/home/yes22.png", UriKind.RelativeOrAbsolute));
                    this.TxtLoginScoreLabel.Foreground = _BrushGreen;
                    this.TxtLoginScore.Foreground = _BrushGreen;
                }
                else
                {
                    this.ImageLoginScore.Source = new BitmapImage(new Uri("/Main;component/images/home/ia22.png", UriKind.RelativeOrAbsolute));
                    this.TxtLoginScoreLabel.Foreground = _BrushBlue;
                    this.TxtLoginScore.Foreground = _BrushBlue;
                }
            }
            else
            {
                this.ImageLoginScore.Source = new BitmapImage(new Uri("/Main;component/images/home/no22.png", UriKind.RelativeOrAbsolute));
                this.TxtLoginScoreLabel.Foreground = Brushes.Red;
                this.TxtLoginScore.Foreground = Brushes.Red;
            }

            //关键词服务分数
            this.TxtOpenKeywordsScore.Text = this._model.KeywordsService + "分";
            // Keywords service has only two states. A score of zero or less offers the
            // start-service button.
            if (this._model.KeywordsService > 0)
            {
                this.ImageOpenKeywords.Source = new BitmapImage(new Uri("/Main;component/images/home/yes22.png", UriKind.RelativeOrAbsolute));
                this.TxtOpenKeywordsScoreLabel.Foreground = _BrushGreen;
                this.TxtOpenKeywordsScore.Foreground = _BrushGreen;
            }
            else
            {
                this.ImageOpenKeywords.Source = new BitmapImage(new Uri("/Main;component/images/home/no22.png", UriKind.RelativeOrAbsolute));
                this.TxtOpenKeywordsScoreLabel.Foreground = Brushes.Red;
                this.TxtOpenKeywordsScore.Foreground = Brushes.Red;
                this.BtnStartServiceKeywords.Visibility = Visibility.Visible;
            }

            //关键词产品分数
            this.TxtKeywordsProductScore.Text = this._model.KeywordsProduct + "分";
            // The product score is compared with MaxKeywordsProductCount. For example, 3 against a
            // maximum of 5 shows ia22 in blue and offers the add button, while 5 or more shows
            // yes22 in green.
            if (this._model.KeywordsProduct > 0)
            {
                if (this._model.KeywordsProduct >= this._model.MaxKeywordsProductCount)
                {
                    this.ImageKeywordsProduct.Source = new BitmapImage(new Uri("/Main;component/images/home/yes22.png", UriKind.RelativeOrAbsolute));
                    this.TxtKeywordsProductScoreLabel.Foreground = _BrushGreen;
                    this.TxtKeywordsProductScore.Foreground = _BrushGreen;
                }
                else
                {
                    this.ImageKeywordsProduct.Source = new BitmapImage(new Uri("/Main;component/images/home/ia22.png", UriKind.RelativeOrAbsolute));
                    this.TxtKeywordsProductScoreLabel.Foreground = _BrushBlue;
                    this.TxtKeywordsProductScore.Foreground = _BrushBlue;
                    this.BtnAddProductKeywords.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.ImageKeywordsProduct.Source = new BitmapImage(new Uri("/Main;component/images/home/no22.png", UriKind.RelativeOrAbsolute));
                this.TxtKeywordsProductScoreLabel.Foreground = Brushes.Red;
                this.TxtKeywordsProductScore.Foreground = Brushes.Red;
                // With no product keywords, the add button appears only when the keywords service
                // score is above zero. Otherwise the start-service button set above is the one
                // offered.
                if (this._model.KeywordsService > 0)
                {
                    this.BtnAddProductKeywords.Visibility = Visibility.Visible;
                }
            }

            //关键词简介分数
            this.TxtKeywordsIntroductionScore.Text = this._model.KeywordsIntroduction + "分";
            // Introduction keywords follow the same three states as product keywords, measured
            // against MaxKeywordsIntroductionCount.
            if (this._model.KeywordsIntroduction > 0)
            {
                if (this._model.KeywordsIntroduction >= this._model.MaxKeywordsIntroductionCount)
                {
                    this.ImageKeywordsIntroduction.Source = new BitmapImage(new Uri("/Main;component/images/home/yes22.png", UriKind.RelativeOrAbsolute));
                    this.TxtKeywordsIntroductionScoreLabel.Foreground = _BrushGreen;
                    this.TxtKeywordsIntroductionScore.Foreground = _BrushGreen;
                }
                else
                {
                    this.ImageKeywordsIntroduction.Source = new BitmapImage(new Uri("/Main;component/images/home/ia22.png", UriKind.RelativeOrAbsolute));
                    this.TxtKeywordsIntroductionScoreLabel.Foreground = _BrushBlue;
                    this.TxtKeywordsIntroductionScore.Foreground = _BrushBlue;
                    this.BtnAddIntroductionKeywords.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.ImageKeywordsIntroduction.Source = new BitmapImage(new Uri("/Main;component/images/home/no22.png", UriKind.RelativeOrAbsolute));
                this.TxtKeywordsIntroductionScoreLabel.Foreground = Brushes.Red;
                this.TxtKeywordsIntroductionScore.Foreground = Brushes.Red;
                // This button also depends on the keywords service score, like the product button
                // above.
                if (this._model.KeywordsService > 0)
                {
                    this.BtnAddIntroductionKeywords.Visibility = Visibility.Visible;
                }
            }

            //企业认证分数
            this.TxtCompanyCertificationScore.Text = this._model.CompanyCertification + "分";
            // Company certification has two states. A score of zero or less offers the button that
            // leads to the account page.
            if (this._model.CompanyCertification > 0)
            {
                this.ImageCompanyCertification.Source = new BitmapImage(new Uri("/Main;component/images/home/yes22.png", UriKind.RelativeOrAbsolute));
                this.TxtCompanyCertificationScoreLabel.Foreground = _BrushGreen;
                this.TxtCompanyCertificationScore.Foreground = _BrushGreen;
            }
            else
            {
                this.ImageCompanyCertification.Source = new BitmapImage(new Uri("/Main;component/images/home/no22.png", UriKind.RelativeOrAbsolute));
                this.TxtCompanyCertificationScoreLabel.Foreground = Brushes.Red;
                this.TxtCompanyCertificationScore.Foreground = Brushes.Red;
                this.BtnCertificate.Visibility = Visibility.Visible;
            }

            //平台数量分数
            this.TxtPlatformCountScore.Text = this._model.Platform + "分";
            // Platform count uses the three states against MaxPlatformCount but shows no action
            // button in any of them.
            if (this._model.Platform > 0)
            {
                if (this._model.Platform >= this._model.MaxPlatformCount)
                {
                    this.ImagePlatformCount.Source = new BitmapImage(new Uri("/Main;component/images/home/yes22.png", UriKind.RelativeOrAbsolute));
                    this.TxtPlatformCountScoreLabel.Foreground = _BrushGreen;
                    this.TxtPlatformCountScore.Foreground = _BrushGreen;
                }
                else
                {
                    this.ImagePlatformCount.Source = new BitmapImage(new Uri("/Main;component/images/home/ia22.png", UriKind.RelativeOrAbsolute));
                    this.TxtPlatformCountScoreLabel.Foreground = _BrushBlue;
                    this.TxtPlatformCountScore.Foreground = _BrushBlue;
                }
            }
            else
            {
                this.ImagePlatformCount.Source = new BitmapImage(new Uri("/Main;component/images/home/no22.png", UriKind.RelativeOrAbsolute));
                this.TxtPlatformCountScoreLabel.Foreground = Brushes.Red;
                this.TxtPlatformCountScore.Foreground = Brushes.Red;
            }
        }

        /// <summary>
        /// Shows a modal message owned by this dialog. MessageMask stays visible while ShowDialog
        /// blocks, and is hidden again once the message closes. autoClose is passed through to
        /// DialogMessage unchanged.
        /// </summary>
        internal void ShowMessage(string message, bool autoClose = false)
        {
            Window dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, message, "", autoClose);
            dialog.Owner = this;
            this.MessageMask.Visibility = Visibility.Visible;
            dialog.ShowDialog();
            this.MessageMask.Visibility = Visibility.Hidden;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // A true result tells whoever called ShowDialog that the user confirmed.
            this.DialogResult = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing by the title button reports false.
            this.DialogResult = false;
        }

        /// <summary>
        /// Setting DialogResult closes this dialog, then the main window switches to adding a
        /// product keyword. The other three action handlers follow the same order.
        /// </summary>
        private void BtnAddProductKeywords_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            MainWindow.Current.JumpToKeywordsAddProduct();
        }

        private void BtnAddIntroductionKeywords_Click(object sender, RoutedEventArgs e)
        {
            // The introduction button leads to the keywords product list.
            this.DialogResult = true;
            MainWindow.Current.JumpToKeywordsProductList();
        }

        private void BtnCertificate_Click(object sender, RoutedEventArgs e)
        {
            // The certification button leads to the account page.
            this.DialogResult = true;
            MainWindow.Current.JumpToAccount();
        }

        private void BtnStartServiceKeywords_Click(object sender, RoutedEventArgs e)
        {
            // This button starts the keywords service flow from the main window.
            this.DialogResult = true;
            MainWindow.Current.JumpToKeywordsStartService();
        }
    }
}
