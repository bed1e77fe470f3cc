/*
 * Dialog asking for a count from 1 to the maximum given to the constructor. OK stores a valid
 * count in Times and closes with true, while Close closes with false and leaves Times at 0.
 */
using System.Windows;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// CopyTimes.xaml 的交互逻辑
    /// </summary>
    public partial class CopyTimes : IRefreshable
    {
        private int _maxTimes;

        public int Times { get; set; }

        public CopyTimes(int maxTimes)
        {
            InitializeComponent();
            _maxTimes = maxTimes;
            TxtHint.Text = string.Format("最多{0}次", _maxTimes);
        }

        public void Refresh(System.Action completedCallback = null)
        {
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close(false);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            int times;
            // Rejects text that is not an integer and values outside 1 to _maxTimes; with a
            // maximum of 5, the values 0 and 6 fail and 5 passes.
            if (!int.TryParse(TxtTimes.Text, out times) || times <= 0 || times > _maxTimes)
            {
                this.ShowMessage("请输入有效的次数！", false);
            }
            else
            {
                Times = times;
                this.Close(true);
            }
        }
    }
}
