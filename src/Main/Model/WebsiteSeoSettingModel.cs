namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 栏目SEO设置
    /// </summary>
    public class WebsiteSeoSettingModel
    {
        public int Id { get; set; }
        /// <summary>
        /// These names differ from WebsiteEnterpriseModel's: MetaDesc and MetaKeyword, not
        /// MetaDescription and MetaKeywords.
        /// </summary>
        public string MetaTitle { get; set; }
        public string MetaDesc { get; set; }
        public string MetaKeyword { get; set; }
        public bool Auto { get; set; }
    }
}
