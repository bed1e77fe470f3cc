namespace MarketingPlatform.Client
{
    /// <summary>
    /// Settings that follow the server the client is pointed at (ConfigManager's PrefixUrl).
    /// </summary>
    public static class DynamicSetting
    {
        /// <summary>
        /// Where the server keeps uploaded images.
        /// </summary>
        public static string ImgDomain
        {
            get { return HttpClientHelper.PrefixUrl + "uploads/"; }
        }
    }
}
