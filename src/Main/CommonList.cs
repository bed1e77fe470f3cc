/*
 * Supplies fixed code-and-name option sets for the client: status choices, website section nodes,
 * search engines and product units. CommonCodeNamePair builds each single entry once in a static
 * field initializer and exposes it through a read-only property. CommonList then gathers those
 * entries, or its own inline ones, into lists. Each code is a decimal integer string, except the
 * product units, whose code repeats the display name. Each list is one static instance, so an Add
 * or Remove through any reference is seen by every later reader.
 */
using MarketingPlatform.Client.Model;
using System.Collections.Generic;

namespace MarketingPlatform.Client
{
    public static class CommonList
    {
        /// <summary>
        /// Entries come in the order None, Enabled, Disabled, so the codes read "-1", "1", "0" and
        /// are not sorted.
        /// </summary>
        public static List<CodeNamePair> StatusList
        {
            get { return _StatusList; }
        }

        private static List<CodeNamePair> _StatusList = new List<CodeNamePair>()
        {
            CommonCodeNamePair.StatusNone,
            CommonCodeNamePair.StatusEnabled,
            CommonCodeNamePair.StatusDisabled
        };

        /// <summary>
        /// Returns the field named _WebsiteBannerBaseNodeList even though the property name omits
        /// Banner; the codes run "1" to "8" in list order, so index i holds code i+1.
        /// </summary>
        public static List<CodeNamePair> WebsiteBaseNodeList
        {
            get { return _WebsiteBannerBaseNodeList; }
        }

        private static List<CodeNamePair> _WebsiteBannerBaseNodeList = new List<CodeNamePair>()
        {
             CommonCodeNamePair.WebsiteHome,
            CommonCodeNamePair.WebsiteProduct,
            CommonCodeNamePair.WebsiteNewsCenter,
            CommonCodeNamePair.WebsiteChannelCooperation,
            CommonCodeNamePair.WebsiteSuccessfulCase,
            CommonCodeNamePair.WebsiteSolution,
            CommonCodeNamePair.WebsiteService,
            CommonCodeNamePair.WebsiteAboutUs
        };

        /// <summary>
        /// A public field rather than a property, so callers can replace the whole list as well as
        /// change its contents. Code "0" is the catch-all entry and the rest follow list order, so
        /// each code equals its index, e.g. index 3 holds "3".
        /// </summary>
        public static List<CodeNamePair> SearchEngineList = new List<CodeNamePair>()
        {
            new CodeNamePair{ Name="全部搜索引擎", Code="0" },
            new CodeNamePair{ Name="百度", Code="1" },
            new CodeNamePair{ Name="百度手机", Code="2" },
            new CodeNamePair{ Name="360", Code="3" },
            new CodeNamePair{ Name="360手机", Code="4" },
            new CodeNamePair{ Name="搜狗", Code="5" },
            new CodeNamePair{ Name="搜狗手机", Code="6" }
        };

        /// <summary>
        /// 产品单位
        /// </summary>
        public static List<CodeNamePair> ProductUnitList = new List<CodeNamePair>()
        {
            new CodeNamePair{ Name="自定义", Code="自定义" },
            new CodeNamePair{ Name="套", Code="套" },
            new CodeNamePair{ Name="个", Code="个" },
            new CodeNamePair{ Name="台", Code="台" },
            new CodeNamePair{ Name="斤", Code="斤" },
            new CodeNamePair{ Name="千克", Code="千克" },
            new CodeNamePair{ Name="吨", Code="吨" },
            new CodeNamePair{ Name="箱", Code="箱" },
            new CodeNamePair{ Name="瓶", Code="瓶" },
            new CodeNamePair{ Name="盒", Code="盒" },
            new CodeNamePair{ Name="桶", Code="桶" },
            new CodeNamePair{ Name="件", Code="件" },
        };
    }


    /// <summary>
    /// Each property only returns a field that is set once, when the class is first used. The
    /// fields take their values in declaration order, and none of them reads another field.
    /// </summary>
    public static class CommonCodeNamePair
    {
        public static CodeNamePair All
        {
            get { return _all; }
        }

