using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using CALTETIX.Rtc.Softphone.Graphics;
using CALTETIX.Rtc.Softphone.Picture;
using CALTETIX.Rtc.Softphone.Video;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// Sends the camera's pictures to every added member over UDP and shows them in the preview.
    /// Each picture is coded, split into packets of at most Sender_PacketSize bytes and sent to
    /// the member's IP address and listen port from one source port in SourcePort.
    /// A packet: version byte 0x80; marker bit (last packet of a picture) and payload type; 16-bit
    /// sequence number; 32-bit time stamp (90 kHz); 32-bit SSRC of this user; 16-bit index and
    /// 16-bit count of the picture's packets; the coded bytes. Numbers are big-endian.
    /// </summary>
    internal class VideoSender : IDisposable
    {
        /// <summary>
        /// Length of a packet's header.
        /// </summary>
        internal const int HeaderLength = 16;

        #region notify

        /// <summary>
        /// Kinds of notice
        /// </summary>
        internal enum NotifyType
        {
            /// <summary>
            /// A packet could not be sent.
            /// </summary>
            SendError,
        }

        /// <summary>
        /// Notice of the sender
        /// </summary>
        internal class SenderNotifyEventArgs : EventArgs
        {
            private NotifyType _type;

            public NotifyType Type
            {
                get { return _type; }
            }

            internal SenderNotifyEventArgs(NotifyType type)
            {
                _type = type;
            }
        }

        internal delegate void SenderNotify(object sender, SenderNotifyEventArgs type);

        /// <summary>
        /// Raised on the capture thread.
        /// </summary>
        internal event SenderNotify SenderNotifyEvent;

        #endregion

        #region settings

        private VideoClient.VideoQuality _quality = VideoClient.VideoQuality.Normal;
        /// <summary>
        /// Sending quality: the frame rate of AVMiddleSettings for it.
        /// </summary>
        internal VideoClient.VideoQuality Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;
                if (null != _camera)
                {
                    _camera.FrameRate = FrameRate(value);
                }
            }
        }

        private byte _tos;
        /// <summary>
        /// ToS of the packets (from Begin on)
        /// </summary>
        internal byte Tos
        {
            get { return _tos; }
            set { _tos = value; }
        }

        private Guid _captureDeviceGuid = Guid.Empty;
        /// <summary>
        /// The camera by GUID, when no name is given.
        /// </summary>
        internal Guid CaptureDeviceGuid
        {
            get { return _captureDeviceGuid; }
            set { _captureDeviceGuid = value; }
        }

        private string _captureDeviceName;
        /// <summary>
        /// The camera by name.
        /// </summary>
        internal string CaptureDeviceName
        {
            get { return _captureDeviceName; }
            set { _captureDeviceName = value; }
        }

        private IPAddress _senderNetworkDevice;
        /// <summary>
        /// Local address to send from; any when null.
        /// </summary>
        internal IPAddress SenderNetworkDevice
        {
            get { return _senderNetworkDevice; }
            set { _senderNetworkDevice = value; }
        }

        private UshortRange _sourcePort = new UshortRange(0, 0);
        /// <summary>
        /// Ports to send from; 0 to 0 lets the system choose.
        /// </summary>
        internal UshortRange SourcePort
        {
            get { return _sourcePort; }
            set { _sourcePort = value; }
        }

        private IntPtr _mainWndHandle;
        /// <summary>
        /// The main window; the middleware's device owner. The stand-in camera needs none.
        /// </summary>
        internal IntPtr MainWndHandle
        {
            get { return _mainWndHandle; }
            set { _mainWndHandle = value; }
        }

        #endregion

        /// <summary>
        /// Members sent to, by phone number
        /// </summary>
        private SessionList<VideoClientInfo> _sessions = new SessionList<VideoClientInfo>();

        private WebCam _camera;
        private Socket _socket;
        private Control _previewControl;
        private Renderer _preview;
        private volatile bool _sending = true;
        private ushort _sequenceNo = AVMiddleSettings.Default.Sender_InitialSeqNo;
        private Stopwatch _clock = new Stopwatch();

        /// <summary>
        /// Starts sending to the member (from Begin on). Throws ArgumentException when the entry
        /// is not valid or the member is already added.
        /// </summary>
        internal void AddSender(string phoneNo, VideoClientInfo videoClientInfo)
        {
            if (string.IsNullOrEmpty(phoneNo))
            {
                throw new ArgumentException("phoneNo");
            }
            if ((null == videoClientInfo) || !videoClientInfo.IsValidate())
            {
                throw new ArgumentException("videoClientInfo");
            }
            _sessions.CallLockList(delegate(SessionList<VideoClientInfo> list) { list.Add(phoneNo, videoClientInfo); });
        }

        /// <summary>
        /// Stops sending to the member.
        /// </summary>
        internal void DeleteSender(string phoneNo)
        {
            _sessions.CallLockList(delegate(SessionList<VideoClientInfo> list) { list.Remove(phoneNo); });
        }

        /// <summary>
        /// Opens the camera and the socket, shows the own pictures in the control and sends them.
        /// Call it on the control's thread.
        /// </summary>
        internal void Begin(Control senderViewControl)
        {
            WebCam camera = null;
            foreach (WebCam webCam in WebCam.GetAvailableWebCams())
            {
                if (string.IsNullOrEmpty(_captureDeviceName) ? (Guid.Empty == _captureDeviceGuid || webCam.Guid == _captureDeviceGuid)
                    : webCam.Name == _captureDeviceName)
                {
                    camera = webCam;
                    break;
                }
            }
            if (null == camera)
            {
                throw new VideoSenderException("no capture device");
            }
            try
            {
                _socket = Bind(_senderNetworkDevice ?? IPAddress.Any, _sourcePort);
                _socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.TypeOfService, (int)_tos);
                if (-1 != AVMiddleSettings.Default.Sender_SendSocketBufferSize)
                {
                    _socket.SendBufferSize = AVMiddleSettings.Default.Sender_SendSocketBufferSize;
                }
            }
            catch (SocketException ex)
            {
                throw new VideoSenderException("cannot open the sending socket", ex);
            }

            _previewControl = senderViewControl;
            _preview = new Renderer(senderViewControl);
            _clock.Start();
            _camera = camera;
            _camera.FrameRate = FrameRate(_quality);
            _camera.FrameCaptured += Camera_FrameCaptured;
            _camera.Start();
        }

        /// <summary>
        /// Closes the camera and the socket and clears the preview; the members stay added.
        /// Call it on the preview control's thread.
        /// </summary>
        internal void End()
        {
            if (null != _camera)
            {
                _camera.Stop();
                _camera.FrameCaptured -= Camera_FrameCaptured;
                _camera = null;
            }
            if (null != _socket)
            {
                _socket.Close();
                _socket = null;
            }
            if (null != _preview)
            {
                _preview.Dispose();
                _preview = null;
            }
        }

        /// <summary>
        /// Resumes sending to every member.
        /// </summary>
        internal void StartAll()
        {
            _sending = true;
        }

        /// <summary>
        /// Pauses sending to every member; the preview goes on.
        /// </summary>
        internal void StopAll()
        {
            _sending = false;
        }

        public void Dispose()
        {
            End();
        }

        /// <summary>
        /// Binds a UDP socket to the first free port of the range.
        /// </summary>
        internal static Socket Bind(IPAddress address, UshortRange range)
        {
            SocketException error = null;
            for (int port = range.Min; port <= range.Max; port++)
            {
                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                try
                {
                    // A port in use by another user (or program) is skipped, not shared.
                    socket.ExclusiveAddressUse = true;
                    socket.Bind(new IPEndPoint(address, port));
                    return socket;
                }
                catch (SocketException ex)
                {
                    socket.Close();
                    error = ex;
                }
            }
            throw error ?? new SocketException((int)SocketError.AddressNotAvailable);
        }

        private static ushort FrameRate(VideoClient.VideoQuality quality)
        {
            switch (quality)
            {
                case VideoClient.VideoQuality.High:
                    return AVMiddleSettings.Default.Sender_FrameRate_High;
                case VideoClient.VideoQuality.Low:
                    return AVMiddleSettings.Default.Sender_FrameRate_Low;
                default:
                    return AVMiddleSettings.Default.Sender_FrameRate_Normal;
            }
        }

        /// <summary>
        /// One picture of the camera (capture thread): to the preview and to every member.
        /// </summary>
        private void Camera_FrameCaptured(object sender, FrameCapturedEventArgs e)
        {
            byte[] data = PictureCodec.Encode(e.Frame);
            ShowPreview(e.Frame);
            if (!_sending)
            {
                return;
            }

            int payloadLength = (int)AVMiddleSettings.Default.Sender_PacketSize - HeaderLength;
            int count = (data.Length + payloadLength - 1) / payloadLength;
            uint timeStamp = AVMiddleSettings.Default.Sender_InitialTimeStamp + (uint)(_clock.ElapsedMilliseconds * 90);
            ushort firstSequenceNo = _sequenceNo;
            _sequenceNo += (ushort)count;
            bool failed = false;
            _sessions.CallLockList(delegate(SessionList<VideoClientInfo> list)
            {
                foreach (VideoClientInfo videoClientInfo in list.Values)
                {
                    IPEndPoint destination = new IPEndPoint(videoClientInfo.IpAddress, (int)videoClientInfo.VideoInfo.Port);
                    for (int index = 0; index < count; index++)
                    {
                        int offset = index * payloadLength;
                        int length = Math.Min(payloadLength, data.Length - offset);
                        byte[] packet = new byte[HeaderLength + length];
                        packet[0] = 0x80;
                        packet[1] = (byte)((index == count - 1 ? 0x80 : 0) | AVMiddleSettings.Default.Sender_PayloadType);
                        Put(packet, 2, (ushort)(firstSequenceNo + index), 2);
                        Put(packet, 4, timeStamp, 4);
                        Put(packet, 8, videoClientInfo.MySSRC, 4);
                        Put(packet, 12, (uint)index, 2);
                        Put(packet, 14, (uint)count, 2);
                        Buffer.BlockCopy(data, offset, packet, HeaderLength, length);
                        try
                        {
                            _socket.SendTo(packet, destination);
                        }
                        catch (SocketException)
                        {
                            failed = true;
                            break;
                        }
                    }
                }
            });
            SenderNotify handler = SenderNotifyEvent;
            if (failed && (null != handler))
            {
                handler(this, new SenderNotifyEventArgs(NotifyType.SendError));
            }
        }

        /// <summary>
        /// Hands the picture to the preview on its control's thread.
        /// </summary>
        private void ShowPreview(Bitmap frame)
        {
            try
            {
                _previewControl.BeginInvoke(new MethodInvoker(delegate
                {
                    if (null != _preview)
                    {
                        _preview.Draw(frame);
                    }
                    else
                    {
                        frame.Dispose();
                    }
                }));
            }
            catch (InvalidOperationException)
            {
                // The window is gone.
                frame.Dispose();
            }
        }

        /// <summary>
        /// Writes the value big-endian into length bytes at offset.
        /// </summary>
        internal static void Put(byte[] packet, int offset, uint value, int length)
        {
            for (int i = length - 1; i >= 0; i--)
            {
                packet[offset + i] = (byte)value;
                value >>= 8;
            }
        }

        /// <summary>
        /// Reads a big-endian value of length bytes at offset.
        /// </summary>
        internal static uint Get(byte[] packet, int offset, int length)
        {
            uint value = 0;
            for (int i = 0; i < length; i++)
            {
                value = (value << 8) | packet[offset + i];
            }
            return value;
        }
    }
}
