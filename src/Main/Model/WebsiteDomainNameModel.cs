namespace MarketingPlatform.Client.Model
{
    public class WebsiteDomainNameModel
    {
        public string Copyright { get; set; }
        public string DomainUrl { get; set; }
    }
}
