using System;
using System.Reflection;

[assembly: AssemblyTitle("MarketingPlatform.Client")]
[assembly: AssemblyProduct("MarketingPlatform.Client")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

namespace MarketingPlatform.Client
{
    /// <summary>
    /// The process that a user starts. Launcher does the rest: the login window, the tray icon,
    /// the pipe and the timers, and loading Main.dll after a login.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Launcher.Launch(args);
        }
    }
}
