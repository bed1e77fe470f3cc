/*
 * Shared login constants: a check-code timeout default and the network-failure message.
 */
namespace MarketingPlatform.Client
{
    public class BusinessConstLogin
    {
        public const int CheckCodeTimeoutDefault = 60;

        public const string VisitServerFailure = "当前网络不可用，请检查你的网络设置";
    }
}
