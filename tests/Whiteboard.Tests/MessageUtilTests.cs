using System;
using System.IO;
using CALTETIX.Softphone.DataMeeting.Common;
using Xunit;

namespace Whiteboard.Tests
{
    [Collection("Message file")]
    public class MessageUtilTests
    {
        /// <summary>
        /// Reads the shipped message file as main and sub file.
        /// </summary>
        internal static void ReadShippedMessages()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StringTable.en.txt");
            MessageUtil.MainMessageFileName = file;
            MessageUtil.SubMessageFileName = file;
            MessageUtil.ReadMessageFile();
        }

        [Fact]
        public void KnownKeyGivesItsTextAndUnknownKeyGivesTheKey()
        {
            ReadShippedMessages();
            Assert.Equal("Word Document", MessageUtil.GetMessageString("2_3_8_0_Whiteboard_Register_Word"));
            Assert.Equal("2_3_99_Unknown", MessageUtil.GetMessageString("2_3_99_Unknown"));
        }
    }
}
