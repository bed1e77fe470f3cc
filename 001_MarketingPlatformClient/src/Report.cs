using MarketingPlatform.Client.Common;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The server has no report endpoint, so reports are only logged.
    /// </summary>
    public static class Report
    {
        public static void ReportInfo()
        {
            Logger.Log("Report.ReportInfo.");
        }

        public static void ReportExceptionAsync(string details)
        {
            Logger.Log($"Report.ReportException: {details}");
        }
    }
}
