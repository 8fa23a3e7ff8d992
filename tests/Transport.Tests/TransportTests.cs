/*
 * Runs the transport against a McuRelay process. Relay starts it and reads the port it listens on
 * from its output. Each Party wraps a server or client transport and turns every callback into a
 * text line on a blocking queue. The tests take those lines in order with Next, so checking the
 * next line also shows that nothing else arrived before it. A listener connects and listens and
 * clients connect and log in, after which the tests check how sends are addressed, ordering under
 * load, logout and close notices, and failed connections.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using CALTETIX.Rtc.RtcFoundationNet;
using Xunit;

namespace Transport.Tests
{
    /// <summary>
    /// The MCU relay stand-in, started as the README says, on a free port.
    /// </summary>
    class Relay : IDisposable
    {
        public int Port;
        private Process _process;

        public Relay()
        {
            ManualResetEvent started = new ManualResetEvent(false);
            _process = new Process();
            // The relay runs under mono from the test's base directory, and the port it actually
            // uses is read from its output.
            _process.StartInfo = new ProcessStartInfo("mono", "McuRelay.exe 0")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            _process.OutputDataReceived += (sender, e) =>
            {
                // For a line ending in ":40123", the text after the last colon gives port 40123.
                if (e.Data != null && e.Data.StartsWith("McuRelay listening on "))
                {
                    Port = int.Parse(e.Data.Substring(e.Data.LastIndexOf(':') + 1));
                    started.Set();
                }
            };
            _process.Start();
            _process.BeginOutputReadLine();
            // Port is written on the output thread before started is set, so it is ready once this
            // wait returns.
            Assert.True(started.WaitOne(20000), "relay did not start");
        }

        public void Dispose()
        {
            // Dispose can run twice, since the first test disposes the relay inside its using
            // block; the second time the exit check skips Kill.
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.WaitForExit(10000);
        }
    }

    /// <summary>
    /// One party, joined to the transport the way the SDK joins it: the listener listens from
    /// OnMcuCreateConnection, accepts login requests and answers logout notices (ServerFoundation);
    /// a client logs in from OnMcuCreateConnection (ClientFoundation). Callbacks are kept in order.
    /// </summary>
    class Party : ServerCallbackInterface, ClientCallbackInterface
    {
        public const string ServerID = "SV";
        public TransportBase Transport;
        public IntPtr Connection;
        public IntPtr Channel;
        private string _user;
        /// <summary>
        /// Callbacks arrive on transport threads; the queue keeps them in arrival order for the
        /// test thread.
        /// </summary>
        private BlockingCollection<string> _events = new BlockingCollection<string>();

        public static Party Listener()
        {
            Party party = new Party { _user = ServerID };
            party.Transport = new ServerTransport(party, Log(ServerID));
            return party;
        }

        public static Party Client(string user)
        {
            Party party = new Party { _user = user };
            party.Transport = new ClientTransport(party, Log(user));
            return party;
        }

        private static string Log(string name)
        {
            // Creates the shared log folder if needed and returns a path inside it for this name.
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TransportTests")).FullName, name);
        }

        public void Connect(int port)
        {
            // Setup runs in order: initialize, start the logger, set the address and timeout for
            // descriptor 1, then create the connection on it. Each step returns 0 on success, and
            // the creation returns a non-zero handle.
            Assert.Equal(0, Transport.McuInitialize());
            Assert.Equal(0, Transport.McuStartLogger(Log(_user), 4, 0, 0, 0, true, 0, 0));
            Assert.Equal(0, Transport.McuSetConnectionAddress(1, "", 0, 0, "127.0.0.1", (uint)port));
            Assert.Equal(0, Transport.McuSetConnectionTimeout(1, 5000));
            Assert.NotEqual(IntPtr.Zero, Transport.McuCreateConnection(1, 0, false, 0));
        }

        public void Send(string text, string[] to, string[] except)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            // The byte count and the UTF-8 bytes go together; the tests pass null as recipients to
            // address everyone.
            Assert.Equal(0, Transport.McuSend(Channel, to, except, (uint)data.Length, data));
        }

        /// <summary>
        /// The next callback this party saw, waiting at most ten seconds
        /// </summary>
        public string Next()
        {
            string e;
            Assert.True(_events.TryTake(out e, 10000), _user + " saw nothing");
            return e;
        }

        public void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode)
        {
            // The status is queued first, so a "connect" line always comes ahead of the listen or
            // login line it leads to.
            _events.Add("connect " + status);
            if (status != 0)
            {
                // A failed connection leaves Connection and Channel unset.
                return;
            }
            Connection = connection;
            if (Transport is ServerTransport)
            {
                // The listener listens as ServerID on group G1. Clients log in to that server and
                // group with the password "otp-" followed by their ID.
                Channel = ((ServerTransport)Transport).McuListen(ServerID, "G1", 3, "", connection, 5000);
            }
            else
            {
                Channel = ((ClientTransport)Transport).McuLogin(_user, "otp-" + _user, ServerID, "G1", 3, "", connection, 5000);
            }
        }

        public void OnMcuListen(IntPtr channel, int status, int errorcode)
        {
            _events.Add("listen " + status);
        }

        public void OnMcuLoginRequest(IntPtr channel, string userID, string circuitID, string onetimePasswd, int errorcode)
        {
            // Every login request is accepted at once, with its circuit ID passed back.
            _events.Add("request " + userID + " " + onetimePasswd);
            ((ServerTransport)Transport).McuAccept(userID, circuitID, 2, channel);
        }

        public void OnMcuLogoutNotification(IntPtr channel, string userID, string circuitID, int status, int errorcode)
        {
            // Every logout notice is answered at once on the channel it came from.
            _events.Add("logout notice " + userID + " " + status);
            ((ServerTransport)Transport).McuLogoutAnswer(channel, userID, circuitID);
        }

        public void OnMcuLogin(IntPtr channel, int status, int errorcode)
        {
            _events.Add("login " + status);
        }

        public void OnMcuLogout(IntPtr channel, int status, int errorcode)
        {
            _events.Add("logout " + status);
        }

        public void OnMcuReceive(string userID, byte[] buffer, uint size, int errorcode)
        {
            // Only size bytes of the buffer are decoded, and the sender's ID goes in front, as in
            // "SV: all".
            _events.Add(userID + ": " + Encoding.UTF8.GetString(buffer, 0, (int)size));
        }

        public void OnMcuCloseConnection(IntPtr connection, int status, int errorcode)
        {
            _events.Add("close " + status);
        }

        public void OnMcuSend(IntPtr channel, int status, int errorcode)
        {
        }

        public void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode)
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
    }

    public class TransportTests
    {
        [Fact]
        public void RelayCarriesLoginsMessagesAndLogoutsAsAddressed()
        {
            using (Relay relay = new Relay())
            {
                Party server = Party.Listener();
                server.Connect(relay.Port);
                Assert.Equal("connect 0", server.Next());
                // Listening reports status 1, and each client login below also reports 1.
                Assert.Equal("listen 1", server.Next());
                Party a = Party.Client("A");
                Party b = Party.Client("B");
                foreach (Party client in new[] { a, b })
                {
                    client.Connect(relay.Port);
                    Assert.Equal("connect 0", client.Next());
                    Assert.Equal("login 1", client.Next());
                }
                // The server sees the login requests in the order the clients connected.
                Assert.Equal("request A otp-A", server.Next());
                Assert.Equal("request B otp-B", server.Next());

                // Each party's next callbacks show what reached it and that nothing else did.
                server.Send("all", null, null);
                server.Send("to A", new[] { "A" }, null);
                server.Send("but A", null, new[] { "A" });
                // A recipient list holding only null reaches every client, as the assertions below
                // show.
                server.Send("end", new string[] { null }, null);
                // A gets the message sent to all and the one sent to it, but not the one excluding
                // it; B gets every message except "to A".
                Assert.Equal(new[] { "SV: all", "SV: to A", "SV: end" }, new[] { a.Next(), a.Next(), a.Next() });
                Assert.Equal(new[] { "SV: all", "SV: but A", "SV: end" }, new[] { b.Next(), b.Next(), b.Next() });

                a.Send("to SV", new[] { Party.ServerID }, null);
                // A message a client addresses to itself comes back to it.
                a.Send("to self", new[] { "A" }, null);
                Assert.Equal("A: to SV", server.Next());
                Assert.Equal("A: to self", a.Next());

                // Three hundred sends in a row must arrive in the same order.
                for (int i = 0; i < 300; i++)
                {
                    b.Send("n" + i, new[] { Party.ServerID }, null);
                }
                for (int i = 0; i < 300; i++)
                {
                    Assert.Equal("B: n" + i, server.Next());
                }

                // The logout call returns 0 at once; the server's notice and the client's result
                // arrive later as callbacks.
                Assert.Equal(0, ((ClientTransport)b.Transport).McuLogout(b.Channel));
                Assert.Equal("logout notice B 1", server.Next());
                Assert.Equal("logout 0", b.Next());
                // After B has logged out, a broadcast still reaches A.
                server.Send("after", null, null);
                Assert.Equal("SV: after", a.Next());

                // The relay goes away: every connected party hears of it, B with nothing between.
                relay.Dispose();
                // Every party reports the same close status when the relay process is killed.
                Assert.Equal("close 10053", a.Next());
                // B's next line after its logout is the close, so the broadcast after the logout
                // never reached it.
                Assert.Equal("close 10053", b.Next());
                Assert.Equal("close 10053", server.Next());

                Party late = Party.Client("C");
                late.Connect(relay.Port);
                // With the relay gone, connecting to its old port fails with a nonzero status.
                Assert.Equal("connect 10061", late.Next());
                foreach (Party party in new[] { server, a, b, late })
                {
                    party.Transport.Dispose();
                }
            }
        }

        [Fact]
        public void ClosingTheConnectionLogsTheClientOut()
        {
            using (Relay relay = new Relay())
            {
                Party server = Party.Listener();
                server.Connect(relay.Port);
                // Each party's first line is its connect result; only the second line is checked
                // here.
                Assert.Equal("listen 1", new[] { server.Next(), server.Next() }[1]);
                Party a = Party.Client("A");
                a.Connect(relay.Port);
                Assert.Equal("login 1", new[] { a.Next(), a.Next() }[1]);

                Assert.Equal(0, a.Transport.McuCloseConnection(a.Connection, 5000));
                Assert.Equal("close 0", a.Next());
                // The login request was queued before the close, so it is taken first, ahead of
                // the logout notice that the close caused.
                Assert.Equal("request A otp-A", server.Next());
                Assert.Equal("logout notice A 1", server.Next());
                server.Transport.Dispose();
                a.Transport.Dispose();
            }
        }

        [Fact]
        public void AddressIsSetForEachProtocolFlagOfTheDescriptorAndForNoneOfZero()
        {
            using (Relay relay = new Relay())
            {
                Party server = Party.Listener();
                Assert.Equal(0, server.Transport.McuInitialize());
                // The descriptor combines flags 1 and 1024, and the address and timeout are set
                // for each.
                Assert.Equal(0, server.Transport.McuSetConnectionAddress(1 | 1024, "", 0, 0, "127.0.0.1", (uint)relay.Port));
                Assert.Equal(0, server.Transport.McuSetConnectionTimeout(1 | 1024, 5000));
                // Descriptor 0 sets no address: the connection on descriptor 1 still reaches the
                // relay, not port 1.
                Assert.Equal(0, server.Transport.McuSetConnectionAddress(0, "", 0, 0, "127.0.0.1", 1));
                Assert.NotEqual(IntPtr.Zero, server.Transport.McuCreateConnection(1, 0, false, 0));
                Assert.Equal("connect 0", server.Next());
                Assert.Equal("listen 1", server.Next());
                server.Transport.Dispose();
            }
        }
    }
}
