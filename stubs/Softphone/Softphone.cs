// Stand-in for the softphone, which starts the data-meeting client program and drives it over the
// named pipe \\.\pipe\DataMeetingGuiInterface (NamedPipeControler.dll; its stand-in in
// stubs/NamedPipeControler maps the pipe to a Unix socket). It listens on that socket in a folder
// of its own user, starts DataMeeting.exe beside it with DATAMEETING_PIPE_DIR naming the folder,
// sends BEGINGUI, CREATEMEETING and BEGINMEETING built from its settings, then one request per
// line typed on its console, and prints every GuiCallbackData it receives on one line. It ends
// when the client program closes the pipe.
// Frames: a 4-byte big-endian byte length, then the UTF-16LE text of one XML document.
// Settings: Softphone.exe.config (appSettings); any key=value on the command line overrides.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Softphone.DataMeeting.SoftphoneConnector;

namespace Softphone
{
    /// <summary>
    /// Run loads appSettings and then lays key=value arguments over them, splitting each argument
    /// at its first '='. ReadMembers makes the first listed member the meeting master and adds this
    /// user when the list lacks it. A background thread runs ReadPipe, which prints each callback
    /// and ends the whole process when the pipe closes. Meanwhile the main thread numbers requests
    /// with CommandId from 1 and sends them under _sendLock.
    /// </summary>
    class Program
    {
        private const string PIPE_NAME = "DataMeetingGuiInterface";
        private const string USAGE = "requests: GETUSERLIST | EXITMEETING | ENDMEETING | ENDGUI"
            + " | CHANGEGUISTATUS <toolId> <0|1> [...] | PREPARESENDFILE <file> [...] | SENDFILE [<file>]"
            + " | STOPSENDFILE [<file>] | OPERATEGUI <operateId> <telephoneNumber> <ip>";

        private Dictionary<string, string> _settings = new Dictionary<string, string>();
        private List<TelephoneUserInformation> _members = new List<TelephoneUserInformation>();
        private Socket _pipe;
        private object _sendLock = new object();
        private int _commandId;

        [DllImport("libc")]
        private static extern uint getuid();

        static int Main(string[] args)
        {
            return new Program().Run(args);
        }

        private string Setting(string key)
        {
            return _settings[key];
        }

        private uint[] Range(string key)
        {
            string[] range = Setting(key).Split('-');
            return new uint[] { uint.Parse(range[0]), uint.Parse(range[1]) };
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
            ReadMembers();
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;

            // One folder per softphone user, so that two users can run on one machine
            string folder = Path.Combine("/tmp/datameeting-" + getuid(), Setting("UserId"));
            string socketPath = Path.Combine(folder, PIPE_NAME);
            Directory.CreateDirectory(folder);
            File.Delete(socketPath);
            Socket listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            listener.Bind(new UnixSocketEndPoint(socketPath));
            listener.Listen(1);

            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(baseDir, "DataMeeting.exe"));
            info.UseShellExecute = false;
            info.EnvironmentVariables["DATAMEETING_PIPE_DIR"] = folder;
            Process client = Process.Start(info);
            while (!listener.Poll(500000, SelectMode.SelectRead))
            {
                if (client.HasExited)
                {
                    Console.WriteLine("The client program ended without opening the pipe.");
                    return 1;
                }
            }
            _pipe = listener.Accept();
            listener.Close();
            File.Delete(socketPath);
            Console.WriteLine("Pipe opened by the client program (process " + client.Id + ").");
            new Thread(ReadPipe) { IsBackground = true }.Start();

            Send(BeginGui());
            Send(CreateMeeting());
            Send(BeginMeeting());
            Console.WriteLine(USAGE);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                SphoneSendData request = null;
                try
                {
                    request = Request(words);
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
                if (request == null)
                {
                    Console.WriteLine(USAGE);
                    continue;
                }
                Send(request);
            }

