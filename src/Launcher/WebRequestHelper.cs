using System.Net;
using System.Text;

namespace MarketingPlatform.Client
{
    public static class WebRequestHelper
    {
        /// <summary>
        /// GETs an absolute url and decodes the body with enc. The second argument is unused by
        /// every caller (always ""). Exceptions reach the caller.
        /// </summary>
        public static string Get(string url, string second, Encoding enc)
        {
            using (var client = new WebClient())
            {
                return enc.GetString(client.DownloadData(url));
            }
        }
    }
}
