/*
 * Holds an Id and display Text pair, which the recruitment choice lists reuse.
 */
namespace MarketingPlatform.Client.Model
{
    public class WebsiteColumnRecordModel
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
