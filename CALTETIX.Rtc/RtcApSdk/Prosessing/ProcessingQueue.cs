/*
 * Bounded first-in first-out store of ICommand objects, where Push adds and Pop removes under the
 * queue's SyncRoot lock. Two manual-reset events do the blocking. Push resets _queueMaxEvent and
 * waits on it when the queue is full, and Pop sets it after each removal. Push sets _pushEvent
 * after each add, and Pop resets it and waits on it when the queue is empty. ShutQueue sets
 * _queuePushEnd and signals both events so waiters wake; after that Push returns false, and Pop
 * returns null once the queue is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using CALTETIX.Rtc.RtcApSdk.Command;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcApSdk.Prosessing
{
    /// <summary>
    /// プロセス実行を管理するキュー
    /// </summary>
    public class ProcessingQueue : IDisposable
    {
       
        /// <summary>
        /// キュー
        /// </summary>
        private Queue _commandItemQueue;

        /// <summary>
        /// 追加待ち用
        /// </summary>
        private ManualResetEvent _pushEvent;

        /// <summary>
        /// 削除待ち用
        /// </summary>
        private ManualResetEvent _queueMaxEvent;

        /// <summary>
        /// キューを停止しているか
        /// </summary>
        private bool _queuePushEnd;

        /// <summary>
        /// キューの最大値
        /// </summary>
        private int _queueMaxSize = 50;

        /// <summary>
        /// ログクラスインスタンス
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName">ユーザ指定ログ識別名</param>
        public ProcessingQueue(string logFileName)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcApSdk");
            _loggingNet.SetfileName("ProcessingQueue.cs");
            _loggingNet.Information("ProcessingQueue");
            
            // Starts as empty with room: _pushEvent is unsignaled so the first Pop on an empty
            // queue blocks, and _queueMaxEvent is signaled so the first Push does not.
            _commandItemQueue = new Queue();
            _pushEvent = new ManualResetEvent(false);
            _queueMaxEvent = new ManualResetEvent(true);

            _queuePushEnd = false;
        }

        /// <summary>
        /// キューの最大数
        /// </summary>
        internal int QueueMaxSize
        {
            get
            {
                return _queueMaxSize;
            }
            set
            {
                _queueMaxSize = value;
            }
        }

        /// <summary>
        /// キューに追加する
        /// </summary>
        /// <param name="command">命令</param>
        public bool Push(ICommand command)
        {
            // Loops until the command is enqueued, the queue is shut, or an exception is caught.
            // With the default limit of 50 and 50 items queued, a Push resets _queueMaxEvent, goes
            // round again and blocks in WaitOne until a Pop sets the event.
            while (true)
            {
                _queueMaxEvent.WaitOne();
                if (_queuePushEnd)
                {
                    _loggingNet.Debug("Push (キュー停止中)");
                    return false;
                }

                // The null check comes after the wait and the shut test, so a null command pushed
                // to a shut queue returns false instead of throwing.
                if (command == null)
                {
                    throw new ArgumentNullException("command");
                }
                lock (_commandItemQueue.SyncRoot)
                {
                    _loggingNet.Debug("Push (キュー追加)");
                    try
                    {
                        if (_commandItemQueue.Count >= _queueMaxSize)
                        {
                            _loggingNet.Debug("Push (queueMaxEvent 非シグナル)");
                            _queueMaxEvent.Reset();
                        }
                        else
                        {
                            _commandItemQueue.Enqueue(command);
                            _loggingNet.Debug("Push (pushEvent シグナル)");
                            _pushEvent.Set();
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception inside the locked block is logged as fatal and ends the
                        // loop, so Push returns true whether or not the command was enqueued.
                        string methodName = string.Empty;
                        System.Reflection.MethodBase methodBase = e.TargetSite;
                        if (methodBase != null)
                        {
                            methodName = methodBase.Name;
                        }
                        _loggingNet.Fatal("(mode=0) ("
                            + "methodName=" + methodName + ") ("
                            + "ex.ToString()=" + e.ToString()
                            + ")");
                        break;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// キューから取り出す
        /// </summary>
        /// <returns></returns>
        public ICommand Pop()
        {
            bool wait = false;
            lock (_commandItemQueue.SyncRoot)
            {
                _loggingNet.Debug("Pop (" + "Count=" + _commandItemQueue.Count.ToString() + ")" );

                // Only an empty queue makes the caller wait. When items remain, Pop dequeues at
                // once even after ShutQueue, so commands queued before shutdown are still handed
                // out.
                if (_commandItemQueue.Count <= 0)
                {
                    wait = true;
                    // Reset under the lock that Push sets it under, so a Push after the count
                    // check is not lost.
                    _pushEvent.Reset();
                }
            }

            if (wait)
            {
                if (_queuePushEnd)
                {
                    _loggingNet.Debug("Pop (キュー停止中)");
                    return null;
                }
                _loggingNet.Debug("Pop (pushEvent 非シグナル)");
                _pushEvent.WaitOne();

                // ShutQueue sets _pushEvent while the queue is still empty, so the flag is tested
                // again after waking and before any Dequeue.
                if (_queuePushEnd)
                {
                    _loggingNet.Debug("Pop (キュー停止中)");
                    return null;
                }
            }

            ICommand value;

            lock (_commandItemQueue.SyncRoot)
            {
                _loggingNet.Debug("Pop (キュー削除 )");
                // Each removal frees a slot, so _queueMaxEvent is set to release a producer
                // blocked on a full queue.
                _queueMaxEvent.Set();
                value = (ICommand)_commandItemQueue.Dequeue();
            }

            return value;
        }

        /// <summary>
        /// キューの登録を停止
        /// </summary>
        public void ShutQueue()
        {
            // The flag is set before the events so every woken caller sees it. Nothing resets it,
            // so shutdown is final for this instance.
            _queuePushEnd = true;
            _pushEvent.Set();
            _queueMaxEvent.Set();
        }

        /// <summary>
        /// キューをからにする
        /// </summary>
        public void Clear()
        {
            lock (_commandItemQueue.SyncRoot)
            {
                _commandItemQueue.Clear();
            }
        }

        public void Dispose()
        {
            // Sets the shut flag but, unlike ShutQueue, signals neither event; Push and Pop see
            // the flag at their next check.
            _queuePushEnd = true;

            lock (_commandItemQueue.SyncRoot)
            {
                _commandItemQueue.Clear();
            }
        }
    }
}
