using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Summary counts shown above the ranking list.
    /// </summary>
    public class KeywordsRankingInfoModel
    {
        /// <summary>
        /// 关键词数量
        /// </summary>
        public int KeywordCount { get; set; }

        /// <summary>
        /// 产品数量
        /// </summary>
        public int ProductCount { get; set; }

        /// <summary>
        /// 访问量
        /// </summary>
        public int VisitCount { get; set; }

        /// <summary>
        /// 已发布页面数量
        /// </summary>
        public int IssueCount { get; set; }
    }

    /// <summary>
    /// One ranking result. PageNumber is the result page where the keyword's link was found.
    /// </summary>
    public class KeywordsRankingListItemModel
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
        /// 关键词
        /// </summary>
        public string Keyword { get; set; }
        /// <summary>
        /// 渠道类型
        /// </summary>
        public int SeType { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageNumber { get; set; }
        /// <summary>
        /// 收录链接
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 搜索url
        /// </summary>
        public string SearchUrl { get; set; }
        /// <summary>
        /// 搜索结果条数
        /// </summary>
        public int? SeResultCount { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string CreateTime { get; set; }
    }

    /// <summary>
    /// One page of ranking rows, plus the progress of the current monitoring run.
    /// </summary>
    public class KeywordsRankingListModel
    {
        /// <summary>
        /// 是否已经刷新
        /// </summary>
        public bool HasRefreshed { get; set; }
        /// <summary>
        /// 监控是否完成
        /// </summary>
        public bool IsCompleted { get { return ProgressLeft <= 0; } }

        /// <summary>
        /// 总的监控数量
        /// </summary>
        public int ProgressTotal { get; set; }
        /// <summary>
        /// 剩余数量
        /// </summary>
        public int ProgressLeft { get; set; }

        /// <summary>
        /// 有多少关键词在第一页显示过
        /// </summary>
        public int KeywordsCountFirstPage { get; set; }
        /// <summary>
        /// Total counts all ranking rows, not ProgressTotal.
        /// </summary>
        public int Total { get; set; }
        public KeywordsRankingListItemModel[] Rows { get; set; }
    }
}
