/*
 * Editable state of one traffic task, with type, running flag, website, keywords and link, plus
 * optional numeric settings.
 */
using MarketingPlatform.Client;
using System.Collections.Generic;

namespace MarketingPlatform.Client.Model
{
    public class TrafficTaskModel
    {
        public int Id { get; set; }
        public TrafficTaskType Type { get; set; }
        /// <summary>
        /// Both a list of engine ids and a single nullable engine are held, and neither is derived
        /// from the other here.
        /// </summary>
        public List<int> SearchEngineList { get; set; }
        public int? SearchEngine { get; set; }
        public bool IsRunning { get; set; }
        public string Website { get; set; }
        public string Keywords { get; set; }
        public string ExternalLink { get; set; }
        /// <summary>
        /// These settings are nullable, so unset values stay null rather than becoming 0 or false.
        /// </summary>
        public int? Count { get; set; }
        public int? PlusCount { get; set; }
        public bool? IsFixCount { get; set; }
        public int? DelayTime { get; set; }
    }
}
