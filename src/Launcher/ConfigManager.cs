using Newtonsoft.Json;
using System;
using System.IO;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The settings file MarketingPlatform.Client.settings.json beside the exe. It loads itself on
    /// first use, so settings read before Refresh() come from the file too.
    /// </summary>
    public static class ConfigManager
    {
        private class Settings
        {
            public string PrefixUrl { get; set; }
            public string LastToken { get; set; }
            public TimeSpan RestartTime { get; set; }
        }

        private static Settings _Settings;

        static ConfigManager()
        {
            Refresh();
        }

        public static string FileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MarketingPlatform.Client.settings.json"); }
        }

        public static string PrefixUrl
        {
            get { return _Settings.PrefixUrl; }
        }

        public static string LastToken
        {
            get { return _Settings.LastToken; }
        }

        public static TimeSpan RestartTime
        {
            get { return _Settings.RestartTime; }
        }

        public static void Refresh()
        {
            _Settings = (File.Exists(FileName) ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(FileName)) : null) ?? new Settings();
        }

        /// <summary>
        /// Stores the live session token, so the next start can log in automatically. A process
        /// that never set HttpClientHelper.LastToken keeps the saved one.
        /// </summary>
        public static void Save()
        {
            _Settings.LastToken = HttpClientHelper.LastToken ?? _Settings.LastToken;
            File.WriteAllText(FileName, JsonConvert.SerializeObject(_Settings, Formatting.Indented));
        }
    }
}
