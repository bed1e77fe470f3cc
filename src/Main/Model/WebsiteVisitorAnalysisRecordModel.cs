using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// One visit record. All values, including Occurrences, are display strings, so parse them
    /// before doing any arithmetic.
    /// </summary>
    public class WebsiteVisitorAnalysisRecordModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 来访时间
        /// </summary>
        public string VisitTime { get; set; }
        /// <summary>
        /// 时刻
        /// </summary>
        public string Moment { get; set; }
        /// <summary>
        /// 来源
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 来源次数
        /// </summary>
        public string Occurrences { get; set; }
        /// <summary>
        /// 来访ip
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// 所属地区
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// 访问页面
        /// </summary>
        public string Page { get; set; }
    }
}