        public static CodeNamePair StatusNone
        {
            get { return _statusNone; }
        }

        public static CodeNamePair StatusEnabled
        {
            get { return _statusEnabled; }
        }

        public static CodeNamePair StatusDisabled
        {
            get { return _statusDisabled; }
        }

        public static CodeNamePair WebsiteHome
        {
            get { return _websiteHome; }
        }

        public static CodeNamePair WebsiteProduct
        {
            get { return _websiteProduct; }
        }

        public static CodeNamePair WebsiteNewsCenter
        {
            get { return _websiteNewsCenter; }
        }

        public static CodeNamePair WebsiteChannelCooperation
        {
            get { return _websiteChannelCooperation; }
        }

        public static CodeNamePair WebsiteSuccessfulCase
        {
            get { return _websiteSuccessfulCase; }
        }

        public static CodeNamePair WebsiteSolution
        {
            get { return _websiteSolution; }
        }

        public static CodeNamePair WebsiteService
        {
            get { return _websiteService; }
        }

        public static CodeNamePair WebsiteAboutUs
        {
            get { return _websiteAboutUs; }
        }

        /// <summary>
        /// ((int)-1).ToString() yields "-1". That is the same code as _statusNone, so a lookup by
        /// code alone cannot tell the two apart. Nothing in CommonList refers to this entry.
        /// </summary>
        private static CodeNamePair _all = new CodeNamePair()
        {
            Name = "全部",
            Code = ((int)-1).ToString()
        };

        /// <summary>
        /// The display name comes from the Status member through GetDesc, while the code is fixed
        /// here as "-1" and not derived from the enum.
        /// </summary>
        private static CodeNamePair _statusNone = new CodeNamePair()
        {
            Name = Status.None.GetDesc(),
            Code = ((int)-1).ToString()
        };
        /// <summary>
        /// The enabled status maps to code "1".
        /// </summary>
        private static CodeNamePair _statusEnabled = new CodeNamePair()
        {
            Name = Status.Enabled.GetDesc(),
            Code = ((int)1).ToString()
        };
        /// <summary>
        /// The disabled status takes code "0", so "0" means disabled, not empty or unset.
        /// </summary>
        private static CodeNamePair _statusDisabled = new CodeNamePair()
        {
            Name = Status.Disabled.GetDesc(),
            Code = ((int)0).ToString()
        };

        /// <summary>
        /// Website node codes start at "1" here and climb by one per section, in the same order the
        /// entries appear in WebsiteBaseNodeList.
        /// </summary>
        private static CodeNamePair _websiteHome = new CodeNamePair()
        {
            Name = "首页",
            Code = ((int)1).ToString()
        };
        private static CodeNamePair _websiteProduct = new CodeNamePair()
        {
            Name = "产品中心",
            Code = ((int)2).ToString()
        };
        private static CodeNamePair _websiteNewsCenter = new CodeNamePair()
        {
            Name = "新闻中心",
            Code = ((int)3).ToString()
        };
        private static CodeNamePair _websiteChannelCooperation = new CodeNamePair()
        {
            Name = "渠道合作",
            Code = ((int)4).ToString()
        };
        private static CodeNamePair _websiteSuccessfulCase = new CodeNamePair()
        {
            Name = "成功案例",
            Code = ((int)5).ToString()
        };
        private static CodeNamePair _websiteSolution = new CodeNamePair()
        {
            Name = "解决方案",
            Code = ((int)6).ToString()
        };
        private static CodeNamePair _websiteService = new CodeNamePair()
        {
            Name = "服务支持",
            Code = ((int)7).ToString()
        };
        /// <summary>
        /// "8" is the last and highest website node code, matching the final entry of the node
        /// list.
        /// </summary>
        private static CodeNamePair _websiteAboutUs = new CodeNamePair()
        {
            Name = "关于我们",
            Code = ((int)8).ToString()
        };
    }

}
