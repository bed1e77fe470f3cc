using System;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// A start-up error shown to the user. Messages read "main-detail" and are split at '-'.
    /// </summary>
    public class LauncherException : Exception
    {
        public LauncherException(string message)
            : base(message)
        {
        }
    }
}
