namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 水印
    /// </summary>
    public class WatermarkInfoModel
    {
        public string Name { get; set; }
        public string FontFamily { get; set; }
        /// <summary>
        /// FontSize and Opacity are held as text and must be parsed before use.
        /// </summary>
        public string FontSize { get; set; }
        public string Foreground { get; set; }
        public string Opacity { get; set; }
        public string WatermarkText { get; set; }
    }
}
