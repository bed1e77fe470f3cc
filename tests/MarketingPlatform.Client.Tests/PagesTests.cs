using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MarketingPlatform.Client.Model;
using MarketingPlatform.Client.Seo;
using Xunit;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// BusinessHelper's field checks and keyword handling, and the home score total.
    /// </summary>
    public class PagesTests
    {
        /// <summary>
        /// This delegate matches the BusinessHelper checks, so their method groups convert to it
        /// directly.
        /// </summary>
        private delegate bool Check(string value, bool allowEmpty, out string message);

        /// <summary>
        /// Runs one check and gives its message, or null when it accepts.
        /// </summary>
        private static string Run(Check check, string value, bool allowEmpty = false)
        {
            string message;
            bool ok = check(value, allowEmpty, out message);
            // The result and the message must agree: true comes with an empty message, false with
            // a non-empty one.
            Assert.Equal(ok, message == "");
            return ok ? null : message;
        }

        [Fact]
        public void CheckMobile_AcceptsKnownPrefixesOnly()
        {
            Assert.Null(Run(BusinessHelper.CheckMobile, "13812345678"));
            Assert.Equal("格式不正确，请输入手机号码！", Run(BusinessHelper.CheckMobile, "12012345678"));
            Assert.Equal("格式不正确，请输入手机号码！", Run(BusinessHelper.CheckMobile, "1381234567"));
            // A value of spaces counts as missing. With allowEmpty it passes.
            Assert.Equal("请输入手机号码！", Run(BusinessHelper.CheckMobile, " "));
            Assert.Null(Run(BusinessHelper.CheckMobile, " ", true));
        }

        [Fact]
        public void CheckTel_RejectsRepeatedSequentialAndBadFirstDigits()
        {
            Assert.Null(Run(BusinessHelper.CheckTel, "23456789"));
            // These fail, in order: six digits; a letter; one repeated digit; a leading 1; a
            // leading 0; a leading 9; seven digits counting down.
            foreach (var tel in new[] { "123456", "2345678a", "22222222", "12345678", "02345678", "92345678", "7654321" })
            {
                Assert.Equal("格式不正确，请输入电话号码！", Run(BusinessHelper.CheckTel, tel));
            }
            Assert.Equal("请输入电话号码！", Run(BusinessHelper.CheckTel, ""));
            Assert.Null(Run(BusinessHelper.CheckTel, null, true));
        }

        [Fact]
        public void CheckQQ_TakesFiveToFifteenDigitsNotStartingWithZero()
        {
            Assert.Null(Run(BusinessHelper.CheckQQ, "10001"));
            Assert.Null(Run(BusinessHelper.CheckQQ, "123456789012345"));
            // Four digits is one under the minimum of five.
            Assert.Equal("格式不正确，请输入QQ号！", Run(BusinessHelper.CheckQQ, "1000"));
            Assert.Equal("格式不正确，请输入QQ号！", Run(BusinessHelper.CheckQQ, "01234567"));
            Assert.Equal("请输入QQ号！", Run(BusinessHelper.CheckQQ, ""));
            Assert.Null(Run(BusinessHelper.CheckQQ, "", true));
        }

        [Fact]
        public void CheckPassword_ChecksSixToTwelveCharactersOnlyWhenAsked()
        {
            Check withLength = (string v, bool e, out string m) => BusinessHelper.CheckPassword(v, true, e, out m);
            Check anyLength = (string v, bool e, out string m) => BusinessHelper.CheckPassword(v, false, e, out m);

            Assert.Null(Run(withLength, "123456"));
            Assert.Null(Run(withLength, "123456789012"));
            Assert.Equal("密码长度为 6-12 位！", Run(withLength, "12345"));
            Assert.Equal("密码长度为 6-12 位！", Run(withLength, "1234567890123"));
            Assert.Null(Run(anyLength, "1"));
            // Only an empty password is missing: spaces count as characters.
            Assert.Equal("请输入密码！", Run(anyLength, ""));
            Assert.Equal("密码长度为 6-12 位！", Run(withLength, "   "));
            // Null with allowEmpty passes even when the length is checked.
            Assert.Null(Run(withLength, null, true));
        }

        [Fact]
        public void CheckCheckCode_OnlyRequiresAValue()
        {
            Assert.Null(Run(BusinessHelper.CheckCheckCode, "x"));
            Assert.Equal("请输入验证码！", Run(BusinessHelper.CheckCheckCode, " "));
            Assert.Null(Run(BusinessHelper.CheckCheckCode, " ", true));
        }

        [Fact]
        public void Keywords_AreSplitOnBothCommasTrimmedAndDeduplicatedIgnoringCase()
        {
            // The input splits on both the ASCII and the full-width comma. Pieces are trimmed and
            // empty ones are dropped. "b" and "A" are dropped as case-insensitive repeats, so the
            // first spelling stays. The inner space of "c d" is kept.
            Assert.Equal("a,B,c d", BusinessHelper.GetKeywordsWithNormalizedComma(" a ，B,, b ,c d,A"));
            Assert.Equal("", BusinessHelper.GetKeywordsWithNormalizedComma(" "));

            Assert.Equal(new[] { "a", "B", "c d" }, BusinessHelper.GetProductKeywords(" a ，B,, b ,c d,A"));
            Assert.Empty(BusinessHelper.GetProductKeywords(null));

            // The length limit counts GB2312 bytes: a Chinese character is two.
            int max = Const.MaxKeywordByteCount;
            // max 'a's fill the limit exactly, and max/2 Chinese characters take at most max
            // bytes. One more of either goes over, so only items 0 and 2 remain.
            var keywords = new List<string> { new string('a', max), new string('a', max + 1), new string('中', max / 2), new string('中', max / 2 + 1) };
            Assert.Equal(new[] { keywords[0], keywords[2] }, BusinessHelper.GetFilteredProductKeywords(keywords));
            Assert.Empty(BusinessHelper.GetFilteredProductKeywords(null));
        }

        [Fact]
        public void ModelRules_TotalScore()
        {
            var score = new UserScoreModel { Login = 5, CompanyCertification = 1, RefreshRanking = 2, DiamondService = 3, DiamondProduct = 4, DiamondIntroduction = 5, KeywordsService = 6, KeywordsProduct = 7, KeywordsIntroduction = 8, Platform = 10, Ranking = 100, MaxPlatformCount = 50 };
            // 51 equals Login through Platform summed: 5 + (1+2+…+8) + 10. With these values,
            // Ranking and MaxPlatformCount add nothing.
            Assert.Equal(51, score.Total);
        }

        [Fact]
        public void TaskInfoViewModel_ValidatesOnlyWhenAskedAndKeepsTheFirstError()
        {
            var vm = new TaskInfoViewModel { Website = "www.example.com" };
            IDataErrorInfo info = vm;
            // Until ShouldValidate is set, even a malformed website reports no error.
            Assert.Equal("", info["Website"]);

            vm.ShouldValidate = true;
            Assert.Equal("“搜索引擎”是必选项！", info["HasSearchEngine"]);
            Assert.Equal("“网站域名”格式不正确", info["Website"]);
            Assert.Equal("“关键词”是必填项！", info["Keywords"]);
            Assert.True(vm.HasError);
            // The search engine error is reported first even though Website and Keywords also
            // fail.
            Assert.Equal("“搜索引擎”是必选项！", vm.FirstErrorMessage);

            vm.Reset();
            vm.HasSearchEngine = true;
            // Without the scheme the same host fails the format check.
            vm.Website = "http://www.example.com";
            vm.Keywords = "k";
            Assert.True(new[] { "HasSearchEngine", "Website", "Keywords" }.All(p => info[p] == ""));
            Assert.False(vm.HasError);
        }
    }
}
