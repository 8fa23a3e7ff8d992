/*
 * Builds messages with MsgLibrary's three generators and parses them back, checking kind, SLAP ID,
 * command and payload. It also checks that a message cut short, a buffer too small for a header
 * and an over-long SLAP ID are rejected.
 */
using System.Text;
using CALTETIX.Rtc.RtcFoundationNet;
using Xunit;

namespace Foundation.Tests
{
    public class MsgLibraryTests
    {
        /// <summary>
        /// Asserts that the size read from the header equals the whole array, then parses the
        /// message and checks that the reported payload size matches the returned bytes.
        /// </summary>
        private static byte[] Payload(byte[] message, MsgLibrary library, out byte kind, out string slapID, out uint command)
        {
            uint total;
            Assert.Equal(RtcErrorCode.RTC_OK, library.GetMessageSize(message, out total));
            Assert.Equal((uint)message.Length, total);
            uint size;
            byte[] payload;
            Assert.True(library.InterpretMessage(message, total, out kind, out slapID, out command, out size, out payload));
            Assert.Equal((uint)payload.Length, size);
            return payload;
        }

        [Fact]
        public void EachKindOfPayloadRoundTrips()
        {
            MsgLibrary library = new MsgLibrary();
            byte kind;
            string slapID;
            uint command;

            // The size argument 3 is smaller than the 4-byte data, and only the first three bytes
            // are carried.
            byte[] bytes = Payload(library.GenerateMessage(MsgLibrary.MSGKIND_CL, "01001", 7u, 3u, new byte[] { 1, 2, 3, 4 }), library, out kind, out slapID, out command);
            Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
            Assert.Equal(MsgLibrary.MSGKIND_CL, kind);
            Assert.Equal("01001", slapID);
            Assert.Equal(7u, command);

            // Unicode text is carried as UTF-16 little-endian bytes (Encoding.Unicode), and the
            // command comes back unchanged.
            byte[] unicode = Payload(library.UnicodeGenerateMessage(MsgLibrary.MSGKIND_SC, "00000", 1101u, "会議 chat"), library, out kind, out slapID, out command);
            Assert.Equal("会議 chat", Encoding.Unicode.GetString(unicode));
            Assert.Equal(1101u, command);

            // The kind may be any byte, here 'S', and the text is carried as Shift_JIS bytes.
            byte[] shiftJis = Payload(library.ShiftJISGenerateMessage((byte)'S', "00000", 2000u, "会議"), library, out kind, out slapID, out command);
            Assert.Equal("会議", Encoding.GetEncoding("Shift_JIS").GetString(shiftJis));

            // An empty string gives an empty payload, not a null one.
            Assert.Empty(Payload(library.ShiftJISGenerateMessage((byte)'S', "00000", 1008u, string.Empty), library, out kind, out slapID, out command));
        }

        [Fact]
        public void TruncatedMessageIsRejected()
        {
            MsgLibrary library = new MsgLibrary();
            byte[] message = library.UnicodeGenerateMessage(MsgLibrary.MSGKIND_CL, "01001", 1u, "text");
            byte kind;
            string slapID;
            uint command, size, total;
            byte[] payload;
            // A length one byte short makes parsing return false and sets a failure as the last
            // error.
            Assert.False(library.InterpretMessage(message, (uint)message.Length - 1, out kind, out slapID, out command, out size, out payload));
            Assert.True(RtcError.IsFailure(library.GetMsgLibraryLastError()));
            // Five zero bytes are too few for GetMessageSize to succeed.
            Assert.True(RtcError.IsFailure(library.GetMessageSize(new byte[5], out total)));
            // The tests elsewhere use five-character SLAP IDs; this seven-character one makes
            // GenerateMessage return null.
            Assert.Null(library.GenerateMessage(MsgLibrary.MSGKIND_CL, "0100199", 1u, 0u, null));
        }
    }
}
