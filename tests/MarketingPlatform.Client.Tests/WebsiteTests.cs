using System;
using MarketingPlatform.Client.Website;
using Xunit;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// The product list's actions per state, a rule the Website content pages rest on that loads without WPF.
    /// </summary>
    public class WebsiteTests
    {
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
