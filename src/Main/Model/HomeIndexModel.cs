/*
 * Plain data holders that make up the home page payload: HomeIndexModel gathers notice and service
 * arrays, one statistics block, online contact details, the user's score from UserScoreModel and
 * system parameters.
 */
using MarketingPlatform.Client.Model;
using Newtonsoft.Json.Linq;

namespace MarketingPlatform.Client.Model
{
    public class Notice
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string Href { get; set; }
    }

    public class ServiceInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CountDay { get; set; }
        public int UseDay { get; set; }
        public bool IsOpen { get; set; }
    }

    public class Statistics
    {
        public int ProductCount { get; set; }
        public int KeywordsCount { get; set; }
        public int InfoCount { get; set; }
        /// <summary>
        /// 访客数
        /// </summary>
        public int VisitorCount { get; set; }
    }

    public class OnlineService
    {
        public string WxImg { get; set; }
        public string QQ { get; set; }
        public string Phone { get; set; }
    }

    public class HomeIndexModel
    {
        public Notice[] Notices { get; set; }
        public ServiceInfo[] Services { get; set; }
        public Statistics Statistics { get; set; }
        public OnlineService OnlineService { get; set; }
        public UserScoreModel UserScore { get; set; }
        /// <summary>
        /// This is a Newtonsoft JObject rather than a typed class, so its keys are read by name and
        /// no fixed shape is enforced here.
        /// </summary>
        public JObject SysParam { get; set; }
    }
}
