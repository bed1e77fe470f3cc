using System;
using System.Collections.Generic;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Website;
using Xunit;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// Rules the Website content pages rest on that load without WPF: the list rows' change
    /// notifications after a toggle, and the product list's actions per state.
    /// </summary>
    public class WebsiteTests
    {
        /// <summary>
        /// After 启用/禁用 a list page flips Status and rewrites the two texts; the grid binds the
        /// texts, so they (and not Status) must raise PropertyChanged.
        /// </summary>
        [Fact]
        public void ListRows_NotifyTheStatusTexts_NotTheStatus()
        {
            var rows = new ViewModelBase[]
            {
                new BannerRecord(), new ChannelCooperationRecord(), new ColumnRecord(), new FriendlyLinkRecord(),
                new OnlineCustomServiceRecord(), new ServiceRecord(), new SolutionRecord(), new SuccessfulCaseRecord(),
                new NewsRecord(), new ProductCategoryRecord(), new RecruitmentRecord()
            };
            foreach (var row in rows)
            {
                var raised = new List<string>();
                row.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
                var type = row.GetType();
                type.GetProperty("Status").SetValue(row, Status.Disabled);
                type.GetProperty("StatusDescription").SetValue(row, Status.Disabled.GetDesc());
                type.GetProperty("OperationChangeEnableText").SetValue(row, "启用");
                Assert.Equal(new[] { "StatusDescription", "OperationChangeEnableText" }, raised);
            }
        }

        /// <summary>
        /// The product list offers each product the actions of its state: edit unless it waits for
        /// audit, recall while it waits, delete when unsubmitted or rejected, release options, pause
        /// and continue for live and paused products.
        /// </summary>
        [Fact]
        public void ProductRecords_OfferTheActionsOfTheirState()
        {
            Func<ProductStatus, string> actions = status =>
            {
                var r = new ProductRecordInfo { Status = status };
                return (r.CanEdit ? "E" : "") + (r.CanRecall ? "R" : "") + (r.CanDelete ? "D" : "") +
                       (r.CanSetReleaseOption ? "O" : "") + (r.CanSuspend ? "S" : "") + (r.CanContinue ? "C" : "");
            };
            Assert.Equal("ED", actions(ProductStatus.Unsubmit));
            Assert.Equal("R", actions(ProductStatus.ToAudit));
            Assert.Equal("ED", actions(ProductStatus.Failure));
            Assert.Equal("EOS", actions(ProductStatus.Success));
            Assert.Equal("EOC", actions(ProductStatus.Suspension));
        }
    }
}
