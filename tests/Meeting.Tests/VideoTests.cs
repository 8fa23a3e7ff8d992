using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Softphone.DataMeeting.Video;
using Xunit;

namespace Meeting.Tests
{
    public class VideoTests
    {
        private const string VideoSlapID = "1003";

        [Fact]
        public void TheListStartsVideoToAnAddedMemberAndLogoutStopsIt()
        {
            using (MeetingServerProcess server = new MeetingServerProcess("00000:1,1003:4:ServerAp.exe"))
            using (Window window = new Window())
            using (Socket secondPort = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // The second user's listen port is the test's own
                secondPort.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                secondPort.ReceiveTimeout = 1000;
                uint port = (uint)((IPEndPoint)secondPort.LocalEndPoint).Port;

                // The first user's video in a window; the window adds the second user and removes
                // them again before their video is known
                VideoClient video = new VideoClient(Log("1001"));
                Panel secondPanel = null;
                window.Do(delegate
                {
                    Panel preview = new Panel();
                    secondPanel = new Panel();
                    window.Form.Controls.Add(preview);
                    window.Form.Controls.Add(secondPanel);
                    video.VideoControl = window.Form;
                    video.Begin(window.Form.Handle, preview);
                    video.AddUser("1002", "127.0.0.1", secondPanel);
                    video.DeleteUser("1002");
                });
                RtcClCntnr firstContainer = Join(server, "1001", video);

                // The second user tells their port; the server sends both users with their SSRCs
                PortAnnouncer second = new PortAnnouncer(Log("1002"), port);
                RtcClCntnr secondContainer = Join(server, "1002", second);
                User.WaitFor(() => second.LastList() != null && second.LastList().Count == 2, "the list of both users");
                Dictionary<string, VideoInfo> list = second.LastList();
                Assert.Equal(port, list["1002"].Port);
                Assert.True(list["1001"].IsValidate() && list["1002"].IsValidate());
                Assert.NotEqual(list["1001"].SSRC, list["1002"].SSRC);

                // Removed before the list came: nothing is sent
                Assert.Null(Receive(secondPort));

                // Added: the first user's pictures come, stamped with their SSRC, split into packets
                window.Do(delegate { video.AddUser("1002", "127.0.0.1", secondPanel); });
                byte[] packet = Receive(secondPort);
                Assert.NotNull(packet);
                Assert.Equal(list["1001"].SSRC, VideoSender.Get(packet, 8, 4));
                Assert.True(VideoSender.Get(packet, 14, 2) > 1, "a picture larger than a packet is split");
                Assert.True(packet.Length <= 1400);

                // The second user leaves: the first stops sending to them
                secondContainer.ExitMeeting();
                User.WaitFor(() => Receive(secondPort) == null, "no more pictures after the second user left");
                server.Close(firstContainer);

                window.Do(delegate
                {
                    video.End();
                    video.Dispose();
                });
            }
        }

        [Fact]
        public void AnEntryIsValidOnlyWithAddressControlPortAndBothSSRCs()
        {
            VideoClientInfoDictionary dictionary = new VideoClientInfoDictionary();
            Panel control = new Panel();
            VideoInfo portOnly = new VideoInfo();
            portOnly.PhoneNo = "1002";
            portOnly.Port = 5000;
            VideoInfo full = new VideoInfo();
            full.PhoneNo = "1002";
            full.Port = 5000;
            full.SSRC = 7;

            // From AddUser: address and control, no video info
            Assert.Null(dictionary.SetVideoInfo("1002", "127.0.0.1", control, null));
            // From the list: port and SSRC, but this user has no SSRC yet
            Assert.Null(dictionary.SetVideoInfo("1002", null, null, full));

            // This user has an SSRC: a port without the member's SSRC is not enough
            dictionary.MySSRC = 3;
            Assert.Null(dictionary.SetVideoInfo("1002", null, null, portOnly));
            // With both the entry keeps what it was given and is valid
            VideoClientInfo entry = dictionary.SetVideoInfo("1002", null, null, full);
            Assert.NotNull(entry);
            Assert.Equal(IPAddress.Loopback, entry.IpAddress);
            Assert.Same(control, entry.Control);
            Assert.Same(full, entry.VideoInfo);
            Assert.Equal(3u, entry.MySSRC);

            // A member known from the list only has no address and control
            Assert.Null(dictionary.SetVideoInfo("1003", null, null, full));
            Assert.True(dictionary.ContainsKey("1003"));
        }

        private static string Log(string id)
        {
            return Path.Combine(Path.Combine(Path.GetTempPath(), "MeetingTests"), "Video" + id);
        }

        /// <summary>
        /// A client container with the AP under the video SLAPID, booted.
        /// </summary>
        private static RtcClCntnr Join(MeetingServerProcess server, string id, RtcApSdkClient ap)
        {
            RtcClCntnr container = new RtcClCntnr(Log(id));
            ManualResetEvent booted = new ManualResetEvent(false);
            ap.Boot += delegate { booted.Set(); };
            container.AddClientAp(VideoSlapID, ap);
            container.Start("127.0.0.1", (uint)server.McuPort, id, MeetingServerProcess.ServerID, MeetingServerProcess.MeetingID, "otp" + id, "127.0.0.1", 0, 0);
            Assert.True(booted.WaitOne(20000), "the video AP of " + id + " did not boot");
            return container;
        }

        /// <summary>
        /// The next packet, or null when none comes within a second.
        /// </summary>
        private static byte[] Receive(Socket port)
        {
            byte[] buffer = new byte[65536];
            try
            {
                int length = port.Receive(buffer);
                Array.Resize(ref buffer, length);
                return buffer;
            }
            catch (SocketException)
            {
                return null;
            }
        }

        /// <summary>
        /// A member without a camera: tells the video server a listen port once booted and keeps
        /// the user lists it gets.
        /// </summary>
        private class PortAnnouncer : RtcApSdkClient
        {
            private readonly List<Dictionary<string, VideoInfo>> _lists = new List<Dictionary<string, VideoInfo>>();

            public PortAnnouncer(string logFileName, uint port)
                : base(logFileName)
            {
                Boot += delegate
                {
                    VideoClientListenPortNotifyCommand command = new VideoClientListenPortNotifyCommand(UserID, port);
                    Send(new string[] { ServerID }, null, (int)command.CommandID, command.Serialize());
                };
            }

            public Dictionary<string, VideoInfo> LastList()
            {
                lock (_lists)
                {
                    return _lists.Count == 0 ? null : _lists[_lists.Count - 1];
                }
            }

            protected override void Receive(int commandID, byte[] receiveData)
            {
                if (CommandID.UserListUpdateNotify == (CommandID)commandID)
                {
                    lock (_lists)
                    {
                        _lists.Add(VideoUserListUpdateNotifyCommand.DeSerialize(receiveData).InfoList);
                    }
                }
            }
        }

        /// <summary>
        /// A window running on a thread of its own.
        /// </summary>
        private class Window : IDisposable
        {
            public Form Form;
            private readonly Thread _thread;

            public Window()
            {
                ManualResetEvent shown = new ManualResetEvent(false);
                _thread = new Thread(delegate()
                {
                    Form = new Form();
                    Form.Shown += delegate { shown.Set(); };
                    Application.Run(Form);
                });
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
                Assert.True(shown.WaitOne(20000), "the window did not open");
            }

            public void Do(MethodInvoker action)
            {
                Form.Invoke(action);
            }

            public void Dispose()
            {
                Form.Invoke(new MethodInvoker(Form.Close));
                _thread.Join();
            }
        }
    }
}
