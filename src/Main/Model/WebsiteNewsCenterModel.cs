/*
 * Holds one news-center article for editing. NodeId and NodeName place it, and ContentInfo holds
 * its body. IsHot, IsNew and Auto are display flags, the Meta fields hold its title, description
 * and keywords, and State is a boolean here, while list rows keep State as text.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteNewsCenterModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int NodeId { get; set; }
        public string NodeName { get; set; }
        public string ContentInfo { get; set; }
        public string Desc { get; set; }
        public string Author { get; set; }
        public string Source { get; set; }
        public string ImageUrl { get; set; }
        public bool IsHot { get; set; }
        public bool IsNew { get; set; }
        public bool Auto { get; set; }
        public string MetaDesc { get; set; }
        public string MetaTitle { get; set; }
        public string MetaKeyword { get; set; }
        public bool State { get; set; }
    }
}
