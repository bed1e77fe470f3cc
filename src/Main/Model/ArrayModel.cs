namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 数组模型
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    public class ArrayModel<T>
    {
        /// <summary>
        /// 总共大小
        /// </summary>
        public int Total { get; set; }
        
        /// <summary>
        /// 数据
        /// </summary>
        public T[] Rows { get; set; }
    }
}
