using System.Threading.Tasks;

namespace MarketingPlatform.Client.Common
{
    /// <summary>
    /// The scheduler of the pages' background work: the thread pool, whatever scheduler the
    /// calling continuation runs on.
    /// </summary>
    public static class CustomTaskScheduler
    {
        public static TaskScheduler Current
        {
            get { return TaskScheduler.Default; }
        }
    }
}
