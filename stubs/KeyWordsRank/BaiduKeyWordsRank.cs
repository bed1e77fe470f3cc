// Stand-in for the KeyWordsRank plug-in, written for this client: the real one crawls Baidu for the
// keywords of a site and their ranking. This one asks the replacement server (stubs/Server) for the
// ranking rows it keeps for the site, and reports them through the same two callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Model;
using Newtonsoft.Json.Linq;

namespace KeyWordsRank
{
    public class BaiduKeyWordsRank
    {
        private readonly Action<string> _keywordsCallback;
        private readonly Action<string> _rankingCallback;

        /// <param name="keywordsCallback">Gets the site's keywords, '|'-separated.</param>
        /// <param name="rankingCallback">Gets one "keyword|page|position|snapshot" per keyword.</param>
        public BaiduKeyWordsRank(Action<string> keywordsCallback, Action<string> rankingCallback)
        {
            _keywordsCallback = keywordsCallback;
            _rankingCallback = rankingCallback;
        }

        public void Start(string url)
        {
            var result = HttpClientHelper.GetResponseWithJsonAccept<BaseModel<List<JObject>>>("api/keyword/kwrank", new[] { new KeyValuePair<string, string>("url", url ?? "") });
            var rows = result != null && result.IsSuccess && result.Result != null ? result.Result : new List<JObject>();
            _keywordsCallback(string.Join("|", rows.Select(r => (string)r["Keyword"])));
            foreach (var row in rows)
            {
                _rankingCallback(string.Join("|", (string)row["Keyword"], (string)row["Page"], (string)row["Position"], (string)row["Url"] ?? ""));
            }
        }
    }
}
