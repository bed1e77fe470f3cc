using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Server;
using Newtonsoft.Json.Linq;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// The stand-in server in-process on a free port, with a copy of its data file, and the client's
    /// HttpClientHelper pointed at it. Calls go through HttpClientHelper with ServiceLogin's paths and field
    /// names: ServiceLogin itself loads the Launcher class, whose WPF fields fail to load under Mono.
    /// </summary>
    public sealed class ServerTestHost : IDisposable
    {
        public ServerHost Host { get; }
        readonly string _dir = Path.Combine(Path.GetTempPath(), "mp-server-" + Guid.NewGuid().ToString("N"));

        public ServerTestHost()
        {
            Directory.CreateDirectory(_dir);
            string data = Path.Combine(_dir, "data.json");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"), data);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host = new ServerHost(data);
            Host.Start(string.Format("http://localhost:{0}/", port));
            HttpClientHelper.PrefixUrl = Host.Prefix;
        }

        public void Dispose()
        {
            Host.Stop();
            Directory.Delete(_dir, true);
        }

        public static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>Registers a new mobile with the password "secret1"; returns the mobile.</summary>
        public string Register()
        {
            string mobile = "139" + new Random().Next(10000000, 99999999);
            Get("api/user/auth/regsms", "mobile", mobile);
            Post("api/user/auth/reg", "mobile", mobile, "code", Host.GetCheckCode(mobile), "password", Util.EncryptString("secret1"));
            return mobile;
        }

        public static BaseModel<JToken> Get(string url, params string[] pairs)
        {
            return HttpClientHelper.GetResponseWithJsonAccept<BaseModel<JToken>>(url, Pairs(pairs));
        }

        public static BaseModel<JToken> Post(string url, params string[] pairs)
        {
            return HttpClientHelper.PostResponseWithJsonAccept<BaseModel<JToken>>(url, pairs.Length == 0 ? null : Pairs(pairs), "");
        }

        static List<KeyValuePair<string, string>> Pairs(string[] pairs)
        {
            var list = new List<KeyValuePair<string, string>>();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
                list.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            return list;
        }
    }
}
