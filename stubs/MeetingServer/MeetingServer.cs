// Stand-in for the GM and the meeting server, which command other machines and are not rebuilt.
// One process: it starts the MCU relay (stubs/McuRelay), listens as the GM on TCP for the server
// AP programs it starts with StartArgument's 13 options, and listens on MCU channel 1 of the
// meeting under the ServerID as the meeting server that the client containers log in to.
// Settings: MeetingServer.exe.config (appSettings); any key=value on the command line overrides.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CALTETIX.Rtc.RtcFoundationNet;
using PELSALIA.Rtc.GenericTableCS;

namespace MeetingServer
{
    class Program : ServerCallbackInterface
    {
        private Dictionary<string, string> _settings = new Dictionary<string, string>();
        private List<string[]> _members = new List<string[]>();
        private List<string[]> _aps = new List<string[]>();
        private List<string> _loggedIn = new List<string>();
        private List<Socket> _gmClients = new List<Socket>();
        private ServerTransport _transport;
        private IntPtr _connection;
        private IntPtr _channel;
        private MsgLibrary _msgLibrary = new MsgLibrary();
        private ManualResetEvent _listening = new ManualResetEvent(false);
        private ManualResetEvent _closed = new ManualResetEvent(false);
        private int _terminated;

        static int Main(string[] args)
        {
            return new Program().Run(args);
        }

        private string Setting(string key)
        {
            return _settings[key];
        }

        private int Run(string[] args)
        {
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                _settings[key] = ConfigurationManager.AppSettings[key];
            }
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                _settings[arg.Substring(0, eq)] = arg.Substring(eq + 1);
            }
            foreach (string member in Setting("Members").Split(','))
            {
                _members.Add(member.Split(':'));
            }
            foreach (string ap in Setting("Aps").Split(','))
            {
                _aps.Add(ap.Split(':'));
            }
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            int mcuPort = int.Parse(Setting("McuPort"));

            if (Setting("StartRelay") == "true")
            {
                Process relay = Process.Start(new ProcessStartInfo(Path.Combine(baseDir, "McuRelay.exe"), mcuPort.ToString()) { UseShellExecute = false });
                AppDomain.CurrentDomain.ProcessExit += delegate { if (!relay.HasExited) relay.Kill(); };
                WaitForPort(mcuPort);
            }

            TcpListener gm = new TcpListener(IPAddress.Loopback, int.Parse(Setting("GmPort")));
            gm.Start();

            // The meeting server: listen on channel 1 under the ServerID
            _transport = new ServerTransport(this, Path.Combine(Setting("LogPath"), "MeetingServer"));
            _transport.McuInitialize();
            _transport.McuSetConnectionAddress(1, "127.0.0.1", 0, 0, "127.0.0.1", (uint)mcuPort);
            _transport.McuCreateConnection(1, 0, false, 0);
            if (!_listening.WaitOne(10000))
            {
                Console.WriteLine("cannot listen on the MCU at 127.0.0.1:{0}", mcuPort);
                return 1;
            }
            Console.WriteLine("meeting server listening: ServerID {0}, meeting {1}, MCU 127.0.0.1:{2}, GM 127.0.0.1:{3}",
                Setting("ServerID"), Setting("MeetingID"), mcuPort, Setting("GmPort"));

            // The GM: start each server AP program and serve its connection
            foreach (string[] ap in _aps)
            {
                if (ap.Length < 3)
                {
                    continue;
                }
                string options = string.Format("-GMIP 127.0.0.1 -GMPORT {0} -SLAPID {1} -CID {2} -IDLING 0 -LOGLEVEL 4 -LOGPATH {3} -MYIP 127.0.0.1"
                    + " -MINPORT 0 -MAXPORT 0 -LOGMODE 1 -LOGSIZE 10000000 -LOGCOUNT 10", Setting("GmPort"), ap[0], Setting("MeetingID"), Setting("LogPath"));
                Process.Start(new ProcessStartInfo(Path.Combine(baseDir, ap[2]), options) { UseShellExecute = false });
                Socket client = gm.AcceptSocket();
                lock (_gmClients)
                {
                    _gmClients.Add(client);
                }
                string[] served = ap;
                new Thread(delegate() { ServeGm(client, served); }) { IsBackground = true }.Start();
            }

