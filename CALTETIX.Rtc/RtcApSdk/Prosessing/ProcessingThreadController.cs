/*
 * Runs queued commands one at a time on a single background thread. AddCommand calls a command's
 * Check on the caller's thread and then pushes it onto a ProcessingQueue. The thread loop pops
 * commands and calls Start on each, logging any exception and carrying on, until Pop returns null.
 * Stop shuts and clears the queue and then waits a bounded time for the thread. Dispose runs Stop
 * and then disposes the queue.
 */
using System;
using System.Threading;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Rtc.RtcApSdk.Command;

namespace CALTETIX.Rtc.RtcApSdk.Prosessing
{
    public class ProcessingThreadController : IDisposable
    {
        /// <summary>
        /// Milliseconds Stop waits in Join; after that Stop returns even if the thread is still
        /// running.
        /// </summary>
        private const int _threadStopTimeout = 2000;
        private Thread _thread;
        private ProcessingQueue _processingQueue;
        private LoggingNet _loggingNet;

        internal int QueueMaxSize {
            get { return _processingQueue.QueueMaxSize; }
            set { _processingQueue.QueueMaxSize = value; }
        }
        public ProcessingThreadController(string logFileName)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcApSdk");
            _loggingNet.SetfileName("ProcessingThreadController.cs");
            // The thread is only created here and runs once Start is called; a Thread can be
            // started only once, so a second Start throws ThreadStateException.
            _thread = new Thread(new ThreadStart(ThreadMain));
            _processingQueue = new ProcessingQueue(logFileName);
        }
        /// <summary>スレッドを開始する</summary>
        public void Start()
        {
            _loggingNet.Debug("Start (処理スレッド開始)");
            _thread.IsBackground = true;    // バックグラウンド動作 プログラム終了時にスレッドも終了
            _thread.Start();
        }
        /// <summary>スレッドを停止する</summary>
        public void Stop()
        {
            _processingQueue.ShutQueue();
            _processingQueue.Clear();
            try
            {
                // Join on a thread that was never started throws ThreadStateException; it is
                // swallowed so Stop and Dispose also work before Start.
                _thread.Join(_threadStopTimeout);
            }
            catch (ThreadStateException)
            {
            }
        }
        /// <summary>スレッドのメイン処理</summary>
        private void ThreadMain()
        {
            try
            {
                ICommand command = null;

                while (true)
                {
                    try
                    {
                        command = _processingQueue.Pop();
                    }
                    catch (Exception e)
                    {
                        // The method name comes from TargetSite, or an empty string when
                        // TargetSite is null; the loop then tries Pop again.
                        _loggingNet.Fatal(0, e.TargetSite != null ? e.TargetSite.Name : string.Empty, e.ToString());
                        continue;
                    }
                    if (command == null)
                        break; // ループ脱出条件

                    try
                    {
                        // Each command's exception is caught here, so one failing command does not
                        // stop later ones.
                        command.Start();
                    }
                    catch (Exception e)
                    {
                        _loggingNet.Fatal(0, e.TargetSite != null ? e.TargetSite.Name : string.Empty, e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Anything escaping the two inner handlers is logged here, and the thread then
                // ends.
                _loggingNet.Fatal(0, e.TargetSite != null ? e.TargetSite.Name : string.Empty, e.ToString());
            }
        }
        /// <summary>コマンドを追加する</summary>
        /// <param name="command">追加するコマンド</param>
        public void AddCommand(ICommand command)
        {
            // If Check throws, the exception reaches the caller and the command is never queued.
            command.Check();        // コマンドの実行条件をチェック
            _processingQueue.Push(command);
        }

        public void Dispose()
        {
            try
            {
                Stop();
            }
            catch (Exception) { }
            finally
            {
                // Placed in finally so the queue is disposed even when Stop throws.
                _processingQueue.Dispose();
            }
        }
    }
}
