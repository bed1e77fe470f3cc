namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 百科记录（列表行；调用方尚未读取其字段）
    /// </summary>
    public class BaikeRecordModel
    {
    }
}
