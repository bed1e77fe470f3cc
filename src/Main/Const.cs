/*
 * Gathers fixed UI texts, limits and defaults, plus static limits with private setters. These
 * limits start at built-in values, and Initialize may replace them at startup from a JSON object
 * whose keys match property names. ImgDomain is decrypted once, when the type is first used. The
 * keyword suggestion addresses are rebuilt from HttpClientHelper.PrefixUrl on every read, so they
 * follow any change to that prefix.
 */
using MarketingPlatform.Client.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace MarketingPlatform.Client
{
    class Const
    {
        public const string OpenFileDialogImageFilter = "图片文件(*png,*.jpg)|*.png;*.jpg;*.jpeg";
        public const string OpenFileDialogIconFilter = "图标文件(*ico)|*.ico";

        public const int CheckCodeTimeoutDefault = 60;
        public const int MaxImageSizeMB = 2;
        public const int DefaultPageSize = 10;
        /// <summary>
        /// Text form of DefaultPageSize; keep the two in step.
        /// </summary>
        public const string DefaultPageSizeString = "10";
        public const int DefaultKeywordsSuggestionLength = 10;
        public const string ImgBucket = "default";
        public static readonly string ImgDomain = Util.DecryptString(DynamicSetting.ImgDomain);
        public const string ConfirmLeaveCurrentPage = "是否离开当前页面？";
        public const string VisitServerFailure = "当前网络不可用，请检查你的网络设置";
        public const int BaseScore = 300;

        // The keyword suggestion services, {0} = the keywords; served by the server the client is pointed at.
        public static string BaiduKeywordRecomendAddress { get { return HttpClientHelper.PrefixUrl + "suggest/baidu?wd={0}"; } }
        public static string SougouKeywordRecomendAddress { get { return HttpClientHelper.PrefixUrl + "suggest/sogou?key={0}"; } }
        public static string _360KeywordRecomendAddress { get { return HttpClientHelper.PrefixUrl + "suggest/360?word={0}"; } }
        public static string TaobaoKeywordRecomendAddress { get { return HttpClientHelper.PrefixUrl + "suggest/taobao?q={0}"; } }

        public static readonly string RefreshRankingHint = "我们正在马不停蹄的给你更新排名数据，请耐心等待！" + Environment.NewLine + "刷新约1小时后更新排名数据。";
        public static readonly string RefreshRankingHintKeywords = "我们正在马不停蹄的给你更新排名数据，请耐心等待！" + Environment.NewLine + "刷新约1小时后更新排名数据。";
        public static readonly string RefreshRankingHintDiamondMembers = "我们正在马不停蹄的给你更新排名数据，请耐心等待！" + Environment.NewLine + "刷新约1小时后更新排名数据。";

        public static int MaxKeywordByteCount { get; private set; } = 50;

        public static int MaxKeywordCharacterCount { get; private set; } = 50;

        public static int MaxKeywordCountKeywords { get; private set; } = 20000;

        public static int MaxKeywordCountDiamondMembers { get; private set; } = 20000;

        public static int MaxKeywordCountSite { get; private set; } = 50000;

        public static int MaxKeywordCountFusion { get; private set; } = 50000;

        public static int MaxImageCountKeywords { get; private set; } = 50;

        public static int MaxImageCountDiamond { get; private set; } = 50;

        public static int MaxImageCountSite { get; private set; } = 50;

        public static int MaxImageCountFusion { get; private set; } = 50;

        /// <summary>
        /// A const, unlike the limits around it, so Initialize cannot override it.
        /// </summary>
        public const int MaxImageCountPictureDesign = 20;

        public static int MinIntroductionWordCountKeywords { get; private set; } = 300;

        public static int MaxIntroductionWordCountKeywords { get; private set; } = 4000;

        public static int MaxIntroductionWordCountDiamondMembers { get; private set; } = 28000;

        public static int MaxIntroParagraphWordCountSite { get; private set; } = 5000;

        public static int MaxIntroParagraphWordCountFusion { get; private set; } = 5000;

        /// <summary>
        /// Service.SetUserId runs first on every call, even when param is null and no limit
        /// changes.
        /// </summary>
        public static void Initialize(JObject param)
        {
            Service.SetUserId();
            if (param == null)
            {
                return;
            }
            // GetProperties returns only public properties, so const and readonly fields are never
            // read from param. The private setters of the limits are reached through reflection. A
            // key naming one of the get-only address properties would make SetValue fail, since
            // they have no setter.
            foreach (PropertyInfo p in typeof(Const).GetProperties())
            {
                JValue value = param.Value<JValue>(p.Name);
                if (value != null)
                {
                    var v = value.Value;
                    var typeFrom = v.GetType();
                    var typeTo = p.PropertyType;
                    // JSON integers arrive as long, so for an int limit the types differ and
                    // ToObject converts them; for example, "MaxKeywordCountSite": 60000 becomes
                    // int 60000. A key that is absent leaves the built-in default.
                    if (typeFrom != typeTo)
                    {
                        var convertedValue = value.ToObject(typeTo);
                        p.SetValue(null, convertedValue, null);
                    }
                    else
                    {
                        p.SetValue(null, v, null);
                    }
                }
            }
        }
    }
}
