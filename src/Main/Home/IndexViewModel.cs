/*
 * Holds the home-page figures for the signed-in user: account balance, user name, the website
 * promotion status and period, and counts of products, keywords, info items and inquiries.
 * Balance, UserName and the four counts raise a change notification through the inherited
 * OnPropertyChanged when set, so bound views refresh. The five website properties are plain
 * auto-properties that raise nothing, so a change made after a view has read them is not
 * announced.
 */
namespace MarketingPlatform.Client.Home
{
    public class IndexViewModel : ViewModelBase
    {
        decimal _balance;
        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal Balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                // The string passed must match the property name exactly; a misspelled name raises
                // a notification that no binding listens for, and the view keeps showing the old
                // value.
                OnPropertyChanged("Balance");
            }
        }

        string _userName;
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// 网站推广是否开启
        /// </summary>
        public bool IsWebsiteEnabled { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string WebsiteTitle { get; set; }

        /// <summary>
        /// 产品购买花费
        /// </summary>
        public int WebsiteTotal { get; set; }

        /// <summary>
        /// 产品剩余天数
        /// </summary>
        public int WebsiteLeftDays { get; set; }

        /// <summary>
        /// 产品周期天数
        /// </summary>
        public int WebsiteTotalDays { get; set; }

        /// <summary>
        /// Each count setter stores the value and notifies even when it equals the current one, so
        /// setting an unchanged count still makes bound views re-read it.
        /// </summary>
        int _productCount;
        /// <summary>
        /// 商品数
        /// </summary>
        public int ProductCount
        {
            get { return _productCount; }
            set
            {
                _productCount = value;
                OnPropertyChanged("ProductCount");
            }
        }
      
        int _keywordsCount;
        /// <summary>
        /// 关键字数
        /// </summary>
        public int KeywordsCount
        {
            get { return _keywordsCount; }
            set
            {
                _keywordsCount = value;
                OnPropertyChanged("KeywordsCount");
            }
        }

        int _infoCount;
        /// <summary>
        ///资讯数
        /// </summary>
        public int InfoCount
        {
            get { return _infoCount; }
            set
            {
                _infoCount = value;
                OnPropertyChanged("InfoCount");
            }
        }

        int _visitorCount;
        /// <summary>
        /// 询价数
        /// </summary>
        public int VisitorCount
        {
            get { return _visitorCount; }
            set
            {
                _visitorCount = value;
                OnPropertyChanged("VisitorCount");
            }
        }
    }
}