            // Stdin ended: wait for the client program to close the pipe
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Members from the settings; this user gets UserName and NicIpAddress where not given.
        /// </summary>
        private void ReadMembers()
        {
            TelephoneUserInformation self = null;
            foreach (string entry in Setting("Members").Split(','))
            {
                string[] parts = entry.Split(':');
                TelephoneUserInformation member = Member(parts[0], parts.Length > 1 ? parts[1] : null, parts.Length > 2 ? parts[2] : null);
                member.Status.IsMeetingMaster = _members.Count == 0;
                _members.Add(member);
                if (member.TelephoneNumber == Setting("UserId"))
                {
                    self = member;
                }
            }
            if (self == null)
            {
                self = Member(Setting("UserId"), null, null);
                _members.Add(self);
            }
            if (string.IsNullOrEmpty(self.UserName))
            {
                self.UserName = Setting("UserName");
            }
            if (string.IsNullOrEmpty(self.IpAddress))
            {
                self.IpAddress = Setting("NicIpAddress");
            }
        }

        private static TelephoneUserInformation Member(string telephoneNumber, string userName, string ipAddress)
        {
            TelephoneUserInformation member = new TelephoneUserInformation();
            member.TelephoneNumber = telephoneNumber;
            member.UserName = userName;
            member.IpAddress = ipAddress;
            member.Status = new UserStatus();
            member.Status.SpeekingStatus = UserStatus.SPEEKING_STATUS_CALL;
            member.Status.EnableDataMeeting = true;
            member.Status.UsingDataMeeting = true;
            return member;
        }

        private SphoneSendData NewRequest(int methodType)
        {
            SphoneSendData data = new SphoneSendData();
            data.MethodType = methodType;
            data.CommandId = ++_commandId;
            data.UserId = Setting("UserId");
            data.Gid = Setting("Gid");
            return data;
        }

        private string FullPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        private SphoneSendData BeginGui()
        {
            SphoneSendData data = NewRequest(SphoneSendData.METHOD_TYPE_BEGINGUI);
            StartupGuiParams startup = new StartupGuiParams();
            startup.NicIpAddress = Setting("NicIpAddress");

            TraceLogInformation trace = new TraceLogInformation();
            trace.TraceLogFolder = Path.GetFullPath(Setting("LogFolder"));
            trace.GuiLogLevel = int.Parse(Setting("LogLevel"));
            trace.ContainerLogLevel = trace.GuiLogLevel;
            trace.MaxLengthLogFile = 1 << 20;
            trace.MaxCountSmallLogFile = 2;
            trace.MaxCountMediumLogFile = 5;
            trace.MaxCountLargeLogFile = 10;
            startup.TraceLogInfo = trace;

            LanguageInformation language = new LanguageInformation();
            language.SelectedStringTable = FullPath(Setting("SelectedStringTable"));
            language.DefaultStringTable = FullPath(Setting("DefaultStringTable"));
            startup.LanguageInfo = language;

            NetworkInformation network = new NetworkInformation();
            uint[] range = Range("VideoRecvPorts");
            network.VideoRecvPortMin = range[0];
            network.VideoRecvPortMax = range[1];
            range = Range("VideoSendPorts");
            network.VideoSendPortMin = range[0];
            network.VideoSendPortMax = range[1];
            network.VideoTos = uint.Parse(Setting("VideoTos"));
            range = Range("GroupCommunicationPorts");
            network.GroupCommunicationPortMin = range[0];
            network.GroupCommunicationPortMax = range[1];
            startup.NetworkInfo = network;

            data.StartupGuiParams = startup;
            return data;
        }

        private SphoneSendData CreateMeeting()
        {
            SphoneSendData data = NewRequest(SphoneSendData.METHOD_TYPE_CREATEMEETING);
            data.ToolList = uint.Parse(Setting("ToolList"));
            data.UserList = _members.ToArray();
            return data;
        }

