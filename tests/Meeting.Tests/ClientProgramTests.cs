/*
 * Drives DataMeeting.exe as the softphone would. SoftphoneSide binds a Unix-domain socket in a
 * fresh folder, starts the program under mono with that folder in DATAMEETING_PIPE_DIR, and
 * accepts the program's one connection. It then exchanges serialized requests and answers as
 * length-prefixed UTF-16 text. The test first checks that beginning a meeting too early is
 * refused. It then sends requests in the order the program needs them (start GUI, create meeting,
 * begin meeting, end GUI) and checks each answer's type, result and echoed command ID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Softphone.DataMeeting.SoftphoneConnector;
using Softphone;
using Xunit;

namespace Meeting.Tests
{
    /// <summary>
    /// Plays the softphone's side of the pipe against the client program DataMeeting.exe.
    /// </summary>
    public class SoftphoneSide : IDisposable
    {
        /// <summary>
        /// The accepted connection to the program; every read and write goes through it.
        /// </summary>
        private readonly Socket _client;
        public readonly Process Program;

        public SoftphoneSide()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Socket listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            // The program is expected to connect to a socket of this name inside the folder it is
            // given below.
            listener.Bind(new UnixSocketEndPoint(Path.Combine(folder, "DataMeetingGuiInterface")));
            // A backlog of one is enough, as the program opens a single connection.
            listener.Listen(1);
            // The program path is built from the test's base directory and quoted, so a path with
            // spaces stays one argument.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../DataMeeting.exe")) + "\"");
            info.UseShellExecute = false;
            info.EnvironmentVariables["DATAMEETING_PIPE_DIR"] = folder;
            Program = Process.Start(info);
            // Poll takes microseconds, so 30000000 is thirty seconds; it returns true once a
            // connection is waiting to be accepted.
            Assert.True(listener.Poll(30000000, SelectMode.SelectRead), "the client program did not open the pipe");
            _client = listener.Accept();
            // Reads time out after thirty seconds, so a missing answer fails the test instead of
            // hanging it.
            _client.ReceiveTimeout = 30000;
            // Once the connection is accepted, the listening socket is no longer needed.
            listener.Close();
        }

        /// <summary>
        /// Sends a request and returns the next answer.
        /// </summary>
        public GuiCallbackData Request(SphoneSendData request)
        {
            // Each frame is a four-byte length in network (big-endian) order followed by the
            // UTF-16 text. For 100 characters the body is 200 bytes and the prefix is 00 00 00 C8.
            // On a little-endian host HostToNetworkOrder swaps the int, so GetBytes, which writes
            // host order, yields the big-endian bytes.
            byte[] text = Encoding.Unicode.GetBytes(request.Serialize());
            byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(text.Length));
            _client.Send(length);
            _client.Send(text);
            // Exactly one answer is read per request, so any other message sent before the answer
            // would be returned in its place.
            return Answer();
        }

        public GuiCallbackData Answer()
        {
            byte[] length = Read(4);
            // The prefix is swapped back to host order to give the body length in bytes.
            byte[] text = Read(IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0)));
            return (GuiCallbackData)SerializableData.Desirialize(Encoding.Unicode.GetString(text), typeof(GuiCallbackData));
        }

        private byte[] Read(int count)
        {
            byte[] buffer = new byte[count];
            // Receive may return fewer bytes than asked for, so the loop keeps reading until the
            // count is filled.
            for (int offset = 0; offset < count; )
            {
                int read = _client.Receive(buffer, offset, count - offset, SocketFlags.None);
                // Zero bytes means the program closed the connection; failing here stops the loop
                // from spinning forever.
                Assert.True(read > 0, "the client program closed the pipe");
                offset += read;
            }
            return buffer;
        }

        public void Dispose()
        {
            // The socket is closed first, then the program gets ten seconds to exit before it is
            // killed.
            _client.Close();
            if (!Program.WaitForExit(10000))
            {
                Program.Kill();
            }
        }
    }

    public class ClientProgramTests
    {
        /// <summary>
        /// Every request carries the server's meeting ID and user 1001; only the method type and
        /// command ID vary.
        /// </summary>
        private static SphoneSendData NewRequest(int methodType, int commandId)
        {
            SphoneSendData request = new SphoneSendData();
            request.MethodType = methodType;
            request.CommandId = commandId;
            request.Gid = MeetingServerProcess.MeetingID;
            request.UserId = "1001";
            return request;
        }

        /// <summary>
        /// The user name is derived from the number, and the flag marks the meeting master.
        /// </summary>
        private static TelephoneUserInformation Member(string number, bool master)
        {
            TelephoneUserInformation member = new TelephoneUserInformation();
            member.TelephoneNumber = number;
            member.UserName = "User" + number;
            member.Status = new UserStatus();
            member.Status.IsMeetingMaster = master;
            return member;
        }

        [Fact]
        public void TheSoftphoneBeginsAMeetingThroughTheProgram()
        {
            using (MeetingServerProcess server = new MeetingServerProcess("00000:1,1001:2:ServerAp.exe"))
            using (SoftphoneSide phone = new SoftphoneSide())
            {
                // A request missing its required part: no meeting was created yet
                SphoneSendData early = NewRequest(SphoneSendData.METHOD_TYPE_BEGINMEETING, 1);
                // BEGINMEETING sent before BEGINGUI and CREATEMEETING is answered with its own
                // ended type and NG, and the command ID 1 is echoed back.
                GuiCallbackData answer = phone.Request(early);
                Assert.Equal(GuiCallbackData.MESSAGE_TYPE_BEGINMEETINGENDED, answer.MessageType);
                Assert.Equal(GuiCallbackData.RESULT_NG, answer.Result);
                Assert.Equal(1, answer.CommandId);

                SphoneSendData beginGui = NewRequest(SphoneSendData.METHOD_TYPE_BEGINGUI, 2);
                beginGui.StartupGuiParams = new StartupGuiParams();
                beginGui.StartupGuiParams.NicIpAddress = "127.0.0.1";
                beginGui.StartupGuiParams.TraceLogInfo = new TraceLogInformation();
                // The trace log goes into the shared MeetingTests folder under the temp path.
                beginGui.StartupGuiParams.TraceLogInfo.TraceLogFolder = Path.Combine(Path.GetTempPath(), "MeetingTests");
                answer = phone.Request(beginGui);
                Assert.Equal(GuiCallbackData.MESSAGE_TYPE_BEGINGUIENDED, answer.MessageType);
                Assert.Equal(GuiCallbackData.RESULT_OK, answer.Result);

                SphoneSendData create = NewRequest(SphoneSendData.METHOD_TYPE_CREATEMEETING, 3);
                create.ToolList = ToolComponentId.TOOL_COMPONENT_ID_CHAT;
                // The first member is the meeting master, and the answer returns both members.
                create.UserList = new TelephoneUserInformation[] { Member("1001", true), Member("1002", false) };
                answer = phone.Request(create);
                Assert.Equal(GuiCallbackData.MESSAGE_TYPE_CREATEMEETINGENDED, answer.MessageType);
                Assert.Equal(GuiCallbackData.RESULT_OK, answer.Result);
                Assert.Equal(2, answer.UserList.Length);

                SphoneSendData begin = NewRequest(SphoneSendData.METHOD_TYPE_BEGINMEETING, 4);
                begin.IpAddress = "127.0.0.1";
                // The begin request points the program at the server process's McuPort on
                // loopback, logging in as 1001.
                begin.PortNumber = server.McuPort;
                begin.UserOneTimePassword = new OneTimePassword();
                begin.UserOneTimePassword.UserId = "1001";
                begin.UserOneTimePassword.Otp = "0000";
                answer = phone.Request(begin);
                Assert.Equal(GuiCallbackData.MESSAGE_TYPE_BEGINMEETINGENDED, answer.MessageType);
                Assert.Equal(GuiCallbackData.RESULT_OK, answer.Result);
                Assert.Equal(4, answer.CommandId);

                // ENDGUI is answered before the program exits, and it must exit within twenty
                // seconds.
                answer = phone.Request(NewRequest(SphoneSendData.METHOD_TYPE_ENDGUI, 5));
                Assert.Equal(GuiCallbackData.MESSAGE_TYPE_ENDGUIENDED, answer.MessageType);
                Assert.True(phone.Program.WaitForExit(20000), "the client program did not end");
            }
        }
    }
}
