/*
 * Describes site templates and their list page. Each record gives a Url, Skin, Title, Thumbnail,
 * IndustryId and a WebsiteServiceAvailable flag, and WebsiteTemplateModel pairs Total with Rows.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteTemplateRecordModel
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public string Skin { get; set; }
        public string Title { get; set; }
        public string Thumbnail { get; set; }
        public int IndustryId { get; set; }
        public bool WebsiteServiceAvailable { get; set; }
    }

    public class WebsiteTemplateModel
    {
        public int Total { get; set; }
        public WebsiteTemplateRecordModel[] Rows { get; set; }
    }
}
