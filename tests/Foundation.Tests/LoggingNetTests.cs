using System.IO;
using CALTETIX.Rtc.RtcLoggingNet;
using Xunit;

namespace Foundation.Tests
{
    public class LoggingNetTests
    {
        [Fact]
        public void WritesOnlyAtOrBelowTheSetLevel()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            LoggingNet log = new LoggingNet(Path.Combine(dir, "level"));
            log.SetoutLevel(LoggingNet.C_LOG_LEVEL_WARNING);
            Assert.True(log.Error("shown 100%%"));
            Assert.True(log.Debug("hidden"));
            string text = File.ReadAllText(Path.Combine(dir, "level.log"));
            Assert.Contains("shown 100%", text);
            Assert.DoesNotContain("hidden", text);
        }
    }
}
