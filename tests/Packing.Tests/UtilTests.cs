/*
 * Covers the Utils string and number helpers, the FileUtil file operations inside a fresh temp
 * folder, and the LogWriter singleton. For LogWriter it checks each level, the Disable switch and
 * the dated log file name. The logger's private file and folder fields are saved first and
 * restored afterward, so other tests keep writing to the usual log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using lib;
using Xunit;

namespace Packing.Tests
{
    public class UtilTests
    {
        [Fact]
        public void UtilsPatternsFormatsAndNumbers()
        {
            // Returns group 1 of each match. "B2" yields "B" although the class is [a-z], so
            // matching ignores case; "c" has no digit and is skipped.
            Assert.Equal(new[] { "a", "B" }, Utils.regexPattern("a1 B2 c", @"([a-z])\d"));
            var cols = new Dictionary<string, string> { { "x", "" }, { "y", "" } };
            // Values are assigned to the keys in order: x gets "1" and y gets "2".
            Assert.Equal(new[] { "1", "2" }, Utils.parseArrayData(cols, new[] { "1", "2" }).Values);
            // For n=3, three quoted placeholders joined by commas.
            Assert.Equal("\"{0}\",\"{1}\",\"{2}\"", Utils.getCsvFormatString(3));
            // Sixteen digits pass; a single non-digit fails.
            Assert.True(Utils.isDigit("1234567890123456"));
            Assert.False(Utils.isDigit("123456789012345x"));
            // Default length is 16 uppercase hex characters; an argument sets the length.
            Assert.Matches("^[0-9A-F]{16}$", Utils.GetRandomHexNumber());
            Assert.Matches("^[0-9A-F]{5}$", Utils.GetRandomHexNumber(5));
        }

        [Fact]
        public void FileUtilWritesListsMovesAndRemoves()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Creates dir and sub in one call, though neither existed.
            FileUtil.mkdir(Path.Combine(dir, "sub"));
            Assert.True(FileUtil.Write(Path.Combine(dir, "a.csv"), "1,2"));
            // An extra non-csv file shows listFile honours the pattern.
            FileUtil.Write(Path.Combine(dir, "b.txt"), "");
            Assert.Equal(new[] { "a.csv" }, FileUtil.listFile(dir, "*.csv").Select(f => f.Name));
            Assert.Equal("1,2", File.ReadAllText(Path.Combine(dir, "a.csv")));

            FileUtil.moveFile(Path.Combine(dir, "a.csv"), Path.Combine(dir, "sub", "a.csv"));
            FileUtil.renameFile(Path.Combine(dir, "sub", "a.csv"), Path.Combine(dir, "sub", "c.csv"));
            Assert.True(File.Exists(Path.Combine(dir, "sub", "c.csv")));
            FileUtil.removeFile(Path.Combine(dir, "sub", "c.csv"));
            Assert.False(File.Exists(Path.Combine(dir, "sub", "c.csv")));

            // With false only the files directly in dir go and sub stays. With true the subfolders
            // go too, while dir itself remains.
            FileUtil.removeDirectory(dir, false);
            Assert.Empty(Directory.GetFiles(dir));
            Assert.True(Directory.Exists(Path.Combine(dir, "sub")));
            FileUtil.removeDirectory(dir, true);
            Assert.Empty(Directory.GetDirectories(dir));
        }

        [Fact]
        public void LogWriterWritesEachLevelUnlessDisabledAndADatedFileOnRequest()
        {
            LogWriter logger = LogWriter.getInstance();
            // Saves the singleton's private file and folder so the finally block can restore them
            // for later tests.
            FieldInfo file = typeof(LogWriter).GetField("m_logFile", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo dir = typeof(LogWriter).GetField("m_logDir", BindingFlags.NonPublic | BindingFlags.Instance);
            object logFile = file.GetValue(logger), logDir = dir.GetValue(logger);
            string temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(temp);
            try
            {
                logger.setLogDir(temp);
                // With dates appended, the log is written to "logging_yyyyMMdd.log" in the chosen
                // folder.
                logger.setAppendDate(true);
                string tag = Guid.NewGuid().ToString("N");
                logger.Info(tag);
                logger.Warn(tag);
                logger.Debug(tag);
                logger.Error(tag);
                // Disable hides even errors, so only four lines reach the file.
                LogWriter.Disable = true;
                logger.Error(tag + " hidden");
                LogWriter.Disable = false;

                string[] lines = File.ReadAllLines(Path.Combine(temp, "logging_" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
                Assert.Equal(new[] { "INFO", "WARN", "DEBUG", "ERROR" }, lines.Select(l => l.Split('|')[1]));
                // Each line reads "yyyy-MM-dd HH:mm:ss|LEVEL|message".
                Assert.All(lines, l => Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\|\w+\|" + tag + "$", l));
            }
            finally
            {
                LogWriter.Disable = false;
                logger.setAppendDate(false);
                file.SetValue(logger, logFile);
                dir.SetValue(logger, logDir);
            }
        }
    }
}
