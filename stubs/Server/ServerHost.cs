// Stand-in for the platform's server, which cannot be had. It answers the API the client calls with
// {Code, Msg, Result} replies computed from a JSON data file beside it (data.json: seed data, figures a
// search engine or crawler would give, and everything posted, written back after each change).
// Tests run it in-process: new ServerHost(dataFile).Start(prefix) ... Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MarketingPlatform.Server
{
    /// <summary>
    /// One request as the route handlers see it: query and form fields merged (names case-insensitive).
    /// </summary>
    public class Request
    {
        public string Verb;
        public string Path;
        public string Body;
        public int Id;
        public string BaseUrl;
        public JObject User;
        public string Token;
        public string NewToken;
        public System.Collections.Specialized.NameValueCollection Headers;
        public Dictionary<string, string> Args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public int UserId { get { return User == null ? 0 : (int)User["Id"]; } }

        public string this[string name]
        {
            get
            {
                string v;
                return Args.TryGetValue(name, out v) ? v : null;
            }
        }

        public int Int(string name, int def = 0)
        {
            int v;
            return int.TryParse(this[name], out v) ? v : def;
        }

        public JObject Json { get { return string.IsNullOrWhiteSpace(Body) ? new JObject() : JObject.Parse(Body); } }
    }

    /// <summary>
    /// A reply that is not JSON BaseModel (suggestions, uploaded files).
    /// </summary>
    public class RawReply
    {
        public byte[] Bytes;
        public string ContentType;
        public int Status = 200;
    }

    public partial class ServerHost
    {
        class Route
        {
            public Func<Request, object> Handler;
            public bool Anonymous;
        }

        const string NotBought = "您还没有购买此服务";
        static readonly string[] ServicePaths = { "api/site/", "api/cms/", "api/systemset/", "api/columnset/", "api/product/", "api/flow/" };
        static readonly string[] FreeServicePaths = { "api/site/getcurrentservice", "api/site/getwebsiteindustrylist" };
        static readonly HashSet<string> BoolFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "State", "IsHot", "IsNew", "Auto", "Negotiable", "IsEnable", "IsTop", "IsCustomerExt", "IsCombinIntro", "IsIssuePicture" };
        static readonly HashSet<string> IntFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Id", "NodeId", "JobNum", "ParentId", "ModuleId" };

        readonly Dictionary<string, Route> _routes = new Dictionary<string, Route>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _checkCodes = new Dictionary<string, string>();
        readonly HashSet<int> _bought = new HashSet<int>();
        readonly Random _random = new Random();
        HttpListener _listener;
        string _prefixPath = "/";

        /// <param name="dataFile">The data file; null = data.json beside this assembly.</param>
        public ServerHost(string dataFile = null)
        {
            DataFile = Path.GetFullPath(dataFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            Data = JObject.Parse(File.ReadAllText(DataFile, Encoding.UTF8));
            AddRoutes();
        }

        public string DataFile { get; private set; }

        /// <summary>All stored data (lock it while reading from another thread).</summary>
        public JObject Data { get; private set; }

        public string Prefix { get; private set; }

        public string GetCheckCode(string mobile)
        {
            lock (Data)
            {
                string code;
                return _checkCodes.TryGetValue(mobile, out code) ? code : null;
            }
        }

        /// <summary>Id of the user registered with this mobile, 0 if none.</summary>
        public int FindUserId(string mobile)
        {
            lock (Data)
            {
                var user = FindUser(mobile);
                return user == null ? 0 : (int)user["Id"];
            }
        }

        /// <summary>
        /// Only tests call this: the user's website service answers "bought" from now on, in this process
        /// only (kept in memory, never read from or written to the data file).
        /// </summary>
        public void MarkServiceBought(int userId)
        {
            lock (Data)
            {
                _bought.Add(userId);
            }
        }

        public void Start(string prefix = "http://localhost:5080/")
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _prefixPath = new Uri(Prefix.Replace("://+", "://localhost").Replace("://*", "://localhost")).AbsolutePath;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Prefix);
            _listener.Start();
            var listener = _listener;
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(context));
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            object reply;
            var r = new Request { Verb = request.HttpMethod.ToUpperInvariant(), Headers = request.Headers };
            try
            {
                string raw = request.RawUrl;
                int q = raw.IndexOf('?');
                r.Path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q));
                if (r.Path.StartsWith(_prefixPath, StringComparison.OrdinalIgnoreCase))
                    r.Path = r.Path.Substring(_prefixPath.Length);
                r.Path = Regex.Replace(r.Path, "/+", "/").Trim('/');
                r.BaseUrl = request.Url.GetLeftPart(UriPartial.Authority) + _prefixPath;
                if (q >= 0)
                    ParsePairs(raw.Substring(q + 1), r.Args);
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    r.Body = reader.ReadToEnd();
                if ((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                    ParsePairs(r.Body, r.Args);
                lock (Data)
                {
                    r.Token = TokenOf(request.Headers["Cookie"]);
                    r.User = FindUserByToken(r.Token);
                    Review();
                    reply = Dispatch(r);
                    if (r.Verb == "POST" || r.NewToken != null)
                        Save();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                reply = Fail(500, e.Message);
            }
            try
            {
                var rawReply = reply as RawReply ?? new RawReply { Bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply)), ContentType = "application/json; charset=utf-8" };
                if (r.NewToken != null)
                    response.AppendHeader("Set-Cookie", "token=" + r.NewToken + "; Path=/");
                response.StatusCode = rawReply.Status;
                response.ContentType = rawReply.ContentType;
                response.ContentLength64 = rawReply.Bytes.Length;
                response.OutputStream.Write(rawReply.Bytes, 0, rawReply.Bytes.Length);
                response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        object Dispatch(Request r)
        {
            if (r.Verb == "GET" && r.Path.StartsWith("uploads/", StringComparison.OrdinalIgnoreCase))
                return ServeUpload(r.Path.Substring("uploads/".Length));
            Route route;
            if (!_routes.TryGetValue(r.Verb + " " + r.Path, out route))
            {
                int slash = r.Path.LastIndexOf('/');
                if (slash < 0 || !int.TryParse(r.Path.Substring(slash + 1), out r.Id)
                    || !_routes.TryGetValue(r.Verb + " " + r.Path.Substring(0, slash) + "/{id}", out route))
                    return new RawReply { Status = 404, ContentType = "application/json; charset=utf-8", Bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Fail(404, "未知的接口：" + r.Path))) };
            }
            if (!route.Anonymous && r.User == null)
                return Fail(1000, "登录已失效，请重新登录");
            string path = r.Path.ToLowerInvariant();
            if (ServicePaths.Any(p => path.StartsWith(p)) && !FreeServicePaths.Contains(path) && !_bought.Contains(r.UserId))
                return Fail(16, NotBought);
            return route.Handler(r);
        }

        void Get(string path, Func<Request, object> handler, bool anonymous = false)
        {
            _routes["GET " + path] = new Route { Handler = handler, Anonymous = anonymous };
        }

        void Post(string path, Func<Request, object> handler, bool anonymous = false)
        {
            _routes["POST " + path] = new Route { Handler = handler, Anonymous = anonymous };
        }

        static void ParsePairs(string text, Dictionary<string, string> args)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                args[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        void Save()
        {
            File.WriteAllText(DataFile, Data.ToString(Formatting.Indented), new UTF8Encoding(false));
        }

        // ---- replies ----

        static JObject Ok(object result = null, string msg = "")
        {
            return new JObject { ["Code"] = 0, ["Msg"] = msg, ["Result"] = result == null ? JValue.CreateNull() : JToken.FromObject(result) };
        }

        static JObject Fail(int code, string msg)
        {
            return new JObject { ["Code"] = code, ["Msg"] = msg, ["Result"] = JValue.CreateNull() };
        }

        static readonly JObject NotFound = Fail(1010, "记录不存在");

        // ---- users and sessions ----

        JObject FindUser(string mobile)
        {
            return ((JArray)Data["Users"]).Cast<JObject>().FirstOrDefault(u => (string)u["LoginName"] == mobile);
        }

        static string TokenOf(string cookieHeader)
        {
            foreach (var part in (cookieHeader ?? "").Split(';'))
            {
                var p = part.Trim();
                if (p.StartsWith("token="))
                    return p.Substring(6);
            }
            return null;
        }

        JObject FindUserByToken(string token)
        {
            var id = token == null ? null : Data["Tokens"][token];
            return id == null ? null : ((JArray)Data["Users"]).Cast<JObject>().FirstOrDefault(u => (int)u["Id"] == (int)id);
        }

        /// <summary>Token = Base64(UTF8("&lt;userId&gt;\t&lt;32 hex&gt;")), kept in the data file.</summary>
        void IssueToken(Request r, JObject user)
        {
            var bytes = new byte[16];
            lock (_random)
                _random.NextBytes(bytes);
            string hex = string.Concat(bytes.Select(b => b.ToString("x2")));
            r.NewToken = Convert.ToBase64String(Encoding.UTF8.GetBytes((int)user["Id"] + "\t" + hex));
            Data["Tokens"][r.NewToken] = user["Id"];
            r.User = user;
        }

        static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
        }

        string SendCheckCode(string mobile)
        {
            string code = _random.Next(0, 1000000).ToString("D6");
            _checkCodes[mobile] = code;
            Console.WriteLine("SMS to {0}: {1}", mobile, code);
            return code;
        }

        bool TakeCheckCode(string mobile, string code)
        {
            string sent;
            if (mobile == null || !_checkCodes.TryGetValue(mobile, out sent) || sent != code)
                return false;
            _checkCodes.Remove(mobile);
            return true;
        }

        bool IsBought(Request r)
        {
            return _bought.Contains(r.UserId);
        }

        // ---- records: JObjects per family, each with UserId ----

        JArray Family(string family)
        {
            var records = (JObject)Data["Records"];
            if (records[family] == null)
                records[family] = new JArray();
            return (JArray)records[family];
        }

        IEnumerable<JObject> Mine(Request r, string family)
        {
            return Family(family).Cast<JObject>().Where(o => (int)o["UserId"] == r.UserId);
        }

        JObject Find(Request r, string family, int id)
        {
            return Mine(r, family).FirstOrDefault(o => (int)o["Id"] == id);
        }

        int NextId()
        {
            int id = (int)Data["NextId"];
            Data["NextId"] = id + 1;
            return id;
        }

        /// <summary>Id &lt;= 0 creates a record, else the user's record with that Id gets the values.</summary>
        JObject Store(Request r, string family, JObject values)
        {
            int id = (int?)values["Id"] ?? 0;
            JObject record = id > 0 ? Find(r, family, id) : null;
            if (id > 0 && record == null)
                return null;
            if (record == null)
            {
                record = new JObject { ["Id"] = NextId(), ["UserId"] = r.UserId, ["CreateDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm") };
                Family(family).Add(record);
            }
            foreach (var p in values.Properties().Where(p => p.Name != "Id"))
                record[p.Name] = p.Value.DeepClone();
            return record;
        }

        /// <summary>The named form fields, typed: bools from True/False, ints, the rest strings.</summary>
        static JObject Form(Request r, params string[] names)
        {
            var o = new JObject();
            foreach (var name in names)
            {
                string v = r[name];
                int i;
                if (BoolFields.Contains(name))
                    o[name] = string.Equals(v, "True", StringComparison.OrdinalIgnoreCase);
                else if (IntFields.Contains(name))
                    o[name] = int.TryParse(v, out i) ? i : 0;
                else
                    o[name] = v;
            }
            return o;
        }

        object Toggle(Request r, string family, int id, string field = "State")
        {
            var record = Find(r, family, id);
            if (record == null)
                return NotFound;
            record[field] = (bool?)record[field] != true;
            return Ok();
        }

        object Delete(Request r, string family, int id)
        {
            var record = Find(r, family, id);
            if (record == null)
                return NotFound;
            record.Remove();
            return Ok();
        }

        /// <summary>1-based paging: Total = all rows, Rows = this page with a running Index.</summary>
        static JObject Page(Request r, IEnumerable<JObject> rows, Func<JObject, JObject> shape, int size = 10)
        {
            var all = rows.ToList();
            int index = Math.Max(1, r.Int("pageindex", 1));
            int pageSize = r.Int("pagesize", size);
            if (pageSize <= 0)
                pageSize = size;
            long skip = (long)(index - 1) * pageSize;
            var page = all.Skip((int)Math.Min(skip, int.MaxValue)).Take(pageSize).Select((o, i) =>
            {
                var row = shape(o);
                row["Index"] = skip + i + 1;
                return row;
            });
            return new JObject { ["Total"] = all.Count, ["Rows"] = new JArray(page) };
        }

        string StateText(bool enabled)
        {
            return (string)Data[enabled ? "EnabledText" : "DisabledText"];
        }

        string NodeName(Request r, int id)
        {
            var node = Find(r, "node", id);
            return node == null ? "" : (string)node["NodeName"];
        }

        /// <summary>A list row: the record with State as text, the node names and SiteId.</summary>
        JObject Row(Request r, JObject record, string stateField = "State")
        {
            var row = Detail(r, record);
            row["State"] = StateText((bool?)record[stateField] == true);
            row["SiteId"] = r.UserId;
            if (record["ParentId"] != null)
                row["Parent"] = NodeName(r, (int)record["ParentId"]);
            return row;
        }

        JObject Detail(Request r, JObject record)
        {
            var o = (JObject)record.DeepClone();
            o.Remove("UserId");
            if (record["NodeId"] != null)
                o["NodeName"] = NodeName(r, (int)record["NodeId"]);
            return o;
        }

        /// <summary>List query: nodeid (-1 all), state (-1 all, 1 enabled, 0 disabled), keyword in Title.</summary>
        static IEnumerable<JObject> Filter(Request r, IEnumerable<JObject> rows, string nodeField = "NodeId")
        {
            int node = r.Int("nodeid", -1), state = r.Int("state", -1);
            string keyword = r["keyword"];
            return rows.Where(o => (node == -1 || (int?)o[nodeField] == node)
                && (state == -1 || ((bool?)o["State"] == true) == (state == 1))
                && (string.IsNullOrEmpty(keyword) || ((string)o["Title"] ?? "").Contains(keyword)))
                .OrderByDescending(o => (int)o["Id"]);
        }

        /// <summary>getlist, getdetail/{id}, addoredit (form fields as the client names them), disorena/{id}.</summary>
        void Cms(string path, string family, string[] fields, string nodeField = "NodeId", Action<JObject> shape = null)
        {
            Get(path + "/getlist", r => Ok(Page(r, Filter(r, Mine(r, family), nodeField), o =>
            {
                var row = Row(r, o);
                shape?.Invoke(row);
                return row;
            })));
            Get(path + "/getdetail/{id}", r =>
            {
                var record = Find(r, family, r.Id);
                return record == null ? NotFound : Ok(Detail(r, record));
            });
            Post(path + "/addoredit", r => Store(r, family, Form(r, fields)) == null ? NotFound : Ok());
            Post(path + "/disorena/{id}", r => Toggle(r, family, r.Id));
        }

        // ---- files ----

        string UploadDir { get { return Path.Combine(Path.GetDirectoryName(DataFile), "uploads"); } }

        string SaveUpload(Request r, string name, byte[] bytes)
        {
            Directory.CreateDirectory(UploadDir);
            string file = NextId() + (Path.GetExtension(name ?? "") is string ext && Regex.IsMatch(ext, @"^\.\w{1,5}$") ? ext : ".png");
            File.WriteAllBytes(Path.Combine(UploadDir, file), bytes);
            return r.BaseUrl + "uploads/" + file;
        }

        object ServeUpload(string name)
        {
            string file = Path.Combine(UploadDir, Path.GetFileName(name));
            if (!File.Exists(file))
                return new RawReply { Status = 404, ContentType = "text/plain", Bytes = Encoding.UTF8.GetBytes("not found") };
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string type = ext == ".png" ? "image/png" : ext == ".gif" ? "image/gif" : ext == ".jpg" || ext == ".jpeg" ? "image/jpeg" : "application/octet-stream";
            return new RawReply { ContentType = type, Bytes = File.ReadAllBytes(file) };
        }

        /// <summary>Image fields: a URL stays, a Base64 image becomes an uploaded file's URL.</summary>
        string ImageField(Request r, string value)
        {
            if (string.IsNullOrEmpty(value) || value.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                return value ?? "";
            try
            {
                return SaveUpload(r, ".png", Convert.FromBase64String(value));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        static string Absolute(Request r, string url)
        {
            return string.IsNullOrEmpty(url) || url.Contains("://") ? url ?? "" : r.BaseUrl + url;
        }
    }
}
