using System;
using System.Data;
using System.IO;
using System.Text;
using MarketingPlatform.Client;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using Xunit;

// The client keeps its session in statics (HttpClientHelper, Service.UserId), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MarketingPlatform.Client.Tests
{
    public class ShellTests
    {
        [Fact]
        public void ConstInitializeAppliesServerSettingsAndTakesTheUserIdFromTheToken()
        {
            HttpClientHelper.LastToken = Convert.ToBase64String(Encoding.UTF8.GetBytes("1024\tabc"));

            Const.Initialize(JObject.Parse("{\"MaxKeywordCountSite\": 123, \"MaxKeywordByteCount\": \"60\", \"Unknown\": 1}"));

            Assert.Equal(123, Const.MaxKeywordCountSite);
            Assert.Equal(60, Const.MaxKeywordByteCount);
            Assert.Equal(20000, Const.MaxKeywordCountKeywords);
            Assert.Equal(1024, Service.UserId);

            // A token with no user id keeps the last one.
            HttpClientHelper.LastToken = Convert.ToBase64String(Encoding.UTF8.GetBytes("abc"));
            Const.Initialize(null);
            Assert.Equal(1024, Service.UserId);
        }

        [Fact]
        public void OEMInfoGivesTheAgentItsOwnIcons()
        {
            MarketingPlatform.Client.Common.OEM.Initialize(5);

            Assert.Equal("/Main;component/images/index/logo_oem1.png", OEMInfo.MainWindowTitleIcon);
            Assert.Equal("/Main;component/images/about_oem1.png", OEMInfo.AboutUsIcon);
        }

        [Fact]
        public void NPOIHelperExportWritesTheHeaderAndTheRows()
        {
            var table = new DataTable();
            table.Columns.Add("网址");
            table.Columns.Add("排名页数");
            table.Rows.Add("www.example.com", "2");
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");

            NPOIHelper.Export(table, "官网排名", file);

            using (var stream = File.OpenRead(file))
            {
                var sheet = new HSSFWorkbook(stream).GetSheet("官网排名");
                Assert.Equal("网址", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("2", sheet.GetRow(1).GetCell(1).StringCellValue);
                Assert.Equal(1, sheet.LastRowNum);
            }
            File.Delete(file);
        }
    }
}
