namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 企业信息（以 JSON 提交，属性名即字段名）
    /// </summary>
    public class WebsiteEnterpriseModel
    {
        /// <summary>
        /// Sent as JSON under these exact property names, so renaming a property changes the
        /// submitted field. Auto is the only field that is not a string.
        /// </summary>
        public string Logo { get; set; }
        public string QRCode { get; set; }
        public string Icon { get; set; }
        public string CompanyImage { get; set; }
        public string CompanyProfile { get; set; }
        public string Website { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public bool Auto { get; set; }
        public string MetaTitle { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
    }
}
