namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// 媒体（列表行；调用方尚未读取其字段）
    /// </summary>
    public class MediaRecordModel
    {
    }
}
