using System;
using System.Collections.Generic;
using System.IO;
using MarketingPlatform.Client.CommandLineParser;
using MarketingPlatform.Client.Common;
using Xunit;

namespace MarketingPlatform.Client.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// The switches as Launcher.ParseArguments registers them. The switch objects are
        /// process-wide singletons, so their values are cleared first.
        /// </summary>
        private static void Parse(params string[] args)
        {
            var switches = new SortedDictionary<string, CommandLineSwitch>
            {
                { LoggedSwitch.Switch.Name, LoggedSwitch.Switch },
                { UpdatedSwitch.Switch.Name, UpdatedSwitch.Switch },
                { RestartedSwitch.Switch.Name, RestartedSwitch.Switch }
            };
            // The switches keep their values between calls. Without this clear, the second Parse
            // in the first test would still see /l from the first call.
            foreach (var item in switches.Values)
            {
                item.Values.Clear();
            }
            CommandLineParser.CommandLineParser.ParseArgumentsIntoSwitches(args, switches);
        }

        [Fact]
        public void Switches_AreFoundWithSlashOrDashInAnyCase()
        {
            Parse("/l", "-U", "/r");
            Assert.True(LoggedSwitch.Switch.HasValueAdded);
            Assert.True(UpdatedSwitch.Switch.HasValueAdded);
            Assert.True(RestartedSwitch.Switch.HasValueAdded);

            Parse("/r");
            Assert.False(LoggedSwitch.Switch.HasValueAdded);
            Assert.True(RestartedSwitch.Switch.HasValueAdded);
        }

        [Fact]
        public void Switches_UnknownSwitchesAndBareValuesAreIgnored()
        {
            // "ucd" and "l" have no indicator, so they are bare values. "/x" and "-d:1" name
            // switches that are not registered.
            Parse("/x", "ucd", "-d:1", "l");
            Assert.False(LoggedSwitch.Switch.HasValueAdded);
            Assert.False(UpdatedSwitch.Switch.HasValueAdded);
            Assert.False(RestartedSwitch.Switch.HasValueAdded);
        }

        [Fact]
        public void Switches_LoneIndicatorOrLeadingDelimiterIsRejected()
        {
            Assert.Throws<ApplicationException>(() => Parse("/"));
            Assert.Throws<ApplicationException>(() => Parse("-"));
            // A delimiter straight after the indicator leaves an empty switch name.
            Assert.Throws<ApplicationException>(() => Parse("/:l"));
        }

        [Fact]
        public void ConfigManager_SaveKeepsTheLiveTokenForTheNextStart()
        {
            // Save overwrites the shared config file, so its text is kept here and written back in
            // finally for the tests that follow.
            var original = File.ReadAllText(ConfigManager.FileName);
            // LastToken is static. The old token is put back so later tests start with what they
            // had.
            var token = HttpClientHelper.LastToken;
            try
            {
                HttpClientHelper.LastToken = "MTAyNAlhYmM=";
                ConfigManager.Save();
                ConfigManager.Refresh();
                Assert.Equal("MTAyNAlhYmM=", ConfigManager.LastToken);
                Assert.Equal(TimeSpan.FromHours(4), ConfigManager.RestartTime);
            }
            finally
            {
                HttpClientHelper.LastToken = token;
                File.WriteAllText(ConfigManager.FileName, original);
                ConfigManager.Refresh();
            }
        }
    }
}
