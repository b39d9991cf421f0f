using System;
using System.Diagnostics;
using System.IO;

namespace Common.Helper
{
    /// <summary>
    /// Writes each entry, with its time, to the debug output and to the day's log file,
    /// Log\yyyyMMdd.log in the program's folder (FolderHelper, FolderType.Log).
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();

        public static void Error(Exception ex)
        {
            write("ERROR", ex.ToString());
        }

        /// <summary>
        /// code and source tell where the error came from, e.g. the method's name.
        /// </summary>
        public static void Error(Exception ex, int code, string source)
        {
            write("ERROR", $"{code} {source}: {ex}");
        }

        /// <summary>
        /// For errors that only help the developer; the caller has already recovered.
        /// </summary>
        public static void DebugError(Exception ex)
        {
            write("DEBUG", ex.ToString());
        }

        private static void write(string level, string text)
        {
            string entry = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {text}";
            Debug.WriteLine(entry);
            // Callers log from their catch blocks, so a log file that cannot be written must not
            // throw again.
            try
            {
                string file = FolderHelper.Combine(FolderType.Log, Path.Combine("Log", $"{DateTime.Today:yyyyMMdd}.log"));
                lock (_lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.AppendAllText(file, entry + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
    }
}