        private SphoneSendData BeginMeeting()
        {
            SphoneSendData data = NewRequest(SphoneSendData.METHOD_TYPE_BEGINMEETING);
            data.IpAddress = Setting("McuAddress");
            data.PortNumber = int.Parse(Setting("McuPort"));
            data.UserOneTimePassword = new OneTimePassword();
            data.UserOneTimePassword.UserId = Setting("UserId");
            data.UserOneTimePassword.Otp = Setting("OneTimePassword");
            return data;
        }

        /// <summary>
        /// The request for one console line, or null when the line names none.
        /// </summary>
        private SphoneSendData Request(string[] words)
        {
            SphoneSendData data;
            switch (words[0].ToUpperInvariant())
            {
                case "GETUSERLIST":
                    return NewRequest(SphoneSendData.METHOD_TYPE_GETUSERLIST);
                case "ENDMEETING":
                    return NewRequest(SphoneSendData.METHOD_TYPE_ENDMEETING);
                case "EXITMEETING":
                    data = NewRequest(SphoneSendData.METHOD_TYPE_EXITMEETING);
                    data.SoftphoneProcessId = (uint)Process.GetCurrentProcess().Id;
                    return data;
                case "ENDGUI":
                    data = NewRequest(SphoneSendData.METHOD_TYPE_ENDGUI);
                    data.SoftphoneProcessId = (uint)Process.GetCurrentProcess().Id;
                    return data;
                case "CHANGEGUISTATUS":
                    if (words.Length < 3 || words.Length % 2 == 0)
                    {
                        return null;
                    }
                    data = NewRequest(SphoneSendData.METHOD_TYPE_CHANGEGUISTATUS);
                    data.ToolComponentStatusList = new ToolComponentStatus[words.Length / 2];
                    for (int i = 0; i < data.ToolComponentStatusList.Length; i++)
                    {
                        data.ToolComponentStatusList[i] = new ToolComponentStatus();
                        data.ToolComponentStatusList[i].ToolComponentId = uint.Parse(words[1 + 2 * i]);
                        data.ToolComponentStatusList[i].Visible = words[2 + 2 * i] != "0";
                    }
                    return data;
                case "PREPARESENDFILE":
                    if (words.Length < 2)
                    {
                        return null;
                    }
                    data = NewRequest(SphoneSendData.METHOD_TYPE_PREPARESENDFILE);
                    data.FileList = new string[words.Length - 1];
                    for (int i = 1; i < words.Length; i++)
                    {
                        data.FileList[i - 1] = Path.GetFullPath(words[i]);
                    }
                    return data;
                case "SENDFILE":
                case "STOPSENDFILE":
                    data = NewRequest(words[0].ToUpperInvariant() == "SENDFILE" ? SphoneSendData.METHOD_TYPE_SENDFILE : SphoneSendData.METHOD_TYPE_STOPSENDFILE);
                    data.FileName = words.Length > 1 ? Path.GetFullPath(words[1]) : null;
                    return data;
                case "OPERATEGUI":
                    if (words.Length != 4)
                    {
                        return null;
                    }
                    TelephoneUserInformation user = Member(words[2], null, words[3]);
                    foreach (TelephoneUserInformation member in _members)
                    {
                        if (member.TelephoneNumber == words[2])
                        {
                            user.UserName = member.UserName;
                            user.Status = member.Status;
                        }
                    }
                    data = NewRequest(SphoneSendData.METHOD_TYPE_OPERATEGUI);
                    data.OperateId = int.Parse(words[1]);
                    data.OperateGuiInfo = new OperateGuiInformation();
                    data.OperateGuiInfo.OperateType = data.OperateId;
                    data.OperateGuiInfo.UserList = new TelephoneUserInformation[] { user };
                    return data;
            }
            return null;
        }

