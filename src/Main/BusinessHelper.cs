/*
 * Validates contact and account input, normalizes and measures keyword and introduction text, and
 * gathers keyword suggestions for the client's marketing screens. Every Check* method has the same
 * contract: it returns true when the value passes, and otherwise sets message to the text to show
 * the user. For null or whitespace input it returns true only when allowEmpty is set, and
 * CheckPassword treats only null or "" as empty. GetSuggestion runs the four private
 * Get*Suggestion fetchers in parallel, merges their lists and filters them against the input. The
 * remaining methods are independent, stateless string helpers and lookup tables keyed by
 * InformationSearchType or by display labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Common;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Holds only static members and keeps no state, so any method can be called on its own in any
    /// order.
    /// </summary>
    class BusinessHelper
    {
        /// <summary>
        /// Joins the names of the first count categories with " &gt; " separators, so count must
        /// not exceed the array length. For example, names A, B, C with count 2 give "A &gt; B",
        /// and count 0 gives "".
        /// </summary>
        public static string GetIndustryDescription(TreeNode[] industryCategories, int count)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                var industryCategory = industryCategories[i];
                builder.Append(industryCategory.Name + " > ");
            }
            // Removes the three-character separator left after the last name; the length check
            // makes an empty result stay "" instead of throwing.
            if (builder.Length > 0)
                builder.Remove(builder.Length - 3, 3);
            return builder.ToString();
        }
        /// <summary>
        /// Accepts a value that passes either the mobile check or the fixed-line check. When both
        /// fail, one generic format message replaces whatever the two checks wrote.
        /// </summary>
        public static bool CheckPhone(string number, bool allowEmpty,out string message)
        {
            message = "";
            // Because of the short circuit, the fixed-line check runs only when the mobile check
            // fails. An empty value with allowEmpty already succeeds in CheckMobile.
            if (CheckMobile(number, allowEmpty, out message) || CheckTelephoneComplete(number, allowEmpty, out message))
                return true;
            else {
                message = "格式不正确，请输入电话号码！";
                return false;
            }
        }
        public static bool CheckTelephoneComplete(string number, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(number))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入电话号码！";
                    return false;
                    }
            }
            // Allows an optional 3–4 digit area code, an optional hyphen, a 3–8 digit number, then
            // an optional hyphen and a 1–5 digit extension. For example, "010-12345678-123" and
            // "12345678" both match.
            if (!Regex.IsMatch(number, @"^(\d{3,4})?(-)?\d{3,8}(-)?(\d{1,5})?$"))
            {
                message = "格式不正确，请输入电话号码！";
                return false;
            }
            return true;
        }
        public static bool CheckEmail(string source, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(source))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入邮箱！";
                    return false;
                }
            }
            // Allows surrounding spaces, a local part of letters, digits, '_' or '-' with optional
            // dot-separated segments, and a domain of one or more dotted labels ending in 2–5 word
            // characters.
            if (!Regex.IsMatch(source, @"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$"))
            {
                message = "格式不正确，请输入邮箱！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true only when keyword contains every character in checkCharacters. An empty set
        /// of characters therefore always passes, and the order and repetition of characters do not
        /// matter.
        /// </summary>
        public static bool CheckKeyword(string keyword, IEnumerable<char> checkCharacters)
        {
            foreach (var character in checkCharacters)
            {
                if (!keyword.Contains(character))
                    return false;
            }
            return true;
        }
        public static bool CheckMobile(string mobile, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(mobile))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入手机号码！";
                    return false;
                }
            }
            // Requires exactly 11 digits: one of the listed three-digit prefixes followed by eight
            // more digits. Separators, spaces and a leading country code all fail.
            if (!Regex.IsMatch(mobile, @"^(134|135|136|137|138|139|147|150|151|152|157|158|159|172|178|182|183|184|187|188|130|131|132|145|155|156|166|171|175|176|185|186|133|149|153|173|177|180|181|189|198|199|170)[0-9]{8}$"))
            {
                message = "格式不正确，请输入手机号码！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks only for presence; any non-blank code passes.
        /// </summary>
        public static bool CheckCheckCode(string checkCode, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(checkCode))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入验证码！";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Splits on both the ASCII comma and the full-width comma, drops blank pieces, trims the
        /// rest and collapses entries that differ only in case. For example, "a, B，b,,c" yields
        /// three entries: a, B and c.
        /// </summary>
        public static List<string> GetProductKeywords(string keywords)
        {
            if (string.IsNullOrEmpty(keywords)) return new List<string>();
            return keywords.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }
        /// <summary>
        /// Keeps only keywords whose GB2312 encoding fits within Const.MaxKeywordByteCount bytes.
        /// In that encoding an ASCII character takes one byte and a Chinese character takes two, so
        /// "ab中" counts as 4 bytes.
        /// </summary>
        public static List<string> GetFilteredProductKeywords(List<string> keywordList)
        {
            if (keywordList == null) return new List<string>();
            var encoding = Encoding.GetEncoding("GB2312");
            return keywordList.Where(p => encoding.GetByteCount(p) <= Const.MaxKeywordByteCount).ToList();
        }
        /// <summary>
        /// Splits text into paragraphs wherever two or more '\n' appear with no visible character
        /// between them. Leading and trailing whitespace of each paragraph is dropped, and inner
        /// whitespace runs are kept.
        /// </summary>
        public static List<string> GetParagraphList(string intro)
        {
            var paragraphList = new List<string>();
            if (string.IsNullOrWhiteSpace(intro))
            {
                return paragraphList;
            }
            var paragraphBuilder = new StringBuilder();
            // foundFirstChar stops whitespace before a paragraph's first visible character from
            // being recorded, so paragraphs never start with blanks.
            bool foundFirstChar = false;
            // Marks where a pending whitespace run began. The run is copied only when a visible
            // character follows it, which drops trailing whitespace.
            int startOfContinuousWhiteSpaceIndex = -1;
            // Counts '\n' since the last visible character; spaces between newlines do not reset
            // it, so "a\n \nb" still gives two paragraphs.
            int newLineCount = 0;
            for (int i = 0; i < intro.Length; i++)
            {
                var character = intro[i];
                // Line-break characters are never copied on their own. "a\nb" becomes the single
                // paragraph "ab", while in "a \nb" the space starts a run and the copied run keeps
                // the newline, giving "a \nb".
                if (character == '\r' || character == '\n')
                {
                    if (character == '\n')
                    {
                        newLineCount++;
                    }
                    if (newLineCount >= 2)
                    {
                        foundFirstChar = false;
                        if (paragraphBuilder.Length > 0)
                        {
                            paragraphList.Add(paragraphBuilder.ToString());
                            paragraphBuilder.Clear();
                            // Resets the run start so whitespace recorded before the break does
                            // not leak into the next paragraph.
                            startOfContinuousWhiteSpaceIndex = -1;
                        }
                    }
                    continue;
                }
                if (char.IsWhiteSpace(character))
                {
                    if (foundFirstChar && startOfContinuousWhiteSpaceIndex < 0)
                    {
                        startOfContinuousWhiteSpaceIndex = i;
                    }
                    continue;
                }
                newLineCount = 0;
                foundFirstChar = true;
                if (startOfContinuousWhiteSpaceIndex > -1)
                {
                    // Copies the whole whitespace run plus the current character in one step. For
                    // example, a run starting at index 1 with the visible character at index 3
                    // copies 3 characters.
                    paragraphBuilder.Append(intro.Substring(startOfContinuousWhiteSpaceIndex, i - startOfContinuousWhiteSpaceIndex + 1));
                    startOfContinuousWhiteSpaceIndex = -1;
                    continue;
                }
                paragraphBuilder.Append(character);
            }
            if (paragraphBuilder.Length > 0)
                paragraphList.Add(paragraphBuilder.ToString());

            return paragraphList;
        }
        /// <summary>
        /// Unlike the other checks, emptiness uses IsNullOrEmpty, so a whitespace-only password
        /// counts as entered. The 6–12 limit counts UTF-16 characters and applies only when
        /// checkLength is set.
        /// </summary>
        public static bool CheckPassword(string password, bool checkLength, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrEmpty(password))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入密码！";
                    return false;
                }
            }
            if (checkLength)
            {
                if (password.Length < 6 || password.Length > 12)
                {
                    message = "密码长度为 6-12 位！";
                    return false;
                }
            }
            return true;
        }
        public static bool CheckAreaCode(string code, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(code))
            {
                if (allowEmpty) return true;
                else
                {
                    message = "请输入区号！";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Validates a local fixed-line number without area code. It must be 7–8 digits, not all
        /// the same digit, not starting with 0, 1 or 9, and not one of the listed ascending or
        /// descending runs. For example, "2222222" fails on repetition and "23456789" passes.
        /// </summary>
        public static bool CheckTel(string tel, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(tel))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入电话号码！";
                    return false;
                }
            }
            if (!Regex.IsMatch(tel, @"^\d{7,8}$"))
            {
                message = "格式不正确，请输入电话号码！";
                return false;
            }
            // Looks for a single repeated digit; the regex above guarantees at least seven digits,
            // so tel[0] exists.
            var first = tel[0];
            bool repeat = true;
            for (int i = 1; i < tel.Length; i++)
            {
                if (tel[i] != first)
                {
                    repeat = false;
                    break;
                }
            }
            if (repeat)
            {
                message = "格式不正确，请输入电话号码！";
                return false;
            }
            if (new string[] { "0", "1", "9" }.Any(p => tel.StartsWith(p)))
             {
                 message = "格式不正确，请输入电话号码！";
                 return false;
             }
            if (new string[] { "1234567", "12345678", "7654321", "87654321" }.Contains(tel))
            {
                message = "格式不正确，请输入电话号码！";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts 1–5 ASCII-range digits as checked by \d; leading zeros are allowed.
        /// </summary>
        public static bool CheckExtension(string extension, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(extension))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入分机号！";
                    return false;
                }
            }
            if (!Regex.IsMatch(extension, @"^\d{1,5}$"))
            {
                message = "格式不正确，请输入分机号！";
                return false;
            }
            return true;
        }
        public static bool CheckQQ(string qq, bool allowEmpty, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(qq))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入QQ号！";
                    return false;
                }
            }
            // Requires 5–15 digits with no leading zero.
            if (!Regex.IsMatch(qq, @"^[1-9]\d{4,14}$"))
            {
                message = "格式不正确，请输入QQ号！";
                return false;
            }
            return true;
        }
        public static bool CheckUrl(string url, bool allowEmpty, bool requireSchema, out string message)
        {
            message = "";
            if (string.IsNullOrWhiteSpace(url))
            {
                if (allowEmpty) return true; else
                {
                    message = "请输入网址！";
                    return false;
                }
            }
            // Both patterns require a host of at least two dot-separated labels and limit the
            // final character of any path or query. When requireSchema is false the http, https or
            // ftp prefix becomes optional, so "a.b" passes only then.
            var pattern = requireSchema ? @"^(http|ftp|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,?^=%&:/~\+#]*[\w\-\?^=%&/~\+#])?$" : @"^((http|ftp|https):\/\/)?[\w\-_]+(\.[\w\-_]+)+([\w\-\.,?^=%&:/~\+#]*[\w\-\?^=%&/~\+#])?$";
            if (!Regex.IsMatch(url, pattern))
            {
                message = "格式不正确，请输入网址！";
                return false;
            }
            return true;

        }
        /// <summary>
        /// Strips every Unicode whitespace character, including inner spaces and line breaks, and
        /// returns "" for null or blank input.
        /// </summary>
        public static string RemoveWhiteSpace(string source)
        {
            if(string.IsNullOrWhiteSpace(source))
            {
                return "";
            }
            var builder=new StringBuilder();

            foreach (var character in source)
            {
                if (!char.IsWhiteSpace(character))
                {
                    builder.Append(character);
                }
            }

            return builder.ToString();
        }
        /// <summary>
        /// Counts characters from the first to the last visible character, excluding any '\r' or
        /// '\n' in between. For example, "  a b\r\nc  " gives 3.
        /// </summary>
        public static int GetTextLengthWithTrimedAndNewLineRemoved(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            var length = 0;
            var countinuousWhiteSpaceCount = 0;
            var isTextBodyStarted = false;
            foreach (var character in text)
            {
                if (char.IsWhiteSpace(character))
                {
                    // Line breaks are skipped outright, while other whitespace after the text
                    // starts is held back and added only when a later visible character confirms
                    // it is inner whitespace.
                    if (isTextBodyStarted && character != '\r' && character != '\n')
                    {
                        countinuousWhiteSpaceCount++;
                    }
                    continue;
                }
                if (isTextBodyStarted)
                {
                    length += countinuousWhiteSpaceCount + 1;
                    countinuousWhiteSpaceCount = 0;
                    continue;
                }
                isTextBodyStarted = true;
                length++;
            }
            return length;
        }
        /// <summary>
        /// Same trimmed count as above, but inner line breaks count too. For example, "  a b\r\nc
        /// " gives 5.
        /// </summary>
        public static int GetTextLengthWithTrimed(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            var length = 0;
            var countinuousWhiteSpaceCount = 0;
            var isTextBodyStarted = false;
            foreach (var character in text)
            {
                if (char.IsWhiteSpace(character))
                {
                    if (isTextBodyStarted)
                    {
                        countinuousWhiteSpaceCount++;
                    }
                    continue;
                }
                if (isTextBodyStarted)
                {
                    length += countinuousWhiteSpaceCount + 1;
                    countinuousWhiteSpaceCount = 0;
                    continue;
                }
                isTextBodyStarted = true;
                length++;
            }
            return length;
        }
        /// <summary>
        /// Applies the same split, trim and case-insensitive de-duplication as GetProductKeywords,
        /// then rejoins with ASCII commas. For example, "a，b, A" becomes "a,b".
        /// </summary>
        public static string GetKeywordsWithNormalizedComma(string source)
        {
            if(string.IsNullOrWhiteSpace(source)) return "";
            return string.Join(",", source.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).
                Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).
                Distinct(StringComparer.OrdinalIgnoreCase).ToArray());
        }


        /// <summary>
        /// The request address comes from formatting the Util.DecryptString result of a Const
        /// template with the raw keywords. Any exception ends the fetch and returns whatever was
        /// collected so far, so callers never see an error.
        /// </summary>
        static List<string> GetBaiduSuggestion(string keywords)
        {
            List<string> result = new List<string>();
            try
            {
                var response = HttpClientHelper.GetResponse(string.Format(Util.DecryptString(Const.BaiduKeywordRecomendAddress), keywords));
                // Strips a callback wrapper by taking the text between the first '(' and the last
                // ')', leaving plain JSON whose "s" array holds the suggestion strings.
                if (response.StartsWith("("))
                {
                    var index = response.IndexOf('(');
                    var lastIndex = response.LastIndexOf(')');
                    response = response.Substring(index + 1, lastIndex - index - 1);
                }
                dynamic json = JsonConvert.DeserializeObject(response);
                var list = json.s;
                foreach (dynamic item in list)
                {
                    result.Add(item.Value);
                }
            }
            catch (Exception)
            {

            }
            return result;
        }
        static List<string> GetSougouSuggestion(string keywords)
        {
            List<string> result = new List<string>();
            try
            {
                // Same template and error-swallowing pattern as the fetcher above; the response is
                // a callback call whose JSON array is followed by further arguments.
                var response = HttpClientHelper.GetResponse(string.Format(Util.DecryptString(Const.SougouKeywordRecomendAddress), keywords));
                if (response.StartsWith("window"))
                {
                    var index = response.IndexOf('(');
                    // Cutting at the last comma keeps only the first argument, which is a JSON
                    // array whose element at index 1 is the suggestion list.
                    var lastIndex = response.LastIndexOf(','); // ','is not a typo
                    response = response.Substring(index + 1, lastIndex - index - 1);
                }
                dynamic json = JsonConvert.DeserializeObject(response);
                var list = json[1];
                foreach (dynamic item in list)
                {
                    result.Add(item.Value);
                }
            }
            catch (Exception)
            {

            }
            return result;
        }
        static List<string> Get360Suggestion(string keywords)
        {
            List<string> result = new List<string>();
            try
            {
                // Uses WebRequestHelper with GB2312 decoding instead of HttpClientHelper; each
                // entry of "result" carries its text in a "word" property.
                dynamic json = JsonConvert.DeserializeObject(WebRequestHelper.Get(string.Format(Util.DecryptString(Const._360KeywordRecomendAddress), keywords), "", Encoding.GetEncoding("GB2312")));
                var list = json.result;
                foreach (dynamic item in list)
                {
                    result.Add(item.word.Value);
                }
            }
            catch (Exception)
            {

            }
            return result;
        }
        static List<string> GetTaobaoSuggestion(string keywords)
        {
            List<string> result = new List<string>();
            try
            {
                // Each entry of "result" is itself an array whose first element is the suggestion
                // text.
                dynamic json = JsonConvert.DeserializeObject(HttpClientHelper.GetResponse(string.Format(Util.DecryptString(Const.TaobaoKeywordRecomendAddress), keywords)));
                var list = json.result;
                foreach (dynamic item in list)
                {
                    result.Add(item[0].Value);
                }
            }
            catch (Exception)
            {

            }
            return result;
        }
        /// <summary>
        /// Starts the four fetchers at once and waits at most 5000 ms in total. It then keeps
        /// suggestions that contain the input, ignoring case, and returns them sorted by length and
        /// then alphabetically, with the input optionally placed first.
        /// </summary>
        public static List<string> GetSuggestion(string keywords,bool includeInputKeywords=true)
        {
            // The tasks are created unstarted so all four can be started together just before the
            // shared wait.
            var tasks = new Task<List<string>>[]{ 
            new Task<List<string>>(()=>GetBaiduSuggestion(keywords)),
            new Task<List<string>>(()=>GetSougouSuggestion(keywords)),
            new Task<List<string>>(()=>Get360Suggestion(keywords)),
            new Task<List<string>>(()=>GetTaobaoSuggestion(keywords))
            };

            foreach (var task in tasks) task.Start();
            // WaitAll returns after the timeout even if some fetchers are still running; those
            // tasks are then skipped below and their results are never read.
            Task.WaitAll(tasks, 5000);

            List<string> result = new List<string>();
            foreach (var task in tasks)
            {
                if (task.IsCompleted)
                {
                    foreach (var item in task.Result)
                    {
                        // Regex.Escape makes the input a literal substring, so characters such as
                        // '+' or '.' in keywords are not treated as pattern syntax.
                        if (Regex.IsMatch(item, Regex.Escape(keywords), RegexOptions.IgnoreCase))
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            // For example, with input "abc" and the suggestions "abcd", "ABC" and "abc x", the
            // sorted list is "ABC", "abcd", "abc x". With includeInputKeywords, "abc" is then
            // inserted ahead of "ABC", because the input is added after de-duplication.
            result = result.Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(p => p.Length).ThenBy(p => p).ToList();
            if (includeInputKeywords)
                result.Insert(0, keywords);
            return result;
        }

        /// <summary>
        /// Maps an InformationSearchType value to an icon resource path in the Main assembly and
        /// its display width and height. Unknown values leave "" and zeros, so callers can test
        /// iconPath for emptiness.
        /// </summary>
        public static void GetSearchEngineDisplayInfo(int searchType, out string iconPath, out int iconWidth, out int iconHeight)
        {
            iconPath = "";
            iconWidth = 0;
            iconHeight = 0;

            switch (searchType)
            {
                case (int)InformationSearchType.Baidu:
                    iconPath = "/Main;component/images/keywords/百度.png";
                    iconWidth = 79;
                    iconHeight = 28;
                    break;
                case (int)InformationSearchType.BaiduMobile:
                    iconPath = "/Main;component/images/keywords/百度手机.png";
                    iconWidth = 79;
                    iconHeight = 26;
                    break;
                case (int)InformationSearchType._360:
                    iconPath = "/Main;component/images/keywords/360.png";
                    iconWidth = 76;
                    iconHeight = 19;
                    break;
                case (int)InformationSearchType._360Mobile:
                    iconPath = "/Main;component/images/keywords/360手机.png";
                    iconWidth = 80;
                    iconHeight = 24;
                    break;
                case (int)InformationSearchType.Sougou:
                    iconPath = "/Main;component/images/keywords/搜狗-.png";
                    iconWidth = 78;
                    iconHeight = 19;
                    break;
                case (int)InformationSearchType.SougouMobile:
                    iconPath = "/Main;component/images/keywords/搜狗手机.png";
                    iconWidth = 80;
                    iconHeight = 24;
                    break;
            }
        }

        /// <summary>
        /// Gives the same mapping keyed by the search engine's display label instead of the numeric
        /// type. The paths and sizes must stay identical to the int overload above, and unknown
        /// labels leave "" and zeros.
        /// </summary>
        public static void GetSearchEngineDisplayInfo(string searchType, out string iconPath, out int iconWidth, out int iconHeight)
        {
            iconPath = "";
            iconWidth = 0;
            iconHeight = 0;

            switch (searchType)
            {
                case "百度PC搜索":
                    iconPath = "/Main;component/images/keywords/百度.png";
                    iconWidth = 79;
                    iconHeight = 28;
                    break;
                case "百度手机搜索":
                    iconPath = "/Main;component/images/keywords/百度手机.png";
                    iconWidth = 79;
                    iconHeight = 26;
                    break;
                case "360PC搜索":
                    iconPath = "/Main;component/images/keywords/360.png";
                    iconWidth = 76;
                    iconHeight = 19;
                    break;
                case "360手机搜索":
                    iconPath = "/Main;component/images/keywords/360手机.png";
                    iconWidth = 80;
                    iconHeight = 24;
                    break;
                case "搜狗PC搜索":
                    iconPath = "/Main;component/images/keywords/搜狗-.png";
                    iconWidth = 78;
                    iconHeight = 19;
                    break;
                case "搜狗手机搜索":
                    iconPath = "/Main;component/images/keywords/搜狗手机.png";
                    iconWidth = 80;
                    iconHeight = 24;
                    break;
            }
        }
        /// <summary>
        /// Builds a results-page address for the search type by appending the keyword as given,
        /// without URL encoding. An unknown type returns "".
        /// </summary>
        public static string GetSearchUrl(int type, string keyword)
        {
            string url = "";
            switch (type)
            {
                case (int)InformationSearchType.Baidu:
                    url = "https://www.baidu.com/s?wd=" + keyword;
                    break;
                case (int)InformationSearchType.BaiduMobile:
                    url = "https://wap.baidu.com/s?word=" + keyword;
                    break;
                case (int)InformationSearchType.Sougou:
                    url = "https://www.sogou.com/web?query=" + keyword;
                    break;
                case (int)InformationSearchType.SougouMobile:
                    url = "https://wap.sogou.com/web/searchList.jsp?keyword=" + keyword;
                    break;
                case (int)InformationSearchType._360:
                    url = "http://www.so.com/s?q=" + keyword;
                    break;
                case (int)InformationSearchType._360Mobile:
                    url = "http://m.so.com/s?q=" + keyword;
                    break;

            }
            return url;
        }
    }
}
