/*
 * Tests file transfer between two meeting members, then FTTransactionTable and FileBuilder on
 * their own. Each Member joins a ChatClient and a FileTransferClient into an RtcClCntnr and routes
 * the transfer's events to a MemberWindow. The window logs those events as text and answers
 * receive requests, and the test polls the log with Saw. Both windows live on their own STA thread
 * with a message loop, and they are created before the members because each transfer client
 * reports to its window. The table tests call the table from another thread to show that a refused
 * add or a failing close leaves its lock free.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Softphone.DataMeeting.Chat;
using CALTETIX.Softphone.DataMeeting.FileTransfer;
using Xunit;

namespace Meeting.Tests
{
    public class FileTransferTests
    {
        /// <summary>
        /// The client AP ID under which the file transfer AP joins each container, next to the chat
        /// AP.
        /// </summary>
        private const string FileTransferSlapID = "1002";

        [Fact]
        public void FilesGoFromOneMemberToAnotherWhoAcceptsAndACancelLeavesNothing()
        {
            string folder = Path.Combine(Path.Combine(Path.GetTempPath(), "MeetingTests"), "FileTransferSource");
            Directory.CreateDirectory(folder);
            string[] files = { Path.Combine(folder, "a.bin"), Path.Combine(folder, "b.txt"), Path.Combine(folder, "large.bin") };
            // Seed 1 gives the same content on every run. With PacketDataSize 1000, the 2500 bytes
            // go as 1000, 1000 and 500.
            byte[] bytes = new byte[2500];
            new Random(1).NextBytes(bytes);
            File.WriteAllBytes(files[0], bytes);
            File.WriteAllText(files[1], "hello");
            using (FileStream large = File.Create(files[2]))
            {
                // 32 << 20 is 33554432 bytes, which is 33555 packets of at most 1000 bytes, so the
                // transfer is far from done when the send-start handler cancels it.
                large.SetLength(32 << 20);
            }
            string[] toSecond = { "1002" };

            using (MeetingServerProcess server = new MeetingServerProcess("00000:1,1001:2:ServerAp.exe,1002:3"))
            using (Windows windows = new Windows())
            {
                // The windows already exist, because each member's transfer client reports to its
                // window from the start.
                Member first = new Member(server, "1001", windows.First);
                Member second = new Member(server, "1002", windows.Second);
                // Both members must have booted, and so have started accepting, before any send.
                Assert.True(first.Booted.WaitOne(20000) && second.Booted.WaitOne(20000), "the file transfer APs did not boot");

                // Declined: the sender ends as usual, the receiver keeps nothing
                second.Window.Accept = false;
                // SendFile returns the new transaction ID, which is used to match the logged
                // events.
                long declined = first.Transfer.SendFile(toSecond, new string[] { files[1] });
                User.WaitFor(() => first.Window.Saw("send completed " + declined) && second.Window.Saw("requested " + declined), "the declined transfer");

                // Accepted: both files (the first over three packets) arrive byte for byte
                second.Window.Accept = true;
                long sent = first.Transfer.SendFile(toSecond, new string[] { files[0], files[1] });
                // A later transaction gets a larger ID than an earlier one.
                Assert.True(sent > declined);
                // A second send made at once is refused while the first runs
                Assert.Equal(0, first.Transfer.SendFile(toSecond, new string[] { files[1] }));
                User.WaitFor(() => first.Window.Saw("send started " + sent + " 1002") && first.Window.Saw("send completed " + sent)
                    && second.Window.Saw("receive completed " + sent), "the accepted transfer");
                // The receive-completed handler stores this info before logging the event, so it
                // is set once the wait above ends.
                FileTransferInfo received = second.Window.Received;
                string[] success, failure;
                second.Transfer.VerifyReceivedFiles(received, out success, out failure);
                // Success lists the file names in send order; TempName gives the temporary name
                // under which each one was stored.
                Assert.Equal(new string[] { "a.bin", "b.txt" }, success);
                Assert.Empty(failure);
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal(File.ReadAllBytes(files[i]), File.ReadAllBytes(second.Transfer.GetTempFilePath(received.TempName[i])));
                }
                // Only the two received files are there; the declined transfer left none.
                Assert.Equal(2, Directory.GetFiles(second.TempFolder).Length);
                // ThrowReceivedFiles deletes the received temporary files, leaving the folder
                // empty.
                second.Transfer.ThrowReceivedFiles(received);
                Assert.Empty(Directory.GetFiles(second.TempFolder));

                // Canceled by the sender's window as soon as it starts: the receiver keeps no part
                first.Window.CancelOnStart = true;
                long canceled = first.Transfer.SendFile(toSecond, new string[] { files[2] });
                User.WaitFor(() => first.Window.Saw("send canceled " + canceled) && second.Window.Saw("receive canceled " + canceled), "the cancel");
                Assert.Empty(Directory.GetFiles(second.TempFolder));
                // The receiver did start, so the empty folder shows that the partial file was
                // removed rather than never made.
                Assert.True(second.Window.Saw("receive started " + canceled));
                Assert.False(second.Window.Saw("receive completed " + canceled));
                // No receive transaction stays open after the cancel.
                Assert.Equal(0, second.Transfer.RecvTransactionCount);
                // Both containers are passed, so the server process can close the meeting with
                // both members in it.
                server.Close(second.Container, first.Container);
            }
        }

        [Fact]
        public void TheTableStaysUsableAfterARefusedTransactionOrARecordThatFailsToClose()
        {
            FTTransactionTable table = new FTTransactionTable();
            // A second add with the same transaction ID and user returns null instead of a record.
            Assert.NotNull(table.Add(1, "1001"));
            Assert.Null(table.Add(1, "1001"));
            Usable(table);

            // The files of transactions 2 and 3 cannot take their names, as folders have them
            string folder = Fresh("FileTransferTable");
            // Transactions 2, 3 and 4 each get a module whose builder has opened a one-byte
            // restore and written its byte, so closing it must produce the named file.
            for (int id = 2; id <= 4; id++)
            {
                FTRestoreModule module = new FTRestoreModule();
                module.FileID = 1;
                module.Builder = new FileBuilder(Path.Combine(folder, id + ".bin"));
                Assert.True(module.Builder.OpenRestoreFile(1) && module.Builder.WorkNext(new byte[1]));
                // Add returns the new record, whose Modules are set in place.
                table.Add(id, "1001").Modules = new FTRestoreModule[] { module };
            }
            Directory.CreateDirectory(Path.Combine(folder, "2.bin"));
            Directory.CreateDirectory(Path.Combine(folder, "3.bin"));
            // Transaction 2 cannot close because a folder holds its file name; Usable then shows
            // that the failure left the lock released.
            Assert.False(table.Remove(2, "1001"));
            Usable(table);
            // Clear still closes the record after the one that fails
            table.Clear();
            // Transaction 3 fails to close as well, yet 4.bin is still written.
            Assert.True(File.Exists(Path.Combine(folder, "4.bin")));
            Usable(table);
        }

        [Fact]
        public void ACompletedRestoreReplacesAFileOfItsName()
        {
            string path = Path.Combine(Fresh("FileTransferBuilder"), "a.bin");
            File.WriteAllText(path, "older");
            FileBuilder builder = new FileBuilder(path);
            // OpenRestoreFile takes the expected size, and the three bytes written fill it.
            Assert.True(builder.OpenRestoreFile(3) && builder.WorkNext(new byte[] { 1, 2, 3 }));
            builder.CloseFile();
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
            // The template file used during the restore is gone after CloseFile, and WorkType is
            // back to None.
            Assert.False(File.Exists(builder.GetTemplatePath()));
            Assert.Equal(FileBuilderWork.None, builder.WorkType);
        }

        /// <summary>
        /// A background thread keeps a blocked call from holding the test process open; a join
        /// within five seconds shows that no lock stayed held.
        /// </summary>
        private static void Usable(FTTransactionTable table)
        {
            Thread other = new Thread(delegate() { table.GetTransactionCount(); });
            other.IsBackground = true;
            other.Start();
            Assert.True(other.Join(5000), "the table stayed locked");
        }

        /// <summary>
        /// The folder is deleted and recreated, so files left by an earlier run cannot affect the
        /// result.
        /// </summary>
        private static string Fresh(string name)
        {
            string folder = Path.Combine(Path.Combine(Path.GetTempPath(), "MeetingTests"), name);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// A member's client container with the chat and file transfer APs, as the client program
        /// joins them; the window gets the transfer's events.
        /// </summary>
        private class Member
        {
            public readonly FileTransferClient Transfer;
            public readonly RtcClCntnr Container;
            public readonly MemberWindow Window;
            public readonly string TempFolder;
            public readonly ManualResetEvent Booted = new ManualResetEvent(false);

            public Member(MeetingServerProcess server, string id, MemberWindow window)
            {
                // The member's log path; its temporary folder is that path with "Temp" added, and
                // it is emptied on each run.
                string log = Path.Combine(Path.Combine(Path.GetTempPath(), "MeetingTests"), "FileTransfer" + id);
                TempFolder = log + "Temp";
                if (Directory.Exists(TempFolder))
                {
                    Directory.Delete(TempFolder, true);
                }
                Directory.CreateDirectory(TempFolder);
                FTClientInfo info = new FTClientInfo();
                info.TempFolderPath = TempFolder;
                info.TempFileExt = ".fttemp";
                // PacketDataSize caps the bytes per packet, which sets the packet counts worked
                // out in the test.
                info.PacketDataSize = 1000;

                Window = window;
                Transfer = new FileTransferClient(id, info, log);
                Transfer.Control = window;
                // Member 1001 is the master address on both members.
                Transfer.MasterAddress = "1001";
                Transfer.ToControlReceiveRequested += window.ReceiveRequested;
                Transfer.ToControlSendStart += delegate(FileTransferInfo i, string[] to)
                {
                    window.Add("send started " + i.TransID + " " + string.Join(",", to));
                    if (window.CancelOnStart)
                    {
                        // The cancel is issued from inside the send-start event, to the same
                        // recipients and transaction.
                        Transfer.CancelSend(to, i.TransID, false);
                    }
                };
                Transfer.ToControlSendCompleted += delegate(FileTransferInfo i) { window.Add("send completed " + i.TransID); };
                // The cancel event may come with no info, and 0 is logged then.
                Transfer.ToControlSendCanceled += delegate(FileTransferInfo i) { window.Add("send canceled " + (i == null ? 0 : i.TransID)); };
                Transfer.ToControlReceiveStart += delegate(FileTransferInfo i) { window.Add("receive started " + i.TransID); };
                Transfer.ToControlReceiveCanceled += delegate(FileTransferInfo i) { window.Add("receive canceled " + i.TransID); };
                Transfer.ToControlReceiveCompleted += delegate(FileTransferInfo i)
                {
                    // Received is set before the log line, so anyone who has seen "receive
                    // completed" can read it.
                    window.Received = i;
                    window.Add("receive completed " + i.TransID);
                };
                // Booted is set only after StartAccept, so a member that reports booted is already
                // accepting.
                Transfer.Boot += delegate
                {
                    Transfer.StartAccept();
                    Booted.Set();
                };

                Container = new RtcClCntnr(log);
                Container.AddClientAp(MeetingServerProcess.ChatSlapID, new ChatClient(log));
                Container.AddClientAp(FileTransferSlapID, Transfer);
                // Connects through the server process's McuPort with this member's ID, the server
                // and meeting IDs, and a one-time password made from the ID.
                Container.Start("127.0.0.1", (uint)server.McuPort, id, MeetingServerProcess.ServerID, MeetingServerProcess.MeetingID, "otp" + id, "127.0.0.1", 0, 0);
            }
        }

        /// <summary>
        /// The window a FileTransferClient reports to; it answers receive requests itself.
        /// </summary>
        private class MemberWindow : Form
        {
            /// <summary>
            /// Accept is the answer to each receive request; CancelOnStart makes the send-start
            /// handler cancel the send.
            /// </summary>
            public bool Accept = true;
            public bool CancelOnStart;
            public FileTransferInfo Received;
            /// <summary>
            /// Transfer callbacks add events while the test thread reads them, so both sides lock
            /// the list.
            /// </summary>
            private readonly List<string> _events = new List<string>();

            public bool ReceiveRequested(FileTransferInfo info)
            {
                Add("requested " + info.TransID);
                return Accept;
            }

            public void Add(string e)
            {
                lock (_events)
                {
                    _events.Add(e);
                }
            }

            public bool Saw(string e)
            {
                lock (_events)
                {
                    return _events.Contains(e);
                }
            }
        }

        /// <summary>
        /// Both members' windows, on a thread of their own.
        /// </summary>
        private class Windows : IDisposable
        {
            public MemberWindow First;
            public MemberWindow Second;
            private readonly Thread _thread;

            public Windows()
            {
                ManualResetEvent created = new ManualResetEvent(false);
                _thread = new Thread(delegate()
                {
                    First = new MemberWindow();
                    Second = new MemberWindow();
                    // Invoke needs the window handles; the second window is never shown
                    IntPtr handle = First.Handle;
                    handle = Second.Handle;
                    created.Set();
                    // Application.Run shows the first window and runs the message loop until that
                    // window closes.
                    Application.Run(First);
                });
                // Windows Forms windows need a single-threaded apartment.
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
                Assert.True(created.WaitOne(20000), "the windows were not created");
            }

            public void Dispose()
            {
                // Close must run on the window's own thread, so it is invoked there. Closing the
                // first window ends Application.Run and the thread, and Join waits for that.
                First.Invoke(new MethodInvoker(First.Close));
                _thread.Join();
            }
        }
    }
}
