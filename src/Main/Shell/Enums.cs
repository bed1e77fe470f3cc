using System.ComponentModel;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The enabled state of a website record. The codes are those of CommonList's status list,
    /// and the list rows compare the server's State text with the descriptions.
    /// </summary>
    public enum Status
    {
        [Description("全部")]
        None = -1,
        [Description("禁用")]
        Disabled = 0,
        [Description("启用")]
        Enabled = 1
    }

    /// <summary>
    /// The audit state of the user's company profile (UserModel.Audit.State).
    /// </summary>
    public enum UserStatus
    {
        Draft = 0,
        ToAudit = 1,
        Failure = 2,
        Success = 3,
        FilesFailure = 4
    }

    /// <summary>
    /// The state of a site product (ProductSearchResultRecord.State); 2 is a rejected audit, as in Audit.State.
    /// </summary>
    public enum ProductStatus
    {
        Unsubmit = 0,
        ToAudit = 1,
        Failure = 2,
        Success = 3,
        Suspension = 4
    }

    /// <summary>
    /// The search engines, with the codes of CommonList.SearchEngineList.
    /// </summary>
    public enum InformationSearchType
    {
        Baidu = 1,
        BaiduMobile = 2,
        _360 = 3,
        _360Mobile = 4,
        Sougou = 5,
        SougouMobile = 6
    }

    /// <summary>
    /// Sent as an int to api/common/getkeywordsrefreshingstatus; no caller names a member.
    /// </summary>
    public enum KeywordsRefreshingType
    {
    }

    /// <summary>
    /// The type of a traffic task as the server sends it; no caller names a member.
    /// </summary>
    public enum TrafficTaskType
    {
    }

    /// <summary>
    /// The release state of an advertorial medium as the server sends it; no caller names a member.
    /// </summary>
    public enum AdMediaReleaseStatus
    {
    }
}
