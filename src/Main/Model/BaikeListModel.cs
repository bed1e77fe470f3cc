namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 百科资料管理列表
    /// </summary>
    public class BaikeListModel
    {
        /// <summary>
        /// 总数
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// 行数据
        /// </summary>
        public BaikeRecordModel[] Rows { get; set; }
    }
}
