using System;
using System.IO;
using QualaTix.Models;

namespace QualaTix.Common
{
    /// <summary>
    /// 프로그램 로그를 실행 폴더의 Logs\QualaTixyyyyMMdd.log 파일에 하루 단위로 기록합니다.
    /// The name keeps an 8-character prefix before the date, as LoginWindowVM reads
    /// Substring(8, 8) to delete files older than 7 days.
    /// </summary>
    public static class Logger
    {
        private const string FilePrefix = "QualaTix";

        private static readonly object SyncRoot = new object();

        public static void Debug(string format, params object[] args)
        {
            SetLog(LogLevel.Debug, format, args);
        }

        public static void Info(string format, params object[] args)
        {
            SetLog(LogLevel.Info, format, args);
        }

        public static void Warning(string format, params object[] args)
        {
            SetLog(LogLevel.Warning, format, args);
        }

        public static void Error(string format, params object[] args)
        {
            SetLog(LogLevel.Error, format, args);
        }

        /// <summary>
        /// 로그를 기록합니다. args가 있을 때만 format을 적용하므로 이미 만들어진 문자열의 중괄호는 그대로 남습니다.
        /// </summary>
        public static void SetLog(LogLevel logLevel, string format, params object[] args)
        {
            // Info("a {0}", 1) writes "a 1". Info("{x}") with no args writes "{x}" as is, where
            // string.Format would throw FormatException.
            var message = (args != null && args.Length > 0) ? string.Format(format, args) : format;
            // Read once, so the date in the file name and the time stamp on the line agree even at
            // midnight.
            var now = DateTime.Now;
            try
            {
                // Keeps lines from two threads in this process from interleaving in the same file.
                lock (SyncRoot)
                {
                    var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                    // CreateDirectory does nothing when Logs already exists, so it is safe to
                    // repeat on every write.
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, FilePrefix + now.ToString("yyyyMMdd") + ".log"),
                        string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", now, logLevel, message, Environment.NewLine));
                }
            }
            catch (IOException)
            {
                // A log that cannot be written must not stop the program.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
