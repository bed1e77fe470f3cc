using System;

namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 媒体列表
    /// </summary>
    public class MediaListModel
    {
        /// <summary>
        /// 总数
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// 行数据
        /// </summary>
        public MediaRecordModel[] Rows { get; set; }
    }

    /// <summary>
    /// 发布审核信息
    /// </summary>
    public class AdReleaseInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int? Id { get; set; }
        /// <summary>
        /// 媒体
        /// </summary>
        public string Media { get; set; }
        /// <summary>
        /// 要求
        /// </summary>
        public string Requirements { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }

    /// <summary>
    /// 发布记录列表
    /// </summary>
    public class AdReleaseListModel
    {
        /// <summary>
        /// 总行数
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// 当前页数据
        /// </summary>
        public AdReleaseRecordModel[] Rows { get; set; }
    }

    /// <summary>
    /// 发布记录
    /// </summary>
    public class AdReleaseRecordModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 媒体状态
        /// </summary>
        public AdMediaReleaseStatus MediaStatus { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 媒体名称
        /// </summary>
        public string MediaName { get; set; }
        /// <summary>
        /// 链接地址
        /// </summary>
        public string Link { get; set; }
    }

    /// <summary>
    /// 发布进度记录列表
    /// </summary>
    public class AdReleaseMediaListModel
    {
        /// <summary>
        /// 总行数
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// 当前页数据
        /// </summary>
        public AdReleaseMediaRecordModel[] Rows { get; set; }
    }

    /// <summary>
    /// 发布进度记录
    /// </summary>
    public class AdReleaseMediaRecordModel
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public AdMediaReleaseStatus Status { get; set; }
        /// <summary>
        /// 状态描述
        /// </summary>
        public string StatusDescription { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 开支
        /// </summary>
        public decimal Pay { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; }
        /// <summary>
        /// 链接
        /// </summary>
        public string Link { get; set; }
    }
}
