// Stand-in for the MCU, the relay server that every party of a meeting reaches through the
// transport library (stubs/McuTransport, libRTCTransportWrapper.so). It keeps the sessions
// (server ID, group ID, channel ID), forwards logins, logouts and messages, and speaks the framing
// described at the top of stubs/McuTransport/mcutransport.c.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace McuRelay
{
    /// <summary>
    /// One connection from the transport library
    /// </summary>
    class Peer
    {
        public TcpClient Client;
        public BlockingCollection<byte[]> Out = new BlockingCollection<byte[]>();

        /// <summary>
        /// Queues a frame for the writer thread (called under the relay lock)
        /// </summary>
        public void Send(byte[] frame)
        {
            if (!Out.IsAddingCompleted)
            {
                Out.Add(frame);
            }
        }
    }

    /// <summary>
    /// A party of a session: its listener (ID = server ID) or a logged-in user
    /// </summary>
    class Party
    {
        public Peer Peer;
        public uint Channel;
        public string ID;
        public string Circuit;
        public Session Session;
        public Timer Timer;
    }

    /// <summary>
    /// The listener and the members of one (server ID, group ID, channel ID)
    /// </summary>
    class Session
    {
        public string Name;
        public Party Listener;
        public List<Party> Members = new List<Party>();
    }

    /// <summary>
    /// Builds one frame: 4-byte big-endian length, type byte, fields
    /// </summary>
    class Frame
    {
        private MemoryStream _stream = new MemoryStream();

        public Frame(char type)
        {
            U32(0);
            _stream.WriteByte((byte)type);
        }

        public Frame U32(uint value)
        {
            _stream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
            return this;
        }

        public Frame Str(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            _stream.Write(bytes, 0, bytes.Length);
            _stream.WriteByte(0);
            return this;
        }

        public byte[] Bytes(byte[] payload)
        {
            _stream.Write(payload, 0, payload.Length);
            byte[] frame = _stream.ToArray();
            uint length = (uint)frame.Length - 4;
            frame[0] = (byte)(length >> 24);
            frame[1] = (byte)(length >> 16);
            frame[2] = (byte)(length >> 8);
            frame[3] = (byte)length;
            return frame;
        }

        public byte[] End()
        {
            return Bytes(new byte[0]);
        }
    }

    /// <summary>
    /// Reads the fields of a received frame
    /// </summary>
    class FrameReader
    {
        private byte[] _frame;
        private int _pos = 1;

        public FrameReader(byte[] frame)
        {
            _frame = frame;
        }

        public char Type
        {
            get { return (char)_frame[0]; }
        }

        public uint U32()
        {
            if (_pos + 4 > _frame.Length)
            {
                throw new InvalidDataException("short frame");
            }
            uint value = (uint)(_frame[_pos] << 24 | _frame[_pos + 1] << 16 | _frame[_pos + 2] << 8 | _frame[_pos + 3]);
            _pos += 4;
            return value;
        }

        public string Str()
        {
            int end = Array.IndexOf(_frame, (byte)0, _pos);
            if (end < 0)
            {
                throw new InvalidDataException("unterminated string");
            }
            string value = Encoding.UTF8.GetString(_frame, _pos, end - _pos);
            _pos = end + 1;
            return value;
        }

        public byte[] Rest()
        {
            byte[] rest = new byte[_frame.Length - _pos];
            Array.Copy(_frame, _pos, rest, 0, rest.Length);
            return rest;
        }
    }

    /// <summary>
    /// The relay
    /// </summary>
    class Relay
    {
        private object _lock = new object();
        private Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private Dictionary<string, Party> _pendingLogins = new Dictionary<string, Party>();
        private Dictionary<string, Party> _pendingLogouts = new Dictionary<string, Party>();
        private int _nextCircuit;

        /// <summary>
        /// Usage: McuRelay.exe [port]; without it the Address and Port settings of McuRelay.exe.config
        /// apply. Port 0 takes a free port; the first line printed names the one listened on.
        /// </summary>
        static int Main(string[] args)
        {
            string address = ConfigurationManager.AppSettings["Address"] ?? "127.0.0.1";
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"] ?? "9100");
            TcpListener listener = new TcpListener(IPAddress.Parse(address), port);
            listener.Start();
            Console.WriteLine("McuRelay listening on {0}", listener.LocalEndpoint);
            Relay relay = new Relay();
            while (true)
            {
                Peer peer = new Peer();
                peer.Client = listener.AcceptTcpClient();
                peer.Client.NoDelay = true;
                new Thread(() => relay.Read(peer)) { IsBackground = true }.Start();
                new Thread(() => Write(peer)) { IsBackground = true }.Start();
            }
        }

        static void Write(Peer peer)
        {
            try
            {
                NetworkStream stream = peer.Client.GetStream();
                foreach (byte[] frame in peer.Out.GetConsumingEnumerable())
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
            }
            peer.Client.Close();
        }

        void Read(Peer peer)
        {
            try
            {
                NetworkStream stream = peer.Client.GetStream();
                byte[] header = new byte[4];
                while (ReadFull(stream, header))
                {
                    uint length = (uint)(header[0] << 24 | header[1] << 16 | header[2] << 8 | header[3]);
                    byte[] frame = new byte[length];
                    if (length == 0 || !ReadFull(stream, frame))
                    {
                        break;
                    }
                    lock (_lock)
                    {
                        Handle(peer, new FrameReader(frame));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("connection dropped: {0}", ex.Message);
            }
            lock (_lock)
            {
                Drop(peer);
            }
        }

        static bool ReadFull(Stream stream, byte[] buffer)
        {
            for (int got = 0, n; got < buffer.Length; got += n)
            {
                n = stream.Read(buffer, got, buffer.Length - got);
                if (n <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        Session GetSession(string serverID, string groupID, uint channelID)
        {
            string name = serverID + "/" + groupID + "/" + channelID;
            Session session;
            if (!_sessions.TryGetValue(name, out session))
            {
                session = new Session { Name = name };
                _sessions.Add(name, session);
            }
            return session;
        }

        /// <summary>
        /// The listener or member that owns a channel of a connection, or null
        /// </summary>
        Party FindParty(Peer peer, uint channel)
        {
            foreach (Session session in _sessions.Values)
            {
                if (session.Listener != null && session.Listener.Peer == peer && session.Listener.Channel == channel)
                {
                    return session.Listener;
                }
                Party member = session.Members.Find(p => p.Peer == peer && p.Channel == channel);
                if (member != null)
                {
                    return member;
                }
            }
            return null;
        }

        void Handle(Peer peer, FrameReader frame)
        {
            uint channel = frame.U32();
            Party party;
            Session session;
            switch (frame.Type)
            {
                case 'S':
                    string serverID = frame.Str();
                    session = GetSession(serverID, frame.Str(), frame.U32());
                    if (session.Listener != null)
                    {
                        peer.Send(new Frame('s').U32(channel).U32(0).End());
                        break;
                    }
                    session.Listener = new Party { Peer = peer, Channel = channel, ID = serverID, Session = session };
                    Console.WriteLine("listen {0}", session.Name);
                    peer.Send(new Frame('s').U32(channel).U32(1).End());
                    break;

                case 'L':
                    uint timeout = frame.U32();
                    party = new Party { Peer = peer, Channel = channel, ID = frame.Str(), Circuit = (++_nextCircuit).ToString() };
                    string otp = frame.Str();
                    session = GetSession(frame.Str(), frame.Str(), frame.U32());
                    party.Session = session;
                    Console.WriteLine("login {0} to {1}", party.ID, session.Name);
                    if (session.Listener == null)
                    {
                        // No listener (a session of clients only): the relay accepts.
                        session.Members.Add(party);
                        peer.Send(new Frame('l').U32(channel).U32(1).End());
                        break;
                    }
                    _pendingLogins.Add(party.Circuit, party);
                    session.Listener.Peer.Send(new Frame('r').U32(session.Listener.Channel).Str(party.ID).Str(party.Circuit).Str(otp).End());
                    if (timeout > 0)
                    {
                        party.Timer = new Timer(_ => LoginTimeout(party), null, timeout, Timeout.Infinite);
                    }
                    break;

                case 'A':
                    frame.U32();
                    frame.Str();
                    if (_pendingLogins.TryGetValue(frame.Str(), out party) && party.Session.Listener != null && party.Session.Listener.Peer == peer)
                    {
                        _pendingLogins.Remove(party.Circuit);
                        party.Timer?.Dispose();
                        party.Session.Members.Add(party);
                        party.Peer.Send(new Frame('l').U32(party.Channel).U32(1).End());
                    }
                    break;

                case 'O':
                    party = FindParty(peer, channel);
                    if (party == null || party.Circuit == null)
                    {
                        break;
                    }
                    Console.WriteLine("logout {0} from {1}", party.ID, party.Session.Name);
                    party.Session.Members.Remove(party);
                    if (party.Session.Listener == null)
                    {
                        peer.Send(new Frame('o').U32(channel).U32(0).End());
                        break;
                    }
                    _pendingLogouts.Add(party.Circuit, party);
                    NotifyLogout(party);
                    break;

                case 'N':
                    frame.Str();
                    if (_pendingLogouts.TryGetValue(frame.Str(), out party))
                    {
                        _pendingLogouts.Remove(party.Circuit);
                        party.Peer.Send(new Frame('o').U32(party.Channel).U32(0).End());
                    }
                    break;

                case 'D':
                    Party sender = FindParty(peer, channel);
                    List<string> to = new List<string>();
                    for (uint n = frame.U32(); n > 0; n--)
                    {
                        to.Add(frame.Str());
                    }
                    List<string> except = new List<string>();
                    for (uint n = frame.U32(); n > 0; n--)
                    {
                        except.Add(frame.Str());
                    }
                    if (sender == null)
                    {
                        break;
                    }
                    byte[] payload = frame.Rest();
                    List<Party> parties = new List<Party>(sender.Session.Members);
                    if (sender.Session.Listener != null)
                    {
                        parties.Insert(0, sender.Session.Listener);
                    }
                    foreach (Party target in parties)
                    {
                        // No addressee means every member but the sender; an address naming the
                        // sender itself is delivered to it.
                        bool addressed = to.Count == 0 ? target != sender : to.Contains(target.ID);
                        if (addressed && !except.Contains(target.ID))
                        {
                            target.Peer.Send(new Frame('d').U32(target.Channel).Str(sender.ID).Bytes(payload));
                        }
                    }
                    break;
            }
        }

        void NotifyLogout(Party party)
        {
            Party listener = party.Session.Listener;
            listener.Peer.Send(new Frame('n').U32(listener.Channel).U32(1).Str(party.ID).Str(party.Circuit).End());
        }

        void LoginTimeout(Party party)
        {
            lock (_lock)
            {
                if (_pendingLogins.Remove(party.Circuit))
                {
                    Console.WriteLine("login {0} to {1} timed out", party.ID, party.Session.Name);
                    party.Peer.Send(new Frame('l').U32(party.Channel).U32(4).End());
                }
            }
        }

        /// <summary>
        /// A connection has gone: its listeners leave their sessions, its members are logged out
        /// </summary>
        void Drop(Peer peer)
        {
            foreach (Session session in _sessions.Values)
            {
                if (session.Listener != null && session.Listener.Peer == peer)
                {
                    Console.WriteLine("listener of {0} gone", session.Name);
                    session.Listener = null;
                    foreach (Party party in new List<Party>(_pendingLogouts.Values))
                    {
                        if (party.Session == session)
                        {
                            _pendingLogouts.Remove(party.Circuit);
                            party.Peer.Send(new Frame('o').U32(party.Channel).U32(0).End());
                        }
                    }
                }
                foreach (Party party in session.Members.FindAll(p => p.Peer == peer))
                {
                    Console.WriteLine("logout {0} from {1} (connection gone)", party.ID, session.Name);
                    session.Members.Remove(party);
                    if (session.Listener != null)
                    {
                        NotifyLogout(party);
                    }
                }
            }
            foreach (Party party in new List<Party>(_pendingLogins.Values))
            {
                if (party.Peer == peer)
                {
                    _pendingLogins.Remove(party.Circuit);
                    party.Timer?.Dispose();
                }
            }
            peer.Out.CompleteAdding();
        }
    }
}
