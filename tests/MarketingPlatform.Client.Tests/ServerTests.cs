using System;
using System.Linq;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Common;
using Xunit;
using static MarketingPlatform.Client.Tests.ServerTestHost;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// The client's HttpClientHelper and BusinessHelper against the stand-in server (stubs/Server), in-process.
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
        public void LoginKeepsTheTokenAndSendsItBack()
        {
            string mobile = _server.Register();
            HttpClientHelper.LastToken = null;

            Assert.Equal(0, Post("api/user/auth/login", "username", mobile, "password", Md5("secret1")).Code);
            Assert.StartsWith(_server.Host.FindUserId(mobile) + "\t", Util.GetToken(HttpClientHelper.LastToken));
            Assert.Equal(0, Get("api/user/auth/autologin").Code);

            HttpClientHelper.LastToken = null;
            Assert.Equal(1000, Get("api/common/getuserinfo").Code);
        }

        [Fact]
        public void SuggestionsGoThroughTheClientsParsers()
        {
            HttpClientHelper.LastToken = null;
            var suggestions = BusinessHelper.GetSuggestion("泵阀", false);
            Assert.Equal(new[] { "不锈钢泵阀", "泵阀", "泵阀价格", "泵阀厂家" }.OrderBy(s => s), suggestions.OrderBy(s => s));
            Assert.Equal("不锈钢泵阀", suggestions.Last());
        }
    }
}
