namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 客户端响应类
    /// 推荐返回状态码对照说明：
    /// -1,升级用
    /// 0,表示相应正常无错
    /// 500,服务器错误
    /// 1000,业务错误  [客户端错误码从1000开始递增]
    /// 已经定义的状态码，该请求服务器对应的做了对应的处理 [服务端自定义错误码从1递增(暂时不定义希望为负数的错误码)]
    /// </summary>
    public class BaseModel<T>
    {
        /// <summary>
        /// Only 0 succeeds; int.MinValue, -1 and 1000 all count as failures.
        /// </summary>
        public bool IsSuccess { get { return Code == 0; } }

        /// <summary>
        /// 操作结果状态码
        /// </summary>
        public int Code { get; set; }

        public string Msg { get; set; }

        public T Result { get; set; }
    }
}
