using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using CALTETIX.Rtc.Softphone.Graphics;
using CALTETIX.Rtc.Softphone.Picture;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// Receives the members' pictures on one UDP port of ListenPortRange (the packets of
    /// VideoSender), sorts them by SSRC and shows each member's pictures in that member's control.
    /// A member that sends nothing for Receiver_DecodingSessionTimeout milliseconds is cleared.
    /// </summary>
    internal class VideoReceiver : IDisposable
    {
        /// <summary>
        /// One member received from.
        /// </summary>
        private class ReceiverSession
        {
            internal uint SSRC;
            internal Control Control;
            /// <summary>
            /// Set and cleared on the control's thread; null once the member is deleted.
            /// </summary>
            internal Renderer Renderer;
            /// <summary>
            /// The picture being put together (receive thread only).
            /// </summary>
            internal uint TimeStamp;
            internal byte[][] Packets;
            internal int Received;
            internal long LastPicture;
            internal bool Shown;
        }

        #region settings

        private Control _videoControl;
        /// <summary>
        /// Pictures are handed to the window's thread through this control, when no MainContext
        /// is set.
        /// </summary>
        internal Control VideoControl
        {
            get { return _videoControl; }
            set { _videoControl = value; }
        }

        private SynchronizationContext _mainContext;
        /// <summary>
        /// Pictures are handed to the window's thread through this context, when set.
        /// </summary>
        internal SynchronizationContext MainContext
        {
            get { return _mainContext; }
            set { _mainContext = value; }
        }

        private ushort _renderType = AVMiddleSettings.Default.Receiver_RenderType;
        /// <summary>
        /// The middleware's way of rendering; the stand-in renderer draws every type alike.
        /// </summary>
        internal ushort RenderType
        {
            get { return _renderType; }
            set { _renderType = value; }
        }

        private IntPtr _mainWndHandle;
        /// <summary>
        /// The main window; the middleware's renderer owner. The stand-in renderer needs none.
        /// </summary>
        internal IntPtr MainWndHandle
        {
            get { return _mainWndHandle; }
            set { _mainWndHandle = value; }
        }

        private UshortRange _listenPortRange = new UshortRange(0, 0);
        /// <summary>
        /// Ports to listen on; 0 to 0 lets the system choose.
        /// </summary>
        internal UshortRange ListenPortRange
        {
            get { return _listenPortRange; }
            set { _listenPortRange = value; }
        }

        private ushort _listenPort;
        /// <summary>
        /// The port bound by Begin; 0 before.
        /// </summary>
        internal ushort ListenPort
        {
            get { return _listenPort; }
        }

        #endregion

        /// <summary>
        /// Members received from, by phone number
        /// </summary>
        private SessionList<ReceiverSession> _sessions = new SessionList<ReceiverSession>();

        private Socket _socket;
        private Thread _thread;
        private volatile bool _running;
        private volatile bool _receiving = true;
        private Stopwatch _clock = Stopwatch.StartNew();

        /// <summary>
        /// Shows the member's pictures in its control. Throws ArgumentException when the entry is
        /// not valid or the member is already added. Call it on the control's thread.
        /// </summary>
        internal void AddReceiver(string phoneNo, VideoClientInfo videoClientInfo)
        {
            if (string.IsNullOrEmpty(phoneNo))
            {
                throw new ArgumentException("phoneNo");
            }
            if ((null == videoClientInfo) || !videoClientInfo.IsValidate())
            {
                throw new ArgumentException("videoClientInfo");
            }
            ReceiverSession session = new ReceiverSession();
            session.SSRC = videoClientInfo.VideoInfo.SSRC;
            session.Control = videoClientInfo.Control;
            _sessions.CallLockList(delegate(SessionList<ReceiverSession> list) { list.Add(phoneNo, session); });
            session.Renderer = new Renderer(session.Control);
        }

        /// <summary>
        /// Stops showing the member and clears its control. Call it on the control's thread.
        /// </summary>
        internal void DeleteReceiver(string phoneNo)
        {
            ReceiverSession session = null;
            _sessions.CallLockList(delegate(SessionList<ReceiverSession> list)
            {
                if (list.TryGetValue(phoneNo, out session))
                {
                    list.Remove(phoneNo);
                }
            });
            if ((null != session) && (null != session.Renderer))
            {
                session.Renderer.Dispose();
                session.Renderer = null;
            }
        }

        /// <summary>
        /// Binds the listen port and starts receiving.
        /// </summary>
        internal void Begin()
        {
            try
            {
                _socket = VideoSender.Bind(IPAddress.Any, _listenPortRange);
                if (-1 != AVMiddleSettings.Default.Receiver_RecvSocketBufferSize)
                {
                    _socket.ReceiveBufferSize = AVMiddleSettings.Default.Receiver_RecvSocketBufferSize;
                }
                _socket.ReceiveTimeout = 500;
            }
            catch (SocketException ex)
            {
                throw new VideoReceiverException("cannot open the listen port", ex);
            }
            _listenPort = (ushort)((IPEndPoint)_socket.LocalEndPoint).Port;
            _running = true;
            _thread = new Thread(ReceiveLoop);
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// Stops receiving and closes the port; the members stay added.
        /// </summary>
        internal void End()
        {
            _running = false;
            if (null != _thread)
            {
                _thread.Join();
                _thread = null;
            }
            if (null != _socket)
            {
                _socket.Close();
                _socket = null;
            }
        }

        /// <summary>
        /// Resumes showing every member.
        /// </summary>
        internal void StartAll()
        {
            _receiving = true;
        }

        /// <summary>
        /// Pauses showing every member; what arrives meanwhile is dropped.
        /// </summary>
        internal void StopAll()
        {
            _receiving = false;
        }

        public void Dispose()
        {
            End();
        }

        /// <summary>
        /// The receive thread.
        /// </summary>
        private void ReceiveLoop()
        {
            byte[] buffer = new byte[65536];
            while (_running)
            {
                int length = 0;
                try
                {
                    length = _socket.Receive(buffer);
                }
                catch (SocketException ex)
                {
                    if (SocketError.TimedOut != ex.SocketErrorCode && SocketError.WouldBlock != ex.SocketErrorCode)
                    {
                        break;
                    }
                }
                if ((length > VideoSender.HeaderLength) && ((buffer[1] & 0x7F) == AVMiddleSettings.Default.Receiver_PayloadType) && _receiving)
                {
                    Collect(buffer, length);
                }
                ClearSilentMembers();
            }
        }

        /// <summary>
        /// Puts the packet into its member's picture and shows the picture once complete.
        /// </summary>
        private void Collect(byte[] packet, int length)
        {
            uint ssrc = VideoSender.Get(packet, 8, 4);
            ReceiverSession session = null;
            _sessions.CallLockList(delegate(SessionList<ReceiverSession> list)
            {
                foreach (ReceiverSession candidate in list.Values)
                {
                    if (candidate.SSRC == ssrc)
                    {
                        session = candidate;
                    }
                }
            });
            if (null == session)
            {
                return;
            }

            uint timeStamp = VideoSender.Get(packet, 4, 4);
            int index = (int)VideoSender.Get(packet, 12, 2);
            int count = (int)VideoSender.Get(packet, 14, 2);
            if ((null == session.Packets) || (session.TimeStamp != timeStamp) || (session.Packets.Length != count))
            {
                // A new picture; what is left of an earlier one is dropped.
                session.TimeStamp = timeStamp;
                session.Packets = new byte[count][];
                session.Received = 0;
            }
            if ((index >= count) || (null != session.Packets[index]))
            {
                return;
            }
            session.Packets[index] = new byte[length - VideoSender.HeaderLength];
            Buffer.BlockCopy(packet, VideoSender.HeaderLength, session.Packets[index], 0, length - VideoSender.HeaderLength);
            if (++session.Received < count)
            {
                return;
            }

            int total = 0;
            foreach (byte[] part in session.Packets)
            {
                total += part.Length;
            }
            byte[] data = new byte[total];
            total = 0;
            foreach (byte[] part in session.Packets)
            {
                Buffer.BlockCopy(part, 0, data, total, part.Length);
                total += part.Length;
            }
            session.Packets = null;
            Bitmap picture;
            try
            {
                picture = PictureCodec.Decode(data);
            }
            catch (ArgumentException)
            {
                return;
            }
            session.LastPicture = _clock.ElapsedMilliseconds;
            session.Shown = true;
            Show(session, picture);
        }

        /// <summary>
        /// Clears the members whose pictures stopped.
        /// </summary>
        private void ClearSilentMembers()
        {
            long now = _clock.ElapsedMilliseconds;
            _sessions.CallLockList(delegate(SessionList<ReceiverSession> list)
            {
                foreach (ReceiverSession session in list.Values)
                {
                    if (session.Shown && (now - session.LastPicture > AVMiddleSettings.Default.Receiver_DecodingSessionTimeout))
                    {
                        session.Shown = false;
                        Show(session, null);
                    }
                }
            });
        }

        /// <summary>
        /// Hands the picture (null: none) to the member's renderer on the window's thread.
        /// </summary>
        private void Show(ReceiverSession session, Bitmap picture)
        {
            SendOrPostCallback draw = delegate
            {
                if (null != session.Renderer)
                {
                    session.Renderer.Draw(picture);
                }
                else if (null != picture)
                {
                    picture.Dispose();
                }
            };
            try
            {
                if (null != _mainContext)
                {
                    _mainContext.Post(draw, null);
                }
                else
                {
                    (_videoControl ?? session.Control).BeginInvoke(draw, new object[] { null });
                }
            }
            catch (InvalidOperationException)
            {
                // The window is gone.
                if (null != picture)
                {
                    picture.Dispose();
                }
            }
        }
    }
}
