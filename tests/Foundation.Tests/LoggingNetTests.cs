/*
 * Checks LoggingNet level filtering and size-based rotation. Filtering writes only messages at or
 * below the set level to <base>.log. Rotation keeps the set number of numbered generations,
 * optionally zipped, even when two instances write to the same base path.
 */
using System.IO;
using CALTETIX.Rtc.RtcLoggingNet;
using Xunit;

namespace Foundation.Tests
{
    public class LoggingNetTests
    {
        /// <summary>
        /// The folder is not created here; the tests expect LoggingNet to create it along with the
        /// log file.
        /// </summary>
        private static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }

        [Fact]
        public void WritesOnlyAtOrBelowTheSetLevel()
        {
            string dir = NewFolder();
            LoggingNet log = new LoggingNet(Path.Combine(dir, "level"));
            log.SetoutLevel(LoggingNet.C_LOG_LEVEL_WARNING);
            // "%%" is written as "%", so messages pass through format handling. Both calls return
            // true even though Debug is filtered out.
            Assert.True(log.Error("shown 100%%"));
            Assert.True(log.Debug("hidden"));
            string text = File.ReadAllText(Path.Combine(dir, "level.log"));
            Assert.Contains("shown 100%", text);
            Assert.DoesNotContain("hidden", text);
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(1, ".zip")]
        public void RotatesKeepingTheSetNumberOfGenerations(int compressType, string extension)
        {
            string dir = NewFolder();
            LoggingNet log = new LoggingNet(Path.Combine(dir, "rotate"));
            // Two instances on one base path alternate writes, so rotation must follow the file on
            // disk and not the state of one instance.
            LoggingNet other = new LoggingNet(Path.Combine(dir, "rotate"));
            log.SetfileSizeMax(200);
            log.SetfileCountMax(2);
            log.SetfileCompressType(compressType);
            for (int i = 0; i < 20; i++)
            {
                Assert.True((i % 2 == 0 ? log : other).Error("message number " + i));
            }
            Assert.True(File.Exists(Path.Combine(dir, "rotate.log.1" + extension)));
            Assert.True(File.Exists(Path.Combine(dir, "rotate.log.2" + extension)));
            Assert.False(File.Exists(Path.Combine(dir, "rotate.log.3" + extension)));
            // After 20 writes with a 200-byte limit and two generations kept, the current log is
            // non-empty, fits the limit and holds the last message, and no third generation
            // exists.
            Assert.InRange(new FileInfo(Path.Combine(dir, "rotate.log")).Length, 1, 200);
            Assert.Contains("message number 19", File.ReadAllText(Path.Combine(dir, "rotate.log")));
        }
    }
}
