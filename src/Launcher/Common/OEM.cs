/*
 * Exposes fixed branding values as read-only static properties, plus one process-wide agent id
 * that callers set through Initialize and read back through AgentId.
 */
using System.Windows;

namespace MarketingPlatform.Client.Common
{
    public static class OEM
    {
        /// <summary>
        /// Shared by every caller; it stays 0 until Initialize runs, and each later call overwrites
        /// it.
        /// </summary>
        private static int _AgentId = 0;

        #region ProductName
        public static string ProductName
        {
            get
            {
                return "evtevik";
            }
        }

        #endregion ProductName

        #region PolicyLink
        public static string PolicyLink
        {
            get
            {
                return "";
            }
        }

        #endregion PolicyLink

        #region Copyright
        public static string Copyright
        {
            get
            {
                return "renratix 版权所有 2008-2017";
            }
        }

        #endregion Copyright

        #region LoginWindowIcon
        public static string LoginWindowIcon
        {
            // Pack URI to an image resource compiled into the Launcher assembly.
            get { return "/Launcher;component/Images/login_icon_oem1.png"; }
        }

        #endregion LoginWindowIcon

        /// <summary>
        /// Any int, including 0 or negative values, is stored as given without checks.
        /// </summary>
        public static void Initialize(int agentId)
        {
            _AgentId = agentId;
        }

        public static int AgentId
        {
            get
            {
                return _AgentId;
            }
        }
    }
}
