namespace MarketingPlatform.Client.Website
{
    /// <summary>
    /// Content of the "开通服务" dialog that PickTemplate opens by name for a template whose site
    /// service is not bought: the same "not opened yet" panel the list pages show.
    /// </summary>
    public class StartService : ShouldStartService
    {
    }
}
