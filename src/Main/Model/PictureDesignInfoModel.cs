/*
 * Carries one picture design's title, description and image as strings.
 */
namespace MarketingPlatform.Client.Model
{
    public class PictureDesignInfoModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Img { get; set; }
    }
}
