/*
 * Defines a news-center list row and the page that holds it. Each row carries Index, Id, NodeId,
 * NodeName, Title and an IsTop flag, and the list pairs Total with Rows.
 */
using System;

namespace MarketingPlatform.Client.Model
{
    public class WebsiteNewsCenterRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public int NodeId { get; set; }
        public string NodeName { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// CreateDate is stored as a string, so this type does no date parsing.
        /// </summary>
        public string CreateDate { get; set; }
        public bool IsTop  { get; set; }
        public string State { get; set; }
        public int SiteId { get; set; }
    }

    public class WebsiteNewsCenterListModel
    {
        public int Total { get; set; }
        public WebsiteNewsCenterRecordModel[] Rows { get; set; }
    }
}
