/*
 * Holds one column-management list row. ParentId and Parent give the parent column's id and name,
 * and State is kept as text.
 */
using System;

namespace MarketingPlatform.Client.Model
{
    public class WebsiteColumnManagementRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Parent { get; set; }
        public string NodeName { get; set; }
        public string State { get; set; }
        public int SiteId { get; set; }
    }
}
