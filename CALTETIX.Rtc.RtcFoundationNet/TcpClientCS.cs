/*
 * Opens a TCP connection to a host and then cuts the incoming byte stream into whole messages on a
 * background thread. When minPort is above 0, Connect tries each local port in turn until one
 * binds and connects. The receive loop first collects MsgLibrary.MSG_HEADER_SIZE bytes and asks
 * GetMessageSize for the full length. It then grows the buffer to that length, raises
 * ReceivedCommand once the buffer is full, and starts again with a fresh header-sized buffer.
 * Connected fires on the caller's thread; ReceivedCommand and Disconnected fire on the receive
 * thread, which ends when the peer closes, a socket error occurs or Close is called.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// TCP link of a server AP to the GM. Each ReceivedCommand carries one whole message, framed
    /// by MsgLibrary.GetMessageSize, however the bytes arrive.
    /// </summary>
    public class TcpClientCS
    {
        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event ReceivedDataEventHandler ReceivedCommand;

        private Socket _socket;
        private Thread _receiveThread;
        private MsgLibrary _msgLibrary = new MsgLibrary();

        /// <summary>
        /// Connects from a local port in [minPort, maxPort] (any port when minPort is 0).
        /// </summary>
        /// <returns>"" on success, else the reason</returns>
        public string Connect(string hostAddress, int hostPort, int minPort, int maxPort)
        {
            try
            {
                // Only the first resolved address is used; an empty result throws, and that
                // exception is returned as its message by the catch below.
                IPAddress address = Dns.GetHostAddresses(hostAddress)[0];
                // The loop has no condition: it ends by break on success or by rethrow. For
                // example, minPort 5000 and maxPort 5002 try 5000, 5001 and 5002, then rethrow the
                // last SocketException. With minPort 0 there is one attempt with no Bind.
                for (int port = minPort; ; port++)
                {
                    Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    try
                    {
                        if (minPort > 0)
                        {
                            // Binds the wildcard address of the host address's family, so only the
                            // local port is fixed.
                            socket.Bind(new IPEndPoint(address.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, port));
                        }
                        socket.Connect(address, hostPort);
                        _socket = socket;
                        break;
                    }
                    catch (SocketException)
                    {
                        // Each failed socket is closed, and every pass makes a new one.
                        socket.Close();
                        if (minPort <= 0 || port >= maxPort)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the receive thread is not started, Connected is not raised and
                // _socket is not replaced.
                return ex.Message;
            }

            _receiveThread = new Thread(ReceiveThread);
            _receiveThread.IsBackground = true;
            // The socket is passed as the thread's state, so the thread keeps reading that socket
            // even after Close sets _socket to null.
            _receiveThread.Start(_socket);
            if (Connected != null)
            {
                Connected(this, EventArgs.Empty);
            }
            return "";
        }

        public void Close()
        {
            Socket socket = _socket;
            // The field is cleared before the socket is closed, so a second Close finds null and
            // does nothing.
            _socket = null;
            if (socket != null)
            {
                // Shutdown throws SocketException when the link is already down; it is ignored so
                // that Close still runs.
                try { socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
                socket.Close();
            }
        }

        /// <summary>
        /// Sends a whole message.
        /// </summary>
        public void Send(byte[] data)
        {
            // Adds no framing, so data must already hold one whole message with its header.
            SendData(data);
        }

        /// <summary>
        /// Sends bytes as they are (one piece of a message split by the caller).
        /// </summary>
        public void SendData(byte[] data)
        {
            _socket.Send(data);
        }

        private void ReceiveThread(object state)
        {
            Socket socket = (Socket)state;
            byte[] buffer = new byte[MsgLibrary.MSG_HEADER_SIZE];
            int filled = 0;
            try
            {
                while (true)
                {
                    uint total;
                    // need is the full message length only once a whole header has arrived and
                    // GetMessageSize returns RTC_OK; otherwise it is the header size. Example:
                    // with the header in and a reported total of 100, the buffer grows to 100 and
                    // reads continue at offset filled. If the size call fails on a full header,
                    // need equals filled and the header alone is raised as a message.
                    int need = _msgLibrary.GetMessageSize(buffer, out total) == RtcErrorCode.RTC_OK && filled >= MsgLibrary.MSG_HEADER_SIZE
                        ? (int)total : MsgLibrary.MSG_HEADER_SIZE;
                    if (need > buffer.Length)
                    {
                        Array.Resize(ref buffer, need);
                    }
                    // The check runs before reading, and each read asks for at most need - filled
                    // bytes. So the next message's bytes are never read into this buffer.
                    if (filled == need)
                    {
                        if (ReceivedCommand != null)
                        {
                            ReceivedCommand(this, new ReceivedDataEventArgs(string.Empty, buffer, (uint)need, 0));
                        }
                        // A new buffer is made because the handlers were given the old one, which
                        // they may keep.
                        buffer = new byte[MsgLibrary.MSG_HEADER_SIZE];
                        filled = 0;
                        continue;
                    }
                    int read = socket.Receive(buffer, filled, need - filled, SocketFlags.None);
                    // 0 means the peer closed the connection; any partly received message is
                    // dropped.
                    if (read == 0)
                    {
                        break;
                    }
                    filled += read;
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            // Reached on every ending (peer close, socket error, or Close disposing the socket),
            // always on the receive thread.
            if (Disconnected != null)
            {
                Disconnected(this, EventArgs.Empty);
            }
        }
    }
}
