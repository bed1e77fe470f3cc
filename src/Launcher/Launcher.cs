using MarketingPlatform.Client.Common;
using MarketingPlatform.Client.CommandLineParser;
using MarketingPlatform.Client.Dialog;
using MarketingPlatform.Client.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// Entry point of the client process. It owns the single-instance mutex, the tray icon, the
    /// daily restart and half-hourly report timers, the command pipe, and loading of the main
    /// module.
    /// </summary>
    public static class Launcher
    {
        private static int _MainThreadId;
        private static Dispatcher _Dispatcher;
        private static System.Threading.Timer _RestartTimer;
        private static System.Threading.Timer _ReportTimer;
        private static Mutex _Mutex;
        private static System.Windows.Forms.NotifyIcon _NotifyIcon;

        private static string _BaseDirectory;
        private static string[] _LaunchArgs;
        private static bool _IsMainAssemblyLoaded;
        private static Assembly _MainModuleAssembly;

        private static int _AgentId;

        public static int MainThreadId
        {
            get { return _MainThreadId; }
        }

        public static Dispatcher Dispatcher
        {
            get { return _Dispatcher; }
        }

        public static bool IsMainAssemblyLoaded
        {
            get { return _IsMainAssemblyLoaded; }
        }

        public static System.Drawing.Icon Icon { get; private set; }
        public static ImageSource IconImageSource { get; private set; }
        public static Login LoginWindow { get; internal set; }
        public static System.Windows.Window MainWindow { get; set; }
        public static System.Windows.Window CurrentWindow { get; set; }
        public static Action ShowMainWindowCallback { get; set; }
        public static Action LogoutCallback { get; set; }
        public static Func<bool> ShouldExit { get; set; }
        public static Action<string, string, bool> MainWindowShowMessageCallback { get; set; }
        public static Version ClientVersion { get; set; }
        public static Version ClientVersionFromServer { get; set; }
        public static bool ShouldHideForRestart { get; private set; }
        public static bool ShouldStartUpdateService { get; set; }
        public static List<AssemblyInfo> UpdateAssemblyList { get; set; }
        public static string ProductName { get; set; }
        public static int HasLogout;

        public static void Launch(string[] launchArgs)
        {
            _BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // These handlers are hooked before the agent id is read, because that read and the
            // Common initializers may already need assemblies that only exist as encrypted .data
            // files.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Dispatcher.CurrentDispatcher.UnhandledException += Dispatcher_UnhandledException;

            _AgentId = MarketingPlatform.Client.Common.AppUtil.GetAssemblyAgentId(Path.Combine(_BaseDirectory, "MarketingPlatform.Client.exe"), "MarketingPlatform.Client.Common.ProxyObject", Path.Combine(_BaseDirectory, "MarketingPlatform.Client.exe"));
            MarketingPlatform.Client.Common.OEM.Initialize(_AgentId);
            MarketingPlatform.Client.Common.SysParam.Initialize(_AgentId);
                       
            _MainThreadId = Thread.CurrentThread.ManagedThreadId;
            _Dispatcher = Dispatcher.CurrentDispatcher;

            bool createdNew;
            // One instance per ClientInternalName, which SysParam supplies, so SysParam must be
            // initialized first. This name also names the pipe served by SetNamedPipe.
            _Mutex = new Mutex(true, MarketingPlatform.Client.Common.SysParam.ClientInternalName, out createdNew);
            if (!createdNew)
            {
                // A later instance only asks the running one to bring its window forward over the
                // pipe, then exits.
                SendMessageToSelf("Activate");
                Shutdown();
                return;
            }

            _LaunchArgs = launchArgs;

            try
            {
                Initialize();

                var login = new Login();
                LoginWindow = login;
                CurrentWindow = login;
                login.Initialize();
                login.Show();

                // Blocks until the process ends; Shutdown ends it with Environment.Exit.
                // Exceptions thrown after this point reach Dispatcher_UnhandledException rather
                // than the catch below.
                Dispatcher.Run();
            }
            catch (LauncherException ex)
            {
                ShowMessage(ex.Message);
            }
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = args.Name;

            // Assembly.Load of raw bytes gives a new assembly on every call, so one already loaded
            // under the same full name is returned first.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.FullName == name)
                {
                    return assembly;
                }
            }

            var parts = name.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
            if (parts.Length > 0)
            {
                var path = Path.Combine(_BaseDirectory, parts[0] + ".data");
                if (File.Exists(path))
                {
                    byte[] rawAssembly = null;
                    using (var fileStream = File.OpenRead(path))
                    {
                        rawAssembly = new byte[fileStream.Length];
                        fileStream.Read(rawAssembly, 0, rawAssembly.Length);
                    }
                    rawAssembly = Common.Util.AESDecrypt(rawAssembly);
                    return Assembly.Load(rawAssembly);
                }
            }

            // Returning null lets the runtime report the load failure as usual.
            return null;
        }

        private static void Initialize()
        {
            ProductName = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).ProductName;

            bool icon = true;
            var asm = Assembly.GetExecutingAssembly();
            var resources = asm.GetManifestResourceNames();
            if (resources.Length > 0)
            {
                var reader = new ResourceReader(asm.GetManifestResourceStream(resources[0]));
                foreach (DictionaryEntry entry in reader)
                {
                    string key = entry.Key.ToString();
                    // Only the first manifest resource is read. If several keys match, the last
                    // one wins; with none, the default icon below is used.
                    if (key.StartsWith("images/icon_oem") && key.EndsWith(".ico"))
                    {
                        icon = false;
                        Icon icon2 = new Icon((Stream)entry.Value);
                        Icon = icon2;
                        IconImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon2.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    }
                }
            }

            if (icon)
            {
                Icon = IconUtil.GetIcon();
                IconImageSource = IconUtil.GetIconImageSource();
            }

            // Makes async continuations started on this thread return to the dispatcher thread.
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());

            // Parsed before the first log line, because the logged switch chooses the log file.
            ParseArguments();

            Logger.Log("================================================");
            Logger.Log("Start Program.");
            Logger.Log("================================================");
            SetRestartTimer();
            SetReportTimer();

            ConfigManager.Refresh();

            string path1 = Path.Combine(_BaseDirectory, "Main.dll");
            // Main.dll wins over Main.data. path1 only changes to Main.data when Main.dll is
            // missing, and with neither file the version is 0.0.
            if (!File.Exists(path1) && !File.Exists(path1 = Path.Combine(_BaseDirectory, "Main.data")))
            {
                ClientVersion = new Version();
            }
            else
            {
                try
                {
                    ClientVersion = MarketingPlatform.Client.Common.AppUtil.GetAssemblyVersion(Path.Combine(_BaseDirectory, "MarketingPlatform.Client.exe"), "MarketingPlatform.Client.Common.ProxyObject", path1);
                }
                catch (Exception)
                {
                    throw new LauncherException("检查版本错误-无法访问主模块");
                }
            }

            if (!Uri.IsWellFormedUriString(ConfigManager.PrefixUrl, UriKind.Absolute))
            {
                throw new LauncherException("配置文件错误-无效的服务器地址");
            }

            string deviceId = "";
            if (!string.IsNullOrEmpty(deviceId = Common.Util.GetSystemIdFromRegistry()))
            {
                HttpClientHelper.DeviceId = deviceId;
            }
            else
            {
                // The registry id is preferred. Otherwise a computed id is sent as "base64" plus
                // its UTF-8 Base64 form; for example "AB" becomes "base64QUI=".
                HttpClientHelper.DeviceId = "base64" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Common.Util.GetSystemId()));
            }
            
            HttpClientHelper.DeviceType = "base64" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Environment.OSVersion.ToString()));
            HttpClientHelper.PrefixUrl = ConfigManager.PrefixUrl;
            HttpClientHelper.LastToken = ConfigManager.LastToken;
            HttpClientHelper.ClientVersion = ClientVersion.ToString();
            HttpClientHelper.AgentId = _AgentId.ToString();

            SetNamedPipe();
            SetNotifyIcon();
        }

        private static void ParseArguments()
        {
            var switches = new SortedDictionary<string, CommandLineSwitch>
            {
                { LoggedSwitch.Switch.Name, LoggedSwitch.Switch },
                { UpdatedSwitch.Switch.Name, UpdatedSwitch.Switch },
                { RestartedSwitch.Switch.Name, RestartedSwitch.Switch }
            };

            CommandLineParser.CommandLineParser.ParseArgumentsIntoSwitches(_LaunchArgs, switches);

            if (RestartedSwitch.Switch.HasValueAdded)
            {
                ShouldHideForRestart = true;
            }
            if (LoggedSwitch.Switch.HasValueAdded)
            {
                Logger.LoggerFileName = Path.Combine(_BaseDirectory, "$MarketingPlatform.Client.log");
            }
        }

        private static void SetRestartTimer()
        {
            _RestartTimer = new System.Threading.Timer(state =>
            {
                Logger.Log($"_restartTimer.Tick.");
                var mainWindow = MainWindow;
                if (mainWindow != null && mainWindow.Dispatcher.Invoke(() => mainWindow.Visibility) == Visibility.Visible)
                {
                    return;
                }
                // The mutex handle is closed before the new process starts, so the new instance
                // can create the mutex and does not take the second-instance path.
                _Mutex.Dispose();
                try
                {
                    var startInfo = new ProcessStartInfo
                    {
                        FileName = Path.Combine(_BaseDirectory, "MarketingPlatform.Client.exe"),
                        Arguments = $"/{RestartedSwitch.Switch.Name}{(LoggedSwitch.Switch.HasValueAdded ? $" /{LoggedSwitch.Switch.Name}" : "")}",
                    };
                    Logger.Log($"Start MarketingPlatform.Client.exe. Arguments: {startInfo.Arguments}");
                    Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    Logger.Log($"Start MarketingPlatform.Client.exe Failed. Exception: {ex.Message}");
                }
                Shutdown();
            });

            var now = DateTime.Now;
            var restartTime = ConfigManager.RestartTime;
            var due = new DateTime(now.Year, now.Month, now.Day, restartTime.Hours, restartTime.Minutes, restartTime.Seconds);

            var offset = due - now;
            // A restart time that is now or already past today moves to tomorrow. Example: at
            // 23:00 with a 03:00 restart time, today's 03:00 is 20 hours back, so due becomes
            // tomorrow's 03:00 and offset is 4 hours, 14,400,000 ms.
            if (offset.TotalMilliseconds <= 0d)
            {
                due = due.AddDays(1d);
                offset = due - now;
            }
            Logger.Log($"Change Restart timer. offset: {offset}");
            // One-shot timer. The next restart is scheduled by the new process, so a tick skipped
            // while the main window is visible is not retried by this process.
            _RestartTimer.Change((int)offset.TotalMilliseconds, Timeout.Infinite);
        }

        private static void SetReportTimer()
        {
            _ReportTimer = new System.Threading.Timer(state =>
            {
                Logger.Log("_reportTimer.Tick.");
                // Errors are caught because an exception escaping a timer callback would end the
                // process.
                try
                {
                    CheckUpdateServiceStarted();
                    Report.ReportInfo();
                }
                catch (Exception ex)
                {
                    Logger.Log($"_reportTimer.Exception: {ex.Message}");
                }
            });

            // 30 × 60 × 1000 = 1,800,000 ms. The first report comes half an hour after start, not
            // at start.
            var interval = 30 * 60 * 1000;
            Logger.Log($"Change Report timer. interval: {interval}");
            _ReportTimer.Change(interval, interval);
        }

        private static void SetNamedPipe()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // One server instance at a time: a connection is served and closed before the
                    // next is created. Messages are read in one call of up to 1000 bytes; unknown
                    // messages are ignored.
                    using (var pipeStream = new NamedPipeServerStream(Common.SysParam.ClientInternalName, PipeDirection.InOut, -1, PipeTransmissionMode.Message, PipeOptions.WriteThrough | PipeOptions.Asynchronous))
                    {
                        pipeStream.WaitForConnection();
                        byte[] buffer = new byte[1000];
                        var bytesRead = pipeStream.Read(buffer, 0, buffer.Length);
                        var message = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                        Logger.Log($"pipe connected. message: {message}");
                        switch (message)
                        {
                            case "Activate":
                                // Window work must run on the UI thread, so it is queued to the
                                // dispatcher instead of running on this pipe thread.
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    ShowCurrentWindow(null, null);
                                }));
                                break;
                            case "Shutdown":
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Shutdown();
                                }));
                                break;
                            case "QueryCheckingUpdate":
                                // The reply is bool.ToString(), so the caller reads "True" or
                                // "False".
                                var buffer2 = Encoding.UTF8.GetBytes(IsCheckingUpdate.ToString());
                                pipeStream.Write(buffer2, 0, buffer2.Length);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        private static void SetNotifyIcon()
        {
            _NotifyIcon = new System.Windows.Forms.NotifyIcon
            {
                Text = ProductName,
                Icon = Icon,
                Visible = true,
            };
            var item1 = new System.Windows.Forms.MenuItem("打开主窗口");
            item1.Click += ShowCurrentWindow;
            var autoRun = new System.Windows.Forms.MenuItem("开机启动");
            autoRun.Click += (sender, args) =>
            {
                string path = Path.Combine(_BaseDirectory, "MarketingPlatform.Client.exe");
                // A menu item does not toggle Checked by itself. Checked holds the registration
                // state read when the menu opened, so the last argument flips with it and each
                // click reverses registration.
                if (autoRun.Checked)
                {
                    Common.Util.RegisterAutoStart(path, MarketingPlatform.Client.Common.OEM.ProductName, false);
                }
                else
                {
                    Common.Util.RegisterAutoStart(path, MarketingPlatform.Client.Common.OEM.ProductName, true);
                }
            };
            var item2 = new System.Windows.Forms.MenuItem("退出");
            item2.Click += (sender, e) =>
            {
                // With no ShouldExit callback the tray exit closes at once; a callback returning
                // false cancels the exit.
                if (ShouldExit != null)
                {
                    if (ShouldExit())
                    {
                        Shutdown();
                    }
                }
                else
                {
                    Shutdown();
                }
            };
            var items = new System.Windows.Forms.MenuItem[]
            {
                item1,
                autoRun,
                item2,
            };
            _NotifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(items);
            _NotifyIcon.ContextMenu.Popup += (sender, args) =>
            {
                Common.Util.CheckAutoStart(MarketingPlatform.Client.Common.OEM.ProductName, out var hasRegistered);
                if (hasRegistered)
                {
                    autoRun.Checked = true;
                }
                else
                {
                    autoRun.Checked = false;
                }
            };
            _NotifyIcon.MouseDoubleClick += (sender, e) =>
            {
                ShowCurrentWindow(sender, e);
            };

            if (UpdatedSwitch.Switch.HasValueAdded)
            {
                _NotifyIcon.BalloonTipText = "数据更新成功";
                _NotifyIcon.ShowBalloonTip(1000);
            }
        }

        private static void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Report.ReportExceptionAsync(Logger.GetExceptionDetails(e.Exception));
            Logger.LogException(e.Exception, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SysParam.ClientInternalName + "_Exception.log"));

            // COM errors with this error code are reported and logged, then ignored without logout
            // or shutdown.
            if (e.Exception is COMException comException && comException.ErrorCode == -2147221040)
            {
                e.Handled = true;
                return;
            }
            if (MainWindow?.Visibility == Visibility.Visible)
            {
                LogoutCallback?.Invoke();
            }
            if (e.Exception is LauncherException)
            {
                // Launcher messages are split at '-': the first piece becomes the main text and
                // the second the detail. Any text after a second '-' is not shown.
                var parts = e.Exception.Message.Split(new[] { '-' });
                var msg1 = parts[0];
                var msg2 = "";
                if (parts.Length > 1)
                {
                    msg2 = parts[1];
                }
                ShowMessage(msg1, msg2);
                Shutdown();
            }
            // Always handled, so no dispatcher exception ends the process; only a
            // LauncherException leads to shutdown.
            e.Handled = true;
        }

        private static void ShowCurrentWindow(object sender, EventArgs e)
        {
            // The first request to show a window clears the restart-hidden state.
            if (ShouldHideForRestart)
            {
                ShouldHideForRestart = false;
            }
            Logger.Log($"ShouldHideForRestart: {ShouldHideForRestart}");
            CurrentWindow.Visibility = Visibility.Visible;
            CurrentWindow.Show();
            if (CurrentWindow.WindowState == WindowState.Minimized)
            {
                CurrentWindow.WindowState = WindowState.Normal;
            }
            CurrentWindow.ShowInTaskbar = true;
            // Activate returns false when Windows denies the foreground change, so the result is
            // logged.
            var success = CurrentWindow.Activate();
            Logger.Log($"CurrentWindow.Activate {success}");
        }

        public static void ShowMainWindowAndRunApp()
        {
            // Only one WPF Application may exist per AppDomain, so the main module runs at most
            // once. The flag is set before Run, which blocks until that application ends.
            if (!_IsMainAssemblyLoaded)
            {
                _MainModuleAssembly = Launcher.GetAssembly("Main");
                _IsMainAssemblyLoaded = true;

                ((Application)Activator.CreateInstance(_MainModuleAssembly.GetType("MarketingPlatform.Client.App"))).Run();
            }
        }

        public static Assembly GetAssembly(string name)
        {
            string path = "";
            if (UpdateAssemblyList != null)
            {
                path = name + ".data";
                // With an update list, a listed .data file (case-insensitive name match) is
                // preferred, otherwise the .dll. Loading the .data deletes the sibling .dll, so
                // later lookups without a list also reach the .data.
                if (!UpdateAssemblyList.Any(p => p.Name.Equals(path, StringComparison.OrdinalIgnoreCase)))
                {
                    path = name + ".dll";
                }
                path = Path.Combine(_BaseDirectory, path);
                if (File.Exists(path))
                {
                    if (path.EndsWith(".dll"))
                    {
                        return Assembly.LoadFrom(path);
                    }
                    else
                    {
                        File.Delete(Path.Combine(_BaseDirectory, name + ".dll"));
                        return Assembly.Load(AppUtil.GetRawAssemblyWithEncrypted(path));
                    }
                }
                // A missing file throws FileNotFoundException here, but a LauncherException in the
                // branch without a list.
                throw new FileNotFoundException($"文件 '{path}' 不存在！");
            }
            else
            {
                path = Path.Combine(_BaseDirectory, name + ".dll");
                if (File.Exists(path))
                {
                    return Assembly.LoadFrom(path);
                }
                if (File.Exists(path = Path.Combine(_BaseDirectory, name + ".data")))
                {
                    return Assembly.Load(AppUtil.GetRawAssemblyWithEncrypted(path));
                }
                throw new LauncherException($"找不到程序集 '{name}' 对应的文件！");
            }
        }

        public static void ShowMessage(string msg1, string msg2 = null)
        {
            // Code on the main thread shows the message directly; other threads queue it to the
            // dispatcher captured in Launch.
            if (Thread.CurrentThread.ManagedThreadId == _MainThreadId)
            {
                ShowMessageInternal(msg1, msg2);
            }
            else
            {
                _Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowMessageInternal(msg1, msg2);
                }));
            }
        }

        private static void ShowMessageInternal(string msg1, string msg2 = null)
        {
            if (CurrentWindow is Login login)
            {
                login.ShowMessage(msg1, msg2, false);
            }
            else if (MainWindow != null && CurrentWindow == MainWindow)
            {
                MainWindowShowMessageCallback?.Invoke(msg1, msg2, false);
            }
            else
            {
                var dialog = new DialogMessage(MessageBoxButton.OK, MessageBoxImage.Asterisk, msg1, msg2, false);
                dialog.Border.BorderThickness = new Thickness(1, 1, 1, 1);
                dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                dialog.Topmost = true;
                dialog.ShowInTaskbar = true;
                dialog.ShowDialog();
            }
        }

        public static bool ShouldShowErrorMessage(int code)
        {
            // Codes 1000 and -1 never show a message.
            if (code == 1000 || code == -1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static void ShowErrorMessage(int code, string msg, string msg2 = "")
        {
            if (ShouldShowErrorMessage(code))
            {
                if (Thread.CurrentThread.ManagedThreadId == _MainThreadId)
                {
                    ShowMessageInternal(msg, msg2);
                }
                else
                {
                    _Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowMessageInternal(msg, msg2);
                    }));
                }
            }
        }

        public static void Restart(bool asAdministrator)
        {
            _Mutex.Dispose();
            var startInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(_BaseDirectory, "MarketingPlatform.Client.exe"),
                Arguments = LoggedSwitch.Switch.HasValueAdded ? "/" + LoggedSwitch.Switch.Name : "",
            };
            if (asAdministrator)
            {
                startInfo.Verb = "runas";
            }
            Logger.Log($"Start MarketingPlatform.Client.exe. Arguments: {startInfo.Arguments}");
            try
            {
                Process.Start(startInfo);
            }
            catch (Win32Exception)
            {
            }
            Shutdown();
        }

        public static void Restart()
        {
            Restart(false);
        }

        public static void KillUpdateService()
        {
            // Only processes with this name that CheckModule accepts are killed; kill failures are
            // reported and not rethrown.
            foreach (Process process in Process.GetProcessesByName("UpdateService"))
            {
                if (CheckModule(process))
                {
                    try
                    {
                        Logger.Log("Program. Begin Kill UpdateService Process.");
                        process.Kill();
                        Logger.Log("Program. End Kill UpdateService Process.");
                    }
                    catch (Exception ex)
                    {
                        var details = $"Kill UpdateService Process Failed. Exception: {ex.Message}";
                        Report.ReportExceptionAsync(details);
                        Logger.Log(details);
                    }
                }
            }
        }

        public static void KillUpdate()
        {
            foreach (Process process in Process.GetProcessesByName("Update"))
            {
                if (CheckModule(process))
                {
                    try
                    {
                        Logger.Log("Program. Begin Kill Update Process.");
                        process.Kill();
                        Logger.Log("Program. End Kill Update Process.");
                    }
                    catch (Exception ex)
                    {
                        var details = $"Kill Update Process Failed. Exception: {ex.Message}";
                        Report.ReportExceptionAsync(details);
                        Logger.Log(details);
                    }
                }
            }
        }

        public static void CheckUpdateServiceStarted()
        {
            if (ShouldStartUpdateService)
            {
                // Runs on a pool thread because the probe may wait up to 100 ms for a pipe
                // connection.
                Task.Factory.StartNew(() =>
                {
                    if (!SendMessageToUpdateService("Test"))
                    {
                        StartUpdateService();
                    }
                });
            }
        }

        private static void StartUpdateService()
        {
            try
            {
                // Running service processes are killed first, so a process that no longer answers
                // the probe is replaced and not left alongside the new one.
                KillUpdateService();
                string path = Path.Combine(_BaseDirectory, "UpdateService.exe");
                string arguments = LoggedSwitch.Switch.HasValueAdded ? "/" + LoggedSwitch.Switch.Name : "";
                var startInfo = new ProcessStartInfo
                {
                    FileName = path,
                    Arguments = arguments,
                };
                Logger.Log($"Starting UpdateService. Argument: {startInfo.Arguments}");
                Process.Start(startInfo);
                Logger.Log("Start UpdateService Succeed.");
            }
            catch (Exception ex)
            {
                var details = $"Start UpdateService Failed. Exception: {ex.Message}";
                Report.ReportExceptionAsync(details);
                Logger.Log(details);
            }
        }

        internal static bool CheckModule(Process process)
        {
            try
            {
                var processClass = new ManagementClass("Win32_Process");
                var objects = processClass.GetInstances();
                string path = "";
                foreach (ManagementObject managementReader in objects)
                {
                    // WMI reports ProcessId as uint, so the cast must stay uint; an int cast
                    // throws and sends the call to the catch, which returns true.
                    uint processId = (uint)managementReader["ProcessId"];
                    if (process.Id == processId)
                    {
                        path = System.IO.Path.GetDirectoryName((string)managementReader["ExecutablePath"]);
                        if (!string.IsNullOrEmpty(path))
                        {
                            break;
                        }
                        return true;
                    }
                }
                // True means the process may be killed: its executable sits in this launcher's
                // base directory, WMI gives no path for it, or the lookup throws. A process not
                // listed by WMI keeps an empty path, which only matches an empty directory name,
                // so it is spared.
                return string.Equals(System.IO.Path.GetDirectoryName(_BaseDirectory), path, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                var details = $"CheckModule {process.ProcessName} Failed. Exception: {ex.Message}";
                Report.ReportExceptionAsync(details);
                Logger.Log(details);
                return true;
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var details = $"UnhandledException: {(e.ExceptionObject as Exception)?.Message}";
            Report.ReportExceptionAsync(details);
            Logger.Log(details);
        }

        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            Logger.Log("ProcessExit.");
        }

        public static bool SendMessageToUpdateService(string message)
        {
            bool succeed = false;
            using (var pipeStream = new NamedPipeClientStream("127.0.0.1", Common.SysParam.UpdateServiceInternalName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous))
            {
                try
                {
                    Logger.Log($"Start Send Message [{message}] to {Common.SysParam.UpdateServiceInternalName}.");
                    // Timeout in milliseconds. ReadMode can only be set after connecting.
                    pipeStream.Connect(100);
                    pipeStream.ReadMode = PipeTransmissionMode.Message;
                    var buffer = Encoding.UTF8.GetBytes(message);
                    pipeStream.Write(buffer, 0, buffer.Length);
                    // Success means the write finished; no reply is read.
                    succeed = true;
                    Logger.Log($"Send Message [{message}] to {Common.SysParam.UpdateServiceInternalName} Succeed.");
                }
                catch (Exception ex)
                {
                    Logger.Log($"Send Message [{message}] to {Common.SysParam.UpdateServiceInternalName} Failed. Exception: {ex.Message}");
                }
            }
            return succeed;
        }

        public static void SendMessageToUpdateServiceAsync(string message)
        {
            Task.Factory.StartNew(() =>
            {
                SendMessageToUpdateService(message);
            });
        }

        private static void SendMessageToSelf(string message)
        {
            using (var pipeStream = new NamedPipeClientStream("127.0.0.1", Common.SysParam.ClientInternalName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous))
            {
                try
                {
                    Logger.Log($"Start Send Message [{message}] to {Common.SysParam.ClientInternalName}.");
                    pipeStream.Connect(100);
                    pipeStream.ReadMode = PipeTransmissionMode.Message;
                    var buffer = Encoding.UTF8.GetBytes(message);
                    pipeStream.Write(buffer, 0, buffer.Length);
                    Logger.Log($"Send Message [{message}] to {Common.SysParam.ClientInternalName} Succeed.");
                }
                catch (Exception ex)
                {
                    // Failure is only logged; the caller exits anyway.
                    Logger.Log($"Send Message [{message}] to {Common.SysParam.ClientInternalName} Failded. Exception: {ex.Message}");
                }
            }
        }

        internal static int _isCheckingUpdate = 0;
        public static bool IsCheckingUpdate
        {
            // Read with a volatile read because the pipe thread queries it; 1 means an update
            // check is in progress.
            get { return Thread.VolatileRead(ref _isCheckingUpdate) == 1; }
        }

        public static void Hide()
        {
            if (CurrentWindow != null)
            {
                CurrentWindow.Visibility = Visibility.Hidden;
            }
            CheckUpdateServiceStarted();
            SendMessageToUpdateServiceAsync("Hide");
        }

        public static void Shutdown()
        {
            CheckUpdateServiceStarted();
            SendMessageToUpdateServiceAsync("Stop");
            if (_NotifyIcon != null)
            {
                // Disposing the tray icon removes it from the notification area before the process
                // ends.
                _NotifyIcon.Dispose();
            }
            try
            {
                // A failed save is only logged so that exit still happens.
                ConfigManager.Save();
            }
            catch (Exception ex)
            {
                Logger.Log($"Exception: {ex.Message}");
            }
            // Flushed right before Environment.Exit so buffered log lines are written.
            Logger.Flush();
            Environment.Exit(0);
        }
    }
}
