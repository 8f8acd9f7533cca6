using System;
using System.IO;
using QualaTix.Common;
using Xunit;

namespace QualaTix.Tests.Common
{
    public class LoggerTests
    {
        private static string ReadTodayLog()
        {
            // The 8-character prefix before the date is what LoginWindowVM's clean-up relies on.
            var name = "QualaTix" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            // "QualaTix" is 8 characters, so the date sits at characters 8 to 15 of the name.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), name.Substring(8, 8));
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", name);
            // FileShare.ReadWrite lets the file open while the logger still holds it for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void WritesToTheDatedFileAndFormatsOnlyWithArgs()
        {
            // A fresh marker keeps lines from other tests or earlier runs in today's file from
            // matching.
            var marker = Guid.NewGuid().ToString("N");

            Logger.Info("{0} order {1} received", marker, 42);
            // With no arguments the text is written as is, so braces aren't read as format
            // placeholders.
            Logger.Error(marker + " raw {not a placeholder}");

            var log = ReadTodayLog();
            Assert.Contains("[Info] " + marker + " order 42 received", log);
            Assert.Contains("[Error] " + marker + " raw {not a placeholder}", log);
        }
    }
}
