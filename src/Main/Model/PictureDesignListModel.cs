namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 图文设计列表
    /// </summary>
    public class PictureDesignListModel
    {
        /// <summary>
        /// 总数
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// 行数据
        /// </summary>
        public PictureDesignRecordModel[] Rows { get; set; }
    }
}
