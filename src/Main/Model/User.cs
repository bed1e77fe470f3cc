namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class User
    {
        public string LoginName { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// "1" 男, "2" 女
        /// </summary>
        public string Sex { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string MobileBackup { get; set; }
        public string QQ { get; set; }
        /// <summary>
        /// Balance is decimal, so money amounts keep exact decimal digits, unlike double.
        /// </summary>
        public decimal Balance { get; set; }
    }
}
