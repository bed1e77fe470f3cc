using MarketingPlatform.Client.Common;
using System;
using System.Windows;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// OEM 信息类
    /// </summary>
    static class OEMInfo
    {
        /// <summary>
        /// 代理商 ID 数组
        /// </summary>
        static int[] _AgentIds = { 5, 4, 6, 7, 11, 18, 25, 37 };
        /// <summary>
        /// 联系 QQ 请求地址格式化字符串
        /// </summary>
        static readonly string QQLinkFormatString = Util.DecryptString("0uGg3piMKLC9r8CdrrffjrGcvNe96cCOlpbf19bmjr273sSQjriugZPSjICTyaGIm8q8vODEwtDVpsbCnLu6w8eXmPeKu7fG2NTV3MjQrbSpu8TGwOXU1dqMtaHM2bfX");
        /// <summary>
        /// 关于我们数组
        /// </summary>
        static string[] _AboutUsArray = 
        {
            #region 关于我们
            Util.DecryptString("0uGg3piMKLC9r6ebwb2ihff2g4vg7s2YiaKyiNyOgfXeh5Xxn7rh59qzoJCe5t6Bo8vQ4f6lnNG7xeaEmOSepc6fwN0="),
            Util.DecryptString("0uGg3piMKLC9r66ZrJWokpLChqeXvKC2pNa5n6K0uru8xs2Dl5SrlPSEkpPpk7uCmb3bnZmmw5OpjtS/tJXGqsLI"),
            Util.DecryptString("0uGg3piMKLC9r6eIkMaek8nbnYzm8NuuiaeNuNvcmbzk79jPlcqMla62mNmFpMfFvqqhoKu+saPoqtG9isLOo8e2zcc="),
            Util.DecryptString("0uGg3piMKLC9r6e6qc3okN3bmI24qcDxksPnlbqlvuLnneqbzcH8gOuIvsjWpJW0pOTkoKC/pLWqpoDjrIvf7pibydE="),
            Util.DecryptString("0uGg3piMKLC9r+e5jI+qguTOuKamjNbGnPayxshtZnG8t8askrWQbnHf0rKf3rGBotaSjHHm1KrCwJPNofWsjenPjJPJ1Q=="),
            Util.DecryptString("0uGg3piMKLC9r6eKl8yOgdCt55i82Lqzjs61uLiugoHvj9Txq9niu5Szncn2i8iejZWjlpCipNL2rpCOn9CPou/QlpLnofU="),
            Util.DecryptString("0uGg3piMKLC9r+eymHqY19PE2q3b3n7qqp7XlL7Avvnekv/3uNaMmeHgktamjrC2jJvZp56do6rFrafCiMjU47WDkcGpkt6Wu8OS"),
            Util.DecryptString("0uGg3piMKLC9r62UinOxlrPl4dqw89p28txyeeeCf86+g8WXvsLCgbnphvOyg+6AltSx0ebpjobGwciOm5+9wpLgv8PMjbrFw7HOtK/gtI0="),
            #endregion
        };

        /// <summary>
        /// 官方网站数组
        /// </summary>
        static string[] _Websites = 
        {
            #region 官方网站
            Util.DecryptString("0uGg3piMKLC9sNeVhYOMpdzh0dHPxp+xyIO4uNKYlqXf4fGitXmbw6ysirJ6ncqLlI3nvYPSm5aDeKeDqMzVlqfB2p7CgIFiZox82bvD2ZiAc8uQo8nX4tvOzq7WvIichH3f7LjC46yJcYWSzaDipqDnlqzYmbTuvqO3r92yucfMfI+wpsa0tqbJn4vUwZiEyoB7g9CR3IfL2cqlotHW7Ze50tq+tNSHiLbe5JTblrnr4IO7lIe14oC8yMmSgtSzmdWxl9DGloq3zYOqvoO96diGllTIx9+onq3y3s3ceIGc34OatqOTq5Hgyqmsxpbdkd/U"),
            Util.DecryptString("0uGg3piMKLC9sNeUhYOMpdzh0dHPxp+xyIO4uNKYlqXf4fGgxFW/vLaMvbmV9JF/fvXA78ieulqasuJ+gXy7tNrx8ImBg9OPg7K8q+bltIqokKTbypPc75KFaYeouJ7iy+G77Y+zd8SP9sa+j9SrhHWgfrb4wKzt9ZzA3VSdn7P4i7eE3KqZcMbIn7if2LK0Z+OaiZrOjY1i19LJi6OgdobvpuOiwsmtgYrRf6+zqsHYpcK0w6CroXab2aS42M6Rq4rkpYSs7L2g2cuVsKW01MiyyJSzTL6QnWi23tCKu+Xfi6KemdqplMWp9W3Oic55tM/Uh5J/icijF8LKg26G9NeF4dS6x7R+5KShjbzRiPGb"),
            Util.DecryptString("0uGg3piMKLC9sNeQhYOMpdzh0dHPxp+xyIO4uNKYlqXf4fGguVWWyMeIqLdmm8KLkoK1w3ydhIGrbqGRprtumX6Bz4mhw7SN3XuNkYSD457d3WXBjouohonm1OLH7aKTguTiwpDUm5t75tKYz57HkZTvioi5k42ng4aazcjMlpPD0WJTtvSEuLOM6MOEfd+IlOW0iqq51Z3V84ezp+KbgoOOg5HRh7XTttO5j6x4re/R37aMrb6cxYLVpma4p56TwaGjl3/EiLrghte4hL2do7WRfGV+yWaafubjormN067Trm+KkserhD2UfnKzej++smIJSh3enmvoW+z/DacY6Go7eTYI3ulNHmu7efksyh7+ORlteoiKV/25GCw9WusdfSd+vPZrOC3FP/iWWTqr+RvOTR6dDTS+KUhLrS17uG0sWGdnWnmYrTJl4+BQuq4dzG8Zl8wab9mcWB0I3v+t20rzSKmtS0rlqFalimeeeYwrXH6/ylvOeZy5mAWbG4ot2juYbc6YWke11c"),
            Util.DecryptString(""),
            Util.DecryptString(""),
            Util.DecryptString(""),
            Util.DecryptString(""),
            Util.DecryptString("")
            #endregion
        };

        /// <summary>
        /// 程序窗口标题栏图标
        /// </summary>
        static string[] _MainWindowTitleIcons = 
        {
            "/Main;component/images/index/logo_oem1.png",
            "/Main;component/images/index/logo_oem2.png",
            "/Main;component/images/index/logo_oem3.png",
            "/Main;component/images/index/logo_oem4.png",
            "/Main;component/images/index/logo_oem5.png",
            "/Main;component/images/index/logo_oem6.png",
            "/Main;component/images/index/logo_oem8.png",
            "/Main;component/images/index/logo_oem15.png",
        };

        /// <summary>
        /// 关于我们图标
        /// </summary>
        static string[] _AboutUsIcons = 
        {
            "/Main;component/images/about_ims.png",
            "/Main;component/images/about_oem1.png",
            "/Main;component/images/about_oem2.png",
            "/Main;component/images/about_oem3.png",
            "/Main;component/images/about_oem4.png",
            "/Main;component/images/about_oem5.png",
            "/Main;component/images/about_oem6.png",
            "/Main;component/images/about_oem8.png",
            "/Main;component/images/about_oem15.png",
        };

        /// <summary>
        /// 索引
        /// </summary>
        static int _Index;

        /// <summary>
        /// OEM 静态构造函数
        /// </summary>
        static OEMInfo()
        {
            // Array.IndexOf gives the zero-based position of the agent ID. For example, agent 6
            // yields 2, which selects logo_oem3.png and, through the +1 offset, about_oem3.png; an
            // unlisted ID yields -1. For this to work, _AgentIds, _MainWindowTitleIcons, _Websites
            // and _AboutUsArray must stay in the same order with eight entries each, and
            // _AboutUsIcons must stay one entry longer.
            _Index = Array.IndexOf(_AgentIds, MarketingPlatform.Client.Common.OEM.AgentId);
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        public static string ProductName
        {
            get
            {
                // The value is passed through from Common.OEM on every read rather than captured,
                // so it follows whatever Common.OEM reports at that moment, unlike the index-based
                // members.
                return MarketingPlatform.Client.Common.OEM.ProductName;
            }
        }

        /// <summary>
        /// 用户协议页面链接
        /// </summary>
        public static string PolicyLink
        {
            get
            {
                // Passed through on every read in the same way as ProductName.
                return MarketingPlatform.Client.Common.OEM.PolicyLink;
            }
        }

        /// <summary>
        /// 版权
        /// </summary>
        public static string Copyright
        {
            get
            {
                // Passed through on every read in the same way as ProductName.
                return MarketingPlatform.Client.Common.OEM.Copyright;
            }
        }

        /// <summary>
        /// 联系客服 QQ 链接
        /// </summary>
        public static string ContactQQLink
        {
            get
            {
                // The format string is decoded once when the type initializes, but ContactQQ is
                // taken at read time, so assigning ContactQQ later changes the link returned by
                // the next read.
                return string.Format(QQLinkFormatString, ContactQQ);
            }
        }

        /// <summary>
        /// 联系客服 QQ
        /// </summary>
        public static string ContactQQ { get; set; }

        /// <summary>
        /// 联系客服电话
        /// </summary>
        public static string ContactTel { get; set; }

        /// <summary>
        /// 程序窗口标题栏图标
        /// </summary>
        public static string MainWindowTitleIcon
        {
            get
            {
                // This requires _Index to be between 0 and 7; for an agent missing from _AgentIds
                // (index -1), the array access throws IndexOutOfRangeException.
                return _MainWindowTitleIcons[_Index];
            }
        }

        /// <summary>
        /// 关于我们图标
        /// </summary>
        public static string AboutUsIcon
        {
            // Because of the offset, an unlisted agent (-1) gets entry 0 instead of going out of
            // range, and the highest index, 7, reaches about_oem15.png at position 8.
            get
            {
                // Entry 0 (about_ims) stands ahead of the agents' icons.
                return _AboutUsIcons[_Index + 1];
            }
        }

        /// <summary>
        /// 官方网站
        /// </summary>
        public static string Website
        {
            get
            {
                // Positions 0 to 2 come from non-empty inputs, while positions 3 to 7, belonging
                // to agents 7, 11, 18, 25 and 37, are produced by passing empty inputs to
                // Util.DecryptString.
                return _Websites[_Index];
            }
        }

        /// <summary>
        /// 关于我们
        /// </summary>
        public static string AboutUs
        {
            get
            {
                // This uses the same position as the window icon, so _AboutUsArray entry i belongs
                // to agent _AgentIds[i].
                return _AboutUsArray[_Index];
            }
        }

        /// <summary>
        /// 软件介绍对话框 - 政策文本
        /// </summary>
        public static string IntroductionDialogPolicyText
        {
            get
            {
                // Returns string.Empty for every agent, never null.
                return string.Empty;
            }
        }

        /// <summary>
        /// 手动发布提示
        /// </summary>
        public static string ManualIssueHint
        {
            get
            {
                // Fixed text shared by every agent and not looked up through _Index.
                return "手动发布统计的数据是指用户通过客户端发布的信息量";
            }
        }
    }
}
