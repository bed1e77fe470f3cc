namespace MarketingPlatform.Client.Common
{
    /// <summary>
    /// Process-wide names that depend on the agent id: the mutex and pipe of the client and the
    /// pipe of UpdateService.
    /// </summary>
    public static class SysParam
    {
        public static string ClientInternalName { get; private set; }
        public static string UpdateServiceInternalName { get; private set; }

        public static void Initialize(int agentId)
        {
            ClientInternalName = "MarketingPlatform.Client_" + agentId;
            UpdateServiceInternalName = "MarketingPlatform.UpdateService_" + agentId;
        }
    }
}
