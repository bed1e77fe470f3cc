/*
 * Reports through IsCompleted whether a keyword refresh task has finished.
 */
namespace MarketingPlatform.Client.Model
{

    public class KeywordsRefreshingStatusModel
    {
        /// <summary>
        /// 任务是否已经完成
        /// </summary>
        public bool IsCompleted { get; set; }
    }
}
