using System;
using System.Linq;
using System.Net;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static MarketingPlatform.Client.Tests.ServerTestHost;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// The stand-in server (stubs/Server), in-process, through the client's HttpClientHelper and ServiceLogin.
    /// </summary>
    [Collection("HttpClientHelper")]
    public class ServerTests : IDisposable
    {
        readonly ServerTestHost _server = new ServerTestHost();

        public void Dispose()
        {
            HttpClientHelper.LastToken = null;
            _server.Dispose();
        }

        [Fact]
        public void RegisterWithCheckCodeThenLoginAndAutoLogin()
        {
            HttpClientHelper.LastToken = null;
            const string mobile = "13800138000";
            Assert.Equal(0, Get("api/user/auth/regsms", "mobile", mobile).Code);
            string code = _server.Host.GetCheckCode(mobile);
            Assert.Equal(code, _server.Host.LastCheckCode);
            var wrongCode = Post("api/user/auth/reg", "mobile", mobile, "code", code == "000000" ? "111111" : "000000", "password", Util.EncryptString("secret1"));
            Assert.NotEqual(0, wrongCode.Code);
            Assert.NotEqual(1000, wrongCode.Code);
            Assert.Null(HttpClientHelper.LastToken);

            Assert.Equal(0, Post("api/user/auth/reg", "mobile", mobile, "code", code, "password", Util.EncryptString("secret1")).Code);
            Assert.StartsWith(_server.Host.FindUserId(mobile) + "\t", Util.GetToken(HttpClientHelper.LastToken));

            HttpClientHelper.LastToken = null;
            var wrongPassword = Get("api/user/auth/login", "username", mobile, "password", Md5("secret2"));
            Assert.NotEqual(0, wrongPassword.Code);
            Assert.NotEqual(1000, wrongPassword.Code);
            Assert.Null(HttpClientHelper.LastToken);
            Assert.Equal(0, Get("api/user/auth/login", "username", mobile, "password", Md5("secret1")).Code);
            Assert.NotNull(HttpClientHelper.LastToken);
            Assert.Equal(0, Get("api/user/auth/autologin").Code);

            Assert.Equal(0, Get("api/user/auth/forgetsms", "mobile", mobile).Code);
            Assert.Equal(0, Post("api/user/auth/forgetpassword", "mobile", mobile, "code", _server.Host.GetCheckCode(mobile), "password", Util.EncryptString("secret3")).Code);
            Assert.Equal(0, Get("api/user/auth/login", "username", mobile, "password", Md5("secret3").ToUpperInvariant()).Code);

            HttpClientHelper.LastToken = null;
            Assert.Equal(1000, Get("api/user/auth/autologin").Code);
            Assert.Equal(1000, Get("api/common/getuserinfo").Code);
        }

        [Fact]
        public void ServiceIsNotBoughtUntilTheTestMarksIt()
        {
            int userId = _server.Register();
            var service = Get("api/site/getcurrentservice");
            Assert.Equal(16, service.Code);
            Assert.False(string.IsNullOrEmpty(service.Msg));
            Assert.Equal(16, Get("api/systemset/link/getlist?pagesize=10&pageindex=1").Code);

            _server.Host.MarkServiceBought(userId);
            service = Get("api/site/getcurrentservice");
            Assert.Equal(0, service.Code);
            Assert.True((int)service.Result["ProductCount"] > 0);
        }

        [Fact]
        public void ListFamilyIsAddedEditedToggledPagedAndDeleted()
        {
            _server.Register(bought: true);
            for (int i = 1; i <= 11; i++)
                Assert.Equal(0, Post("api/systemset/link/addoredit", "Id", "0", "Name", "link" + i, "LinkUrl", "http://l" + i + ".example", "State", "True").Code);
            var page2 = Get("api/systemset/link/getlist?pagesize=10&pageindex=2").Result;
            Assert.Equal(11, (int)page2["Total"]);
            Assert.Equal(11, (int)page2["Rows"].Single()["Index"]);
            var row = Get("api/systemset/link/getlist?pagesize=10&pageindex=1").Result["Rows"][0];
            Assert.Equal("启用", (string)row["State"]);
            int id = (int)row["Id"];

            Assert.Equal(0, Post("api/systemset/link/addoredit", "Id", id.ToString(), "Name", "edited", "LinkUrl", "http://e.example", "State", "True").Code);
            var detail = Get("api/systemset/link/getdetail/" + id).Result;
            Assert.Equal("edited", (string)detail["Name"]);
            Assert.True((bool)detail["State"]);
            Assert.Equal(0, Post("api/systemset/link/disorena/" + id).Code);
            Assert.Equal("禁用", (string)Get("api/systemset/link/getlist?pagesize=10&pageindex=1").Result["Rows"][0]["State"]);

            Assert.Equal(0, Post("api/cms/company/secondcompany/addoredit", "Id", "0", "CompanyName", "分公司", "Phone", "1").Code);
            int subId = (int)Get("api/cms/company/secondcompany/getlist").Result["Rows"][0]["Id"];
            Assert.Equal(0, Get("api/cms/company/secondcompany/delete/" + subId).Code);
            Assert.Equal(0, (int)Get("api/cms/company/secondcompany/getlist").Result["Total"]);
        }

        [Fact]
        public void ProfileIsSubmittedAndProductsAreSavedListedAndRecalled()
        {
            _server.Register(bought: true);
            Assert.Equal(18, Get("api/user/center/checkuser").Code);
            Assert.Equal(0, Post("api/user/center/edituser", "isdraft", "False", "contacts", "张三", "company", "测试公司", "industryid", "111").Code);
            Assert.Equal(0, Get("api/user/center/checkuser").Code);
            var user = Get("api/common/getuserinfo").Result;
            Assert.Equal("泵阀", (string)user["CompanyInfo"]["IndustryDesc"].Last()["Name"]);

            var product = new { Id = 0, ProductName = "不锈钢泵阀", Flag = 1, Keywords = new[] { "泵阀" }, Images = new string[0] };
            Assert.Equal(0, HttpClientHelper.PostJsonWithJsonAccept<Model.BaseModel<JToken>>("api/site/editproduct", JsonConvert.SerializeObject(product)).Code);
            var list = Get("api/site/getprolist", "pagesize", "10", "pageindex", "1").Result;
            Assert.Equal(1, (int)list["Total"]);
            Assert.Equal(49, (int)list["Left"]);
            int id = (int)list["Rows"][0]["Id"];
            Assert.Equal(1, (int)list["Rows"][0]["State"]);
            Assert.Equal(0, Post("api/site/recall?id=" + id).Code);
            Assert.Equal(0, (int)Get("api/site/getprolist", "pagesize", "10", "pageindex", "1").Result["Rows"][0]["State"]);

            var paragraphs = HttpClientHelper.PostJsonWithJsonAccept<Model.BaseModel<JToken>>("api/site/editintroparagraph", "{\"Id\":0,\"ProId\":0,\"Introduction\":\"第一段\\n\\n第二段\"}");
            Assert.Equal(2, paragraphs.Result["Ids"].Count());
        }

        [Fact]
        public void RankingsPricesAndVisitsComeFromTheDataFile()
        {
            _server.Register(bought: true);
            var ranks = Get("api/keyword/kwrank", "url", "http://www.example.com/").Result;
            Assert.Equal("泵阀", (string)ranks[0]["Keyword"]);
            Assert.Equal(0, Post("api/keyword/postkwrankingtask", "Urls", "http://www.example.com|http://none.example").Code);
            Assert.Equal(ranks.Count() - 1, Get("api/keyword/getkwranking", "skipcount", "1").Result["Rows"].Count());
            Assert.Equal(12, (int)Get("api/seo/getkeywordsprice", "Keywords", "泵阀").Result["Price"]);

            var sources = Get("api/flow/flowstatistic/getsourcelist?beginTime=2024-05-06&endTime=2024-05-06").Result;
            Assert.Equal(4, (int)sources["body"]["data"][0]["result"]["sum"][0][0]);
            Assert.Equal(100004, Get("api/flow/flowstatistic/getsourcelist?beginTime=2030-01-01&endTime=").Code);
        }

        [Fact]
        public void SuggestionsAndUploadsNeedNoLogin()
        {
            HttpClientHelper.LastToken = null;
            // The keyword search dialog's suggestions, through the client's own four parsers.
            var suggestions = BusinessHelper.GetSuggestion("泵阀", false);
            Assert.Equal(new[] { "不锈钢泵阀", "泵阀", "泵阀价格", "泵阀厂家" }.OrderBy(s => s), suggestions.OrderBy(s => s));
            Assert.Equal("不锈钢泵阀", suggestions.Last());

            _server.Register();
            var bytes = new byte[] { 1, 2, 3 };
            string url = (string)Post("api/common/uploadimage", "name", "a.png", "data", Convert.ToBase64String(bytes)).Result;
            Assert.StartsWith(HttpClientHelper.PrefixUrl + "uploads/", url);
            HttpClientHelper.LastToken = null;
            Assert.Equal(bytes, new WebClient().DownloadData(url));
        }
    }
}
