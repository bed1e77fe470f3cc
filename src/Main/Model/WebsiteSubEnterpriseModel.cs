namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 下级企业
    /// </summary>
    public class WebsiteSubEnterpriseModel
    {
        public int Id { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// MobilePhone and Phone are two separate fields; neither is filled from the other here.
        /// </summary>
        public string MobilePhone { get; set; }
        public string Phone { get; set; }
    }
}
