using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace MarketingPlatform.Client.Common
{
    /// <summary>
    /// Buffers log lines and writes them to LoggerFileName on Flush. With no file name (the
    /// default; the /l switch sets one) lines only go to Trace.
    /// </summary>
    public static class Logger
    {
        private static readonly List<string> _Lines = new List<string>();

        public static string LoggerFileName { get; set; }

        /// <summary>
        /// Never throws. Every caller that passes throwException = true has no catch around the
        /// call and goes on with work after it, so the flag only marks the line as an error.
        /// </summary>
        public static void Log(string message, bool writeToLog = true, bool throwException = false, string methodName = null)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{System.Threading.Thread.CurrentThread.ManagedThreadId}]{(throwException ? " ERROR" : "")}{(methodName == null ? "" : " " + methodName + ":")} {message}";
            Trace.WriteLine(line);
            if (writeToLog && LoggerFileName != null)
            {
                lock (_Lines)
                {
                    _Lines.Add(line);
                    // Written in batches, so a long run does not keep everything until exit.
                    if (_Lines.Count >= 100)
                    {
                        Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Appends the details at once to filePath, or logs them as a line when no path is given.
        /// </summary>
        public static void LogException(Exception ex, string filePath = null)
        {
            var details = GetExceptionDetails(ex);
            if (filePath == null)
            {
                Log(details);
                return;
            }
            try
            {
                File.AppendAllText(filePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {details}{Environment.NewLine}");
            }
            catch (Exception e)
            {
                Log($"LogException Failed. Exception: {e.Message}. {details}");
            }
        }

        public static string GetExceptionDetails(Exception ex)
        {
            return ex?.ToString() ?? "";
        }

        public static void Flush()
        {
            lock (_Lines)
            {
                try
                {
                    if (LoggerFileName != null && _Lines.Count > 0)
                    {
                        File.AppendAllLines(LoggerFileName, _Lines);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"Logger.Flush Failed. Exception: {ex.Message}");
                }
                _Lines.Clear();
            }
        }
    }
}
