namespace MarketingPlatform.Client.Model
{
    /// <summary>
    /// Sms服务（列表行；调用方尚未读取其字段）
    /// </summary>
    public class SmsService
    {
    }
}
