using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Softphone.DataMeeting.Chat;
using Xunit;

namespace Meeting.Tests
{
    /// <summary>
    /// Starts the server side as the README says (the GM and meeting server stand-in, which starts
    /// the relay and the server AP program) on free ports, and joins users to the meeting.
    /// </summary>
    public class MeetingServerProcess : IDisposable
    {
        public const string ServerID = "SV001";
        public const string MeetingID = "MTG001";
        public const string ChatSlapID = "1001";
        public readonly int McuPort = FreePort();
        public readonly Process Process;
        public readonly List<string> Output = new List<string>();
        private readonly ManualResetEvent _ready = new ManualResetEvent(false);

        public MeetingServerProcess(string aps)
        {
            string build = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("\"{0}\" McuPort={1} GmPort={2} LogPath=\"{3}\" Aps={4}",
                Path.Combine(build, "MeetingServer.exe"), McuPort, FreePort(), Path.Combine(Path.GetTempPath(), "MeetingTests"), aps));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process = Process.Start(info);
            Process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                lock (Output)
                {
                    Output.Add(e.Data);
                }
                if (e.Data != null && e.Data.StartsWith("GM: 1009"))
                {
                    _ready.Set();
                }
            };
            Process.BeginOutputReadLine();
            Assert.True(_ready.WaitOne(30000), "the server side did not start");
        }

        public bool Printed(string line)
        {
            lock (Output)
            {
                return Output.Contains(line);
            }
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Ends the meeting as its users do, one at a time, for the client container keeps its
        /// logout state per process: each container but the last leaves, the last closes the
        /// meeting, and the server side ends once they have all logged out.
        /// </summary>
        public void Close(params RtcClCntnr[] containers)
        {
            List<int> started = Children();
            for (int i = 0; i < containers.Length; i++)
            {
                ManualResetEvent loggedOut = new ManualResetEvent(false);
                containers[i].ConnectionStatusReport += delegate(object sender, ConnectionStatusReportEventArgs e)
                {
                    if (e.nStatus == (ulong)LauncherEvents.RtcLogout)
                    {
                        loggedOut.Set();
                    }
                };
                if (i < containers.Length - 1)
                {
                    containers[i].ExitMeeting();
                }
                else
                {
                    containers[i].CloseMeeting();
                }
                Assert.True(loggedOut.WaitOne(20000), "a user did not log out");
            }
            Assert.True(Process.WaitForExit(20000), "the meeting server did not close");
            User.WaitFor(() => started.TrueForAll(pid => Stat("/proc/" + pid) == null), "the relay and the server APs did not end");
        }

        /// <summary>
        /// Ends the server side: the relay and the server AP programs it started, then itself.
        /// </summary>
        public void Dispose()
        {
            if (!Process.HasExited)
            {
                foreach (int pid in Children())
                {
                    try
                    {
                        Process.GetProcessById(pid).Kill();
                    }
                    catch (Exception)
                    {
                        // it has ended meanwhile
                    }
                }
                Process.Kill();
            }
        }

        /// <summary>
        /// The running processes the server side started.
        /// </summary>
        private List<int> Children()
        {
            List<int> children = new List<int>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                string[] stat = Stat(dir);
                if (stat != null && stat[1] == Process.Id.ToString())
                {
                    children.Add(int.Parse(Path.GetFileName(dir)));
                }
            }
            return children;
        }

        /// <summary>
        /// The state and parent of a running process from /proc/[pid]/stat ("pid (name) state ppid ..."),
        /// or null once it has ended.
        /// </summary>
        private static string[] Stat(string dir)
        {
            try
            {
                string text = File.ReadAllText(Path.Combine(dir, "stat"));
                string[] stat = text.Substring(text.LastIndexOf(')') + 2).Split(' ');
                return stat[0] == "Z" ? null : stat;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// One user: a client container with a ChatClient, recording what they report.
    /// </summary>
    public class User
    {
        public readonly string ID;
        public readonly RtcClCntnr Container;
        public readonly ChatClient Chat;
        public readonly List<ulong> Statuses = new List<ulong>();
        public readonly List<string> LoginOut = new List<string>();
        public readonly List<OutputChatEventArgs> Chats = new List<OutputChatEventArgs>();
        public int UserListCount;
        public readonly ManualResetEvent Booted = new ManualResetEvent(false);

        public User(MeetingServerProcess server, string id)
        {
            ID = id;
            string log = Path.Combine(Path.Combine(Path.GetTempPath(), "MeetingTests"), "Client" + id);
            Container = new RtcClCntnr(log);
            Chat = new ChatClient(log);
            Container.AddClientAp(MeetingServerProcess.ChatSlapID, Chat);
            Chat.Boot += delegate { Booted.Set(); };
            Chat.OutputChat += delegate(object sender, OutputChatEventArgs e) { lock (Chats) { Chats.Add(e); } };
            Container.ConnectionStatusReport += delegate(object sender, ConnectionStatusReportEventArgs e) { lock (Statuses) { Statuses.Add(e.nStatus); } };
            Container.UserLoginOutReport += delegate(object sender, UserLoginOutReportEventArgs e) { lock (LoginOut) { LoginOut.Add(e.userID + (e.IsAttend ? " in" : " out")); } };
            Container.UserListRspReport += delegate { Interlocked.Increment(ref UserListCount); };
            Container.Start("127.0.0.1", (uint)server.McuPort, id, MeetingServerProcess.ServerID, MeetingServerProcess.MeetingID, "otp" + id, "127.0.0.1", 0, 0);
        }

        public string[] ChatTexts()
        {
            List<string> texts = new List<string>();
            lock (Chats)
            {
                foreach (OutputChatEventArgs e in Chats)
                {
                    foreach (ChatInfo info in e.ChatData)
                    {
                        texts.Add((e.IsCatchuped ? "catchup " : "") + info.UserID + ": " + info.ChatString);
                    }
                }
            }
            return texts.ToArray();
        }

        /// <summary>
        /// Waits up to 10 s for the condition.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition(), what);
        }
    }
}
