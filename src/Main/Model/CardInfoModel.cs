namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 名片
    /// </summary>
    public class CardInfoModel
    {
        /// <summary>
        /// A plain bag of strings: any field may be null, and nothing here checks phone, email or
        /// website formats.
        /// </summary>
        public string Company { get; set; }
        public string Phone { get; set; }
        public string Name { get; set; }
        public string Position { get; set; }
        public string Mobile { get; set; }
        public string QQ { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string Wechat { get; set; }
        public string CardImage { get; set; }
    }
}
