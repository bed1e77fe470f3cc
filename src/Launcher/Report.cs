using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Reports to the server, which learns the device, version and agent from HttpClientHelper's
    /// headers. A failed report is only logged.
    /// </summary>
    public static class Report
    {
        public static void ReportInfo()
        {
            Logger.Log("Report.ReportInfo.");
            Send("api/common/reportinfo", null);
        }

        public static void ReportExceptionAsync(string details)
        {
            Logger.Log($"Report.ReportException: {details}");
            Task.Factory.StartNew(() => Send("api/common/reportexception", new[] { new KeyValuePair<string, string>("details", details) }));
        }

        private static void Send(string url, IEnumerable<KeyValuePair<string, string>> data)
        {
            var result = HttpClientHelper.PostResponseWithJsonAccept<BaseModel<object>>(url, data, "");
            if (result == null || !result.IsSuccess)
            {
                Logger.Log($"Report. {url} Failed. {result?.Msg}");
            }
        }
    }
}
