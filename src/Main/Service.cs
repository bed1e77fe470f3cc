/*
 * Turns each client feature into a static call against the server's HTTP API and returns a
 * BaseModel<T> envelope. Endpoint methods build their input as key/value pairs, a formatted query
 * string or JSON, then go through one of three helpers: GetServiceResult, PostServiceResult or
 * PostJson. Each helper calls HttpClientHelper. A null response becomes a failure envelope with
 * Code int.MinValue. Any other response is checked for code -1, which restarts through Launcher,
 * and code 1000, which logs the user out once; both handlers run on the UI dispatcher thread.
 * SetUserId separately parses the numeric user id out of the last token HttpClientHelper kept.
 */
using System;
using System.Collections.Generic;
using MarketingPlatform.Client.Common;
using System.Windows;
using System.Threading;
using MarketingPlatform.Client.Model;
using Newtonsoft.Json;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Holds no instance state: every member is static, so callers write Service.Method directly.
    /// The only data kept here is _UserId; the rest of the shared state lives in HttpClientHelper
    /// and Launcher.
    /// </summary>
    class Service
    {
        /// <summary>
        /// Starts at 0 and is written only by SetUserId, so it stays 0 until a token whose prefix
        /// parses as an integer has been seen.
        /// </summary>
        private static int _UserId = 0;
        /// <summary>
        /// Exposes _UserId without a setter, so SetUserId is the single place that can change it.
        /// </summary>
        public static int UserId
        {
            get
            {
                return _UserId;
            }
        }
        /// <summary>
        /// Refreshes UserId from the most recent token. Call it after a request has stored a token
        /// in HttpClientHelper.LastToken; otherwise there is nothing to parse and the previous
        /// value stays.
        /// </summary>
        public static void SetUserId()
        {
            string token = HttpClientHelper.LastToken;
            // The raw token goes through Util.GetToken before parsing, and the parsing below works
            // only on what that call returns.
            token = Util.GetToken(token);
            // A null or empty result ends the method with _UserId unchanged, rather than resetting
            // it to 0.
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            // The id is the text before the first tab. For a token of 42 followed by a tab and
            // more text, index is 2 and Substring(0, 2) gives 42, so UserId becomes 42.
            int index = token.IndexOf('\t');
            int userId;
            // With no tab, index is -1 and parsing is skipped. A prefix that is not an integer, or
            // one beyond int range, makes TryParse return false. In both cases _UserId keeps its
            // previous value.
            if (index != -1 && int.TryParse(token.Substring(0, index), out userId))
            {
                _UserId = userId;
            }
        }

        #region 教多多
        /// <summary>
        /// 获取词库更新状态
        /// </summary>
        /// <param name="type">词库类型</param>
        /// <param name="userName">请求用户名</param>
        /// <param name="agentId">代理商Id</param>
        /// <returns></returns>
        internal static BaseModel<KeywordsRefreshingStatusModel> GetKeywordsRefreshingStatus(KeywordsRefreshingType type, string userName, int agentId = 0)
        {
            // The enum is cast to int before formatting, so the server gets its numeric value, not
            // its name: a member whose value is 3 is sent as "3". userName is passed as given,
            // null included.
            KeyValuePair<string, string>[] data = new KeyValuePair<string, string>[] 
            {
                new KeyValuePair<string, string>("Type", string.Format("{0}", (int)type)),
                new KeyValuePair<string, string>("UserName", userName)
            };

            // Goes through GetServiceResult, so a failed request yields a Code of int.MinValue
            // instead of a null result.
            return GetServiceResult<KeywordsRefreshingStatusModel>
                ("api/common/getkeywordsrefreshingstatus", data);
        }

        /// <summary>
        /// Takes no input and types the payload as object, so callers can only act on Code and Msg.
        /// </summary>
        internal static BaseModel<object> RefreshRankingMembers()
        {
            return GetServiceResult<object>("api/oem/refreshranking");
        }
        #endregion

        #region 个人中心
        /// <summary>
        /// 编辑用户信息
        /// </summary>
        /// <param name="isDraft">是否存为草稿</param>
        /// <param name="userModel">用户信息</param>
        /// <returns></returns>
        internal static BaseModel<object> EditUserInfo(UserModel userModel, bool isDraft)
        {
            // Both UserInfo and CompanyInfo are dereferenced below, so a userModel lacking either
            // throws NullReferenceException before any request is sent.
            User user = userModel.UserInfo;
            Company company = userModel.CompanyInfo;
            string logo = company.CompanyLogo, license = company.CompanyLicense;
            // Every value goes out as a form pair. isDraft is formatted with string.Format, so it
            // is sent as "True" or "False". String members such as QQ or Introduce are passed as
            // they are, so a null member becomes a pair with a null value.
            return PostServiceResult<object>("api/user/center/edituser", new[] {
                new KeyValuePair<string, string>("isdraft", string.Format("{0}", isDraft)),
                new KeyValuePair<string, string>("contacts", user.Name),
                new KeyValuePair<string, string>("sex", user.Sex),
                new KeyValuePair<string, string>("tel", user.Tel),
                new KeyValuePair<string, string>("mobile", user.Mobile),
                new KeyValuePair<string, string>("mobilebackup", user.MobileBackup),
                new KeyValuePair<string, string>("qq", user.QQ),
                new KeyValuePair<string, string>("company", company.Name),
                new KeyValuePair<string, string>("industryid", company.Industry),
                new KeyValuePair<string, string>("website", company.Website),
                new KeyValuePair<string, string>("address", company.Address),
                new KeyValuePair<string, string>("companylogo", logo),
                new KeyValuePair<string, string>("qrcode", company.QRCode),
                new KeyValuePair<string, string>("companylicense", license),
                new KeyValuePair<string, string>("introduce", company.Introduce)
                });
        }
        /// <summary>
        /// 检测是否需要完善用户信息
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> CheckUserInfo()
        {
            // Returns no typed data. As with every call routed through the helpers, a code of 1000
            // here starts the logout path in CheckUser.
            return GetServiceResult<object>("api/user/center/checkuser");
        }
        #endregion
        #region 行业分类
        internal static BaseModel<IndustryCategoriesModel> GetIndustryCategoriesByParent(string parentId)
        {
            // parentId is forwarded under the key industryid exactly as given; no null
            // substitution happens here.
            return GetServiceResult<IndustryCategoriesModel>("api/common/getindustrychildrenbyid", new[] { new KeyValuePair<string, string>("industryid", parentId) });
        }
        internal static BaseModel<IndustrySearchResultModel> GetIndustryCategoriesByKeyword(string keyword)
        {
            // The search text goes in a single pair named keywords; the result is typed as
            // IndustrySearchResultModel rather than the category model used by the parent lookup.
            return GetServiceResult<IndustrySearchResultModel>("api/common/getindustrybykeywords", new[] { new KeyValuePair<string, string>("keywords", keyword) });
        }
        #endregion
        #region 站点信息
        /// <summary>
        /// 根据父栏目ID查询子栏目列表
        /// </summary>
        /// <param name="parentId">父栏目ID</param>
        /// <param name="includeDisabled">是否包含状态为已删除的栏目</param>
        /// <returns></returns>
        internal static BaseModel<WebsiteColumnRecordModel[]> GetWebsiteColumnsByParentId(int parentId, bool includeDisabled = true)
        {
            // includeDisabled is written as lowercase "true" or "false" by the ternary. parentId 5
            // with the default gives api/common/GetNodesByParentId?parentId=5&hasDisabled=true.
            return GetServiceResult<WebsiteColumnRecordModel[]>
                (string.Format("api/common/GetNodesByParentId?parentId={0}&hasDisabled={1}", parentId, includeDisabled ? "true" : "false"));
        }
        internal static BaseModel<object> ToggleWebsiteProductRecommended(int id)
        {
            // Posts with a null form body; the id is a path segment, so id 7 gives
            // api/product/recorena/7.
            return PostServiceResult<object>(string.Format("api/product/recorena/{0}", id), null);
        }
        /// <summary>
        /// 获取当前服务站点信息
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<CurrentServiceSiteModel> GetCurrentServiceSite()
        {
            // Parameterless GET whose envelope carries the current service site description.
            return GetServiceResult<CurrentServiceSiteModel>("api/site/getcurrentservice");
        }
        /// <summary>
        /// 获取站点产品列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        internal static BaseModel<ProductSearchResultModel> GetProductListSite(int pageIndex)
        {
            // The page size comes from Const.DefaultPageSizeString and only pageIndex varies, so
            // every page requested here has the same size as the other paged calls that use that
            // constant.
            return GetServiceResult<ProductSearchResultModel>("api/site/getprolist", new[] { new KeyValuePair<string, string>("pagesize", Const.DefaultPageSizeString), new KeyValuePair<string, string>("pageindex", string.Format("{0}", pageIndex)) });
        }
        /// <summary>
        /// 获取产品详情
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        internal static BaseModel<ProductSiteModel> GetProductInfoSite(int productId)
        {
            // Both values are formatted with string.Format, so the id 12 is sent as "12" and the
            // flag as "True".
            return GetServiceResult<ProductSiteModel>("api/site/getprodetail", new[] {
                  new KeyValuePair<string, string>("id", string.Format("{0}", productId))
                , new KeyValuePair<string, string>("OnlyIntroductionIds", string.Format("{0}", true)) });//只获取ID用,true时参数只会返回intros和introParagraphs的Id属性.
        }
        /// <summary>
        /// 编辑站点产品
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> EditProductSite(ProductSiteModel model)
        {
            // ProductSiteModel cannot convert to string, so overload resolution picks
            // PostJson(string, object), which serializes the model with JsonConvert before
            // sending.
            return PostJson<object>("api/site/editproduct", model);
        }
        /// <summary>
        /// 复制站点产品
        /// </summary>
        /// <param name="proId">产品ID</param>
        /// <param name="count">复制产品个数</param>
        /// <returns></returns>
        internal static BaseModel<object> CopyProductSite(int proId, int count)
        {
            // The anonymous object serializes to JSON with the keys proId and count taken from the
            // parameter names, so renaming either parameter changes the JSON the server receives.
            return PostJson<object>("api/site/copyproduct", new { proId, count });
        }
        /// <summary>
        /// 撤回已发布站点产品
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        internal static BaseModel<object> RecallProductSite(int productId)
        {
            // The id is a query parameter here, not a path segment, so productId 12 gives
            // api/site/recall?id=12; the form body is null.
            return PostServiceResult<object>(string.Format("api/site/recall?id={0}", productId), null);
        }
        /// <summary>
        /// 删除站点产品
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        internal static BaseModel<object> DeleteProductSite(int productId)
        {
            // Same shape as RecallProductSite: id in the query string and a null body; only the
            // path differs.
            return PostServiceResult<object>(string.Format("api/site/deleteproduct?id={0}", productId), null);
        }
        /// <summary>
        /// 暂停站点产品
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        internal static BaseModel<object> SuspendProductSite(int productId)
        {
            // Same request shape as the delete and recall calls above, aimed at the suspend
            // endpoint.
            return PostServiceResult<object>(string.Format("api/site/suspendproduct?id={0}", productId), null);
        }
        /// <summary>
        /// 继续发布站点产品
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        internal static BaseModel<object> ContinueProductSite(int productId)
        {
            // Same request shape again, aimed at the continue endpoint; it pairs with
            // SuspendProductSite.
            return PostServiceResult<object>(string.Format("api/site/continueproduct?id={0}", productId), null);
        }
        /// <summary>
        /// 获取站点产品发布自定义选项
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static BaseModel<ReleaseOptionModel> GetProductReleaseOptionSite(int id)
        {
            // The id is sent under the capitalised query key Id.
            return GetServiceResult<ReleaseOptionModel>(string.Format("api/site/getproattribute?Id={0}", id));
        }
        /// <summary>
        /// 编辑站点产品发布自定义选项
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> EditProductReleaseOptionSite(ReleaseOptionModel model)
        {
            // Only four members of ReleaseOptionModel are sent, each turned into text by
            // string.Format. model.CustomerExt goes under the key IsCustomerExt, so the form key
            // and the property name differ.
            return PostServiceResult<object>("api/site/editproattribute", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("IsCustomerExt", string.Format("{0}", model.CustomerExt)), new KeyValuePair<string, string>("IsCombinIntro", string.Format("{0}", model.IsCombinIntro)), new KeyValuePair<string, string>("IsIssuePicture", string.Format("{0}", model.IsIssuePicture)) });
        }
        /// <summary>
        /// 编辑站点产品
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<Model.Introduction> EditProductIntroductionSite(ProductIntroductionSiteModel model)
        {
            // The edited introduction comes back as Model.Introduction. The model reaches the
            // object overload of PostJson and is serialized there.
            return PostJson<Model.Introduction>("api/site/editintro", model);
        }
        /// <summary>
        /// 根据ID获取详细信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static BaseModel<Model.Introduction> GetIntroductionDetailSite(int id)
        {
            // The id is sent as a single pair; the envelope carries one Model.Introduction.
            return GetServiceResult<Model.Introduction>("api/site/getintrodetail", new[] { new KeyValuePair<string, string>("id", string.Format("{0}", id)) });
        }
        /// <summary>
        /// 编辑站点产品
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<Model.Introduction> EditProductIntroParagraphSite(ProductIntroductionSiteModel model)
        {
            // Same transport as EditProductIntroductionSite, against the paragraph endpoint; the
            // result type is also Model.Introduction.
            return PostJson<Model.Introduction>("api/site/editintroparagraph", model);
        }
        /// <summary>
        /// 根据ID获取详细段落信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static BaseModel<Model.Introduction> GetIntroParagraphDetailSite(int id)
        {
            // Mirrors GetIntroductionDetailSite for paragraphs, with the id as the only pair.
            return GetServiceResult<Model.Introduction>("api/site/getintroparagraphdetail", new[] { new KeyValuePair<string, string>("id", string.Format("{0}", id)) });
        }
        /// <summary>
        /// 站点编辑产品关键词
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> EditKeywordsSite(ProductKeywordsSiteModel model)
        {
            // The keyword model is serialized through the object overload of PostJson.
            return PostJson<object>("api/site/editkeywords", model);
        }
        #endregion
        #region 站点产品分类
        internal static BaseModel<WebsiteProductCategoryListModel> GetWebsiteProductCategoryList(int pageIndex)
        {
            // The page size is fixed at 10 in the URL text rather than taken from Const.
            return GetServiceResult<WebsiteProductCategoryListModel>(string.Format("api/product/gettypelist?pagesize=10&pageindex={0}", pageIndex));
        }
        internal static BaseModel<object> AddOrEditWebsiteProductCategory(WebsiteProductCategoryModel model)
        {
            // Id is always sent, so this one call serves both the add and the edit that the method
            // name covers. State is formatted and Name is passed as given.
            return PostServiceResult<object>("api/product/addoreditproducttype", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Name", model.Name), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)) });
        }
        internal static BaseModel<object> ToggleWebsiteProductCategoryEnabled(int id)
        {
            // Null body, id as a path segment, in the same pattern as the other toggle calls.
            return PostServiceResult<object>(string.Format("api/product/disorenaproducttype/{0}", id), null);
        }
        #endregion
        #region 站点企业动态
        /// <summary>
        /// 企业动态
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteEnterpriseModel> GetWebsiteEnterpriseDetails()
        {
            // Parameterless GET for the enterprise details; the same model type is sent back by
            // EditWebsiteEnterprise.
            return GetServiceResult<WebsiteEnterpriseModel>("api/site/company/getcompanyinfo");
        }
        /// <summary>
        /// 保存企业动态
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> EditWebsiteEnterprise(WebsiteEnterpriseModel model)
        {
            // The model is posted as JSON through the object overload, so whatever
            // GetWebsiteEnterpriseDetails returned can be edited and sent back whole.
            return PostJson<object>("api/site/company/savecompanyinfo", model);
        }
        /// <summary>
        /// 下级企业
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteSubEnterpriseListModel> GetWebsiteSubEnterpriseList()
        {
            // Parameterless GET; the result is not paged.
            return GetServiceResult<WebsiteSubEnterpriseListModel>("api/cms/company/secondcompany/getlist");
        }
        internal static BaseModel<WebsiteSubEnterpriseModel> GetWebsiteSubEnterpriseDetails(int id)
        {
            // The id is a path segment of the detail URL.
            return GetServiceResult<WebsiteSubEnterpriseModel>(string.Format("api/cms/company/secondcompany/detail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteSubEnterprise(WebsiteSubEnterpriseModel model)
        {
            // All members except Id are passed as strings without formatting, so Phone and
            // MobilePhone are strings on the model.
            return PostServiceResult<object>("api/cms/company/secondcompany/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Address", model.Address), new KeyValuePair<string, string>("CompanyName", model.CompanyName), new KeyValuePair<string, string>("Email", model.Email), new KeyValuePair<string, string>("Fax", model.Fax), new KeyValuePair<string, string>("MobilePhone", model.MobilePhone), new KeyValuePair<string, string>("Phone", model.Phone) });
        }
        internal static BaseModel<object> DeleteWebsiteSubEnterprise(int id)
        {
            // The id is a path segment, and the untyped result leaves only Code and Msg to check.
            return GetServiceResult<object>(string.Format("api/cms/company/secondcompany/delete/{0}", id));
        }
        #endregion
        #region 站点新闻中心
        /// <summary>
        /// 新闻中心
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteNewsCenterListModel> GetWebsiteNewsCenterList(int pageIndex, string column, string status)
        {
            //nodeid -1 全部 >0 相应栏目
            //keyword 空 全部 值代表相应 标题
            //begintime 
            //endtime
            //state 0待审核 1待发布 -1 全部
            return GetServiceResult<WebsiteNewsCenterListModel>(
                string.Format("api/cms/information/getlist?nodeid={0}&keyword=&begintime=&endtime=&state={1}&pagesize=10&pageindex={2}"
                                              , column
                                              , status
                                              , pageIndex
                                              ));
        }

        internal static BaseModel<WebsiteNewsCenterModel> GetWebsiteNewsCenterDetails(int id)
        {
            // The detail id is a path segment, matching the other CMS detail calls.
            return GetServiceResult<WebsiteNewsCenterModel>(string.Format("api/cms/information/getdetail/{0}", id));
        }
        /// <summary>
        /// 是否能够添加新闻源
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<bool> CanWebsiteAddNewsSource()
        {
            // The payload is typed as bool. That is allowed only because GetServiceResult has no
            // class constraint; the two post helpers require a reference type with a parameterless
            // constructor.
            return GetServiceResult<bool>("api/cms/information/canaddnewssource");
        }
        /// <summary>
        /// 添加或编辑新闻源
        /// Id小于等于0添加
        /// Id大于0编辑
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> AddOrEditWebsiteNewsSource(WebsiteNewsSourceModel model)
        {
            // NodeId is formatted and LinkUrl passed as given. No other WebsiteNewsSourceModel
            // member is sent.
            return PostServiceResult<object>("api/cms/information/newssourceaddoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("LinkUrl", model.LinkUrl) });
        }
        /// <summary>
        /// 添加或编辑新闻
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> AddOrEditWebsiteNewsCenter(WebsiteNewsCenterModel model)
        {
            // Value members Id, NodeId, IsHot, IsNew, State and Auto are turned into text with
            // string.Format, while string members pass straight through. A null Title or
            // ContentInfo therefore becomes a pair with a null value.
            return PostServiceResult<object>("api/cms/information/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Title", model.Title), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("ContentInfo", model.ContentInfo), new KeyValuePair<string, string>("Desc", model.Desc), new KeyValuePair<string, string>("Author", model.Author), new KeyValuePair<string, string>("Source", model.Source), new KeyValuePair<string, string>("ImageUrl", model.ImageUrl), new KeyValuePair<string, string>("IsHot", string.Format("{0}", model.IsHot)), new KeyValuePair<string, string>("IsNew", string.Format("{0}", model.IsNew)), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        internal static BaseModel<object> ToggleWebsiteNewsCenterEnabled(int id)
        {
            // Null body with the id in the path, as with the other disorena endpoints.
            return PostServiceResult<object>(string.Format("api/cms/information/disorena/{0}", id), null);
        }
        internal static BaseModel<object> ToggleWebsiteNewsCenterTop(int id)
        {
            // Differs from ToggleWebsiteNewsCenterEnabled only in the path segment, recorena
            // instead of disorena.
            return PostServiceResult<object>(string.Format("api/cms/information/recorena/{0}", id), null);
        }
        #endregion
        #region 站点招聘
        /// <summary>
        /// 招聘
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteRecruitmentSelectInfo> GetWebsiteRecruitmentSelectList()
        {
            // Parameterless GET for the job form's selectable options.
            return GetServiceResult<WebsiteRecruitmentSelectInfo>("api/cms/job/getselectinfo");
        }

        /// <summary>
        /// 招聘
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteRecruitmentListModel> GetWebsiteRecruitmentList(int pageIndex)
        {
            // Unlike the other CMS list calls, nodeid and state are fixed at -1 in the URL text,
            // and only pageIndex varies.
            return GetServiceResult<WebsiteRecruitmentListModel>(
                string.Format("api/cms/job/getlist?nodeid=-1&keyword=&begintime=&endtime=&state=-1&pagesize=10&pageindex={0}", pageIndex));
        }

        internal static BaseModel<WebsiteRecruitmentModel> GetWebsiteRecruitmentDetails(int id)
        {
            // The id is a path segment of the job detail URL.
            return GetServiceResult<WebsiteRecruitmentModel>(string.Format("api/cms/job/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteRecruitment(WebsiteRecruitmentModel model)
        {
            // Only Id, NodeId, JobNum, Negotiable, State and Auto go through string.Format.
            // Salary, WorkYear, Age, ProvinceId and CityId are added as they are, so they are
            // strings on the model.
            return PostServiceResult<object>("api/cms/job/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("JobName", model.JobName), new KeyValuePair<string, string>("JobNum", string.Format("{0}", model.JobNum)), new KeyValuePair<string, string>("WorkType", model.WorkType), new KeyValuePair<string, string>("WorkPlace", model.WorkPlace), new KeyValuePair<string, string>("Edu", model.Edu), new KeyValuePair<string, string>("Salary", model.Salary), new KeyValuePair<string, string>("Negotiable", string.Format("{0}", model.Negotiable)), new KeyValuePair<string, string>("WorkYear", model.WorkYear), new KeyValuePair<string, string>("Age", model.Age), new KeyValuePair<string, string>("Desc", model.Desc), new KeyValuePair<string, string>("Province", model.Province), new KeyValuePair<string, string>("ProvinceId", model.ProvinceId), new KeyValuePair<string, string>("City", model.City), new KeyValuePair<string, string>("CityId", model.CityId), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        internal static BaseModel<object> ToggleWebsiteRecruitmentEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/cms/job/disorena/{0}", id), null);
        }
        #endregion
        #region 站点成功案例
        /// <summary>
        /// 成功案例
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteSuccessfulCaseListModel> GetWebsiteSuccessfulCaseList(int pageIndex, string column, string status)
        {
            // column and status are the caller's strings, placed into nodeid and state unchanged,
            // and pageIndex goes last. With column "-1", status "-1" and pageIndex 2, the query
            // ends nodeid=-1&keyword=&begintime=&endtime=&state=-1&pagesize=10&pageindex=2.
            return GetServiceResult<WebsiteSuccessfulCaseListModel>(
                string.Format("api/cms/case/getlist?nodeid={0}&keyword=&begintime=&endtime=&state={1}&pagesize=10&pageindex={2}"
                                              , column
                                              , status
                                              , pageIndex
                                              ));
        }

        internal static BaseModel<WebsiteSuccessfulCaseModel> GetWebsiteSuccessfulCaseDetails(int id)
        {
            // The id is a path segment of the case detail URL.
            return GetServiceResult<WebsiteSuccessfulCaseModel>(string.Format("api/cms/case/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteSuccessfulCase(WebsiteSuccessfulCaseModel model)
        {
            // Same field set as the service, solution and channel saves: content, SEO meta fields
            // and the formatted Id, NodeId, State and Auto.
            return PostServiceResult<object>("api/cms/case/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Title", model.Title), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("ContentInfo", model.ContentInfo), new KeyValuePair<string, string>("Desc", model.Desc), new KeyValuePair<string, string>("ImageUrl", model.ImageUrl), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        internal static BaseModel<object> ToggleWebsiteSuccessfulCaseEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/cms/case/disorena/{0}", id), null);
        }
        #endregion
        #region 站点联盟合作
        /// <summary>
        /// 联盟合作
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteChannelCooperationListModel> GetWebsiteChannelCooperationList(int pageIndex, string column, string status)
        {
            // Same query template as the case list, on the channel path; column and status are
            // inserted as given.
            return GetServiceResult<WebsiteChannelCooperationListModel>(
                string.Format("api/cms/channel/getlist?nodeid={0}&keyword=&begintime=&endtime=&state={1}&pagesize=10&pageindex={2}"
                                              , column
                                              , status
                                              , pageIndex
                                              ));
        }

        internal static BaseModel<WebsiteChannelCooperationModel> GetWebsiteChannelCooperationDetails(int id)
        {
            // The id is a path segment of the channel detail URL.
            return GetServiceResult<WebsiteChannelCooperationModel>(string.Format("api/cms/channel/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteChannelCooperation(WebsiteChannelCooperationModel model)
        {
            // Sends the same form keys as AddOrEditWebsiteSuccessfulCase; only the endpoint
            // differs.
            return PostServiceResult<object>("api/cms/channel/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Title", model.Title), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("ContentInfo", model.ContentInfo), new KeyValuePair<string, string>("Desc", model.Desc), new KeyValuePair<string, string>("ImageUrl", model.ImageUrl), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        internal static BaseModel<object> ToggleWebsiteChannelCooperationEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/cms/channel/disorena/{0}", id), null);
        }
        #endregion
        #region 站点客户服务
        /// <summary>
        /// 客户服务
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteServiceListModel> GetWebsiteServiceList(int pageIndex, string column, string status)
        {
            // Same paged template with a fixed page size of 10, on the service path.
            return GetServiceResult<WebsiteServiceListModel>(
                string.Format("api/cms/service/getlist?nodeid={0}&keyword=&begintime=&endtime=&state={1}&pagesize=10&pageindex={2}"
                                              , column
                                              , status
                                              , pageIndex
                                              ));
        }

        internal static BaseModel<WebsiteServiceModel> GetWebsiteServiceDetails(int id)
        {
            // The id is a path segment of the service detail URL.
            return GetServiceResult<WebsiteServiceModel>(string.Format("api/cms/service/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteService(WebsiteServiceModel model)
        {
            // Same form keys as the case and channel saves.
            return PostServiceResult<object>("api/cms/service/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Title", model.Title), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("ContentInfo", model.ContentInfo), new KeyValuePair<string, string>("Desc", model.Desc), new KeyValuePair<string, string>("ImageUrl", model.ImageUrl), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        internal static BaseModel<object> ToggleWebsiteServiceEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/cms/service/disorena/{0}", id), null);
        }
        #endregion
        #region 站点解决方案
        /// <summary>
        /// 解决方案
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteSolutionListModel> GetWebsiteSolutionList(int pageIndex, string column, string status)
        {
            // Same paged template, on the solution path.
            return GetServiceResult<WebsiteSolutionListModel>(
                string.Format("api/cms/solution/getlist?nodeid={0}&keyword=&begintime=&endtime=&state={1}&pagesize=10&pageindex={2}"
                                              , column
                                              , status
                                              , pageIndex
                                              ));
        }

        internal static BaseModel<WebsiteSolutionModel> GetWebsiteSolutionDetails(int id)
        {
            // The id is a path segment of the solution detail URL.
            return GetServiceResult<WebsiteSolutionModel>(string.Format("api/cms/solution/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteSolution(WebsiteSolutionModel model)
        {
            // Same form keys as the other CMS content saves.
            return PostServiceResult<object>("api/cms/solution/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Title", model.Title), new KeyValuePair<string, string>("NodeId", string.Format("{0}", model.NodeId)), new KeyValuePair<string, string>("ContentInfo", model.ContentInfo), new KeyValuePair<string, string>("Desc", model.Desc), new KeyValuePair<string, string>("ImageUrl", model.ImageUrl), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        internal static BaseModel<object> ToggleWebsiteSolutionEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/cms/solution/disorena/{0}", id), null);
        }
        #endregion
        #region 站点SLIDER
        /// <summary>
        /// SLIDER
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteBannerListModel> GetWebsiteBannerList(int pageIndex)
        {
            // Banners use a page size of 5, unlike the fixed 10 of most other lists here.
            return GetServiceResult<WebsiteBannerListModel>(
                string.Format("api/site/banner/getlist?pagesize=5&pageindex={0}", pageIndex));
        }

        internal static BaseModel<WebsiteBannerModel> GetWebsiteBannerDetails(int id)
        {
            // The id is a query parameter here, not a path segment as in the CMS detail calls.
            return GetServiceResult<WebsiteBannerModel>(string.Format("api/site/banner/GetDetail?id={0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteBanner(WebsiteBannerModel model)
        {
            // The banner model is posted as JSON through the object overload rather than as form
            // pairs.
            return PostJson<object>("api/site/banner/edit", model);
        }
        internal static BaseModel<object> ToggleWebsiteBannerEnabled(int id)
        {
            // The id travels in the query string and the body is null.
            return PostServiceResult<object>(string.Format("api/site/banner/ToggleIsEnable?id={0}", id), null);
        }
        #endregion
        #region 站点SEO设置
        /// <summary>
        /// SEO设置
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteSeoSettingListModel> GetWebsiteSeoSettingList(int pageIndex)
        {
            // Paged GET with a fixed page size of 10.
            return GetServiceResult<WebsiteSeoSettingListModel>(
                string.Format("api/systemset/nodeset/getlist?pagesize=10&pageindex={0}", pageIndex));
        }

        internal static BaseModel<WebsiteSeoSettingModel> GetWebsiteSeoSettingDetails(int id)
        {
            // The id is a path segment of the SEO detail URL.
            return GetServiceResult<WebsiteSeoSettingModel>(string.Format("api/systemset/nodeset/getseodetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteSeoSetting(WebsiteSeoSettingModel model)
        {
            // Only Id, the three meta fields and Auto are sent; Id and Auto are formatted and the
            // meta texts pass as given.
            return PostServiceResult<object>("api/systemset/nodeset/editseo", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("MetaTitle", model.MetaTitle), new KeyValuePair<string, string>("MetaDesc", model.MetaDesc), new KeyValuePair<string, string>("MetaKeyword", model.MetaKeyword), new KeyValuePair<string, string>("Auto", string.Format("{0}", model.Auto)) });
        }
        #endregion
        #region 站点在线客服
        internal static BaseModel<WebsiteOnlineCustomServiceListModel> GetWebsiteOnlineCustomServiceList(int pageIndex)
        {
            // Paged GET with a fixed page size of 10.
            return GetServiceResult<WebsiteOnlineCustomServiceListModel>(
                string.Format("api/systemset/cs/getlist?pagesize=10&pageindex={0}", pageIndex));
        }

        internal static BaseModel<WebsiteOnlineCustomServiceModel> GetWebsiteOnlineCustomServiceDetails(int id)
        {
            // The id is a path segment of the detail URL.
            return GetServiceResult<WebsiteOnlineCustomServiceModel>(string.Format("api/systemset/cs/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteOnlineCustomService(WebsiteOnlineCustomServiceModel model)
        {
            // Name and QQAccount are strings passed as given; Id and State are formatted.
            return PostServiceResult<object>("api/systemset/cs/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Name", model.Name), new KeyValuePair<string, string>("QQAccount", model.QQAccount), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)) });
        }
        internal static BaseModel<object> ToggleWebsiteOnlineCustomServiceEnabled(int id)
        {
            // Null body with the id appended to the path.
            return PostServiceResult<object>(string.Format("api/systemset/cs/disorena//{0}", id), null);
        }
        #endregion
        #region 站点友情链接
        internal static BaseModel<WebsiteFriendlyLinkListModel> GetWebsiteFriendlyLinkList(int pageIndex)
        {
            // Paged GET with a fixed page size of 10.
            return GetServiceResult<WebsiteFriendlyLinkListModel>(
                string.Format("api/systemset/link/getlist?pagesize=10&pageindex={0}", pageIndex));
        }

        internal static BaseModel<WebsiteFriendlyLinkModel> GetWebsiteFriendlyLinkDetails(int id)
        {
            // The id is a path segment of the link detail URL.
            return GetServiceResult<WebsiteFriendlyLinkModel>(string.Format("api/systemset/link/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteFriendlyLink(WebsiteFriendlyLinkModel model)
        {
            // LinkUrl is sent as given, alongside the formatted Id and State.
            return PostServiceResult<object>("api/systemset/link/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("Name", model.Name), new KeyValuePair<string, string>("LinkUrl", model.LinkUrl), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)) });
        }
        internal static BaseModel<object> ToggleWebsiteFriendlyLinkEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/systemset/link/disorena/{0}", id), null);
        }
        #endregion
        #region 站点意见反馈
        internal static BaseModel<WebsiteFeedbackListModel> GetWebsiteFeedbackList(int pageIndex)
        {
            // Paged GET with a fixed page size of 10.
            return GetServiceResult<WebsiteFeedbackListModel>(
                string.Format("api/systemset/feedback/getlist?pagesize=10&pageindex={0}", pageIndex));
        }

        internal static BaseModel<WebsiteFeedbackRecordModel> GetWebsiteFeedbackDetails(int id)
        {
            // The detail comes back as WebsiteFeedbackRecordModel, the same record type the list
            // is built from.
            return GetServiceResult<WebsiteFeedbackRecordModel>(string.Format("api/systemset/feedback/getdetail/{0}", id));
        }
        internal static BaseModel<object> DeleteWebsiteFeedback(int id)
        {
            // A POST with a null body and the id in the path.
            return PostServiceResult<object>(string.Format("api/systemset/feedback/delete/{0}", id), null);
        }
        #endregion
        #region 站点域名映射
        /// <summary>
        /// 域名映射
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteDomainNameModel> GetWebsiteDomainNameDetails()
        {
            // Parameterless GET for the domain settings.
            return GetServiceResult<WebsiteDomainNameModel>("api/systemset/dnspod/getdetail");
        }

        /// <summary>
        /// 编辑域名
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> EditWebsiteDomainName(WebsiteDomainNameModel model)
        {
            return PostServiceResult<object>("api/systemset/dnspod/edit", new[] { new KeyValuePair<string, string>("Copyright", model.Copyright), new KeyValuePair<string, string>("DomainUrl", model.DomainUrl) });
        }
        #endregion
        #region 站点栏目管理
        /// <summary>
        /// 获取一级栏目列表
        /// </summary>
        /// <param name="hasDisabled">是否包含状态为已删除的栏目</param>
        /// <returns></returns>
        internal static BaseModel<WebsiteColumnRecordModel[]> GetWebsiteColumnManagementColumnSelectList(bool hasDisabled = true)
        {
            // hasDisabled goes through string.Format, so bool.ToString sends "True" or "False"
            // with a capital letter, unlike the lowercase text built in
            // GetWebsiteColumnsByParentId.
            return GetServiceResult<WebsiteColumnRecordModel[]>(string.Format("api/site/common/GetFirstNodes?hasDisabled={0}", hasDisabled));
        }

        internal static BaseModel<WebsiteColumnRecordModel[]> GetWebsiteColumnManagementModuleSelectList()
        {
            // Parameterless GET; the modules come back typed with the same record array type as
            // the columns.
            return GetServiceResult<WebsiteColumnRecordModel[]>("api/columnset/getmodule");
        }
        /// <summary>
        /// 栏目管理
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WebsiteColumnManagementListModel> GetWebsiteColumnManagementList(int pageIndex, string column, string status)
        {
            //nodeid =-1 查询全部(栏目是父栏目Id  -1查询所有或者是具体父栏目Id） keyword待搜索栏目Id begintime...
            //如按状态搜索在接口取的时候 state过滤
            return GetServiceResult<WebsiteColumnManagementListModel>(
                string.Format("api/columnset/getlist?nodeid={0}&keyword=&begintime=&endtime=&state={1}&pagesize=10&pageindex={2}"
                                              , column
                                              , status
                                              , pageIndex
                                              ));
        }

        internal static BaseModel<WebsiteColumnManagementModel> GetWebsiteColumnManagementDetails(int id)
        {
            // The id is a path segment of the column detail URL.
            return GetServiceResult<WebsiteColumnManagementModel>(string.Format("api/columnset/getdetail/{0}", id));
        }
        internal static BaseModel<object> AddOrEditWebsiteColumnManagement(WebsiteColumnManagementModel model)
        {
            // ParentId and ModuleId are formatted numbers; NodeName is passed as given.
            return PostServiceResult<object>("api/columnset/addoredit", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", model.Id)), new KeyValuePair<string, string>("ParentId", string.Format("{0}", model.ParentId)), new KeyValuePair<string, string>("NodeName", model.NodeName), new KeyValuePair<string, string>("ModuleId", string.Format("{0}", model.ModuleId)), new KeyValuePair<string, string>("State", string.Format("{0}", model.State)) });
        }
        internal static BaseModel<object> ToggleWebsiteColumnManagementEnabled(int id)
        {
            // Null body with the id in the path.
            return PostServiceResult<object>(string.Format("api/columnset/disorena/{0}", id), null);
        }
        #endregion
        #region 站点模板样式

        internal static BaseModel<WebsiteIndustryRecordModel[]> GetWebsiteIndustryList()
        {
            // Parameterless GET returning an array of industry records.
            return GetServiceResult<WebsiteIndustryRecordModel[]>("api/site/getwebsiteindustrylist");
        }
        /// <summary>
        /// 获取站点模板列表
        /// </summary>
        /// <param name="industry">行业id</param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        internal static BaseModel<WebsiteTemplateModel> GetWebsiteTemplateList(int industry, int pageIndex, int pageSize)
        {
            // The placeholders run industry, pageSize, pageIndex, matching the argument order
            // after the format string. So industry 3, pageIndex 1 and pageSize 12 yield
            // industry=3&pagesize=12&pageindex=1.
            return GetServiceResult<WebsiteTemplateModel>(string.Format("api/woms/getwebsitetemplatelist?industry={0}&pagesize={1}&pageindex={2}", industry, pageSize, pageIndex));
        }
        #endregion
        internal static BaseModel<object> SetWebsiteSkin(string skin)
        {
            // The skin value is the only pair sent.
            return PostServiceResult<object>("api/user/setskin", new[] { new KeyValuePair<string, string>("", skin) });
        }
        #region 流量监测
        internal static BaseModel<object> GetWebsiteOrigin(DateTime? startTime, DateTime? endTime)
        {
            // Each nullable date is written as yyyy-MM-dd when present. A null argument is
            // rendered as empty text by string.Format, so with no dates the URL ends
            // beginTime=&endTime=.
            return GetServiceResult<object>(string.Format("api/flow/flowstatistic/getsourcelist?beginTime={0}&endTime={1}", startTime.HasValue ? startTime.Value.ToString("yyyy-MM-dd") : null, endTime.HasValue ? endTime.Value.ToString("yyyy-MM-dd") : null));
        }

        internal static BaseModel<WebsiteVisitorAnalysisListModel> GetWebsiteVisitorAnalysisList(int pageIndex, DateTime? startTime, DateTime? endTime)
        {
            // Same date handling as GetWebsiteOrigin. page and ip are always empty in the URL and
            // the page size is fixed at 10.
            return GetServiceResult<WebsiteVisitorAnalysisListModel>(string.Format("api/flow/flowstatistic/getvisitorlist?page=&ip=&pageSize=10&pageindex={0}&BeginTime={1}&endtime={2}", pageIndex, startTime.HasValue ? startTime.Value.ToString("yyyy-MM-dd") : null, endTime.HasValue ? endTime.Value.ToString("yyyy-MM-dd") : null));
        }
        #endregion
        #region SEO排名查询
        /// <summary>
        /// 刷新排名
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> RefreshRankingSite()
        {
            // Parameterless GET that returns no typed data.
            return GetServiceResult<object>("api/site/ranking/refreshranking");
        }
        /// <summary>
        /// 获取关键词排名信息
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<KeywordsRankingInfoModel> GetRankingInfoSite()
        {
            // Parameterless GET for the ranking summary.
            return GetServiceResult<KeywordsRankingInfoModel>("api/site/ranking/getrankinginfo");
        }
        /// <summary>
        /// 获取关键词排名详情
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="searchEngine">搜索引擎</param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        internal static BaseModel<KeywordsRankingListModel> GetRankingListSite(int pageIndex, string searchEngine, int pageSize = Const.DefaultPageSize)
        {
            // The pageSize default must be a compile-time constant, which is why
            // Const.DefaultPageSize is used instead of its string form. searchEngine is inserted
            // into SeType as given.
            return GetServiceResult<KeywordsRankingListModel>(string.Format("api/site/ranking/getrankinglist?SeType={0}&PageIndex={1}&PageSize={2}", searchEngine, pageIndex, pageSize));
        }
        #endregion
        #region 高速发稿
        internal static BaseModel<IssuueListSiteModel> GetIssueListSite(int pageIndex, DateTime? startDate, DateTime? endDate, string title, string issueSource)
        {
            // Dates are sent as yyyy-MM-dd or as null, and title goes under the key Keyword. No
            // page size pair is built here.
            return GetServiceResult<IssuueListSiteModel>("api/site/getissuelist", new[] {
                  new KeyValuePair<string, string>("pageIndex", string.Format("{0}", pageIndex))
                , new KeyValuePair<string, string>("BeginTime", startDate.HasValue ? startDate.Value.ToString("yyyy-MM-dd") : null)
                , new KeyValuePair<string, string>("EndTime", endDate.HasValue ? endDate.Value.ToString("yyyy-MM-dd") : null)
                , new KeyValuePair<string, string>("Keyword", title)
                });
        }
        #endregion
        internal static BaseModel<CheckFilterWordsModel> CheckFilterWordsFusion(string hash)
        {
            // type is the fixed text "5"; only hash comes from the caller.
            return GetServiceResult<CheckFilterWordsModel>("api/common/checkfilterwords", new[] {
                  new KeyValuePair<string, string>("type", "5")
                , new KeyValuePair<string, string>("hash", hash)
                });
        }

        /// <summary>
        /// 获取首页信息
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<HomeIndexModel> GetHomeIndex()
        {
            // Parameterless GET for the home screen data.
            return GetServiceResult<HomeIndexModel>("api/common/getclienthome");
        }

        internal static BaseModel<WebsiteRankingModel> GetWebsiteRanking(int pageIndex)
        {
            // Same paging pairs as GetProductListSite: a default page size string plus the
            // formatted pageIndex.
            return GetServiceResult<WebsiteRankingModel>("api/keyword/getflowrunlogs", new[] {
                  new KeyValuePair<string, string>("pagesize", Const.DefaultPageSizeString)
                , new KeyValuePair<string, string>("pageindex", string.Format("{0}", pageIndex)) });
        }

        #region 登录
        /// <summary>
        /// 获取当前用户信息
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<UserModel> GetUserInfo()
        {
            // Parameterless GET for the signed-in user's profile; its envelope carries the
            // UserModel that EditUserInfo later sends back.
            return GetServiceResult<UserModel>("api/common/getuserinfo");
        }

        #endregion
        #region 公共数据
        /// <summary>
        /// 获取省份列表
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<ArrayModel<CodeNamePair>> GetProvinces()
        {
            // Parameterless GET whose payload wraps code/name pairs in ArrayModel.
            return GetServiceResult<ArrayModel<CodeNamePair>>("api/common/getprovinces");
        }
        /// <summary>
        /// 获取城市列表
        /// </summary>
        /// <param name="provinceCode">所属省份编码</param>
        /// <returns></returns>
        internal static BaseModel<ArrayModel<CodeNamePair>> GetCities(string provinceCode)
        {
            // A null provinceCode is replaced with an empty string, so the pair never holds null.
            return GetServiceResult<ArrayModel<CodeNamePair>>("api/common/getcities", new[] { new KeyValuePair<string, string>("provinceCode", provinceCode ?? "") });
        }
        /// <summary>
        /// 获取行业大类列表
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<ArrayModel<CodeNamePair>> GetIndustriesByParentIdTyc(string parentCode)
        {
            // Same null substitution as GetCities, applied to the parent industry code.
            return GetServiceResult<ArrayModel<CodeNamePair>>("api/common/getindustriestyc", new[] { new KeyValuePair<string, string>("parentid", parentCode ?? "") });
        }
        #endregion
        #region 拓词任务
        /// <summary>
        /// 添加拓词任务
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> AddTrafficTaskInfo(TrafficTaskModel model)
        {
            // The model is serialized here and passed as a string. That call binds to
            // PostJson(string, string), since string is a better match than object, so the JSON is
            // not encoded a second time.
            return PostJson<object>("api/traffic/edittaskinfo", Newtonsoft.Json.JsonConvert.SerializeObject(model));
        }
        /// <summary>
        /// 获取拓词信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static BaseModel<TrafficTaskModel> GetTrafficTaskInfo(int id)
        {
            // The id is sent as one pair.
            return GetServiceResult<TrafficTaskModel>("api/traffic/gettaskinfo", new[] { new KeyValuePair<string, string>("id", string.Format("{0}", id)) });
        }
        /// <summary>
        /// 获取拓词任务列表
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<TrafficTaskListModel> GetTrafficTaskList()
        {
            // Parameterless GET; the task list is not paged.
            return GetServiceResult<TrafficTaskListModel>("api/traffic/gettasklist");
        }
        /// <summary>
        /// 删除拓词任务
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> DeleteTrafficTask(int id)
        {
            // The id is formatted and sent as the single pair of the request.
            return PostServiceResult<object>("api/traffic/deletetaskinfo", new[] { new KeyValuePair<string, string>("", string.Format("{0}", id)) });
        }
        /// <summary>
        /// 开启或暂停拓词任务
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> SetTrafficTaskStatus(int id, bool isRunning)
        {
            // isRunning goes through string.Format, so it is sent as "True" or "False".
            return PostServiceResult<object>("api/traffic/settaskstatus", new[] { new KeyValuePair<string, string>("Id", string.Format("{0}", id)), new KeyValuePair<string, string>("IsRunning", string.Format("{0}", isRunning)) });
        }
        /// <summary>
        /// 创建拓词任务
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> CommitTrafficTask()
        {
            // A POST with a null body; only the endpoint carries meaning.
            return PostServiceResult<object>("api/traffic/committraffictask", null);
        }
        #endregion
        #region 短信服务
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> SendSms(SmsSendModel model)
        {
            // SendTime is written to the second with a 24-hour clock, yyyy-MM-dd HH:mm:ss. Without
            // a value the pair carries null. The other three members are strings passed as given.
            return PostServiceResult<object>("api/sms/sendsms", new[] { new KeyValuePair<string, string>("Receiver", model.Receiver), new KeyValuePair<string, string>("Message", model.Message), new KeyValuePair<string, string>("Signature", model.Signature), new KeyValuePair<string, string>("SendTime", (model.SendTime.HasValue ? model.SendTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : null)) });
        }
        /// <summary>
        /// 获取短信发送记录
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        internal static BaseModel<SmsListModel> GetSmsList(int pageIndex, DateTime? startDate, DateTime? endDate)
        {
            // The dates go through string.Format without a pattern, so a present date uses the
            // current culture's default DateTime text and null becomes an empty string. This
            // differs from the yyyy-MM-dd text built in the other date filters.
            return GetServiceResult<SmsListModel>("api/sms/getsmslist", new[] {
                  new KeyValuePair<string, string>("pageIndex", string.Format("{0}", pageIndex))
                , new KeyValuePair<string, string>("pageSize", Const.DefaultPageSizeString)
                , new KeyValuePair<string, string>("startdate", string.Format("{0}", startDate))
                , new KeyValuePair<string, string>("enddate", string.Format("{0}", endDate)) });
        }
        /// <summary>
        /// 获取短信发送详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static BaseModel<SmsDetailsModel> GetSmsDetails(int id)
        {
            // The id is sent as one pair.
            return GetServiceResult<SmsDetailsModel>("api/sms/getsmsdetails", new[] { new KeyValuePair<string, string>("id", string.Format("{0}", id)) });
        }
        /// <summary>
        /// 获取短信服务详情
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<SmsServiceModel> GetSmsServices()
        {
            // Parameterless GET for the SMS service packages.
            return GetServiceResult<SmsServiceModel>("api/sms/getsmsservice");
        }
        /// <summary>
        /// 购买短信服务
        /// </summary>
        /// <param name="serviceId">所购买套餐Id</param>
        /// <returns></returns>
        internal static BaseModel<object> BuySmsService(int serviceId)
        {
            // The package id is formatted and sent as the single pair.
            return PostServiceResult<object>("api/sms/buysmsservice", new[] { new KeyValuePair<string, string>("", string.Format("{0}", serviceId)) });
        }
        #endregion
        #region 软文投稿
        /// <summary>
        /// 获取参考媒体列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="type">选择平台</param>
        /// <param name="industry">行业类别</param>
        /// <param name="orderBy">排序按什么因素，word/readNumber/issueNumber（word:推广字数、readNumber:日阅读量、issueNumber:日发稿量）</param>
        /// <returns></returns>
        internal static BaseModel<MediaListModel> GetMediaList(int pageIndex, string type, string industry, string orderBy)
        {
            // The three filter strings are null-coalesced so each pair always holds a string;
            // pageSize comes from the shared default constant.
            return GetServiceResult<MediaListModel>("api/advertorial/getmedialist", new[] { new KeyValuePair<string, string>("pageIndex", string.Format("{0}", pageIndex)), new KeyValuePair<string, string>("pageSize", Const.DefaultPageSizeString), new KeyValuePair<string, string>("type", type ?? ""), new KeyValuePair<string, string>("industry", industry ?? ""), new KeyValuePair<string, string>("orderby", orderBy ?? "") });
        }
        /// <summary>
        /// 发布软文
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> ReleaseAdvertorial(AdReleaseInfo model)
        {
            // Four string members are sent as given; Media is already a string on AdReleaseInfo.
            return PostServiceResult<object>("api/advertorial/release", new[] { new KeyValuePair<string, string>("Title", model.Title), new KeyValuePair<string, string>("Content", model.Content), new KeyValuePair<string, string>("Media", model.Media), new KeyValuePair<string, string>("Requirements", model.Requirements) });
        }
        /// <summary>
        /// 获取发稿列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="status">-1 全部 0待审核 1确认审核 2审核失败</param>
        /// <returns></returns>
        internal static BaseModel<AdReleaseListModel> GetAdvertorialReleaseList(int pageIndex, string status)
        {
            // status is passed without null substitution, unlike the filters in GetMediaList.
            return GetServiceResult<AdReleaseListModel>("api/advertorial/getreleaselist", new[] {
                new KeyValuePair<string, string>("pageIndex", string.Format("{0}", pageIndex)),
                new KeyValuePair<string, string>("pageSize", Const.DefaultPageSizeString),
                new KeyValuePair<string, string>("status", status) });
        }
        /// <summary>
        /// 获取发稿媒体列表
        /// </summary>
        /// <param name="releaseId"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        internal static BaseModel<AdReleaseMediaListModel> GetAdvertorialReleaseMediaList(int releaseId, int pageIndex)
        {
            // The release id goes under the key id, alongside the usual paging pairs.
            return GetServiceResult<AdReleaseMediaListModel>("api/advertorial/getreleasemedialist", new[] {
                new KeyValuePair<string, string>("id", string.Format("{0}", releaseId)),
                new KeyValuePair<string, string>("pageIndex", string.Format("{0}", pageIndex)),
                new KeyValuePair<string, string>("pageSize", Const.DefaultPageSizeString) });
        }
        /// <summary>
        /// 获取名片详细
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<CardInfoModel> GetCardInfoDetails()
        {
            // Parameterless GET for the card details.
            return GetServiceResult<CardInfoModel>("api/advertorial/getcardinfodetails");
        }
        /// <summary>
        /// 编辑名片
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> EditCardInfo(CardInfoModel model)
        {
            // Every member is added without formatting, so all thirteen fields, CardImage
            // included, are strings on CardInfoModel.
            return PostServiceResult<object>("api/advertorial/editcardinfo", new[] { new KeyValuePair<string, string>("Company", model.Company), new KeyValuePair<string, string>("Phone", model.Phone), new KeyValuePair<string, string>("Name", model.Name), new KeyValuePair<string, string>("Position", model.Position), new KeyValuePair<string, string>("Mobile", model.Mobile), new KeyValuePair<string, string>("QQ", model.QQ), new KeyValuePair<string, string>("Telephone", model.Telephone), new KeyValuePair<string, string>("Fax", model.Fax), new KeyValuePair<string, string>("Website", model.Website), new KeyValuePair<string, string>("Email", model.Email), new KeyValuePair<string, string>("Address", model.Address), new KeyValuePair<string, string>("Wechat", model.Wechat), new KeyValuePair<string, string>("CardImage", model.CardImage) });
        }

        /// <summary>
        /// 获取水印详细
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<WatermarkInfoModel> GetWatermarkInfoDetails()
        {
            // Parameterless GET for the watermark settings.
            return GetServiceResult<WatermarkInfoModel>("api/advertorial/getwatermarkinfodetails");
        }
        /// <summary>
        /// 编辑水印
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> EditWatermarkInfo(WatermarkInfoModel model)
        {
            // FontSize, Foreground and Opacity go in without formatting, so these members are
            // strings on WatermarkInfoModel.
            return PostServiceResult<object>("api/advertorial/editwatermarkinfo", new[] { new KeyValuePair<string, string>("Name", model.Name), new KeyValuePair<string, string>("FontFamily", model.FontFamily), new KeyValuePair<string, string>("FontSize", model.FontSize), new KeyValuePair<string, string>("Foreground", model.Foreground), new KeyValuePair<string, string>("Opacity", model.Opacity), new KeyValuePair<string, string>("WatermarkText", model.WatermarkText) });
        }
        /// <summary>
        /// 添加百科
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> AddBaikeInfo(BaikeInfoModel model)
        {
            // Serialized here, so the string overload of PostJson is chosen, as in
            // AddTrafficTaskInfo.
            return PostJson<object>("api/advertorial/addbaikeinfo", JsonConvert.SerializeObject(model));
        }
        /// <summary>
        /// 获取百科列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        internal static BaseModel<BaikeListModel> GetBaikeList(int pageIndex, int pageSize = Const.DefaultPageSize)
        {
            //包含全部状态的
            return GetServiceResult<BaikeListModel>(string.Format("api/advertorial/getbaikelist?pagesize={0}&pageindex={1}", pageSize, pageIndex));
        }
        /// <summary>
        /// 图纸设计详细信
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<PictureDesignInfoModel> GetPictureDesignInfoDetails()
        {
            // Parameterless GET for the picture design details.
            return GetServiceResult<PictureDesignInfoModel>("api/advertorial/getpicturedesigninfodetails");
        }
        /// <summary>
        /// 添加图纸设计
        /// </summary>
        /// <returns></returns>
        internal static BaseModel<object> AddPictureDesignInfo(PictureDesignInfoModel model)
        {
            // Serialized before the call, so the model is encoded once, by this line.
            return PostJson<object>("api/advertorial/addpicturedesigninfo", JsonConvert.SerializeObject(model));
        }
        /// <summary>
        /// 获取图纸设计列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        internal static BaseModel<PictureDesignListModel> GetPictureDesignList(int pageIndex, int pageSize = Const.DefaultPageSize)
        {
            //包含全部状态的
            return GetServiceResult<PictureDesignListModel>(string.Format("api/advertorial/getpicturedesignlist?pagesize={0}&pageindex={1}", pageSize, pageIndex));
        }
        #endregion
        #region 排名监控
        internal static BaseModel<WebsiteRankingModel2> GetWebsiteRankingList(int skipCount)
        {
            // Paging here is by an offset, skipCount, rather than a page index.
            return GetServiceResult<WebsiteRankingModel2>("api/keyword/getkwranking", new[] { new KeyValuePair<string, string>("skipcount", string.Format("{0}", skipCount)) });
        }

        internal static BaseModel<WebsiteRankingTaskStatusModel> GetWebsiteRankingTaskStatus()
        {
            // Parameterless GET for the ranking task state.
            return GetServiceResult<WebsiteRankingTaskStatusModel>("api/keyword/getkwrankingtask");
        }
        internal static BaseModel<object> AddWebsiteRankingTask(string urls)
        {
            // urls is sent as one string under the key Urls, so any splitting into several
            // addresses happens in the caller's text.
            return PostServiceResult<object>("api/keyword/postkwrankingtask", new[] { new KeyValuePair<string, string>("Urls", urls) });
        }
        #endregion
        #region 快速排名发布

        /// <summary>
        /// 排名发布添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static BaseModel<object> AdSeoTask(SeoTaskModel model)
        {
            // FtpPort is the only formatted member; the addresses, accounts and passwords are
            // strings sent as given.
            return PostServiceResult<object>("api/seo/addtask", new[] { new KeyValuePair<string, string>("SearchEngine", model.SearchEngine), new KeyValuePair<string, string>("Website", model.Website), new KeyValuePair<string, string>("Keywords", model.Keywords), new KeyValuePair<string, string>("FtpAddress", model.FtpAddress), new KeyValuePair<string, string>("FtpPort", string.Format("{0}",model.FtpPort)), new KeyValuePair<string, string>("FtpAccount", model.FtpAccount), new KeyValuePair<string, string>("FtpPassword", model.FtpPassword), new KeyValuePair<string, string>("ServerAddress", model.ServerAddress), new KeyValuePair<string, string>("ServerAccount", model.ServerAccount), new KeyValuePair<string, string>("ServerPassword", model.ServerPassword) });
        }
        /// <summary>
        /// 查询排名任务列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        internal static BaseModel<SeoTaskListModel> GetSeoTaskList(int pageIndex)
        {
            // Only PageIndex is sent; no page size pair is built.
            return GetServiceResult<SeoTaskListModel>("api/seo/gettasklist", new[] { new KeyValuePair<string, string>("PageIndex", string.Format("{0}", pageIndex)) });
        }

        /// <summary>
        /// 获取关键词最新价格
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        internal static BaseModel<SeoKeywordsPriceModel> GetKeywordsPrice(string keywords)
        {
            // A null keywords value is replaced with an empty string before sending.
            return GetServiceResult<SeoKeywordsPriceModel>("api/seo/getkeywordsprice", new[] { new KeyValuePair<string, string>("Keywords", keywords ?? "") });
        }
        #endregion

        /// <summary>
        /// GET helper behind every read here. It never returns null: callers get either the parsed
        /// envelope or a synthetic failure envelope. T has no constraint, so value types such as
        /// bool are allowed.
        /// </summary>
        static BaseModel<T> GetServiceResult<T>(string url, IEnumerable<KeyValuePair<string, string>> data = null)
        {
            // The pairs, which may be null, are handed to HttpClientHelper as they are; how they
            // are encoded is decided there.
            BaseModel<T> r = HttpClientHelper.GetResponseWithJsonAccept<BaseModel<T>>(url, data);

            BaseModel<T> b = null;
            if (r != null)
            {
                b = r;
                // The update check runs before the user check, so a response carrying -1 queues
                // the restart first. Each check acts on one specific code only, and any other code
                // passes through untouched.
                CheckNewVersion(b.Code);
                CheckUser(b.Code, b.Msg);
            }
            else
            {
                // int.MinValue sits outside the codes checked above (-1 and 1000), so a transport
                // failure never triggers a restart or a logout and callers can tell it apart from
                // server replies.
                b = new BaseModel<T>() { Code = int.MinValue, Msg = Const.VisitServerFailure };
            }

            return b;
        }

        /// <summary>
        /// Form POST helper; T must be a reference type with a parameterless constructor. The pairs
        /// may be null, as the toggle and delete calls pass.
        /// </summary>
        static BaseModel<T> PostServiceResult<T>(string url, IEnumerable<KeyValuePair<string, string>> data) where T : class,new()
        {
            // The third argument is always an empty string from this helper.
            BaseModel<T> r = HttpClientHelper.PostResponseWithJsonAccept<BaseModel<T>>(url, data, "");

            BaseModel<T> b = null;
            if (r != null)
            {
                b = r;
                CheckNewVersion(b.Code);
                CheckUser(b.Code, b.Msg);
            }
            else
            {
                // Same failure envelope as GetServiceResult, so every helper reports a missing
                // response the same way.
                b = new BaseModel<T>() { Code = int.MinValue, Msg = Const.VisitServerFailure };
            }

            return b;
        }

        /// <summary>
        /// Sends a body that is already JSON text; callers holding a model should use the object
        /// overload below.
        /// </summary>
        static BaseModel<T> PostJson<T>(string url, string data) where T : class,new()
        {
            // Behaves like the other helpers after the call: null becomes the int.MinValue
            // envelope, and non-null replies go through both checks.
            BaseModel<T> r = HttpClientHelper.PostJsonWithJsonAccept<BaseModel<T>>(url, data);

            BaseModel<T> b = null;
            if (r != null)
            {
                b = r;
                CheckNewVersion(b.Code);
                CheckUser(b.Code, b.Msg);
            }
            else
            {
                b = new BaseModel<T>() { Code = int.MinValue, Msg = Const.VisitServerFailure };
            }

            return b;
        }
        /// <summary>
        /// Serializes with JsonConvert defaults and forwards to the string overload, so a string
        /// argument should not be passed here by static type object or it would be quoted as a JSON
        /// string.
        /// </summary>
        static BaseModel<T> PostJson<T>(string url, object data) where T : class,new()
        {
            return PostJson<T>(url, JsonConvert.SerializeObject(data));
        }
        /// <summary>
        /// Acts only on code -1; it needs App.Current to exist when that code arrives.
        /// </summary>
        private static void CheckNewVersion(int code)
        {
            if (code == -1)
            {
                // On the dispatcher thread the restart runs at once, inside the request call.
                if (Thread.CurrentThread.ManagedThreadId == App.Current.Dispatcher.Thread.ManagedThreadId)
                {
                    ReportHasUpdate();
                }
                else
                {
                    // From any other thread BeginInvoke queues the restart at Send, the highest
                    // dispatcher priority, and returns at once, so the helper still hands its
                    // envelope back to the caller.
                    App.Current.Dispatcher.BeginInvoke(new Action(ReportHasUpdate), System.Windows.Threading.DispatcherPriority.Send);
                }
            }
        }
        /// <summary>
        /// Acts only on code 1000, forwarding the server's message.
        /// </summary>
        private static void CheckUser(int code, string msg)
        {
            if (code == 1000)
            {
                // Runs the report inline on the UI thread; elsewhere it is queued with the message
                // as the delegate's argument.
                if (Thread.CurrentThread.ManagedThreadId == App.Current.Dispatcher.Thread.ManagedThreadId)
                {
                    ReportNotFindUser(msg);
                }
                else
                {
                    // BeginInvoke does not wait, so the background request returns before the
                    // message appears.
                    App.Current.Dispatcher.BeginInvoke(new Action<string>(ReportNotFindUser), System.Windows.Threading.DispatcherPriority.Send, msg);
                }
            }
        }
        /// <summary>
        /// Runs on the dispatcher thread, via CheckNewVersion.
        /// </summary>
        private static void ReportHasUpdate()
        {
            Launcher.Restart();
        }
        /// <summary>
        /// Runs on the dispatcher thread; it may be reached by several responses in a row.
        /// </summary>
        private static void ReportNotFindUser(string msg)
        {
            // The compare-exchange flips Launcher.HasLogout from 0 to 1 atomically, so only the
            // first 1000 reply shows the message and logs out. Later ones see 1 and do nothing.
            // Nothing in this class sets the flag back to 0.
            if (Interlocked.CompareExchange(ref Launcher.HasLogout, 1, 0) == 0)
            {
                var tips = string.Empty;
                // The server's message is shown with empty tips text.
                Launcher.ShowMessage(msg, tips);

                // The ?. operator makes a null MainWindow compare unequal to Visible, so the
                // logout callback runs only while a main window is shown. LogoutCallback is
                // null-checked as well.
                if (Launcher.MainWindow?.Visibility == Visibility.Visible)
                {
                    Launcher.LogoutCallback?.Invoke();
                }
            }

        }
    }
}
