// Route table of the stand-in server (see ServerHost.cs): every endpoint a job of the client calls, with
// the verb, field names and reply shapes of the client's Service / ServiceLogin and model classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace MarketingPlatform.Server
{
    public partial class ServerHost
    {
        static readonly string[] ArticleFields = { "Id", "Title", "NodeId", "ContentInfo", "Desc", "ImageUrl", "State", "MetaTitle", "MetaKeyword", "MetaDesc", "Auto" };

        void AddRoutes()
        {
            AddUserRoutes();
            AddCommonRoutes();
            AddProductRoutes();
            AddSiteRoutes();
            AddCmsRoutes();
            AddDataRoutes();
        }

        // ---- api/user ----

        void AddUserRoutes()
        {
            Post("api/user/auth/login", r =>
            {
                var user = FindUser(r["username"]);
                if (user == null || !string.Equals((string)user["Password"], r["password"], StringComparison.OrdinalIgnoreCase))
                    return Fail(1001, "帐号或者密码不正确");
                IssueToken(r, user);
                return Ok();
            }, true);
            Get("api/user/auth/autologin", r =>
            {
                r.NewToken = r.Token;
                return Ok();
            });
            Get("api/user/auth/regsms", r =>
            {
                if (string.IsNullOrEmpty(r["mobile"]))
                    return Fail(1002, "请输入手机号");
                if (FindUser(r["mobile"]) != null)
                    return Fail(1003, "该手机号已注册");
                SendCheckCode(r["mobile"]);
                return Ok();
            }, true);
            Get("api/user/auth/forgetsms", r =>
            {
                if (FindUser(r["mobile"]) == null)
                    return Fail(1004, "该手机号未注册");
                SendCheckCode(r["mobile"]);
                return Ok();
            }, true);
            Post("api/user/auth/reg", r =>
            {
                string mobile = r["mobile"];
                if (FindUser(mobile) != null)
                    return Fail(1003, "该手机号已注册");
                if (string.IsNullOrEmpty(r["password"]))
                    return Fail(1005, "请输入密码");
                if (!TakeCheckCode(mobile, r["code"]))
                    return Fail(1006, "验证码不正确");
                var user = NewUser(mobile, Md5(r["password"]));
                IssueToken(r, user);
                foreach (JProperty seed in Data["Seed"])
                    foreach (JObject o in seed.Value)
                        Family(seed.Name).Add(new JObject(o) { ["UserId"] = user["Id"] });
                return Ok();
            }, true);
            Post("api/user/auth/forgetpassword", r =>
            {
                var user = FindUser(r["mobile"]);
                if (user == null)
                    return Fail(1004, "该手机号未注册");
                if (string.IsNullOrEmpty(r["password"]))
                    return Fail(1005, "请输入密码");
                if (!TakeCheckCode(r["mobile"], r["code"]))
                    return Fail(1006, "验证码不正确");
                user["Password"] = Md5(r["password"]);
                return Ok();
            }, true);
            Post("api/user/center/edituser", r =>
            {
                var u = r.User;
                bool draft = string.Equals(r["isdraft"], "True", StringComparison.OrdinalIgnoreCase);
                var info = (JObject)u["UserInfo"];
                info["Name"] = r["contacts"];
                info["Sex"] = r["sex"];
                info["Tel"] = r["tel"];
                info["Mobile"] = r["mobile"];
                info["MobileBackup"] = r["mobilebackup"];
                info["QQ"] = r["qq"];
                var company = (JObject)u["CompanyInfo"];
                company["Name"] = r["company"];
                company["Industry"] = r["industryid"];
                company["IndustryDesc"] = IndustryPath(r.Int("industryid")) is JArray path && path.Count > 0 ? new JArray(path.Reverse()) : null;
                company["Website"] = r["website"];
                company["Address"] = r["address"];
                company["CompanyLogo"] = ImageField(r, r["companylogo"]);
                company["QRCode"] = ImageField(r, r["qrcode"]);
                company["CompanyLicense"] = ImageField(r, r["companylicense"]);
                company["Introduce"] = r["introduce"];
                // Audit states (UserStatus): 0 Draft, 1 ToAudit, 2 Failure, 3 Success, 4 FilesFailure.
                u["Audit"] = new JObject { ["State"] = draft ? 0 : 1, ["StateDesc"] = draft ? "草稿" : "待审核", ["StateMsg"] = "" };
                u["SubmitTime"] = Now();
                return Ok();
            });
            Get("api/user/center/checkuser", r => (int)r.User["Audit"]["State"] == 0 ? Fail(18, "请先完善并提交企业信息") : Ok());
            Post("api/user/setskin", r =>
            {
                r.User["Skin"] = r[""];
                return Ok();
            });
        }

        JObject NewUser(string mobile, string passwordMd5)
        {
            var user = new JObject
            {
                ["Id"] = NextId(),
                ["LoginName"] = mobile,
                ["Password"] = passwordMd5,
                ["Skin"] = "",
                ["Audit"] = new JObject { ["State"] = 0, ["StateDesc"] = "草稿", ["StateMsg"] = "" },
                ["UserInfo"] = new JObject { ["LoginName"] = mobile, ["Name"] = "", ["Sex"] = "1", ["Tel"] = "", ["Mobile"] = mobile, ["MobileBackup"] = "", ["QQ"] = "", ["Balance"] = 0 },
                ["CompanyInfo"] = new JObject { ["Name"] = "", ["Industry"] = "", ["IndustryDesc"] = null, ["Website"] = "", ["Address"] = "", ["CompanyLogo"] = "", ["QRCode"] = "", ["CompanyLicense"] = "", ["Introduce"] = "" },
                ["Enterprise"] = new JObject { ["Logo"] = "", ["QRCode"] = "", ["Icon"] = "", ["CompanyImage"] = "", ["CompanyProfile"] = "", ["Website"] = "", ["CompanyName"] = "", ["Address"] = "", ["Tel"] = "", ["Fax"] = "", ["Email"] = "", ["Mobile"] = "", ["Auto"] = false, ["MetaTitle"] = "", ["MetaKeywords"] = "", ["MetaDescription"] = "" },
                ["Domain"] = new JObject { ["Copyright"] = "", ["DomainUrl"] = "" },
                ["RankingRefreshed"] = "",
                ["RankingUrls"] = new JArray()
            };
            ((JArray)Data["Users"]).Add(user);
            return user;
        }

        // ---- api/common, api/woms ----

        IEnumerable<JObject> Industries { get { return Data["Industries"].Cast<JObject>(); } }

        JObject TreeNode(JObject industry)
        {
            int id = (int)industry["Id"];
            return new JObject { ["Id"] = id, ["Name"] = industry["Name"], ["HasChildren"] = Industries.Any(i => (int)i["ParentId"] == id) };
        }

        /// <summary>The industry and its ancestors, leaf first.</summary>
        JArray IndustryPath(int id)
        {
            var path = new JArray();
            for (var i = Industries.FirstOrDefault(x => (int)x["Id"] == id); i != null; i = Industries.FirstOrDefault(x => (int)x["Id"] == (int)i["ParentId"]))
                path.Add(TreeNode(i));
            return path;
        }

        void AddCommonRoutes()
        {
            Get("api/common/getupdateassemblies", r => Ok(new JArray()), true);
            Post("api/common/reportinfo", r => AddReport(r, "info"), true);
            Post("api/common/reportexception", r => AddReport(r, "exception"), true);
            Get("api/common/getuserinfo", r => Ok(new JObject { ["Audit"] = r.User["Audit"], ["UserInfo"] = r.User["UserInfo"], ["CompanyInfo"] = r.User["CompanyInfo"] }));
            Get("api/common/getindustrychildrenbyid", r =>
            {
                var rows = Industries.Where(i => (int)i["ParentId"] == r.Int("industryid")).Select(TreeNode).ToList();
                return Ok(new JObject { ["Count"] = rows.Count, ["Rows"] = new JArray(rows) });
            });
            Get("api/common/getindustrybykeywords", r => Ok(new JObject
            {
                ["Rows"] = new JArray(Industries.Where(i => !string.IsNullOrEmpty(r["keywords"]) && ((string)i["Name"]).Contains(r["keywords"])).Select(i => IndustryPath((int)i["Id"])))
            }));
            Get("api/common/GetNodesByParentId", r => Ok(new JArray(Mine(r, "node")
                .Where(n => (int)n["ParentId"] == r.Int("parentId") && (!"false".Equals(r["hasDisabled"], StringComparison.OrdinalIgnoreCase) || (bool)n["State"]))
                .Select(n => new JObject { ["Id"] = n["Id"], ["Text"] = n["NodeName"] }))));
            Get("api/common/getprovinces", r => Ok(CodeNames(Data["Recruitment"]["Areas"])));
            Get("api/common/getcities", r => Ok(CodeNames(Data["Recruitment"]["Areas"].Where(a => (string)a["Code"] == r["provinceCode"]).SelectMany(a => a["Children"]))));
            Get("api/common/checkfilterwords", r => Ok(new JObject { ["Status"] = 0, ["Keywords"] = Data["FilterWords"] }));
            Get("api/common/getclienthome", r =>
            {
                var products = Mine(r, "product").ToList();
                int days = (int)Data["ServiceDays"];
                var score = UserScore(r);
                var totals = Data["Users"].Select(u => ScoreTotal(UserScore(new Request { User = (JObject)u }))).ToList();
                score["Ranking"] = totals.Count(t => t < ScoreTotal(score)) * 100 / totals.Count;
                return Ok(new JObject
                {
                    ["Notices"] = new JArray(Data["Notices"].Select(n => new JObject((JObject)n) { ["Href"] = Absolute(r, (string)n["Href"]) })),
                    ["Services"] = new JArray(new JObject { ["Id"] = 1, ["Name"] = "网站服务", ["CountDay"] = IsBought(r) ? days : 0, ["UseDay"] = 0, ["IsOpen"] = IsBought(r) }),
                    ["Statistics"] = new JObject
                    {
                        ["ProductCount"] = products.Count,
                        ["KeywordsCount"] = products.SelectMany(p => p["Keywords"] ?? new JArray()).Distinct(JToken.EqualityComparer).Count(),
                        ["InfoCount"] = Mine(r, "news").Count(),
                        ["VisitorCount"] = Data["Visits"].Count()
                    },
                    ["OnlineService"] = new JObject((JObject)Data["OnlineService"]) { ["WxImg"] = Absolute(r, (string)Data["OnlineService"]["WxImg"]) },
                    ["UserScore"] = score,
                    ["SysParam"] = Data["SysParam"]
                });
            });
            Get("pages/notice/{id}", r => TitlePage(Data["Notices"].FirstOrDefault(n => (int)n["Id"] == r.Id), "Text"), true);
            Get("pages/template/{id}", r => TitlePage(Data["Templates"].FirstOrDefault(t => (int)t["Id"] == r.Id), "Title"), true);
            Get("images/blank.png", r => new RawReply { ContentType = "image/png", Bytes = Convert.FromBase64String(BlankPng) }, true);
            Post("api/common/uploadimage", r => Ok(SaveUpload(r, r["name"], Convert.FromBase64String(r["data"] ?? ""))));
            Get("api/woms/getwebsitetemplatelist", r => Ok(Page(r, Data["Templates"].Cast<JObject>().Where(t => r.Int("industry") == 0 || (int)t["IndustryId"] == r.Int("industry")), t =>
            {
                var row = (JObject)t.DeepClone();
                row["Thumbnail"] = Absolute(r, (string)t["Thumbnail"]);
                row["Url"] = Absolute(r, (string)t["Url"]);
                row["WebsiteServiceAvailable"] = IsBought(r);
                return row;
            }, 6)));
            Get("suggest/baidu", r => Text("(" + new JObject { ["q"] = r["wd"], ["p"] = false, ["s"] = Suggest(r["wd"]) }.ToString(Newtonsoft.Json.Formatting.None) + ")"), true);
            Get("suggest/sogou", r => Text("window.sogou.sug(" + new JArray(r["key"], Suggest(r["key"])).ToString(Newtonsoft.Json.Formatting.None) + ",-1);"), true);
            Get("suggest/360", r => new RawReply
            {
                ContentType = "application/json; charset=gb2312",
                Bytes = Encoding.GetEncoding("GB2312").GetBytes(new JObject { ["query"] = r["word"], ["result"] = new JArray(Suggest(r["word"]).Select(s => new JObject { ["word"] = s })) }.ToString(Newtonsoft.Json.Formatting.None))
            }, true);
            Get("suggest/taobao", r => Text(new JObject { ["result"] = new JArray(Suggest(r["q"]).Select((s, i) => new JArray(s, (100 - i).ToString()))) }.ToString(Newtonsoft.Json.Formatting.None)), true);
        }

        /// <summary>ArrayModel&lt;CodeNamePair&gt; of areas (Code, Text as Name).</summary>
        static JObject CodeNames(IEnumerable<JToken> areas)
        {
            var rows = areas.Select(a => new JObject { ["Code"] = a["Code"], ["Name"] = a["Text"] }).ToList();
            return new JObject { ["Total"] = rows.Count, ["Rows"] = new JArray(rows) };
        }

        /// <summary>The user's score items; each Max… is the most its item can score (10 products of 10, 10 introductions of 5).</summary>
        JObject UserScore(Request r)
        {
            return new JObject
            {
                ["Login"] = 10, ["HasLogin"] = true,
                ["CompanyCertification"] = (int)r.User["Audit"]["State"] == 3 ? 50 : 0,
                ["KeywordsProduct"] = Math.Min(Mine(r, "product").Count(), 10) * 10, ["MaxKeywordsProductCount"] = 100,
                ["KeywordsIntroduction"] = Math.Min(Mine(r, "intro").Count(), 10) * 5, ["MaxKeywordsIntroductionCount"] = 50,
                ["RefreshRanking"] = (string)r.User["RankingRefreshed"] != "" ? 20 : 0, ["HasRefreshed"] = (string)r.User["RankingRefreshed"] != ""
            };
        }

        /// <summary>The sum that UserScoreModel.Total makes of these items.</summary>
        static int ScoreTotal(JObject score)
        {
            return new[] { "Login", "CompanyCertification", "KeywordsProduct", "KeywordsIntroduction", "RefreshRanking" }.Sum(k => (int)score[k]);
        }

        /// <summary>A 1x1 blank PNG: the template thumbnails and the WeChat QR.</summary>
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        /// <summary>A page made from a stored record's title (a notice, a template preview); 404 when there is none.</summary>
        static RawReply TitlePage(JToken record, string titleField)
        {
            if (record == null)
                return new RawReply { Status = 404, ContentType = "text/plain", Bytes = Encoding.UTF8.GetBytes("not found") };
            string title = System.Net.WebUtility.HtmlEncode((string)record[titleField]);
            return new RawReply { ContentType = "text/html; charset=utf-8", Bytes = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h1>" + title + "</h1></body></html>") };
        }

        JArray Suggest(string keywords)
        {
            return new JArray(Data["Suggestions"].Select(s => (string)s).Where(s => !string.IsNullOrWhiteSpace(keywords) && s.IndexOf(keywords.Trim(), StringComparison.OrdinalIgnoreCase) >= 0));
        }

        static RawReply Text(string text)
        {
            return new RawReply { ContentType = "text/javascript; charset=utf-8", Bytes = Encoding.UTF8.GetBytes(text) };
        }

        /// <summary>A client report (the timer's info, an exception's details): printed on the console, kept in Reports.</summary>
        object AddReport(Request r, string kind)
        {
            var report = new JObject { ["Time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["Kind"] = kind, ["UserId"] = r.UserId };
            foreach (var name in new[] { "DeviceId", "DeviceType", "ClientVersion", "AgentId" })
                report[name] = r.Headers[name];
            report["Details"] = r["details"];
            ((JArray)Data["Reports"]).Add(report);
            Console.WriteLine("Report: {0}", report.ToString(Newtonsoft.Json.Formatting.None));
            return Ok();
        }

        // ---- api/product and the product part of api/site ----

        static readonly string[] ProductStates = { "未提交", "待审核", "审核失败", "推广中", "已暂停" };

        void AddProductRoutes()
        {
            Get("api/product/gettypelist", r => Ok(Page(r, Mine(r, "node").Where(n => (int)n["ParentId"] == 2), n => Row(r, n))));
            Post("api/product/addoreditproducttype", r =>
            {
                var values = Form(r, "Id", "State");
                values["NodeName"] = r["Name"];
                values["ParentId"] = 2;
                return Store(r, "node", values) == null ? NotFound : Ok();
            });
            Post("api/product/disorenaproducttype/{id}", r => Toggle(r, "node", r.Id));

            // Product states (ProductStatus): 0 Unsubmit, 1 ToAudit, 2 Failure, 3 Success, 4 Suspension.
            Get("api/site/getcurrentservice", r =>
            {
                var model = new JObject { ["UseTotal"] = Mine(r, "product").Count(), ["ProductCount"] = IsBought(r) ? (int)Data["ProductQuota"] : 0 };
                return IsBought(r) ? Ok(model) : new JObject { ["Code"] = 16, ["Msg"] = NotBought, ["Result"] = model };
            });
            Get("api/site/getprolist", r =>
            {
                var page = Page(r, Mine(r, "product").OrderByDescending(p => (int)p["Id"]), p => new JObject
                {
                    ["Id"] = p["Id"], ["Name"] = p["ProductName"], ["AddTime"] = p["CreateDate"], ["State"] = p["State"], ["StateDesc"] = ProductStates[(int)p["State"]]
                });
                page["PageIndex"] = Math.Max(1, r.Int("pageindex", 1));
                page["Left"] = Math.Max(0, (int)Data["ProductQuota"] - Mine(r, "product").Count());
                return Ok(page);
            });
            Get("api/site/getprodetail", r =>
            {
                var p = Find(r, "product", r.Int("id"));
                return p == null ? NotFound : Ok(Detail(r, p));
            });
            Post("api/site/editproduct", r =>
            {
                if ((int)r.User["Audit"]["State"] == 0)
                    return Fail(18, "请先完善并提交企业信息");
                var values = r.Json;
                var old = Find(r, "product", (int?)values["Id"] ?? 0);
                if (old == null && Mine(r, "product").Count() >= (int)Data["ProductQuota"])
                    return Fail(1011, "您当前的产品数量已达到服务版本的最大值");
                values.Remove("Audit");
                if (old == null || (int)old["State"] < 3)
                {
                    values["State"] = (int?)values["Flag"] == 1 ? 1 : 0;
                    values["SubmitTime"] = Now();
                    values["Audit"] = null;
                }
                var p = Store(r, "product", values);
                return p == null ? NotFound : Ok(p["Id"]);
            });
            Post("api/site/copyproduct", r =>
            {
                var json = r.Json;
                var p = Find(r, "product", (int?)json["proId"] ?? 0);
                int count = (int?)json["count"] ?? 0;
                if (p == null)
                    return NotFound;
                if (count < 1 || Mine(r, "product").Count() + count > (int)Data["ProductQuota"])
                    return Fail(1011, "已经超过了当前套餐的产品数量");
                for (int i = 0; i < count; i++)
                {
                    var copy = (JObject)p.DeepClone();
                    copy["Id"] = 0;
                    copy["State"] = 0;
                    Store(r, "product", copy);
                }
                return Ok();
            });
            Post("api/site/recall", r => MoveProduct(r, 1, 0));
            Post("api/site/suspendproduct", r => MoveProduct(r, 3, 4));
            Post("api/site/continueproduct", r => MoveProduct(r, 4, 3));
            Post("api/site/deleteproduct", r =>
            {
                var p = Find(r, "product", r.Int("id"));
                return p == null || ((int)p["State"] != 0 && (int)p["State"] != 2) ? Fail(1012, "当前状态的产品不能删除") : Delete(r, "product", r.Int("id"));
            });
            Get("api/site/getproattribute", r =>
            {
                var p = Find(r, "product", r.Int("Id"));
                return p == null ? NotFound : Ok(new JObject { ["Id"] = p["Id"], ["CustomerExt"] = p["IsCustomerExt"], ["IsIssuePicture"] = p["IsIssuePicture"], ["IsCombinIntro"] = p["IsCombinIntro"] });
            });
            Post("api/site/editproattribute", r => Store(r, "product", Form(r, "Id", "IsCustomerExt", "IsCombinIntro", "IsIssuePicture")) == null ? NotFound : Ok());
            Post("api/site/editintro", r => EditIntro(r, "intro", false));
            Post("api/site/editintroparagraph", r => EditIntro(r, "paragraph", true));
            Get("api/site/getintrodetail", r => IntroDetail(r, "intro"));
            Get("api/site/getintroparagraphdetail", r => IntroDetail(r, "paragraph"));
            Post("api/site/editkeywords", r =>
            {
                var json = r.Json;
                return Store(r, "product", new JObject { ["Id"] = json["ProId"], ["Keywords"] = json["Keywords"] ?? new JArray() }) == null ? NotFound : Ok();
            });
        }

        static string Now(int seconds = 0)
        {
            return DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The platform's review, done before each request: a product or company profile submitted AuditSeconds
        /// ago or more passes (推广中, certified); a product with a FilterWords word in a keyword fails instead.
        /// </summary>
        void Review()
        {
            string due = Now(-(int)Data["AuditSeconds"]);
            foreach (JObject p in Family("product").Where(p => (int)p["State"] == 1 && string.CompareOrdinal((string)p["SubmitTime"], due) <= 0))
            {
                string word = Data["FilterWords"].Select(w => (string)w).FirstOrDefault(w => (p["Keywords"] ?? new JArray()).Any(k => ((string)k ?? "").Contains(w)));
                p["State"] = word == null ? 3 : 2;
                p["Audit"] = new JObject { ["State"] = p["State"], ["StateDesc"] = ProductStates[(int)p["State"]], ["StateMsg"] = word == null ? "" : "关键词含有禁用词：" + word };
            }
            foreach (JObject u in Data["Users"].Where(u => (int)u["Audit"]["State"] == 1 && string.CompareOrdinal((string)u["SubmitTime"], due) <= 0))
                u["Audit"] = new JObject { ["State"] = 3, ["StateDesc"] = "已认证", ["StateMsg"] = "" };
        }

        object MoveProduct(Request r, int from, int to)
        {
            var p = Find(r, "product", r.Int("id"));
            if (p == null || (int)p["State"] != from)
                return Fail(1012, "当前状态的产品不能执行此操作");
            p["State"] = to;
            return Ok();
        }

        /// <summary>A new paragraph text is split at blank lines into one record each (their ids in Ids).</summary>
        object EditIntro(Request r, string family, bool split)
        {
            var json = r.Json;
            int id = (int?)json["Id"] ?? 0;
            string text = (string)json["Introduction"] ?? "";
            var parts = split && id <= 0
                ? System.Text.RegularExpressions.Regex.Split(text.Replace("\r\n", "\n"), @"\n\s*\n").Where(s => s.Trim().Length > 0).ToList()
                : new List<string> { text };
            var ids = new JArray();
            foreach (var part in parts)
            {
                var record = Store(r, family, new JObject { ["Id"] = id, ["ProId"] = json["ProId"], ["Introduce"] = part });
                if (record == null)
                    return NotFound;
                ids.Add(record["Id"]);
            }
            return Ok(new JObject { ["Id"] = ids.FirstOrDefault(), ["Introduce"] = text, ["Ids"] = ids });
        }

        object IntroDetail(Request r, string family)
        {
            var record = Find(r, family, r.Int("id"));
            return record == null ? NotFound : Ok(new JObject { ["Id"] = record["Id"], ["Introduce"] = record["Introduce"], ["Ids"] = new JArray(record["Id"]) });
        }

        // ---- api/site: company, banners, nodes, templates, ranking, issues ----

        void AddSiteRoutes()
        {
            Get("api/site/company/getcompanyinfo", r => Ok(r.User["Enterprise"]));
            Post("api/site/company/savecompanyinfo", r =>
            {
                ((JObject)r.User["Enterprise"]).Merge(r.Json);
                return Ok();
            });
            Get("api/site/banner/getlist", r => Ok(Page(r, Mine(r, "banner").OrderByDescending(b => (int)b["Id"]), b => Row(r, b, "IsEnable"), 5)));
            Get("api/site/banner/GetDetail", r =>
            {
                var b = Find(r, "banner", r.Int("id"));
                return b == null ? NotFound : Ok(Detail(r, b));
            });
            Post("api/site/banner/edit", r =>
            {
                var json = r.Json;
                var values = new JObject { ["Id"] = json["Id"], ["Name"] = json["Name"], ["Url"] = json["Url"], ["Image"] = json["Image"], ["IsEnable"] = json["IsEnable"] ?? false, ["NodeId"] = json["NodeId"] ?? 0 };
                return Store(r, "banner", values) == null ? NotFound : Ok();
            });
            Post("api/site/banner/ToggleIsEnable", r => Toggle(r, "banner", r.Int("id"), "IsEnable"));
            Get("api/site/common/GetFirstNodes", r => Ok(new JArray(new[] { new JObject { ["Id"] = -1, ["Text"] = "全部" } }
                .Concat(Mine(r, "node").Where(n => (int)n["ParentId"] == 0 && (!"false".Equals(r["hasDisabled"], StringComparison.OrdinalIgnoreCase) || (bool)n["State"]))
                .Select(n => new JObject { ["Id"] = n["Id"], ["Text"] = n["NodeName"] })))));
            Get("api/site/getwebsiteindustrylist", r => Ok(Data["WebsiteIndustries"]));
            Get("api/site/ranking/refreshranking", r =>
            {
                r.User["RankingRefreshed"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                Save();
                return Ok();
            });
            Get("api/site/ranking/getrankinginfo", r => Ok(new JObject
            {
                ["KeywordCount"] = Mine(r, "product").SelectMany(p => p["Keywords"] ?? new JArray()).Distinct(JToken.EqualityComparer).Count(),
                ["ProductCount"] = Mine(r, "product").Count(),
                ["VisitCount"] = Data["Visits"].Count(),
                ["IssueCount"] = Data["Issues"].Count()
            }));
            Get("api/site/ranking/getrankinglist", r =>
            {
                var ranks = Ranks(UserSite(r)).ToList();
                int seType = r.Int("SeType");
                var page = Page(r, ranks.Where(k => seType == 0 || (int)k["SeType"] == seType), k => new JObject
                {
                    ["Id"] = ranks.IndexOf(k) + 1, ["Keyword"] = k["Keyword"], ["SeType"] = k["SeType"], ["PageNumber"] = k["Page"], ["Url"] = k["Url"],
                    ["SearchUrl"] = SearchUrls[(int)k["SeType"]] + Uri.EscapeDataString((string)k["Keyword"]), ["SeResultCount"] = k["SeResultCount"], ["CreateTime"] = r.User["RankingRefreshed"]
                });
                page["HasRefreshed"] = ((string)r.User["RankingRefreshed"]).StartsWith(DateTime.Now.ToString("yyyy-MM-dd"));
                page["ProgressTotal"] = ranks.Count;
                page["ProgressLeft"] = 0;
                page["KeywordsCountFirstPage"] = ranks.Count(k => (int)k["Page"] == 1);
                return Ok(page);
            });
            Get("api/site/getissuelist", r =>
            {
                var all = Data["Issues"].Cast<JObject>().ToList();
                string begin = r["BeginTime"], end = r["EndTime"], keyword = r["Keyword"];
                var page = Page(r, all.Where(i => (string.IsNullOrEmpty(begin) || string.CompareOrdinal((string)i["IssueTime"], begin) >= 0)
                    && (string.IsNullOrEmpty(end) || string.CompareOrdinal(((string)i["IssueTime"]).Substring(0, 10), end) <= 0)
                    && (string.IsNullOrEmpty(keyword) || ((string)i["Title"]).Contains(keyword))), i => (JObject)i.DeepClone());
                page["ReleaseCount"] = all.Count;
                return Ok(page);
            });
        }

        /// <summary>Each engine's search address for a keyword, by SeType: 1 Baidu, 2 its mobile, 3 360, 4 its mobile, 5 Sogou, 6 its mobile.</summary>
        static readonly string[] SearchUrls = { "", "https://www.baidu.com/s?wd=", "https://wap.baidu.com/s?word=", "http://www.so.com/s?q=", "http://m.so.com/s?q=", "https://www.sogou.com/web?query=", "https://wap.sogou.com/web/searchList.jsp?keyword=" };

        /// <summary>The user's site: domain, else the enterprise or company website.</summary>
        static string UserSite(Request r)
        {
            return new[] { (string)r.User["Domain"]["DomainUrl"], (string)r.User["Enterprise"]["Website"], (string)r.User["CompanyInfo"]["Website"] }.FirstOrDefault(s => !string.IsNullOrEmpty(s));
        }

        /// <summary>Ranking rows in the data file for a site ("http://www.x.com/a" -> "www.x.com").</summary>
        IEnumerable<JObject> Ranks(string url)
        {
            string host = System.Text.RegularExpressions.Regex.Replace((url ?? "").Trim().ToLowerInvariant(), "^[a-z]+://", "").Split('/')[0];
            return (Data["SiteRanks"][host] ?? new JArray()).Cast<JObject>();
        }

        // ---- api/cms, api/systemset, api/columnset ----

        void AddCmsRoutes()
        {
            Cms("api/cms/information", "news", new[] { "Id", "Title", "NodeId", "ContentInfo", "Desc", "Author", "Source", "ImageUrl", "IsHot", "IsNew", "State", "MetaTitle", "MetaKeyword", "MetaDesc", "Auto" });
            Post("api/cms/information/recorena/{id}", r => Toggle(r, "news", r.Id, "IsTop"));
            Get("api/cms/information/canaddnewssource", r => Ok(!Mine(r, "newssource").Any()));
            Post("api/cms/information/newssourceaddoredit", r =>
            {
                var values = Form(r, "Id", "NodeId", "LinkUrl");
                if ((int)values["Id"] == 0 && Mine(r, "newssource").Any())
                    return Fail(1013, "已添加新闻源！");
                var source = Store(r, "newssource", values);
                return source == null ? NotFound : Ok(source["Id"]);
            });
            Cms("api/cms/case", "case", ArticleFields);
            Cms("api/cms/channel", "channel", ArticleFields);
            Cms("api/cms/service", "service", ArticleFields);
            Cms("api/cms/solution", "solution", ArticleFields);
            Cms("api/cms/job", "job", new[] { "Id", "NodeId", "JobName", "JobNum", "WorkType", "WorkPlace", "Edu", "Salary", "Negotiable", "WorkYear", "Age", "Desc", "Province", "ProvinceId", "City", "CityId", "State", "MetaTitle", "MetaKeyword", "MetaDesc", "Auto" },
                shape: row => row["Name"] = row["JobName"]);
            Get("api/cms/job/getselectinfo", r => Ok(Data["Recruitment"]));
            Get("api/cms/company/secondcompany/getlist", r =>
            {
                var rows = Mine(r, "subcompany").Select(o => Detail(r, o)).ToList();
                return Ok(new JObject { ["Total"] = rows.Count, ["Rows"] = new JArray(rows) });
            });
            Get("api/cms/company/secondcompany/detail/{id}", r => Find(r, "subcompany", r.Id) is JObject o ? Ok(Detail(r, o)) : NotFound);
            Post("api/cms/company/secondcompany/addoredit", r => Store(r, "subcompany", Form(r, "Id", "Address", "CompanyName", "Email", "Fax", "MobilePhone", "Phone")) == null ? NotFound : Ok());
            Get("api/cms/company/secondcompany/delete/{id}", r => Delete(r, "subcompany", r.Id));

            Get("api/systemset/nodeset/getlist", r => Ok(Page(r, Mine(r, "node").OrderBy(n => (int)n["Id"]), n => new JObject
            {
                ["Id"] = n["Id"], ["NodeName"] = n["NodeName"], ["MetaTitle"] = n["MetaTitle"] ?? "", ["SiteId"] = r.UserId
            })));
            Get("api/systemset/nodeset/getseodetail/{id}", r => Find(r, "node", r.Id) is JObject n
                ? Ok(new JObject { ["Id"] = n["Id"], ["Auto"] = n["Auto"] ?? false, ["MetaTitle"] = n["MetaTitle"], ["MetaKeyword"] = n["MetaKeyword"], ["MetaDesc"] = n["MetaDesc"] }) : NotFound);
            Post("api/systemset/nodeset/editseo", r => Store(r, "node", Form(r, "Id", "MetaTitle", "MetaDesc", "MetaKeyword", "Auto")) == null ? NotFound : Ok());
            Cms("api/systemset/cs", "cs", new[] { "Id", "Name", "QQAccount", "State" });
            Cms("api/systemset/link", "link", new[] { "Id", "Name", "LinkUrl", "State" });
            Get("api/systemset/feedback/getlist", r => Ok(Page(r, Mine(r, "feedback").OrderByDescending(f => (string)f["CreateDate"]), f => Row(r, f))));
            Post("api/systemset/feedback/delete/{id}", r => Delete(r, "feedback", r.Id));
            Get("api/systemset/dnspod/getdetail", r => Ok(r.User["Domain"]));
            Post("api/systemset/dnspod/edit", r =>
            {
                r.User["Domain"] = Form(r, "Copyright", "DomainUrl");
                return Ok();
            });

            Get("api/columnset/getlist", r => Ok(Page(r, Filter(r, Mine(r, "node").Where(n => (int)n["ParentId"] != 0), "ParentId"), n => Row(r, n))));
            Post("api/columnset/disorena/{id}", r => Toggle(r, "node", r.Id));
            Get("api/columnset/getmodule", r => Ok(Data["Modules"]));
            Get("api/columnset/getdetail/{id}", r => Find(r, "node", r.Id) is JObject n ? Ok(Detail(r, n)) : NotFound);
            Post("api/columnset/addoredit", r => Store(r, "node", Form(r, "Id", "ParentId", "NodeName", "ModuleId", "State")) == null ? NotFound : Ok());
        }

        // ---- api/flow, api/keyword, api/seo ----

        void AddDataRoutes()
        {
            Get("api/flow/flowstatistic/getvisitorlist", r => Ok(Page(r, Visits(r["BeginTime"], r["endtime"]), v => new JObject
            {
                ["Id"] = Data["Visits"].ToList().IndexOf(v) + 1, ["VisitTime"] = v["VisitTime"], ["Moment"] = v["Moment"], ["Source"] = v["Source"], ["Occurrences"] = v["Keyword"],
                ["Ip"] = v["Ip"], ["City"] = v["City"], ["Page"] = v["Page"]
            })));
            Get("api/flow/flowstatistic/getsourcelist", r =>
            {
                var visits = Visits(r["beginTime"], r["endTime"]).ToList();
                if (visits.Count == 0)
                    return Fail(100004, "暂无统计数据");
                var names = new[] { "直接访问", "搜索引擎", "外部链接" };
                Func<IEnumerable<JObject>, JArray> figures = vs => new JArray(
                    vs.Sum(v => (int)v["Views"]), vs.Select(v => (string)v["Ip"]).Distinct().Count(), vs.Select(v => (string)v["Ip"]).Distinct().Count(),
                    vs.Any() ? Math.Round(vs.Count(v => (int)v["Views"] == 1) * 100.0 / vs.Count(), 2) : 0);
                var items = new JArray(new JArray(names.Select(n => new JArray(new JObject { ["name"] = n }))), new JArray(names.Select(n => figures(visits.Where(v => (string)v["Source"] == n)))));
                var result = new JObject { ["items"] = items, ["sum"] = new JArray { figures(visits) } };
                return Ok(new JObject { ["body"] = new JObject { ["data"] = new JArray(new JObject { ["result"] = result }) } });
            });

            Get("api/keyword/getflowrunlogs", r => Ok(Page(r, Ranks(UserSite(r)), k => new JObject
            {
                ["Id"] = Ranks(UserSite(r)).ToList().IndexOf(k) + 1, ["Keyword"] = k["Keyword"], ["SearchType"] = k["SeType"], ["SearchHref"] = k["Url"],
                ["CreateTime"] = r.User["RankingRefreshed"], ["PageNumber"] = k["Page"], ["SeRank"] = k["Position"]
            })));
            Post("api/keyword/postkwrankingtask", r =>
            {
                r.User["RankingUrls"] = new JArray((r["Urls"] ?? "").Split('|').Select(u => u.Trim()).Where(u => u.Length > 0));
                r.User["RankingTaskId"] = NextId();
                return Ok();
            });
            Get("api/keyword/getkwrankingtask", r => Ok(new JObject { ["IsCompleted"] = true }));
            Get("api/keyword/getkwranking", r => Ok(new JObject
            {
                ["Rows"] = new JArray(r.User["RankingUrls"].SelectMany(u => Ranks((string)u).Where(k => (int)k["SeType"] == 1).Select(k => new JObject
                {
                    ["Id"] = 0, ["TaskId"] = r.User["RankingTaskId"], ["AimUrl"] = u, ["KeyWords"] = k["Keyword"],
                    ["PageIndex"] = k["Page"].ToString(), ["Rank"] = k["Position"].ToString(), ["SnapshotUrl"] = k["Url"]
                })).Skip(r.Int("skipcount")).Select((o, i) =>
                {
                    o["Id"] = r.Int("skipcount") + i + 1;
                    return o;
                }))
            }));
            // For the KeyWordsRank stand-in: Baidu rows of the data file for the site of url, with the snapshot link.
            Get("api/keyword/kwrank", r => Ok(new JArray(Ranks(r["url"]).Where(k => (int)k["SeType"] == 1)
                .Select(k => new JObject { ["Keyword"] = k["Keyword"], ["Page"] = k["Page"], ["Position"] = k["Position"], ["Url"] = k["Url"] }))), true);

            Post("api/seo/addtask", r => Ok(Store(r, "seotask", Form(r, "SearchEngine", "Website", "Keywords", "FtpAddress", "FtpPort", "FtpAccount", "FtpPassword", "ServerAddress", "ServerAccount", "ServerPassword"))["Id"]));
            Get("api/seo/gettasklist", r => Ok(Page(r,
                Mine(r, "seotask").OrderByDescending(t => (int)t["Id"]).SelectMany(t => ((string)t["SearchEngine"] ?? "").Split(',').Where(e => e.Length > 0)
                    .SelectMany(e => ((string)t["Keywords"] ?? "").Split(',', '，').Where(k => k.Trim().Length > 0).Select(k => SeoTaskRow(t, e, k.Trim())))),
                o => o)));
            Get("api/seo/getkeywordsprice", r => Ok(new JObject
            {
                ["Keywords"] = r["Keywords"] ?? "",
                ["Price"] = (r["Keywords"] ?? "").Split(',', '，').Sum(k => (int?)Data["KeywordPrices"][k.Trim()] ?? 0)
            }));
        }

        IEnumerable<JObject> Visits(string begin, string end)
        {
            return Data["Visits"].Cast<JObject>().Where(v => (string.IsNullOrEmpty(begin) || string.CompareOrdinal((string)v["VisitTime"], begin) >= 0)
                && (string.IsNullOrEmpty(end) || string.CompareOrdinal((string)v["VisitTime"], end) <= 0));
        }

        JObject SeoTaskRow(JObject task, string engine, string keyword)
        {
            int code;
            int.TryParse(engine, out code);
            var rank = Ranks((string)task["Website"]).FirstOrDefault(k => (string)k["Keyword"] == keyword && (int)k["SeType"] == code);
            return new JObject
            {
                ["SearchEngine"] = engine, ["Website"] = task["Website"], ["Keywords"] = keyword, ["Status"] = 0, ["IsEnabled"] = true,
                ["BaiduIndex"] = "-", ["SearchResultCount"] = rank == null ? "-" : rank["SeResultCount"].ToString(),
                ["Rank"] = rank == null ? "-" : string.Format("第{0}页第{1}位", rank["Page"], rank["Position"]), ["Snapshot"] = rank == null ? "" : (string)rank["Url"]
            };
        }
    }
}
