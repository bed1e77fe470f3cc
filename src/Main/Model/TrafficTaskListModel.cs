/*
 * List payload for traffic tasks: TrafficTaskListModel combines TrafficTaskRecordModel rows, a
 * total and a TrafficStatistics summary of online minutes, executed count and current task count.
 */
using MarketingPlatform.Client.Model;
namespace MarketingPlatform.Client.Model
{
    public class TrafficTaskListModel
    {
        public int Total { get; set; }
        public TrafficTaskRecordModel[] Rows { get; set; }
        public TrafficStatistics Statistics { get; set; }
    }

    public class TrafficTaskRecordModel
    {
        public int Index { get; set; }
        public int Id { get; set; }
        public TrafficTaskType Type { get; set; }
        /// <summary>
        /// TypeDesc is a separate text field that is not derived from Type here, so the two can
        /// disagree if only one is set.
        /// </summary>
        public string TypeDesc { get; set; }
        public bool IsRunning { get; set; }
        public string Content { get; set; }
        public int Count { get; set; }
    }

    public class TrafficStatistics
    {
        public int OnlineMinutes { get; set; }
        public int ExecutedTotalCount { get; set; }
        public int CurrentTaskCount { get; set; }
    }
}
