/*
 * Holds one row of the website product list. CreateTime, State and Recommend are kept as text, and
 * this type does not parse or convert them.
 */
using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 产品列表记录
    /// </summary>
    public class WebsiteProductRecordModel
    {
        public int Id { get; set; }
        public int Index { get; set; }
        public string ProductName { get; set; }
        public string ImageUrl { get; set; }
        public string NodeName { get; set; }
        public string CreateTime { get; set; }
        public string State { get; set; }
        public string Recommend { get; set; }
    }
}
