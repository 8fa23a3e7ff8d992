/*
 * Carries messages between a TCP socket client, the native engine wrapper and, through
 * ServerTransport, a ServerCallbackInterface that receives forwarded socket events and engine
 * callbacks. Engine messages go through McuSend: when the engine says its send queue is full in
 * Normal mode, McuSend stops calling the engine and writes this message and later ones to files
 * through TransportDataManage. Each OnMcuSendReady wakes a background thread started in the
 * constructor, which sends the saved messages oldest first and, once none are left, lets McuSend
 * call the engine directly again. McuSend, the resend thread, OnMcuSendReady and SocketSend all
 * coordinate through lock(this). Socket sends larger than SOCKET_SEND_SIZE bytes are cut into
 * pieces first.
 */
using System;
using CALTETIX.Rtc.RtcLoggingNet;
using System.Collections.Generic;
using System.Threading;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// This class connects a socket client and the native engine wrapper. When the engine queue is
    /// full in Normal mode, it queues outgoing messages as temporary files and resends them in order
    /// from a background thread.
    /// </summary>
    public class TransportBase : McuCallbackInterface ,IDisposable
    {
        /// <summary>
        /// Public so that ServerTransport can call server-only engine functions such as McuListen
        /// and McuAccept.
        /// </summary>
        public McuWrapper _mcuWrapper = null;
        private LoggingNet _loggingNet;

        /// <summary>
        /// Stays null until SocketConnect runs, and ExitSocket sets it back to null; SocketSend and
        /// SocketClose do not check for null.
        /// </summary>
        private TcpClientCS tcpClientCS;
        /// <summary>
        /// Only MCUSendMode.Normal turns on saving to files when the engine queue is full; in any
        /// other mode the queue-full code goes straight back to the caller.
        /// </summary>
        private MCUSendMode _mcuSendMode;
        private TransportDataManage _transportDataManage;
        /// <summary>
        /// Holds the pieces of the one SocketSend in progress; it is filled and cleared while
        /// lock(this) is held, so the pieces of two sends never mix.
        /// </summary>
        private List<byte[]> _divisionDataList = new List<byte[]>();

        /// <summary>
        /// Manual-reset event: once OnMcuSendReady sets it, it stays set, so the resend thread
        /// keeps sending one saved message after another until it resets the event itself.
        /// </summary>
        private ManualResetEvent _reSendEvent;
        private Thread _thread;
        /// <summary>
        /// Tells the resend thread to exit; Dispose sets it before waking the thread.
        /// </summary>
        private bool _isThreadEnd;
        /// <summary>
        /// 0 while resending works; -1 after a failed resend or an exception in the resend thread,
        /// after which McuSend refuses every message.
        /// </summary>
        private int _reSendStatus;
        /// <summary>
        /// True means McuSend calls the engine directly; false means messages are being saved to
        /// files and the resend thread owns the order of delivery.
        /// </summary>
        private bool _canMcuSend = true;

         /// <summary>
         /// Largest payload that SocketSend passes to the client in one call; larger payloads are
         /// split into pieces of this size.
         /// </summary>
         private int SOCKET_SEND_SIZE = 16000;

        /// <summary>
        /// The setter passes one level to this class's logger, the engine wrapper and the file
        /// store, so all three log at the same level.
        /// </summary>
        public virtual int LogLevel
        {
            set
            {
                _loggingNet.SetoutLevel(value);
                _mcuWrapper.LogLevel = value;
                _transportDataManage.LogLevel = value;
            }
        }

        /// <summary>
        /// The setter passes the same name to all three loggers, as LogLevel does.
        /// </summary>
        public virtual string LogFunctionName
        {
            set
            {
                _loggingNet.SetfunctionName(value);
                _mcuWrapper.LogFunctionName = value;
                _transportDataManage.LogFunctionName = value;
            }
        }

        /// <summary>
        /// 一時データセーブフォルダ名
        /// </summary>
        public string SendSaveFolder
        {
            get
            { return _transportDataManage.SaveFolder; }
            set
            { _transportDataManage.SaveFolder = value; }
        }

        /// <summary>
        /// 一時データセーブファイル名
        /// </summary>
        public string SendSaveFileName
        {
            get
            { return _transportDataManage.SaveFileName; }
            set
            { _transportDataManage.SaveFileName = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName">ログの出力先</param>
        /// <param name="mcuSendMode">送信モード</param>
        public TransportBase(string logFileName, MCUSendMode mcuSendMode)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcFoundationNet");
            _loggingNet.SetfileName("TransportBase.cs");

            //McuWrapperインスタンスを作成する
            _mcuWrapper = new McuWrapper(this, logFileName);
            if (_mcuWrapper == null)
            {
                int res = RtcError.MakeErrorCode(304, 3, 0, 12);
                _loggingNet.Error("TransportBase " + string.Format("([0x{0:X8}]MCUラッパオブジェクトを生成できませんでした)", res));
            }

            // Stored once here and read in McuSend on every queue-full result.
            _mcuSendMode = mcuSendMode;
            _transportDataManage = new TransportDataManage(logFileName);

            // Created unsignaled, so the resend thread blocks in WaitOne until the first
            // OnMcuSendReady.
            _reSendEvent = new ManualResetEvent(false);
            // The resend thread starts at once for every instance, whatever the send mode.
            _thread = new Thread(new ThreadStart(McuSendThread));
            // As a background thread it does not keep the process alive if Dispose is never
            // called.
            _thread.IsBackground = true;
            _thread.Start();
        }

        public virtual void Dispose()
        {
            //McuSend再送スレッドを終了させます。
            if (_reSendEvent != null)
            {
                // The flag must be set before the event, because the thread checks it straight
                // after WaitOne returns; the other order could leave the thread waiting again.
                _isThreadEnd = true;
                _reSendEvent.Set();
                // Waits until the thread has left its loop, so it is not reading or sending saved
                // files while they are deleted below.
                _thread.Join();
                _reSendEvent.Close();
                _reSendEvent = null;
            }

            // Deletes every saved message file that has not been sent yet.
            _transportDataManage.Dispose();

            ExitMCUWrapper();
            ExitSocket();
        }

        /// <summary>
        /// MCUラッパインスタンスの破棄
        /// </summary>
        public void ExitMCUWrapper()
        {
            if (_mcuWrapper != null)
            {
                _mcuWrapper.Dispose();
            }
        }

        /// <summary>
        /// ソケットインスタンスの破棄
        /// </summary>
        public void ExitSocket()
        {
            if (tcpClientCS != null)
            {
                // SocketClose needs a non-null client, which the check above makes sure of.
                SocketClose();
                tcpClientCS = null;
            }
        }

        /// <summary>
        /// サーバへソケット接続する
        /// </summary>
        public bool SocketConnect(string hostAddress, int hostPort, int minPort, int maxPort)
        {
            bool ret = false;
            // Each call makes a new client, and the event handlers below are this instance's
            // virtual methods, which ServerTransport overrides.
            tcpClientCS = new TcpClientCS();

            //-------------------------------------------------------------
            // コールバック関数をメンバ関数に結びつける
            //-------------------------------------------------------------
            // サーバ接続イベント
            tcpClientCS.Connected += new System.EventHandler(this.tcpClientCS_Connected);
            // サーバ切断イベント
            tcpClientCS.Disconnected += new System.EventHandler(this.tcpClientCS_Disconnected);
            // 受信イベント
            tcpClientCS.ReceivedCommand += new ReceivedDataEventHandler(this.tcpClientCS_ReceivedCommand);

            string msg = tcpClientCS.Connect(hostAddress, hostPort, minPort, maxPort);
            // An empty message from Connect means success; any other text is the reason for the
            // failure and is logged.
            if (msg == "")
            {
                _loggingNet.Information("SocketConnect OK" + string.Format("(IN hostAddress = {0}), (hostPort = {1})", hostAddress, hostPort));
                ret = true;
            }
            else
            {
                _loggingNet.Error("SocketConnect NG" + string.Format("(IN hostAddress={0}, hostPort={1}, Message={2})", hostAddress, hostPort, msg));
            }

            return ret;
        }

        /// <summary>
        /// ソケットを終了する
        /// </summary>
        public void SocketClose()
        {
            tcpClientCS.Close();
        }
           

        /// <summary>
        ///サーバへデータを送信する
        /// </summary>
        public void SocketSend(byte[] data, uint dataSize)
        {
            // Holding the lock for the whole send keeps another SocketSend, McuSend or the resend
            // thread out until every piece has gone.
            lock (this)
            {
                // Payloads up to SOCKET_SEND_SIZE go out in a single Send call; only larger ones
                // go through the piece list and SendData.
                if (dataSize <= SOCKET_SEND_SIZE)
                {
                    tcpClientCS.Send(data);
                }
                else
                {
                    byte[] divisionData = null;

                    // Example: 40000 bytes gives divisionCount 2; the loop adds 16000 bytes from
                    // offset 0, then 16000 from 16000, then, once 8000 remain, the last 8000 from
                    // 32000.
                    int divisionCount = Convert.ToInt32(dataSize) / SOCKET_SEND_SIZE;
                    int divisionRemain = Convert.ToInt32(dataSize);
                    for (int i = 0; i < divisionCount; i++)
                    {
                        divisionData = new byte[SOCKET_SEND_SIZE];
                        Buffer.BlockCopy(data, SOCKET_SEND_SIZE * i, divisionData, 0, SOCKET_SEND_SIZE);
                        _divisionDataList.Add(divisionData);
                        divisionRemain = divisionRemain - SOCKET_SEND_SIZE;
                        // When at most one piece is left, it is added here with its exact length,
                        // and i moves past it so the loop ends. For 32000 bytes this makes the
                        // second 16000-byte piece, and no empty piece follows it.
                        if (divisionRemain <= SOCKET_SEND_SIZE)
                        {
                            divisionData = new byte[divisionRemain];
                            i++;
                            Buffer.BlockCopy(data, SOCKET_SEND_SIZE * i, divisionData, 0, divisionRemain);
                            _divisionDataList.Add(divisionData);
                        }
                    }

                    // The pieces are sent on a separate thread, but Join makes the caller wait
                    // until that thread is done, while the lock is still held.
                    Thread thread = new Thread(new ThreadStart(SocketSendDivision));
                    thread.Start();

                    thread.Join();
                    // Cleared after every divided send, so the next send starts with an empty
                    // list.
                    _divisionDataList.Clear();
                    thread = null;
                }
            }
        }

        /// <summary>
        ///サーバへ分割データを送信する
        /// </summary>
        public void SocketSendDivision()
        {
            try
            {
                _loggingNet.Debug("SocketSendDivision(threadstart)");

                // Sends the pieces in list order, so the server gets them in the same order as the
                // original data.
                for (int i = 0; i < _divisionDataList.Count; i++)
                {
                    tcpClientCS.SendData(_divisionDataList[i]);
                }

            }
            catch (Exception ex)
            {
                string functionName = "";
                System.Reflection.MethodBase targetMethod = ex.TargetSite;

                if ((targetMethod != null))
                {
                    functionName = targetMethod.Name;
                }

                // The exception is logged and not rethrown, so SocketSend returns normally even
                // when a piece failed to send.
                _loggingNet.Error("SocketSendDivision(予期しない例外を取得)" + functionName + ex.ToString());
            }

        }

        /// <summary>
        /// サーバへ接続したことを通知する
        /// </summary>
        public virtual void tcpClientCS_Connected(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// サーバから切断されたことを通知する
        /// </summary>
        public virtual void tcpClientCS_Disconnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        ///データ受信したことを通知する
        /// </summary>
        public virtual void tcpClientCS_ReceivedCommand(object sender, ReceivedDataEventArgs e)
        {
        }

        /// <summary>
        /// サブルーチン：コネクションのタイムアウト時間を設定する
        /// </summary>
        public int McuSetConnectionTimeout(uint descriptor, uint timeout)
        {
            return _mcuWrapper.McuSetConnectionTimeout(descriptor, timeout);
        }

        /// <summary>
        /// サブルーチン：コネクションのプロキシを設定する
        /// </summary>
        public int McuSetProxy(uint descriptor, int proxySetting, string proxyServer, string bypassList)
        {
            return _mcuWrapper.McuSetProxy(descriptor, proxySetting, proxyServer, bypassList);
        }

        /// <summary>
        /// サブルーチン：コネクションの接続先アドレスを設定する
        /// </summary>
        public int McuSetConnectionAddress(uint descriptor, string localAddress, uint localPortMin, uint localPortMax, string address, uint port)
        {
            return _mcuWrapper.McuSetConnectionAddress(descriptor, localAddress, localPortMin, localPortMax, address, port);
        }

        /// <summary>
        /// サブルーチン：コネクションを生成する
        /// </summary>
        public IntPtr McuCreateConnection(uint descriptor, uint reconnectCount, bool bNotify, uint disconnectOnReconnectCount)
        {
            return _mcuWrapper.McuCreateConnection(descriptor, reconnectCount, bNotify, disconnectOnReconnectCount);
        }

        /// <summary>
        /// サブルーチン：コネクションをクローズする
        /// </summary>
        public int McuCloseConnection(IntPtr connection, uint timeout)
        {
            int ret = 0;
            // With no wrapper this returns 0; the other engine pass-through methods do not check
            // for null.
            if (_mcuWrapper != null)
            {
                ret = _mcuWrapper.McuCloseConnection(connection, timeout);
            }

            return ret;
        }

        /// <summary>
        /// サブルーチン：使用プロトコルを取得する
        /// </summary>
        public uint McuGetUsingProtocol(IntPtr connection)
        {
            return _mcuWrapper.McuGetUsingProtocol(connection);
        }

        /// <summary>
        /// サブルーチン：データグラムを送信する
        /// </summary>
        public int McuSend(IntPtr channel, string[] to, string[] except,
                uint dataSize, byte[] data)
        {
            // Once the resend thread has hit a send failure or an exception, every later McuSend
            // is refused with -1. Nothing resets _reSendStatus.
            if (_reSendStatus == -1)
            {
                _loggingNet.Error("McuSend (reMcuSend error.)");
                return -1;
            }

            // The lock keeps a direct engine send and a save to file from running at the same time
            // as the resend thread or OnMcuSendReady.
            int ret = 0;
            lock (this)
            {
                // When this is false, the message skips the engine and goes to the end of the file
                // queue, so it is sent only after every message saved before it.
                if (_canMcuSend)
                {
                    _loggingNet.Debug("McuSend (★電文送信)");
                    ret = _mcuWrapper.McuSend(channel, to, except, dataSize, data);
                    // This return value is the engine's send-queue-full code, as the log text
                    // shows. In Normal mode it switches to saving messages, starting with this one,
                    // and reports success (0) to the caller once it is saved. In other modes the
                    // code is passed back unchanged.
                    if (ret == -266985185)
                    {
                        _loggingNet.Information("McuSend (MCU_MCUSEND_SENDQUEUE_UPPERLIMIT)");
                        if (_mcuSendMode == MCUSendMode.Normal)
                        {
                            _canMcuSend = false;
                            // The message that hit the full queue is the first one saved; the
                            // caller gets 0 if it was saved and -1 if saving failed.
                            ret = _transportDataManage.TransportDataSave(channel, to, except, dataSize, data) ? 0 : -1;
                        }
                    }
                    else if (ret != 0)
                    {
                        _loggingNet.Error("McuSend" + string.Format("([0x{0:X8}]MCU送信に失敗しました)", ret));
                    }
                }
                else if (!_transportDataManage.TransportDataSave(channel, to, except, dataSize, data))
                {
                    // A save that fails while buffering returns -1, and that message is lost.
                    _loggingNet.Error("McuSend" + string.Format("(ファイル保存に失敗しました)", ret));
                    ret = -1;
                }
            }
            // Returns the engine's code, 0 after a successful save, or -1.
            return ret;
        }

        /// <summary>
        /// Loop for the background thread: it sleeps on _reSendEvent, then with each pass of the
        /// loop sends the oldest saved message, until the file queue is empty, the engine queue is
        /// full again, or a send fails.
        /// </summary>
        private void McuSendThread()
        {
            TransportData transportData = null;
            _loggingNet.Debug("I_McuSendThread");
            while (!_isThreadEnd)
            {
                // Blocks here until OnMcuSendReady or Dispose sets the event.
                _reSendEvent.WaitOne();

                // Dispose wakes the thread only to end it, so the thread must not try to send.
                if (_isThreadEnd)
                {
                    break;
                }

                try
                {
                    lock (this)
                    {
                        // Reads the oldest file but leaves it at the head of the queue; it is
                        // removed only after the engine takes the message.
                        transportData = _transportDataManage.TransportDataRead();

                        if (transportData == null)
                        {
                            _loggingNet.Information("McuSendThread (transportData == null)");
                            // When the queue is empty, buffering ends. Resetting the event and
                            // setting the flag under the same lock as McuSend means a concurrent
                            // McuSend either saves before this point, and that file is read on a
                            // later pass, or calls the engine directly after it.
                            _reSendEvent.Reset();
                            _canMcuSend = true;
                        }
                        else
                        {
                            // Sends again with the fields read back from the file, channel pointer
                            // included.
                            int ret = _mcuWrapper.McuSend(transportData.channel, transportData.address,
                                    transportData.except,
                                    transportData.dataSize, transportData.sendData);

                            // The file is kept when the queue is full again, so the message is
                            // retried after the next OnMcuSendReady; otherwise it is deleted.
                            if (ret != -266985185)
                            {
                                // Example: ret 0 deletes the file and the event is still set, so
                                // the loop sends the next file at once; ret -266985185 keeps the
                                // file at the head of the queue.
                                _transportDataManage.DeleteTransportData();
                            }

                            switch (ret)
                            {
                                case -266985185:
                                    _loggingNet.Information("McuSendThread (MCU_MCUSEND_SENDQUEUE_UPPERLIMIT)");
                                    // Stops resending until the engine raises OnMcuSendReady
                                    // again; _canMcuSend stays false, so new messages keep being
                                    // saved behind this one.
                                    _reSendEvent.Reset();
                                    break;
                                case 0:
                                    break;
                                default:
                                    _loggingNet.Error("McuSendThread (【MCU送信失敗】)");
                                    // Any other engine error makes McuSend refuse every later
                                    // message, and the return ends the thread, so no saved file is
                                    // sent after this.
                                    _reSendStatus = -1;
                                    return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string functionName = "";
                    System.Reflection.MethodBase targetMethod = ex.TargetSite;

                    if ((targetMethod != null))
                    {
                        functionName = targetMethod.Name;
                    }


                    // After an exception, such as an unreadable file, the thread keeps running but
                    // goes back to waiting, and McuSend refuses every later message.
                    _loggingNet.Fatal("McuSendThread ( file read error)" + functionName + ex.ToString());
                    _reSendEvent.Reset();
                    _reSendStatus = -1;
                }

            }
            _loggingNet.Debug("O_McuSendThread (【送信スレッド終了】)");
        }

        /// <summary>
        /// サブルーチン：受信帯域を設定する
        /// </summary>
        public int McuSetRecvSessionBandwidth(int bandwidth, IntPtr channel)
        {
            return _mcuWrapper.McuSetRecvSessionBandwidth(bandwidth, channel);
        }

        /// <summary>
        /// サブルーチン：送信帯域を設定する
        /// </summary>
        public int McuSetChannelBandwidth(int bandwidth, IntPtr channel)
        {
            return _mcuWrapper.McuSetChannelBandwidth(bandwidth, channel);
        }

        /// <summary>
        /// サブルーチン：送信優先度を設定する
        /// </summary>
        public int McuSetChannelPriority(uint priority, IntPtr channel)
        {
            return _mcuWrapper.McuSetChannelPriority(priority, channel);
        }

        /// <summary>
        /// MCUのログを開始する
        /// </summary>
        public int McuStartLogger(string logFileName,
                                                    Int32 outLevel,
                                                    Int32 expire,
                                                    Int32 fileSizeMax,
                                                    Int32 lineNoMax,
                                                    bool logMode,
                                                    Int32 queueSizeMax,
                                                    Int32 retryMax)
        {
            return _mcuWrapper.McuStartLogger(logFileName,
                                                                        outLevel,
                                                                        expire,
                                                                        fileSizeMax,
                                                                        lineNoMax,
                                                                        logMode,
                                                                        queueSizeMax,
                                                                        retryMax);
        }

        /// <summary>
        /// MCU初期化処理
        /// </summary>
        /// <returns> int関数 0:成功、その他：失敗 </returns>
        public int McuInitialize()
        {
            return _mcuWrapper.McuInitialize();
        }

        /// <summary>
        /// MCU終了処理
        /// </summary>
        /// <returns> int関数 0:成功、その他：失敗 </returns>
        public int McuFinalize()
        {
            return _mcuWrapper.McuFinalize();
        }

        /// <summary>
        /// コールバック ：OnMcuCreateConnection 通知
        /// </summary>
        public virtual void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuCloseConnection 通知
        /// </summary>
        public virtual void OnMcuCloseConnection(IntPtr connection, int status, int errorcode)
        {

        }

        /// <summary>
        /// コールバック ：OnMcuReconnectStatus 通知
        /// </summary>
        public virtual void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuReceive 通知
        /// </summary>
        public virtual void OnMcuReceive(string userID, byte[] buffer,
                                                                        uint size, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuSend 通知
        /// </summary>
        public virtual void OnMcuSend(IntPtr channel, int status, int errorcode)
        {
        }

        /// <summary>
        /// Engine callback that signals the engine can take messages again; it wakes the resend
        /// thread only while messages are being saved.
        /// </summary>
        public virtual void OnMcuSendReady()
        {
            // Taken under the same lock as McuSend, so a ready call that comes while McuSend is
            // still turning buffering on sees the flag it sets.
            lock (this)
            {
                if (_canMcuSend == false)
                {
                    _loggingNet.Information("OnMcuSendReady");
                    _reSendEvent.Set();
                }
            }

        }

        /// <summary>
        /// コールバック ：OnMcuLogin 通知
        /// </summary>
        public virtual void OnMcuLogin(IntPtr channel, int status, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuLogout 通知
        /// </summary>
        public virtual void OnMcuLogout(IntPtr channel, int status, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuListen 通知
        /// </summary>
        public virtual void OnMcuListen(IntPtr channel, int status, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuLoginRequest 通知
        /// サーバのみ使用
        /// </summary>
        public virtual void OnMcuLoginRequest(IntPtr channel, string userID, string circuitID,
                              string onetimePasswd, int errorcode)
        {
        }

        /// <summary>
        /// コールバック ：OnMcuLogoutNotification 通知
        /// サーバのみ使用
        /// </summary>
        public virtual void OnMcuLogoutNotification(IntPtr channel, string userID, string circuitID,
                              int status, int errorcode)
        {
        }
    }

    /// <summary>
    /// Server-side transport: it adds server-only engine calls and hands each socket event and
    /// engine callback to the ServerCallbackInterface given to its constructor.
    /// </summary>
    public class ServerTransport : TransportBase
    {
        private ServerCallbackInterface _instance;
        /// <summary>
        /// A second logger, separate from the base class's private one, that names
        /// ServerTransport.cs as its file.
        /// </summary>
        private LoggingNet _loggingNet;

        public override int LogLevel
        {
            set
            {
                _loggingNet.SetoutLevel(value);
                // The base setter then sets the level on the engine wrapper, the file store and
                // the base logger.
                base.LogLevel = value;
            }
        }

        public override string LogFunctionName
        {
            set
            {
                _loggingNet.SetfunctionName(value);
                base.LogFunctionName = value;
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName">ログの出力先</param>
        /// <param name="instance">クラスインスタンス</param>
        public ServerTransport( ServerCallbackInterface instance, string logFileName)
            : this(instance, logFileName, MCUSendMode.Normal)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName">ログの出力先</param>
        /// <param name="instance">クラスインスタンス</param>
        /// <param name="mcuSendMode">送信モード</param>
        public ServerTransport(ServerCallbackInterface instance, string logFileName, MCUSendMode mcuSendMode) : base(logFileName, mcuSendMode)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcFoundationNet");
            _loggingNet.SetfileName("ServerTransport.cs");

            // The callback target is not checked for null; every override below calls it directly.
            _instance = instance;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        #region (ソケット処理)
        /// <summary>
        /// サーバへ接続したことを通知する
        /// </summary>
        public override void tcpClientCS_Connected(object sender, EventArgs e)
        {
            // These socket handlers are the ones SocketConnect attaches, so each socket event
            // reaches the callback target.
            _instance.OnSocketConnect();
        }

        /// <summary>
        /// サーバから切断されたことを通知する
        /// </summary>
        public override void tcpClientCS_Disconnected(object sender, EventArgs e)
        {
            _instance.OnSocketClose();
        }

        /// <summary>
        ///データ受信したことを通知する
        /// </summary>
        public override void tcpClientCS_ReceivedCommand(object sender, ReceivedDataEventArgs e)
        {
            _instance.OnSocketReceive(e.receivedData);
        }
        #endregion (ソケット処理)

        /// <summary>
        /// サブルーチン：サービスの受付を開始する
        /// 
        /// サーバのみ使用
        /// </summary>
        public IntPtr McuListen(string serverID, string groupID, uint channelID, string media,
        IntPtr connection, uint timeout)
        {
            return _mcuWrapper.McuListen(serverID, groupID, channelID, media,
                                                                        connection, timeout);
        }

        /// <summary>
        /// サブルーチン：ログインを許可する
        /// 
        /// サーバのみ使用
        /// </summary>
        public int McuAccept(string userID, string circuitID,
                        int status, IntPtr channel)
        {
            return _mcuWrapper.McuAccept(userID, circuitID,
                                                                status, channel);
        }

        /// <summary>
        /// サブルーチン：ログインを拒否する
        /// 
        /// サーバのみ使用
        /// </summary>
        public int McuAbort(string userID, string circuitID,
                                                IntPtr channel)
        {
            return _mcuWrapper.McuAbort(userID, circuitID, channel);
        }

        /// <summary>
        /// サブルーチン：ログアウトを許可する
        /// 
        /// サーバのみ使用
        /// </summary>
        public int McuLogoutAnswer(IntPtr channel, string userID,
                                string circuitID)
        {
            // The arguments are reordered: this method takes the channel first, while the wrapper
            // takes it last.
            return _mcuWrapper.McuLogoutAnswer(userID, circuitID, channel);
        }

        /// <summary>
        /// コールバック ：OnMcuCreateConnection 通知
        /// </summary>
        public override void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode)
        {
            _instance.OnMcuCreateConnection(connection, status, descriptor, errorcode);
        }

        /// <summary>
        /// コールバック ：OnMcuCloseConnection 通知
        /// </summary>
        public override void OnMcuCloseConnection(IntPtr connection, int status, int errorcode)
        {
            _instance.OnMcuCloseConnection(connection, status, errorcode);
        }

        /// <summary>
        /// コールバック ：OnMcuReconnectStatus 通知
        /// </summary>
        public override void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode)
        {
            _instance.OnMcuReconnectStatus(connection, status, errorcode);
        }

        /// <summary>
        /// コールバック ：OnMcuReceive 通知
        /// </summary>
        public override void OnMcuReceive(string userID, byte[] buffer,
                                                                        uint size, int errorcode)
        {
            _instance.OnMcuReceive(userID, buffer, size, errorcode);
        }

        /// <summary>
        /// コールバック ：OnMcuSend 通知
        /// </summary>
        public override void OnMcuSend(IntPtr channel, int status, int errorcode)
        {
            _instance.OnMcuSend(channel, status, errorcode);
        }

        public override void OnMcuSendReady()
        {
            // Calls the base first, so the resend thread is woken before the callback target hears
            // that the engine is ready.
            base.OnMcuSendReady();
            _instance.OnMcuSendReady();

        }

        /// <summary>
        /// コールバック ：OnMcuListen 通知
        /// </summary>
        public override void OnMcuListen(IntPtr channel, int status, int errorcode)
        {
            _instance.OnMcuListen(channel, status, errorcode);
        }

        /// <summary>
        /// コールバック ：OnMcuLoginRequest 通知
        /// サーバのみ使用
        /// </summary>
        public override void OnMcuLoginRequest(IntPtr channel, string userID, string circuitID,
                            string onetimePasswd, int errorcode)
        {
            _instance.OnMcuLoginRequest(channel, userID, circuitID, onetimePasswd, errorcode);
        }

        /// <summary>
        /// コールバック ：OnMcuLogoutNotification 通知
        /// サーバのみ使用
        /// </summary>
        public override void OnMcuLogoutNotification(IntPtr channel, string userID, string circuitID,
                            int status, int errorcode)
        {
            _instance.OnMcuLogoutNotification(channel, userID, circuitID,
                                                            status, errorcode);
        }
    }
}
