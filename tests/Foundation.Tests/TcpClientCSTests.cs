/*
 * Checks that TcpClientCS delivers each MsgLibrary message whole, however the TCP stream splits or
 * joins it. A loopback listener sends all of the first message together with the head of the
 * second, then the rest of the second after a pause, then the third. Handlers record each delivery
 * and signal after the third and on disconnect, and the messages are then compared byte for byte
 * with what was sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CALTETIX.Rtc.RtcFoundationNet;
using Xunit;

namespace Foundation.Tests
{
    public class TcpClientCSTests
    {
        [Fact]
        public void DeliversWholeMessagesWhetherSplitOrJoined()
        {
            // Port 0 lets the system choose a free port, which is read back after Start.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;

            List<byte[]> received = new List<byte[]>();
            ManualResetEvent done = new ManualResetEvent(false);
            ManualResetEvent closed = new ManualResetEvent(false);
            TcpClientCS client = new TcpClientCS();
            // The handlers are attached before Connect, so no delivery or disconnect can happen
            // before they exist.
            client.ReceivedCommand += delegate(object sender, ReceivedDataEventArgs e)
            {
                received.Add(e.receivedData);
                if (received.Count == 3)
                {
                    done.Set();
                }
            };
            client.Disconnected += delegate { closed.Set(); };
            // An empty string is the success result of Connect.
            Assert.Equal("", client.Connect("127.0.0.1", port, 0, 0));

            MsgLibrary library = new MsgLibrary();
            byte[] first = library.UnicodeGenerateMessage((byte)'S', "00000", 2000u, "first");
            byte[] second = library.UnicodeGenerateMessage((byte)'S', "00000", 2003u, "user");
            byte[] third = library.UnicodeGenerateMessage((byte)'S', "00000", 2001u, "");
            using (Socket server = listener.AcceptSocket())
            {
                // The buffer holds the whole first message and the first five bytes of the second,
                // so this one send ends in the middle of a message.
                byte[] joined = new byte[first.Length + 5];
                Buffer.BlockCopy(first, 0, joined, 0, first.Length);
                Buffer.BlockCopy(second, 0, joined, first.Length, 5);
                server.Send(joined);
                // The pause makes it likely that the rest of the second message arrives in a
                // separate read.
                Thread.Sleep(100);
                server.Send(second, 5, second.Length - 5, SocketFlags.None);
                server.Send(third);
                Assert.True(done.WaitOne(5000));
            }
            // Leaving the using block disposes the server socket, and that is what raises
            // Disconnected.
            Assert.True(closed.WaitOne(5000));
            listener.Stop();

            Assert.Equal(first, received[0]);
            Assert.Equal(second, received[1]);
            Assert.Equal(third, received[2]);
        }
    }
}