            _closed.WaitOne();
            // Wait for the server APs to answer the termination, and for the users to log out
            // before the relay ends with this program
            for (int i = 0; i < 100 && (_terminated < _gmClients.Count || LoggedIn().Length > 0); i++)
            {
                Thread.Sleep(100);
            }
            Console.WriteLine("meeting closed");
            _transport.McuCloseConnection(_connection, 5000);
            return 0;
        }

        private static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient probe = new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        #region GM

        private void ServeGm(Socket client, string[] ap)
        {
            byte[] header = new byte[MsgLibrary.MSG_HEADER_SIZE];
            try
            {
                while (true)
                {
                    if (!ReadAll(client, header, 0, header.Length))
                    {
                        break;
                    }
                    uint total;
                    _msgLibrary.GetMessageSize(header, out total);
                    byte[] message = new byte[total];
                    Buffer.BlockCopy(header, 0, message, 0, header.Length);
                    if (!ReadAll(client, message, header.Length, message.Length - header.Length))
                    {
                        break;
                    }
                    byte kind;
                    string slapID;
                    uint command, size;
                    byte[] payload;
                    _msgLibrary.InterpretMessage(message, total, out kind, out slapID, out command, out size, out payload);
                    Console.WriteLine("GM: {0} from server AP {1}", command, ap[0]);
                    switch (command)
                    {
                    case 1008:
                        GenericTable table = new GenericTable(new string[] { "MCUADDR", "MCUPort", "MEETINGID", "ServerID", "Media", "ChannelID", "Proxy", "Protocol", "Timeout" });
                        table.AppendRecord(new string[] { "127.0.0.1", Setting("McuPort"), Setting("MeetingID"), Setting("ServerID"), "", ap[1], "", "1", "60000" });
                        SendGm(client, 2000, table.ToString());
                        break;
                    case 1009:
                        foreach (string user in LoggedIn())
                        {
                            SendGm(client, 2003, user);
                        }
                        break;
                    case 1010:
                        Interlocked.Increment(ref _terminated);
                        break;
                    }
                }
            }
            catch (SocketException)
            {
            }
        }

        private static bool ReadAll(Socket client, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = client.Receive(buffer, offset, count, SocketFlags.None);
                if (read == 0)
                {
                    return false;
                }
                offset += read;
                count -= read;
            }
            return true;
        }

        private void SendGm(Socket client, uint command, string text)
        {
            byte[] data = _msgLibrary.ShiftJISGenerateMessage((byte)'S', "00000", command, text);
            lock (client)
            {
                client.Send(data);
            }
        }

        private void SendGmAll(uint command, string text)
        {
            lock (_gmClients)
            {
                foreach (Socket client in _gmClients)
                {
                    try
                    {
                        SendGm(client, command, text);
                    }
                    catch (SocketException)
                    {
                    }
                }
            }
        }

        #endregion

        #region Meeting server

        private string[] LoggedIn()
        {
            lock (_loggedIn)
            {
                return _loggedIn.ToArray();
            }
        }

        /// <summary>
        /// Sends a message to the container of each user given (kind CL, SLAPID 00000).
        /// </summary>
        private void SendMeeting(string[] to, int command, string text)
        {
            if (to.Length == 0)
            {
                return;
            }
            byte[] data = _msgLibrary.ShiftJISGenerateMessage(MsgLibrary.MSGKIND_CL, PublicConstants.RTC_SLAPID_BROADCAST, (uint)command, text);
            _transport.McuSend(_channel, to, null, (uint)data.Length, data);
        }

        private string UserList()
        {
            GenericTable table = new GenericTable(new string[] { "UserID", "Name", "State", "Attend" });
            string[] loggedIn = LoggedIn();
            foreach (string[] member in _members)
            {
                string state = Array.IndexOf(loggedIn, member[0]) >= 0 ? "1" : "0";
                table.AppendRecord(new string[] { member[0], member.Length > 1 ? member[1] : member[0], state, state });
            }
            return table.ToString();
        }

        private string ApList()
        {
            GenericTable table = new GenericTable(new string[] { "SLAPID", "SLAPType", "CLSID", "ClientBoot", "ServerBootState", "SLAPObjTag", "ChannelID" });
            for (int i = 0; i < _aps.Count; i++)
            {
                table.AppendRecord(new string[] { _aps[i][0], i == 0 ? "1" : "0", "", "1", "1", "", _aps[i][1] });
            }
            return table.ToString();
        }

        private string MeetingInfo()
        {
            GenericTable table = new GenericTable(new string[] { "Name", "STime", "EndDateTime", "Cast" });
            table.AppendRecord(new string[] { Setting("MeetingName"), DateTime.Now.ToString("yyyyMMddHHmmss"), "", "0" });
            return table.ToString();
        }

        public void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode)
        {
            if (status == 0)
            {
                _connection = connection;
                _transport.McuListen(Setting("ServerID"), Setting("MeetingID"), 1, "", connection, 60000);
            }
        }

        public void OnMcuListen(IntPtr channel, int status, int errorcode)
        {
            if (status == 1)
            {
                _channel = channel;
                _listening.Set();
            }
        }

        public void OnMcuLoginRequest(IntPtr channel, string userID, string circuitID, string onetimePasswd, int errorcode)
        {
            _transport.McuAccept(userID, circuitID, 2, channel);
            string[] others = LoggedIn();
            lock (_loggedIn)
            {
                _loggedIn.Add(userID);
            }
            Console.WriteLine("user {0} logged in", userID);
            SendMeeting(others, MsgLibrary.MSGKIND_CL_LOGINED, userID);
            SendGmAll(2003, userID);
        }

        public void OnMcuLogoutNotification(IntPtr channel, string userID, string circuitID, int status, int errorcode)
        {
            _transport.McuLogoutAnswer(channel, userID, circuitID);
            lock (_loggedIn)
            {
                _loggedIn.Remove(userID);
            }
            Console.WriteLine("user {0} logged out", userID);
            SendMeeting(LoggedIn(), MsgLibrary.MSGKIND_CL_LOGOUTED, userID);
            SendGmAll(2004, userID);
        }

        public void OnMcuReceive(string userID, byte[] buffer, uint size, int errorcode)
        {
            byte kind;
            string slapID;
            uint command, length;
            byte[] payload;
            if (!_msgLibrary.InterpretMessage(buffer, size, out kind, out slapID, out command, out length, out payload))
            {
                return;
            }
            Console.WriteLine("meeting server: {0} from {1}", command, userID);
            string[] to = new string[] { userID };
            switch ((int)command)
            {
            case MsgLibrary.MSGKIND_SC_APLIST_REQ:
                SendMeeting(to, MsgLibrary.MSGKIND_CL_MINE, ApList());
                break;
            case MsgLibrary.MSGKIND_SC_CLAPP_RESTARTED:
                // Once the SL has started, it gets the meeting information
                if (System.Text.Encoding.ASCII.GetString(payload) == _aps[0][0])
                {
                    SendMeeting(to, MsgLibrary.MSGKIND_CL_MEETINGINFO_IND, MeetingInfo());
                }
                break;
            case MsgLibrary.MSGKIND_SC_USERLIST_REQ:
                SendMeeting(to, MsgLibrary.MSGKIND_CL_USERLIST_RSP, UserList());
                break;
            case MsgLibrary.MSGKIND_SC_STATUS_REQ:
                GenericTable status = new GenericTable(new string[] { "Status", "Time" });
                status.AppendRecord(new string[] { UserList(), new GenericTable(new string[] { "UserID", "Time" }).ToString() });
                SendMeeting(to, MsgLibrary.MSGKIND_CL_OTHERS_STATUS, status.ToString());
                break;
            case MsgLibrary.MSGKIND_SC_CLOSE_MEETING:
                SendMeeting(LoggedIn(), MsgLibrary.MSGKIND_CL_CLOSE_MEETING, string.Empty);
                SendGmAll(2001, string.Empty);
                _closed.Set();
                break;
            }
        }

        public void OnMcuCloseConnection(IntPtr connection, int status, int errorcode)
        {
        }

        public void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode)
        {
        }

        public void OnMcuSend(IntPtr channel, int status, int errorcode)
        {
        }

        public void OnMcuSendReady()
        {
        }

        public void OnSocketConnect()
        {
        }

        public void OnSocketClose()
        {
        }

        public void OnSocketReceive(byte[] data)
        {
        }

        #endregion
    }
}