        private void Send(SphoneSendData data)
        {
            byte[] text = Encoding.Unicode.GetBytes(data.Serialize());
            byte[] frame = new byte[4 + text.Length];
            frame[0] = (byte)(text.Length >> 24);
            frame[1] = (byte)(text.Length >> 16);
            frame[2] = (byte)(text.Length >> 8);
            frame[3] = (byte)text.Length;
            text.CopyTo(frame, 4);
            try
            {
                lock (_sendLock)
                {
                    _pipe.Send(frame);
                }
                Console.WriteLine("sent " + ConstantName(typeof(SphoneSendData), "METHOD_TYPE_", data.MethodType) + " CommandId=" + data.CommandId);
            }
            catch (SocketException e)
            {
                Console.WriteLine("not sent: " + e.Message);
            }
        }

        /// <summary>
        /// Prints each document the client program sends; ends the program when the pipe closes.
        /// </summary>
        private void ReadPipe()
        {
            byte[] head = new byte[4];
            while (ReadAll(head))
            {
                byte[] text = new byte[head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3]];
                if (!ReadAll(text))
                {
                    break;
                }
                GuiCallbackData data = (GuiCallbackData)SerializableData.Desirialize(Encoding.Unicode.GetString(text), typeof(GuiCallbackData));
                Console.WriteLine(ConstantName(typeof(GuiCallbackData), "MESSAGE_TYPE_", data.MessageType)
                    + " CommandId=" + data.CommandId
                    + " Result=" + ConstantName(typeof(GuiCallbackData), "RESULT_", data.Result)
                    + Fields(data, true, "MessageType", "CommandId", "Result"));
            }
            Console.WriteLine("Pipe closed by the client program.");
            Environment.Exit(0);
        }

        private bool ReadAll(byte[] buffer)
        {
            for (int done = 0, n; done < buffer.Length; done += n)
            {
                try
                {
                    n = _pipe.Receive(buffer, done, buffer.Length - done, SocketFlags.None);
                }
                catch (SocketException)
                {
                    n = 0;
                }
                if (n <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static string ConstantName(Type type, string prefix, int value)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.Name.StartsWith(prefix) && value.Equals(field.GetValue(null)))
                {
                    return field.Name.Substring(prefix.Length);
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// " Name=value" for each property set, skipping those named; with skipDefaults, also those
        /// equal to a new instance's.
        /// </summary>
        private static string Fields(object value, bool skipDefaults, params string[] skip)
        {
            object defaults = Activator.CreateInstance(value.GetType());
            StringBuilder text = new StringBuilder();
            foreach (PropertyInfo property in value.GetType().GetProperties())
            {
                object field = property.GetValue(value, null);
                if (Array.IndexOf(skip, property.Name) >= 0 || field == null || (skipDefaults && field.Equals(property.GetValue(defaults, null)))
                    || (field is Array && ((Array)field).Length == 0) || (field is string && ((string)field).Length == 0))
                {
                    continue;
                }
                text.Append(" " + property.Name + "=" + Format(field));
            }
            return text.ToString();
        }

        private static string Format(object value)
        {
            if (value is Array)
            {
                List<string> items = new List<string>();
                foreach (object item in (Array)value)
                {
                    items.Add(item == null ? "null" : Format(item));
                }
                return "[" + string.Join(", ", items.ToArray()) + "]";
            }
            if (value is SerializableData)
            {
                return "{" + Fields(value, false).Trim() + "}";
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// A Unix socket path as an endpoint: the address family, then the path bytes and a NUL.
    /// </summary>
    public class UnixSocketEndPoint : EndPoint
    {
        private string _path;

        public UnixSocketEndPoint(string path)
        {
            _path = path;
        }

        public override AddressFamily AddressFamily
        {
            get { return AddressFamily.Unix; }
        }

        public override SocketAddress Serialize()
        {
            byte[] path = Encoding.UTF8.GetBytes(_path);
            SocketAddress address = new SocketAddress(AddressFamily.Unix, 2 + path.Length + 1);
            for (int i = 0; i < path.Length; i++)
            {
                address[2 + i] = path[i];
            }
            return address;
        }
    }
}
