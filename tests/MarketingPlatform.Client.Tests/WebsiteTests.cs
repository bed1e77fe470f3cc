using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using MarketingPlatform.Client;
using MarketingPlatform.Client.Website;
using Xunit;

namespace MarketingPlatform.Client.Tests
{
    /// <summary>
    /// Rules the Website content pages rest on that load without WPF: the list rows' change
    /// notifications after a toggle, and the add/edit dialogs' validation (IDataErrorInfo).
    /// </summary>
    public class WebsiteTests
    {
        static readonly Assembly Main = typeof(ViewModelBase).Assembly;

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
        /// The Website add/edit dialogs have no field rules yet: with validation switched on every
        /// bound field passes, HasError stays false, so OK always goes on to save (server messages
        /// are the only check).
        /// </summary>
        [Fact]
        public void AddDialogs_ReportNoFieldError_WhenValidating()
        {
            var names = new[]
            {
                "BannerAddDialogViewModel", "ChannelCooperationAddDialogViewModel", "EnterpriseInfoViewModel",
                "FriendlyLinkAddDialogViewModel", "NewsSourceAddDialogViewModel", "OnlineCustomServiceAddDialogViewModel",
                "ProductCategoryAddDialogViewModel", "SolutionAddDialogViewModel", "SubEnterpriseAddDialogViewModel",
                "SuccessfulCaseAddDialogViewModel", "NewsAddDialogViewModel", "ServiceAddDialogViewModel"
            };
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var name in names)
            {
                var type = Main.GetType("MarketingPlatform.Client.Website." + name, true);
                var vm = (IDataErrorInfo)Activator.CreateInstance(type, true);
                type.GetProperty("ShouldValidate", any).SetValue(vm, true);
                foreach (var p in type.GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                {
                    Assert.Equal("", vm[p.Name]);
                }
                Assert.Equal("", vm.Error);
                Assert.False((bool)type.GetProperty("HasError").GetValue(vm), name);
            }
        }
    }
}
