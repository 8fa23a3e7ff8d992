/*
 * Sends files to a list of conference addresses and receives files from other members. All of it
 * goes over the messaging channel of the RtcApSdkClient base, with Send as the outbound path and
 * Receive as the inbound one. SendFile checks the files and starts a background thread that
 * announces the transfer with a start request, streams each file as numbered packets, closes each
 * file with an end notice and finishes with a complete or cancel message, reporting to the master
 * address when one is set. Two manual-reset wait handles pause that thread between steps: a busy
 * send result resets them, and the base SendReady event or CancelSend sets them. Incoming commands
 * go through DispatchMessage to FileBuilder modules held in a transaction table keyed by sender
 * address and transaction ID, while the master keeps a table of members currently sending. GUI
 * events are marshalled to the Control set by the caller, and StartAccept must run before either
 * direction accepts work.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Softphone.DataMeeting.Common;


namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    // ファイル送受信クライアント
    public class FileTransferClient : RtcApSdkClient
    {
        #region LOG_FIELD_DEFINE

        // ログファイル名
        private const string LOG_FILE_NAME = "DataMeeting";
        // ログ関数名
        private const string LOG_FUNCTION_NAME = "FileTransfer";
        // ログ：識別名
        private const string LOG_CODE_NAME = "FileTransferClient.cs";

        //ログファイル
        private LoggingNet logger = null;
    
        #endregion  

        // 送信スレッド終了待ちタイムアウト (ミリ秒)
        private const int TIMEOUT_JOIN_SENDTHREAD = 10000;

        // メッセージ種別
        public const int FTM_START_REQUEST = 1;
        /// <summary>
        /// Each value is a command ID handed to base.Send on the sending side and matched by
        /// DispatchMessage on the receiving side, so both ends must use the same numbers.
        /// </summary>
        public const int FTM_SEND_PACKET = 2;
        public const int FTM_SEND_FILE_END = 3;
        public const int FTM_CANCEL_REQUEST = 5;
        public const int FTM_END_REQUEST = 6;
        public const int FTM_MEMBER_BEGIN_SEND = 17;
        public const int FTM_MEMBER_END_SEND = 18;
        /// <summary>
        /// Sent only to this client's own address by SendBusyTest. DispatchMessage has no case for
        /// it, so receiving it does nothing.
        /// </summary>
        public const int FTM_SEND_BUSY_TEST = 256;

        // --------------------------------------
        // コントロールスレッドイベント

        public event FileTransferClient_SendStart ToControlSendStart =null;
        /// <summary>
        /// Every ToControl event is raised on the GUI thread through control.Invoke or BeginInvoke,
        /// and only when a handler is attached and ValidateControl passes; with no Control set,
        /// each event is skipped without error. ToControlSendCanceled carries null when the send
        /// stopped in SendBusyTest or SendStarted, and a clone of the send info when it stopped
        /// later.
        /// </summary>
        public event FileTransferClient_SendCanceled ToControlSendCanceled = null;
        public event FileTransferClient_SendCompleted ToControlSendCompleted = null;
        public event FileTransferClient_SendBusy ToControlSendBusy = null;
        public event FileTransferClient_SendReady ToControlSendReady = null;
        /// <summary>
        /// BeginReceive calls this synchronously and accepts only a single handler whose target is
        /// the Control itself; the handler's bool return value decides whether the transfer is
        /// accepted or refused.
        /// </summary>
        public event FileTransferClient_ReceiveRequested ToControlReceiveRequested = null;
        public event FileTransferClient_ReceiveStart ToControlReceiveStart = null;
        public event FileTransferClient_ReceiveCanceled ToControlReceiveCanceled = null;
        public event FileTransferClient_ReceiveCompleted ToControlReceiveCompleted = null;
        public event FileTransferClient_MemberSendStart ToControlMemberSendStart = null;
        public event FileTransferClient_MemberSendEnd ToControlMemberSendEnd = null;


        // --------------------------------------
        // コントロールスレッド戻りイベント

        /// <summary>
        /// GUIスレッド
        /// </summary>
        private Control control = null;

        /// <summary>
        ///  クライアントの情報
        /// </summary>
        private FTClientInfo clientInfo = null;

        /// <summary>
        ///  自分の識別子(IPアドレス文字列)
        /// </summary>
        private string myAddress;
        /// <summary>
        ///  Master の識別子(IPアドレス文字列)
        /// </summary>
        private string mtMasterAddr;


        /// <summary>
        ///  送信しているファイルの送受信情報 (送信中のみ使用)
        /// </summary>
        private FileTransferInfo sendTransInfo = null;
        /// <summary>
        ///  送信スレッド
        /// </summary>
        private Thread sendThread = null;
        /// <summary>
        ///  送信続行フラグ
        /// </summary>
        private bool sendThreadFlag = false;
        /// <summary>
        ///  送信エラー情報リスト
        /// </summary>
        private List<SendErrorInfo> sendErrList = null;

        /// <summary>
        /// 送信状態
        /// </summary>
        private FTClientSendState sendState = FTClientSendState.Nothing;
        /// <summary>
        /// 受信状態
        /// </summary>
        private FTClientRecvState recvState = FTClientRecvState.Nothing;

        /// <summary>
        /// 受信トランザクション管理テーブル
        /// </summary>
        private FTTransactionTable transTable = null;
        /// <summary>
        /// 送信状態管理テーブル
        /// </summary>
        private FTSenderStateTable stateTable = null;


        /// <summary>
        /// 送信スレッド同期(送信可能状態) シグナル状態は　送信可能でないと認識する
        /// </summary>
        private EventWaitHandle sendWaitReady = null;
        /// <summary>
        /// 送信スレッド同期(送信中止状態) シグナル状態は　送信中止でないと認識する
        /// </summary>
        private EventWaitHandle sendWaitCancel = null;


        /// <summary>
        /// 文字列を書き込む (null 可)
        /// </summary>
        private static void WriteText(BinaryWriter writer, string text)
        {
            // A presence flag is written before the text so that null and an empty string stay
            // distinct on the wire. For example, null becomes the single byte false, while "ab"
            // becomes true, a length prefix of 2 and the two UTF-8 bytes.
            writer.Write(text != null);
            if (text != null)
                writer.Write(text);
        }

        /// <summary>
        /// 文字列を読み取る (null 可)
        /// </summary>
        private static string ReadText(BinaryReader reader)
        {
            // Mirrors WriteText: a false flag means the writer had null and no string follows, so
            // nothing more is read from the stream.
            if (reader.ReadBoolean() == false)
                return null;

            return reader.ReadString();
        }


        /// <summary>
        /// 送信パケット ヘッダ
        /// </summary>
        [Serializable]
        private class PacketHeader
        {
            // 送信トランザクションID
            public long transID;
            // 送信者のアドレス
            public string address;

            // ファイルのID番号 {1～, 0=不明}
            public int fileID;


            public PacketHeader()
            {
            }
        }

        /// <summary>
        /// 送信パケット
        /// </summary>
        [Serializable]
        private class PacketData
        {
            /// <summary>
            /// SendFileData assigns the same header object to every packet of one file, and
            /// SendFileEnd reuses it for that file's end notice.
            /// </summary>
            public PacketHeader header;

            public byte[] data;
            public bool error;

            /// <summary>
            /// Starts with an empty header so ReadData and the senders can fill its fields
            /// directly. The data array stays null until assigned, and GetBytes and CopyTo both
            /// need it set.
            /// </summary>
            public PacketData()
            {
                this.header = new PacketHeader();
                this.data = null;
                this.error = false;
            }



            public void CopyTo(PacketData dest)
			{
                // Gives dest a new header object and a cloned data array, so later changes to this
                // packet do not reach dest.
                dest.header = new PacketHeader();
                dest.header.transID = this.header.transID;
                dest.header.address = this.header.address;
                dest.header.fileID = this.header.fileID;

                dest.data = this.data.Clone() as byte[];
                dest.error = this.error;
            }


            public static byte[] GetBytes(PacketData packet)
            {
                // The capacity is only a starting size of payload plus 100 bytes for the header
                // fields; the MemoryStream grows on its own if a long address needs more.
                int size = packet.data.Length + 100;

                using (MemoryStream memStr = new MemoryStream(size))
                {
                    BinaryWriter writer = new BinaryWriter(memStr, Encoding.UTF8);
                    // Field order is the wire format that ReadData reads back: transID as 8 bytes,
                    // the address with its null flag, fileID as 4 bytes, the payload length as 4
                    // bytes, the payload, then the error flag. For a 1024-byte payload and a null
                    // address that is 8+1+4+4+1024+1 = 1042 bytes.
                    writer.Write(packet.header.transID);
                    WriteText(writer, packet.header.address);
                    writer.Write(packet.header.fileID);
                    writer.Write(packet.data.Length);
                    writer.Write(packet.data);
                    writer.Write(packet.error);
                    // Flushed before ToArray so the copied array holds every field written above.
                    writer.Flush();

                    return memStr.ToArray();
                }
            }

            public static void ReadData(PacketData packet, byte[] buffer)
            {
                using (MemoryStream memStr = new MemoryStream(buffer))
                {
                    BinaryReader reader = new BinaryReader(memStr, Encoding.UTF8);
                    // Reads into a fresh object first and copies into packet only at the end, so
                    // packet is left unchanged if a read throws on a short or malformed buffer.
                    // The exception still reaches DispatchMessage, which does not catch it.
                    PacketData data = new PacketData();
                    data.header.transID = reader.ReadInt64();
                    data.header.address = ReadText(reader);
                    data.header.fileID = reader.ReadInt32();
                    // The 4-byte length read first decides how many payload bytes follow.
                    // ReadBytes returns fewer bytes instead of throwing if the buffer ends early,
                    // and the ReadBoolean after it then throws.
                    data.data = reader.ReadBytes(reader.ReadInt32());
                    data.error = reader.ReadBoolean();
                    data.CopyTo(packet);
                }
            }
        }

        /// <summary>
        /// 送信パラメータ
        /// </summary>
        private class SendThreadParam
        {
            /// <summary>
            /// Carries the arguments of SendFile into the send thread, because Thread.Start passes
            /// only a single object.
            /// </summary>
            public long transID;
            public string[] address;
            public string[] filePath;
        }

        /// <summary>
        /// 送受信共通 パラメータ
        /// </summary>
        [Serializable]
        private class BaseMessageParam
        {
            public long transID;    // 送信data に対するトランザクションID
            public string address;   // 送信data に対する送信者のアドレス


            public void CopyTo(BaseMessageParam dest)
            {
                dest.transID = this.transID;
                dest.address = this.address;
            }


            /// <summary>
            /// プロパティをシリアライズしたバイト配列を取得する。
            /// </summary>
            /// <param name="param"></param>
            /// <returns></returns>
            public static byte[] GetBytes(BaseMessageParam param)
            {
                // The format is transID as 8 bytes, then the address with its null flag. The same
                // layout serves the cancel, end, member-begin and member-end commands.
                using (MemoryStream memStr = new MemoryStream())
                {
                    BinaryWriter writer = new BinaryWriter(memStr, Encoding.UTF8);
                    writer.Write(param.transID);
                    WriteText(writer, param.address);
                    writer.Flush();

                    // 転送対象のバイト配列を取得
                    return memStr.ToArray();
                }
            }

            /// <summary>
            /// 指定した(シリアライズされた)バイト配列から情報を読み取る。
            /// </summary>
            /// <param name="param">読み取った情報を格納するオブジェクト</param>
            /// <param name="buffer">情報を読み取るシリアライズ化されたバイト配列</param>
            /// <returns>読み取ったサイズ</returns>
            public static long ReadData(BaseMessageParam param, byte[] buffer)
            {
                // The returned size is computed by serializing param again, so it is the number of
                // bytes this format occupies, not the buffer length. For example, a 10-byte buffer
                // that holds a transID, a null address and one extra byte returns 9.
                // DispatchMessage ignores this value.
                using (MemoryStream memStr = new MemoryStream(buffer))
                {
                    BinaryReader reader = new BinaryReader(memStr, Encoding.UTF8);
                    BaseMessageParam info = new BaseMessageParam();
                    info.transID = reader.ReadInt64();
                    info.address = ReadText(reader);
                    info.CopyTo(param);
                }

                // サイズは、移動したバイト配列のサイズを返す。
                return GetBytes(param).Length;
            }
        }


        /// <summary>
        /// クライアント情報
        /// </summary>
        public FTClientInfo ClientInfo { get { return this.clientInfo; } }

        /// <summary>
        /// 送信状態
        /// </summary>
        public FTClientSendState SendState { get { return this.sendState; } }
        /// <summary>
        /// 受信状態
        /// </summary>
        public FTClientRecvState ReceiveState { get { return this.recvState; } }

        /// <summary>
        /// GUIスレッドオブジェクト
        /// </summary>
        public Control Control { get { return this.control; } set { this.control = value; } }

        /// <summary>
        /// 私のアドレス
        /// </summary>
        public string MyAddress { get { return this.myAddress; } set { this.myAddress = value; } }
        /// <summary>
        /// Master のアドレス
        /// </summary>
        public string MasterAddress { get { return this.mtMasterAddr; } set { this.mtMasterAddr = value; } }
        /// <summary>
        /// 自分はMasterか
        /// </summary>
        public bool IsMaster
        {
            get
            {
                // Compares the two address strings by value. While MasterAddress is still null and
                // MyAddress is set, this is false, so master-only messages are ignored until
                // MasterAddress is assigned; if both are null it is true.
                if (myAddress == mtMasterAddr)
                    return true;

                return false;
            }
        }
        /// <summary>
        /// 送信しているファイルの送受信情報 (送信中のみ使用)
        /// </summary>
        public FileTransferInfo SendTransInfo { get { return this.sendTransInfo; } }

        /// <summary>
        /// 受信トランザクション カウント
        /// </summary>
        public int RecvTransactionCount { get { return this.transTable.GetTransactionCount(); } }

        /// <summary>
        /// 送信者カウント
        /// </summary>
        public int SendingMemberCount { get { return this.stateTable.GetSenderCount(); } }

        /// <summary>
        /// 送信エラー情報リストを取得する
        /// </summary>
        public SendErrorInfo[] SendErrorList { get { return this.sendErrList.ToArray(); } }


        #region コントロールスレッドからの呼び出し

        /// <summary>
        /// コントロールが妥当かどうか検証する。
        /// </summary>
        /// <returns>コントロールスレッドとして処理を進めてよい場合 true</returns>
        public bool ValidateControl()
        {
            // These checks guard the Invoke and BeginInvoke calls made after a true result, since
            // those calls need a live Control whose window handle exists. The OUT log line is
            // written only on the success path.
            logger.Information("IN: ValidateControl");

            // GUIスレッドオブジェクトが無効か
            if (this.control == null)
                return false;
            // Windows ハンドル破棄済み
            if (this.control.IsDisposed)
                return false;
            // Windows ハンドルを生成していない
            if (this.control.IsHandleCreated == false)
                return false;

            logger.Information("OUT: ValidateControl");

            return true;
        }


        #endregion

        /// <summary>
        /// ファイル送受信クライアントを生成する。
        /// </summary>
        /// <param name="myAddress">自分のアドレス</param>
        /// <param name="info">クライアント情報</param>
        /// <param name="logFileName">ログファイル名</param>
        public FileTransferClient(string myAddress, FTClientInfo info, string logFileName)
            : base(logFileName, MCUSendMode.NoFileSave)
        {
            this.control = null;

            this.clientInfo = info;

            this.myAddress = myAddress;
            // MasterAddress starts as null, so no member-begin or member-end notices are sent
            // until the caller sets it.
            this.mtMasterAddr = null;

            this.sendTransInfo = null;
            this.sendThread = null;
            this.sendThreadFlag = false;
            // Created once here and cleared at the start of every run of the send thread.
            this.sendErrList = new List<SendErrorInfo>();

            this.sendState = FTClientSendState.Nothing;
            this.recvState = FTClientRecvState.Nothing;

            // Both tables start empty, and StartAccept and EndAccept clear them again.
            this.transTable = new FTTransactionTable();
            this.stateTable = new FTSenderStateTable();

            // ログインスタンス生成
            logger = LogUtil.CreateGuiLogInstance(LOG_FILE_NAME);
            logger.SetfunctionName(LOG_FUNCTION_NAME);
            logger.SetfileName(LOG_CODE_NAME);
            
            // Both handles start signaled, so the send thread passes every wait until a busy
            // result from base.Send resets them through OnSendBusy. They are manual-reset, so one
            // Set releases every wait until the next Reset.
            this.sendWaitReady = new EventWaitHandle(true, EventResetMode.ManualReset);
            this.sendWaitCancel = new EventWaitHandle(true, EventResetMode.ManualReset);

            // The base SendReady event reopens the paused send thread through OnSendReady. Apart
            // from CancelSend, this is the only path that sets the two handles.
            this.SendReady += new ClientSendReadyEventHandler(OnSendReady);
        }

        public override void Dispose()
        {
            // stateTable is cleared without a null check because the constructor always creates
            // it. transTable is also disposed before base.Dispose releases the base client.
            this.stateTable.Clear();
            if (this.transTable != null)
            {
                this.transTable.Clear();
                this.transTable.Dispose();
            }

            base.Dispose();
        }


        #region ファイル送受信 クライアント機能

        /// <summary>
        /// ファイルの送受信を開始する。
        /// </summary>
        /// <returns>処理が成功したら true を返す。</returns>
        public bool StartAccept()
        {
            // Setting both states to Waiting lets SendFile start a send and lets DispatchMessage
            // handle incoming commands. Any leftover receive records and sender entries are
            // dropped first, and the method always returns true.
            transTable.Clear();
            stateTable.Clear();

            this.sendState = FTClientSendState.Waiting;
            this.recvState = FTClientRecvState.Waiting;

            logger.Information("StartAccept");
            return true;
        }

        /// <summary>
        /// ファイルの送受信を終了する。
        /// </summary>
        public void EndAccept()
        {
            // The states are set first, so DispatchMessage stops taking messages and SendFile
            // refuses new sends, and then the tables are cleared. A running send thread is not
            // stopped here, and when it finishes it sets sendState to Waiting.
            this.sendState = FTClientSendState.Nothing;
            this.recvState = FTClientRecvState.Nothing;

            transTable.Clear();
            stateTable.Clear();

            logger.Information("EndAccept");
        }


        /// <summary>
        ///  指定したファイルの送信を開始する。
        /// </summary>
        /// <param name="address">送信先アドレスの配列</param>
        /// <param name="filePath">送信するファイルパスの配列</param>
        /// <returns>送信できた場合 トランザクションID</returns>
        public long SendFile(string[] address, string[] filePath)
        {
            logger.Information("IN: SendFile");

            // 送信ができるか
            if (sendState != FTClientSendState.Waiting)
            {
                logger.Information("It is transmitting or it is unconnecting it.");
                // Returns 0 unless StartAccept has run and no send is in progress. SendFile sets
                // Sending before it starts the send thread, which sets Waiting on every exit path.
                return 0;
            }

            // 新規トランザクション識別子を発行
            this.clientInfo.TransferID = GetNextTransferID();
            // The new ID is stored in clientInfo before the file checks, so a send refused below
            // still uses up that ID and the next call gets the one after it. A value of zero or
            // less is refused, which keeps 0 free as the failure result of SendFile.
            if (this.clientInfo.TransferID <= 0)
            {
                logger.Information("It failed in forwarding ID generation.");
                return 0;
            }
            logger.Information(string.Format("TransferID( {0} )", this.clientInfo.TransferID));


            // 指定するファイルパスに不正があるか
            foreach (string path in filePath)
            {
                // Each path must name an existing file. FileInfo throws on a malformed or null
                // path, and the catch turns that into the same refusal. One bad path stops the
                // whole send before any message goes out.
                try
                {
                    FileInfo info = new FileInfo(path);
                    if (info.Exists == false)
                    {
                        logger.Information("An invalid passing to the transmission file is included.");
                        return 0;
                    }
                }
                catch
                {
                    logger.Information("An invalid passing to the transmission file is included.");
                    return 0;
                }
            }


            // 送信スレッドを開始する。
            try
            {
                SendThreadParam param = new SendThreadParam();
                param.transID = this.clientInfo.TransferID;
                // The caller's arrays are handed to the thread by reference; the thread reads them
                // until it ends.
                param.address = address;
                param.filePath = filePath;

                this.sendThread = new Thread(SendThreadFunc);
                this.sendThread.Name = "FileTransferSendThread";
                // A background thread does not keep the process alive if the application exits
                // during a send.
                this.sendThread.IsBackground = true;
                // Sending is set before Start, so a second SendFile that arrives before the thread
                // runs is already refused. The catch sets Waiting again if the thread cannot
                // start.
                this.sendState = FTClientSendState.Sending;
                this.sendThread.Start(param);
            }
            catch
            {
                logger.Information("It failed in the start of the transmission thread.");
                this.sendState = FTClientSendState.Waiting;
                return 0;
            }


            logger.Information("OUT: SendFile");

            // Returns the new transaction ID as soon as the thread has started. Completion or
            // cancellation is reported later through the ToControl events.
            return this.clientInfo.TransferID;
        }


        /// <summary>
        /// 次にトランザクションに割り当てられるIDで使用可能な IDを取得する。
        /// </summary>
        /// <returns></returns>
        public long GetNextTransferID()
        {
            // 次にトランザクションに割り当てられるIDで使用可能な IDを取得する
            return (this.clientInfo.TransferID + 1);
        }

        /// <summary>
        /// ファイルの送信を実行するスレッドに入る関数
        /// </summary>
        /// <param name="param"></param>
        public void SendThreadFunc(Object param)
        {
            // Runs the whole send on its own thread in a fixed order: the busy test, SendStarted,
            // then for each file a header, the packets, a pause and the end notice, and finally a
            // last pause and the complete or cancel step. CancelSend clears sendThreadFlag, and
            // every loop and flag check below uses it to stop early.
            logger.Information("IN: SendThreadFunc");

            // 送信パラメータ
            SendThreadParam sendParam = param as SendThreadParam;
            long transID = sendParam.transID;
            string[] address = sendParam.address;
            string[] filePath = sendParam.filePath;

            logger.Information(string.Format("TransferID( {0} )", transID));

            // 送信開始
            this.sendTransInfo = null;
            // The flag is raised before any message goes out, because CancelSend returns at once
            // when the flag is false; from this point on, CancelSend can stop this run.
            this.sendThreadFlag = true;
            // Errors from a previous run are dropped, so SendErrorList reflects only the current
            // or latest run.
            this.sendErrList.Clear();

            // 空き状態かチェックする。
            if (SendBusyTest() == false)
            {
                // A failed busy test has announced nothing to the receivers, so only the GUI is
                // told. The event argument is null because no send info exists yet.
                this.sendThreadFlag = false;
                logger.Information("The transmission cannot begin. SendBusyTest() == false");
                
                // 送信中止
                if (this.ToControlSendCanceled != null && ValidateControl() == true)
                {
                    object[] cancelParam = new object[] { null };
                    this.control.BeginInvoke(this.ToControlSendCanceled, cancelParam);
                }


                // 送信できる状態へ移行する
                this.sendState = FTClientSendState.Waiting;
                return;
            }

            // 送信開始処理
            if (SendStarted(address, transID, filePath) == false)
            {
                // SendStarted has already sent any cancel message the receivers need, so only the
                // GUI is told here, with a null argument as for the busy failure.
                this.sendThreadFlag = false;
                logger.Information("The transmission cannot begin. SendStarted() == false");
                
                // 送信中止
                if (this.ToControlSendCanceled != null && ValidateControl() == true)
                {
                    object[] cancelParam = new object[] { null };
                    this.control.BeginInvoke(this.ToControlSendCanceled, cancelParam);
                }


                // 送信できる状態へ移行する
                this.sendState = FTClientSendState.Waiting;
                return;
            }

            // 各ファイルごと
            for (int i = 0; i < filePath.Length; i++)
            {
                // 各ファイルのパス
                string path = filePath[i];
                // File IDs count from 1 in array order, matching the FileID entries that
                // MakeTransferInfo put in the start request. Receivers pick the FileBuilder by
                // this number, so both loops must walk filePath in the same order.
                int fileID = (i + 1);
                logger.Information(string.Format("filePath( {0} )", path));
                logger.Information(string.Format("fileID( {0} )", fileID));


                // パケットヘッダを作成する。
                PacketHeader header = this.CreatePacketHeader(transID, this.myAddress, fileID);
                if (header == null)
                {
                    this.sendErrList.Add(new SendErrorInfo(address, path));
                    logger.Information("It failed in making the packet header. SendFileData() == false");
                    continue;
                }


                // 同じファイルを、S 端末に送信。各端末処理は 送信完了まで同期
                bool isError = false;
                // A failure is recorded only while the flag is still set, so a SendFileData that
                // returns false because of a cancel adds no error entry. isError tells the
                // receivers, through SendFileEnd, to discard their partial copy of this file.
                if (this.SendFileData(address, path, header) == false)
                {
                    // 送信エラーあり
                    if (this.sendThreadFlag == true)
                    {
                        this.sendErrList.Add(new SendErrorInfo(address, path));
                        logger.Information("It failed in the transmission of the file data. SendFileData() == false");
                        isError = true;
                    }
                }

                // 指定したファイルの全端末が送信しきるか、送信キャンセルが終わるまで待つ
                logger.Debug("Before : Wait_SendFileEnd");
                // Pauses while the client is busy. A cancel releases the pause through
                // sendWaitCancel, and the flag check below then ends the file loop without sending
                // this file's end notice.
                WaitHandle[] handleSet = new WaitHandle[] { this.sendWaitReady, this.sendWaitCancel };
                WaitHandle.WaitAny(handleSet);
                logger.Debug("After : Wait_SendFileEnd");


                // 送信中止
                if (this.sendThreadFlag == false)
                {
                    logger.Information("Cancel { this.sendThreadFlag == false }");
                    break;
                }

                // ファイルの送信終了を通知
                this.SendFileEnd(address, header, isError);
            }


            // 全ファイル送信終了待ち(最後のファイルに対する各端末の送信完了まで)
            logger.Information("Before : Wait_EndSendThread");
            // This last pause waits on sendWaitReady alone, not on the cancel handle. After a
            // cancel made in the busy state, the thread therefore stays here until OnSendReady or
            // the retry in CancelSend sets that handle.
            this.sendWaitReady.WaitOne();
            logger.Information("After : Wait_EndSendThread");



            // 送信完了か
            if (this.sendThreadFlag)
            {
                // The flag is still true only when no cancel arrived, even if some files failed.
                // Per-file failures stay in sendErrList, and the transfer still ends as completed.
                this.SendComplated(address, transID);
            }
            else
            {
                this.SendCanceled(address, transID);
            }

            logger.Information("OUT: SendThreadFunc");
            // Cleared here for the cancel branch; SendComplated clears the flag itself before it
            // notifies anyone.
            this.sendThreadFlag = false;
        }


        /// <summary>
        /// ファイル転送の前に行うビジー状態テスト。管理サーバーへパケットをたゆたいた時にビジー状態に陥っているならビジーを返す。
        /// </summary>
        private bool SendBusyTest()
        {
            // Sends a one-byte test command to this client's own address only to learn the current
            // send status. Send_NG stops the send. Send_Busy still returns true, but it resets
            // both handles through OnSendBusy, so the first wait in SendStarted blocks until the
            // client is ready or the send is cancelled.
            logger.Information("SendBusyTest");
            // テストパケットを送信する
            string[] SendListAddr = new string[] { this.myAddress };
            string[] ExceptListAddr = null;
            int commandID = FTM_SEND_BUSY_TEST;
            byte[] transData = new byte[1];

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);
            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("It makes an error while testing the state of Busy.");
                return false;
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }
            return true;
        }

        /// <summary>
        /// ファイル送信を開始する。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool SendStarted(string[] address, long transID, string[] filePath)
        {
            // Announces the transfer to the receivers and the master. Each wait comes before a
            // step that sends, so a busy client pauses here, and the flag check that follows each
            // wait catches a cancel made during the pause.
            logger.Information("IN: SendStarted");

            this.sendState = FTClientSendState.Sending;


            // ファイル送信情報を生成する。
            this.sendTransInfo = MakeTransferInfo(this.clientInfo.TransferID, this.myAddress, filePath);
            // MakeTransferInfo was given clientInfo.TransferID, which SendFile set to the same
            // value as transID, so the announced ID matches the packet headers.
            if (this.sendTransInfo == null)
            {
                logger.Information("File transmission information cannot be made.");
                return false;
            }


            // ファイル送信情報を送信する。
            logger.Information("Before : Wait_SendTransferInfo");
            WaitHandle[] handleSet = new WaitHandle[] { this.sendWaitReady, this.sendWaitCancel };
            WaitHandle.WaitAny(handleSet);
            logger.Information("After : Wait_SendTransferInfo");

            if (this.sendThreadFlag == false)
                return false;


            if (SendTransferInfo(address, this.sendTransInfo) == false)
            {
                logger.Information("File transmission information was not able to be transmitted.");
                // The thread is about to end, so clearing the flag here makes a later CancelSend
                // return at once.
                this.sendThreadFlag = false;
                return false;
            }


            // 送信中止メッセージが来たらキャンセル待ち
            logger.Information("Before : Wait_SendCancelMessage");
            WaitHandle[] cancelHandleSet = new WaitHandle[] { this.sendWaitReady, this.sendWaitCancel };
            WaitHandle.WaitAny(cancelHandleSet);
            logger.Information("After : Wait_SendCancelMessage");

            // Receivers already hold the start request at this point, so the cancel message tells
            // them to drop the transaction record and the temporary files.
            if (this.sendThreadFlag == false)
            {
                SendCancelMessage(address, transID);
                return false;
            }


            // 送信開始を通知(Master)
            if (this.mtMasterAddr != null)
            {
                NotifyMemberBeginSend(this.mtMasterAddr, this.clientInfo.TransferID);
            }


            // 送信開始完了
            if (this.ToControlSendStart != null && ValidateControl() == true)
            {
                // The GUI gets a clone of the info and a copy of the address array. BeginInvoke
                // returns at once, so this thread does not wait for the handler.
                object[] param = new object[] { this.sendTransInfo.Clone(), address.Clone() };
                this.control.BeginInvoke(this.ToControlSendStart, param);
            }


            logger.Information("OUT: SendStarted");

            return true;
        }


        /// <summary>
        /// 指定したトランザクションIDの送信情報 を生成する。
        /// </summary>
        /// <param name="transID">トランザクションID</param>
        /// <param name="myAddress">自分のアドレス</param>
        /// <param name="filePath">送信するファイルパスの配列</param>
        /// <returns></returns>
        public FileTransferInfo MakeTransferInfo(long transID, string myAddress, string[] filePath)
        {
            // Builds the start-request contents as four parallel arrays indexed by file position:
            // FileID[i] is i + 1, FileName[i] is the bare file name, FileSize[i] is the byte
            // length read at this moment, and TempName[i] is a fresh name that receivers use for
            // their temporary file. MakeNumberFileName then renumbers the display names of
            // duplicates.
            logger.Information("MakeTransferInfo");

            // ファイル送信情報に、基本情報を格納
            FileTransferInfo transInfo = new FileTransferInfo();

            transInfo.TransID = transID;
            transInfo.UserID = myAddress;

            transInfo.FileID = new int[filePath.Length];
            transInfo.FileName = new string[filePath.Length];
            transInfo.FileSize = new long[filePath.Length];
            transInfo.TempName = new string[filePath.Length];
            
            logger.Information(string.Format("transInfo.FileID( {0} )", transInfo.FileID));
            logger.Information(string.Format("transInfo.FileName( {0} )", transInfo.FileName));
            logger.Information(string.Format("transInfo.FileSize( {0} )", transInfo.FileSize));
            logger.Information(string.Format("transInfo.TempName( {0} )", transInfo.TempName));


            for (int i = 0; i < filePath.Length; i++)
            {
                string path = filePath[i];
                int fileID = (i + 1);


                // ファイル情報を取得 (ディクテクトリ修飾子はトリミングされる)
                FileInfo info = new FileInfo(path);
                transInfo.FileID[i] = fileID;
                transInfo.FileName[i] = info.Name;
                transInfo.FileSize[i] = info.Length;
                // For an extension of ".txt", the temp name is a new GUID string followed by
                // ".txt". MakeTempName returns null only if building the name throws.
                transInfo.TempName[i] = MakeTempName(info.Extension);
            }




            // ファイルの表示名番号を再設定する
            MakeNumberFileName(filePath, transInfo.FileName);



            return transInfo;
        }

        /// <summary>
        /// ユニークなファイル名に変更する。
        /// </summary>
        /// <returns>ユニーク化済みのファイル名</returns>
        public string MakeTempName(string extension)
        {
            string fileName = null;
            try
            {
                // A new GUID for each file keeps temp names from different files and transfers
                // apart in a receiver's temp folder.
                fileName = Guid.NewGuid().ToString();
                fileName += extension;
            }
            catch
            {
                return null;
            }

            return fileName;
        }

        /// <summary>
        /// 同名ファイルの表示名に、ナンバリングを再設定する。
        /// </summary>
        /// <param name="filePathList">ファイルパスリスト</param>
        /// <param name="fileNameList">ファイル名リスト</param>
        private void MakeNumberFileName(string[] filePathList, string[] fileNameList)
        {
            // For each file, walks every file with the same name, compared without regard to case,
            // and counts them in array order; the first keeps its name and the n-th becomes
            // name(n).ext. For paths a\x.txt, b\x.txt and c\x.txt, the display names become x.txt,
            // x(2).txt and x(3).txt. Later outer passes overwrite earlier ones, so the base name
            // and extension come from the group's last path.
            for (int i = 0; i < filePathList.Length; i++)
            {
                string filePath1 = filePathList[i];
                FileInfo info1 = new FileInfo(filePath1);

                // 同名ファイルが存在するか？
                int number = 1;
                for (int j = 0; j < filePathList.Length; j++)
                {
                    string filePath2 = filePathList[j];
                    FileInfo info2 = new FileInfo(filePath2);

                    // ファイル名 が英数大小文字問わず一致したら
                    if (string.Compare(info1.Name, info2.Name, true) == 0)
                    {
                        // 複数のファイルが存在しているので、付与するナンバーを取得
                        string ext = Path.GetExtension(filePath1);
                        string flName = Path.GetFileNameWithoutExtension(filePath1);
                        string newName = string.Format("{0}({1}){2}", flName, number, ext);

                        // 先頭のファイルにはナンバリングを行わない (non)
                        if (number > 1)
                        {
                            fileNameList[j] = newName;
                        }

                        number++;
                    }
                }
            }
        }


        /// <summary>
        /// ファイル情報を送信する。
        /// </summary>
        /// <param name="transInfo">ファイル送受信情報</param>
        public bool SendTransferInfo(string[] addressList, FileTransferInfo transInfo)
        {
            // 送信パラメータに、ファイル送信情報を格納
            string[] SendListAddr = addressList;
            // Sends the serialized info as a start request, which each receiver handles in
            // BeginReceive. Only Send_NG counts as failure; Send_Busy pauses the later waits
            // through OnSendBusy.
            string[] ExceptListAddr = null;
            int commandID = FTM_START_REQUEST;
            byte[] transData = FileTransferInfo.GetBytes(transInfo);

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);
            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("It failed in the transmission of file transfer information.");
                return false;
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            logger.Information("SendTransferInfo");

            return true;
        }

        /// <summary>
        /// 送信を始めた事を伝える(master)
        /// </summary>
        /// <param name="masterAddr"></param>
        private void NotifyMemberBeginSend(string masterAddr, long transID)
        {
            // Tells the master that this address has begun sending this transaction, and the
            // master adds it to its sender table in MemberBeginSend. A failed send is only logged
            // and does not stop the transfer.
            string[] addressArray = new string[] { masterAddr };
            string[] exceptArray = null;
            int commandID = FTM_MEMBER_BEGIN_SEND;
            BaseMessageParam param = new BaseMessageParam();
            param.address = this.myAddress;
            param.transID = transID;

            byte[] buffer = BaseMessageParam.GetBytes(param);

            MCUSendStatus status = base.Send(addressArray, exceptArray, commandID, buffer);
            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("The transmission beginning was not able to be notified to those who sponsored it.");
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            logger.Information("NotifyMemberBeginSend");
            logger.Information(string.Format("MasterAddr( {0} )", masterAddr));
        }


        /// <summary>
        /// 指定したトランザクションID/ファイルIDにより、パケットのヘッダを生成する。
        /// </summary>
        /// <param name="transID">トランザクションID</param>
        /// <param name="fileID">ファイルID</param>
        /// <returns>パケットのヘッダを格納したオブジェクト</returns>
        private PacketHeader CreatePacketHeader(long transID, string address, int fileID)
        {
            // One header is made per file. Every packet and the end notice of that file carry this
            // transID, sender address and fileID, which receivers use to find the record and the
            // builder.
            PacketHeader header = new PacketHeader();

            // トランザクションIDを転送パケットのヘッダ部に格納
            header.transID = transID;
            header.address = address;
            header.fileID = fileID;

            logger.Information("CreatePacketHeader");
            logger.Information(string.Format("transID( {0} )", header.transID));
            logger.Information(string.Format("address( {0} )", header.address));
            logger.Information(string.Format("fileID( {0} )", header.fileID));


            return header;
        }


        /// <summary>
        /// 指定したファイルの送信を行う。
        /// </summary>
        /// <param name="address">送信するアドレス</param>
        /// <param name="filePath">送信するファイルパス</param>
        /// <param name="header">パケットヘッダ</param>
        private bool SendFileData(string[] address, string filePath, PacketHeader header)
        {

            logger.Information("IN: SendFileData");


            // Each call opens and closes its own builder. Every return path below must call
            // CloseFile.
            FileBuilder builder = new FileBuilder(filePath);
            // The builder gets the temp extension and the hidden flag from the client settings,
            // the same values CreateRestoreModules gives the builders on the receiving side.
            builder.TempFileExt = this.clientInfo.TempFileExt; //一時ファイル用拡張子
            builder.TempFileHide = true; //一時ファイルを隠しファイル

            // 分割するファイルを開く
            if (!builder.OpenDivideFile())
            {
                // ビルダー開放
                logger.Information("The divided file cannot be opened.");
                return false;
            }


            // 転送ファイルを読み込み、パケットを送信。
            while (this.sendThreadFlag)
            {
                // 指定サイズ分のファイルテキストを抽出
                int SEND_FILE_SIZE = this.clientInfo.PacketDataSize;
                byte[] sendData = new byte[SEND_FILE_SIZE];

                //パケットデータ分のファイルビルド実行
                if (builder.WorkNext(sendData) == false)
                {
                    logger.Information("It makes an error while working filing separately.");
                    // ビルダー開放
                    builder.CloseFile();
                    return false;
                }
                
                // ファイルデータの終端が来たか？
                if(builder.IsCompleted)
                    break;


                // パケットを送信する
                PacketData packet = new PacketData();
                packet.header = header;
                packet.data = sendData;
                packet.error = false;


                // Ready状態か、Cancel状態まで待つ。
                logger.Debug("Before : Wait_SendPacket");
                // Waits before every packet, so a busy result from one SendPacket holds back the
                // next packet until OnSendReady. A cancel releases the wait, and the flag check
                // below closes the file and returns false.
                WaitHandle[] handleSet = new WaitHandle[] { this.sendWaitReady, this.sendWaitCancel };
                WaitHandle.WaitAny(handleSet);
                logger.Debug("After : Wait_SendPacket");

                if (this.sendThreadFlag == false)
                {
                    builder.CloseFile();
                    return false;
                }


                if (SendPacket(address, packet) == false)
                {
                    logger.Information("It makes an error while transmitting the packet.");
                    builder.CloseFile();
                    return false;
                }
            }

            // 送信キャンセルか
            if (builder.IsCompleted)
            {
                // ビルダー開放
                builder.CloseFile();
                // IsCompleted tells the two exits apart: it is true once the builder has reached
                // the end of the file, and false when the loop stopped because a cancel cleared
                // the flag.
                logger.Information("OUT: SendFileData");
                return true;
            }
            else
            {
                // ビルダー開放
                builder.CloseFile();
                logger.Information("OUT: SendFileData");
                return false;
            }
        }


        /// <summary>
        /// パケットデータを送信する。
        /// </summary>
        /// <param name="addressList">送信先アドレスリスト (n-Way)</param>
        /// <param name="packetData">パケットデータ</param>
        private bool SendPacket(string[] addressList, PacketData packetData)
        {
            // 送信パラメータに、パケットデータを格納
            string[] SendListAddr = addressList;
            string[] ExceptListAddr = null;
            int commandID = FTM_SEND_PACKET;
            // Each packet goes to all addresses in a single Send call. A busy result still counts
            // as sent; the pause applies only to the packets after it.
            byte[] transData = PacketData.GetBytes(packetData);

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);
            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("It failed in the packet transmission.");
                return false;
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// ファイルの送信終了を伝える時に送信エラーを表わす。
        /// </summary>
        /// <param name="addressList">送信先アドレス一覧</param>
        /// <param name="header">送信対象に対するヘッダ</param>
        private void SendFileEnd(string[] addressList, PacketHeader header, bool error)
        {
            // 送信パラメータに、パケットデータを格納
            string[] SendListAddr = addressList;
            string[] ExceptListAddr = null;
            int commandID = FTM_SEND_FILE_END;
            PacketData packetData = new PacketData();
            packetData.header = header;
            // A one-byte placeholder payload is sent because PacketData.GetBytes reads data.Length
            // and needs a non-null array. Receivers use only the header and the error flag, in
            // RestoreCompleted.
            packetData.data = new byte[1];
            packetData.error = error;
            byte[] transData = PacketData.GetBytes(packetData);

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);
            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("The terminal notification of the file was not able to be transmitted.");
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            logger.Information("SendFileEnd");
        }


        /// <summary>
        /// ファイル送信を中止する
        /// </summary>
        public void CancelSend(string[] address, long transID, bool waitNotify)
        {
            // Stops a running send from any thread and blocks until the send thread ends or the
            // timeout passes. It returns at once if no run is active or the run has already
            // reached its complete step. The flag is cleared first so every loop and flag check in
            // the thread stops; the handles need setting only when they are reset, which is the
            // busy state.
            logger.Information("IN: CancelSend");


            if (this.sendThreadFlag == false)
            {
                // 処理中に、処理スレッドから正常終了や、他スレッドからの中止が合った。
                logger.Information("It is not transmitting. (The cancellation is unnecessary.)");
                return;
            }

            // シグナル状態で生成すため、未処理の場合
            this.sendThreadFlag = false;
            logger.Information("Do : this.sendThreadFlag = false");


            // 送信スレッドが待機状態で待っていたら、抜けるのを許可する。
            if (sendWaitCancel.WaitOne(0, false) == false)
            {
                logger.Information("Status == Busy");
                
                // With waitNotify false, both handles are set, so the thread also passes its last
                // wait on sendWaitReady and runs SendCanceled right away. With waitNotify true,
                // only sendWaitCancel is set, so the thread leaves its file loop but then waits on
                // sendWaitReady, and SendCanceled runs only after the client reports ready.
                if (waitNotify == false)
                {
                    logger.Information("waitNotify == false");
                    this.sendWaitCancel.Set();
                    this.sendWaitReady.Set();
                    logger.Information("this.sendWaitCancel.Set()");
                    logger.Information("this.sendWaitReady.Set()");
                }
                else
                {
                    logger.Information("waitNotify == true");
                    this.sendWaitCancel.Set();
                    logger.Information("this.sendWaitCancel.Set()");
                }
            }



            // 送信スレッドの終了を待つ
            logger.Information("Before : Join");
            
            // 10.0 秒
            if (this.sendThread.Join(TIMEOUT_JOIN_SENDTHREAD) == false)
            {
                // 応答が無いので、強行突破でファイルを消去する。
                if (waitNotify)
                {
                    // If the first 10-second Join times out and waitNotify is true, sendWaitReady
                    // is forced open and Join then waits without limit. With waitNotify false, a
                    // timed-out Join is left as is, and CancelSend returns while the thread may
                    // still be running.
                    logger.Information("sendWaitReady Set");
                    this.sendWaitReady.Set();
                    logger.Information("Before : Join Retry");
                    this.sendThread.Join();
                    logger.Information("After : Join Retry");
                }
            }
            logger.Information("After : Join");
            logger.Information("OUT: CancelSend");
        }

        /// <summary>
        /// キャンセルを通知されて、送信を中止した
        /// </summary>
        /// <param name="address">アドレスリスト</param>
        private void SendCanceled(string[] address, long transID)
        {
            // Tells the receivers to drop the transaction, tells the master that this member
            // stopped, and then tells the GUI. BeginInvoke lets this thread set Waiting without
            // waiting for the handler.
            logger.Information("IN: SendCanceled");

            // 送信完了通知
            this.SendCancelMessage(address, transID);


            // 送信開始を通知(Master)
            if (this.mtMasterAddr != null)
            {
                NotifyMemberEndSend(this.mtMasterAddr, transID);
            }


            // 送信完了
            if (this.ToControlSendCanceled != null && ValidateControl() == true)
            {
                object[] param = new object[] { this.sendTransInfo.Clone() };
                this.control.BeginInvoke(this.ToControlSendCanceled, param);
            }

            // 送信できる状態へ移行する
            this.sendState = FTClientSendState.Waiting;
            logger.Information("OUT: SendCanceled");
        }

        /// <summary>
        /// 送信入力時に送信を中止した事を通知する。
        /// </summary>
        /// <param name="addressList">通知するアドレスリスト</param>
        private void SendCancelMessage(string[] addressList, long transID)
        {
            // 送信パラメータに、対象としたいトランザクションIDを格納
            string[] SendListAddr = addressList;
            // Receivers handle this command in CancelReceive, which removes their record and
            // deletes the partly received files.
            string[] ExceptListAddr = null;
            int commandID = FTM_CANCEL_REQUEST;

            BaseMessageParam param = new BaseMessageParam();
            param.address = this.myAddress;
            param.transID = transID;
            byte[] transData = BaseMessageParam.GetBytes(param);

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);

            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("The transmission discontinuance message was not able to be transmitted.");
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            logger.Information("SendCancelMessage");
        }


        /// <summary>
        /// 送信を完了した
        /// </summary>
        /// <param name="address">アドレスリスト</param>
        private void SendComplated(string[] address, long transID)
        {
            logger.Information("IN: SendComplated");

            // The flag is cleared before anything else, so a CancelSend called while this runs,
            // even from the GUI handler below, returns at once instead of joining this thread.
            this.sendThreadFlag = false;

            // 送信完了通知
            this.SendCompleteMessage(address, transID);


            // 送信完了を通知(Master)
            if (this.mtMasterAddr != null)
            {
                NotifyMemberEndSend(this.mtMasterAddr, transID);
            }


            // 送信完了
            if (this.ToControlSendCompleted != null && ValidateControl() == true)
            {
                object[] param = new object[] { this.sendTransInfo.Clone() };
                // Unlike the other send events, Invoke blocks until the GUI handler returns.
                // sendState is still Sending during the handler, so a SendFile call made from
                // inside it is refused.
                this.control.Invoke(this.ToControlSendCompleted, param);
            }

            // 送信できる状態へ移行する
            this.sendState = FTClientSendState.Waiting;

            logger.Information("OUT: SendComplated");
        }

        /// <summary>
        /// 送信完了を通知する。
        /// </summary>
        /// <param name="addressList">通知するアドレスリスト</param>
        private void SendCompleteMessage(string[] addressList, long transID)
        {
            // 送信パラメータに、対象としたいトランザクションIDを格納
            string[] SendListAddr = addressList;
            string[] ExceptListAddr = null;
            // Receivers handle this command in ComplateReceive, which removes their record but
            // keeps the received files.
            int commandID = FTM_END_REQUEST;

            BaseMessageParam param = new BaseMessageParam();
            param.address = this.myAddress;
            param.transID = transID;
            byte[] transData = BaseMessageParam.GetBytes(param);

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);
            
            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("The transmission completion message cannot be notified.");
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            logger.Information("SendCompleteMessage");
        }


        /// <summary>
        /// 送信完了を通知する。(master)
        /// </summary>
        /// <param name="masterAddr"></param>
        private void NotifyMemberEndSend(string masterAddr, long transID)
        {
            // 送信パラメータに、対象としたいトランザクションIDを格納
            string[] SendListAddr = new string[] { masterAddr };
            string[] ExceptListAddr = null;
            // Sent on both completion and cancellation; the master removes this address from its
            // sender table in MemberEndSend.
            int commandID = FTM_MEMBER_END_SEND;

            BaseMessageParam param = new BaseMessageParam();
            param.address = this.myAddress;
            param.transID = transID;
            byte[] transData = BaseMessageParam.GetBytes(param);

            MCUSendStatus status = base.Send(SendListAddr, ExceptListAddr, commandID, transData);

            if (status == MCUSendStatus.Send_NG)
            {
                logger.Information("The transmission end cannot be notified to those who sponsor it.");
            }
            else if (status == MCUSendStatus.Send_Busy)
            {
                OnSendBusy(this, new EventArgs());
            }

            logger.Information("NotifyMemberEndSend");
            logger.Information(string.Format("MasterAddr( {0} )", masterAddr));
        }


        /// <summary>
        /// 送信ビジー状態になったことを、スレッドイベント同期オブジェクトに通知する。
        /// </summary>
        /// <param name="sender">イベント送出者</param>
        /// <param name="e">イベント引数</param>
        private void OnSendBusy(object sender, EventArgs e)
        {
            logger.Information("OnSendBusy");

            // 送信状態を未送信状態に変更する．
            this.sendWaitReady.Reset();
            // Resetting both handles makes every WaitAny in the send thread block until
            // OnSendReady or CancelSend sets them again. It runs after each Send that returns
            // Send_Busy.
            this.sendWaitCancel.Reset();

            // フレンドGUIスレッドに、送信ビジー状態を通知する。
            if (this.ToControlSendBusy != null && ValidateControl() == true)
            {
                object[] param = null;
                this.control.BeginInvoke(this.ToControlSendBusy, param);
            }
        }

        /// <summary>
        /// 送信可能状態になったことを、スレッドイベント同期オブジェクトに通知する。
        /// </summary>
        /// <param name="sender">イベント送出者</param>
        /// <param name="e">イベント引数</param>
        private void OnSendReady(object sender, EventArgs e)
        {
            logger.Information("OnSendReady");
            
            //送信状態を送信完了状態変更する．
            this.sendWaitReady.Set();
            // Setting both handles resumes any send step that is waiting; when nothing is waiting,
            // the next waits simply pass.
            this.sendWaitCancel.Set();

            // 送信可能状態になったことを通知(フレンドGUIスレッドに、送信可能状態を通知する)
            if (this.ToControlSendReady != null && ValidateControl() == true)
            {
                object[] param = null;
                this.control.BeginInvoke(this.ToControlSendReady, param);
            }
        }


        #endregion


        #region ファイル送受信 Receive
        // ==================================================
        // サーバーからのJoin次処理でファイル送受信アクションを受信
        // ==================================================

        protected override void Receive(int commandID, byte[] receiveData)
        {
            // Every inbound command from the base client goes to DispatchMessage on the thread
            // that calls Receive.
            DispatchMessage(commandID, receiveData);
        }

        /// <summary>
        /// サーバーからのMessageを受信したときの処理
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buffer"></param>
        private void DispatchMessage(int message, byte[] buffer)
        {
            // Every command, including the master's membership messages, is dropped unless
            // StartAccept has run and EndAccept has not.
            if (this.recvState != FTClientRecvState.Waiting)
            {
                // 受信を受け付けていない
                logger.Information("The reception of the message is not being accepted now.");
                return;
            }

            // A handler that succeeds ends with break, and one that fails logs and returns; either
            // way the message is finished, and nothing is sent back to the sender. Unknown command
            // IDs, including the busy test, match no case, and a malformed buffer throws out of
            // ReadData uncaught.
            switch (message)
            {
                case FTM_START_REQUEST:
                    {
                        // 受信開始要求
                        string str = Encoding.Unicode.GetString(buffer);
                        if (BeginReceive(buffer))
                            break;

                        logger.Information("The reception beginning was not normally executed.");
                        return;
                    }
                case FTM_SEND_PACKET:
                    {
                        // パケットデータの受信
                        PacketData packet = new PacketData();
                        PacketData.ReadData(packet, buffer);
                        if (ReceiveData(packet.header, packet.data))
                            break;

                        logger.Information("The data reception was not normally executed.");
                        return;
                    }
                case FTM_SEND_FILE_END:
                    {
                        // ファイルの送信終了通知
                        PacketData packet = new PacketData();
                        PacketData.ReadData(packet, buffer);
                        if (RestoreCompleted(packet.header, packet.error))
                            break;

                        logger.Information("One file was not normally restored.");
                        return;
                    }
                case FTM_CANCEL_REQUEST:
                    {
                        // 受信中止要求
                        BaseMessageParam param = new BaseMessageParam();
                        BaseMessageParam.ReadData(param, buffer);
                        if (CancelReceive(param.transID, param.address))
                            break;

                        logger.Information("The reception discontinuance was not normally executed.");
                        return;
                    }
                case FTM_END_REQUEST:
                    {
                        // 受信終了要求
                        BaseMessageParam param = new BaseMessageParam();
                        BaseMessageParam.ReadData(param, buffer);
                        if (ComplateReceive(param.transID, param.address))
                            break;

                        logger.Information("The reception end was not normally executed.");
                        return;
                    }
                case FTM_MEMBER_BEGIN_SEND:
                    {
                        // Membership messages matter only on the master; other clients ignore
                        // them.
                        if (IsMaster == false)
                            break;
                        // 対象アドレスを送信開始リストに追加
                        BaseMessageParam param = new BaseMessageParam();
                        BaseMessageParam.ReadData(param, buffer);
                        if (MemberBeginSend(param.transID, param.address))
                            break;

                        logger.Information("It fails in the conference member's state management. (BEGIN)");
                        return;
                    }
                case FTM_MEMBER_END_SEND:
                    {
                        // 対象アドレスを送信開始リストから削除
                        if (this.IsMaster == true)
                        {
                            BaseMessageParam param = new BaseMessageParam();
                            BaseMessageParam.ReadData(param, buffer);
                            if (MemberEndSend(param.transID, param.address) == false)
                            {
                                logger.Information("It fails in the conference member's state management. (END)");
                            }
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// ファイル送受信開始要求よりファイル受信開始要求を受けて初期化。
        /// </summary>
        /// <param name="infoData">送信データ</param>
        private bool BeginReceive(byte[] infoData)
        {
            // Sets up one incoming transaction in this order: parse the info, ask the GUI, check
            // the temp folder, open one builder per file, and record the transaction. Any failure
            // returns false before the record is added, so later packets for that transaction find
            // no record and are refused.
            logger.Information("IN: BeginReceive");

            FileTransferInfo transInfo = null;
            try
            {
                // ファイル送受信情報を取得
                transInfo = this.GetTransferInfo(infoData);
                if (transInfo == null)
                {
                    logger.Information("File transfer information cannot be made from the packet data.");
                    return false;
                }

                logger.Information(string.Format("transInfo.FileID( {0} )", transInfo.FileID));
                logger.Information(string.Format("transInfo.FileName( {0} )", transInfo.FileName));
                logger.Information(string.Format("transInfo.FileSize( {0} )", transInfo.FileSize));
                logger.Information(string.Format("transInfo.TempName( {0} )", transInfo.TempName));
            }
            catch (Exception)
            {
                logger.Information("The file reception cannot begin because file transfer information is illegal.");
                return false;
            }


            // ファイル送受信情報を条件に、受信許諾を取り付ける。
            if (this.ToControlReceiveRequested != null && ValidateControl() == true)
            {
                // Invoke runs the handler on the GUI thread and waits for its bool answer, so the
                // receiving thread is held until the handler decides. If no handler is attached or
                // ValidateControl fails, the transfer is accepted without asking.
                Delegate[] delegates = this.ToControlReceiveRequested.GetInvocationList();

                // フレンドのスレッドを直接呼び出す。
                if (delegates.Length != 1 || delegates[0].Target != this.control)
                {
                    logger.Information("The Derigat allocation of the reception demand event is illegal.");
                    return false;
                }

                object[] param = new object[] { transInfo.Clone() };
                object result = this.control.Invoke(this.ToControlReceiveRequested, param);

                // 受信拒絶
                if ((bool)result == false)
                {
                    logger.Information("The file reception demand was refused.");
                    return false;
                }
            }


            // 一時フォルダのパスは妥当か
            DirectoryInfo tempDir = new DirectoryInfo(this.clientInfo.TempFolderPath);
            // The folder must already exist; it is not created here.
            if (tempDir.Exists == false)
            {
                logger.Information("Passing a temporary folder is invalid.");
                return false;
            }


            // 受信処理モジュールを生成する。
            FTRestoreModule[] modules = CreateRestoreModules(transInfo);
            if (modules == null)
            {
                logger.Information("It failed in making the restoration module.");
                return false;
            }


            // 受信トランザクションテーブルに、受信トランザクションを記録する。
            FTTransactionRecord record = this.transTable.Add(transInfo.TransID, transInfo.UserID);
            // UserID holds the sender's address, the same value the sender puts in every packet
            // header. Later lookups by header.transID and header.address therefore find this
            // record.
            if (record == null)
            {
                logger.Information("The reception transaction cannot be newly added.");
                return false;
            }
            // 情報を格納
            record.TransInfo = transInfo;
            record.Modules = modules;



            // 受信開始完了を通知
            if (this.ToControlReceiveStart != null && ValidateControl() == true)
            {
                object[] param = new object[] { transInfo.Clone() };
                // ReceiveStart is raised with Invoke, so its handler has finished before
                // BeginReceive returns.
                this.control.Invoke(this.ToControlReceiveStart, param);
            }

            logger.Information("OUT: BeginReceive");
            return true;
        }


        /// <summary>
        /// 指定した送信情報データバイト列からファイル送受信情報を取得する。
        /// </summary>
        /// <param name="infoData">送信情報データバイト列</param>
        /// <returns></returns>
        private FileTransferInfo GetTransferInfo(byte[] infoData)
        {
            // ReadData fills the new object from the buffer. A malformed buffer throws, and
            // BeginReceive catches that and refuses the transfer.
            FileTransferInfo transInfo = new FileTransferInfo();
            FileTransferInfo.ReadData(transInfo, infoData);

            return transInfo;
        }

        ///	<summary>
        ///	復元処理モジュール群を生成する。
        ///	</summary>
        ///	<param name="transInfo">送受信情報</param>
        ///	<returns>復元処理モジュール群</returns>
        /// <remarks>ファイル数 分のビルダを生成します</remarks>
        private FTRestoreModule[] CreateRestoreModules(FileTransferInfo transInfo)
        {
            // Builds one module per file in the order of the info arrays, each tagged with the
            // sender's FileID so ReceiveData can find it by header.fileID. A file whose target
            // cannot be opened is only logged, and its module is still added; ReceiveData refuses
            // any packet whose builder has IsOpend false. Any exception drops the whole list and
            // returns null.
            List<FTRestoreModule> moduleList = new List<FTRestoreModule>();
            try
            {
                for (int i = 0; i < transInfo.FileID.Length; i++)
                {
                    int fileID = transInfo.FileID[i];
                    string fileName = transInfo.FileName[i];
                    long fileSize = transInfo.FileSize[i];
                    string tempName = transInfo.TempName[i];


                    FTRestoreModule module = new FTRestoreModule();

                    // 受信先ファイル(受信先フォルダ settingファイルから変更対応)
                    string distFilePath = GetTempFilePath(tempName);

                    // The target path is the temp folder joined with the TempName chosen by the
                    // sender, and GetTempFilePath checks that it stays inside that folder.
                    module.Builder = new FileBuilder(distFilePath);
                    module.Builder.TempFileExt = this.clientInfo.TempFileExt; //一時ファイル用拡張子
                    module.Builder.TempFileHide = true; //一時ファイルを隠しファイル

                    module.FileID = fileID;
                    moduleList.Add(module);


                    // ファイルを開けるか
                    if (module.Builder.OpenRestoreFile(fileSize) == false)
                    {
                        logger.Information("The file cannot be opened the restoration ahead.");
                        logger.Information(String.Format("fileName( {0} )", fileName));
                    }
                }
            }
            catch (Exception)
            {
                logger.Information("It makes an error while making the restoration module.");
                return null;
            }

            return moduleList.ToArray();
        }

        /// <summary>
        /// 指定した一時ファイル名から、一時ファイルのパスを取得する。
        /// </summary>
        /// <param name="tempName">一時ファイル名</param>
        /// <returns>一時ファイルへのパスを返す。</returns>
        public string GetTempFilePath(string tempName)
        {
            // 指定した一時ファイル名から、一時ファイルのパスを取得する。
            string distFilePath = null;
            try
            {
                // Returns the combined path only when its full form lies under the temp folder. A
                // separator is appended so a sibling folder such as C:\TempX does not pass for
                // C:\Temp. A name like ..\x, an absolute path elsewhere, or any exception such as
                // one from a null name yields null. An empty folder setting means the current
                // directory.
                string tmpDir = this.clientInfo.TempFolderPath;
                distFilePath = Path.Combine(tmpDir, tempName);
            
                FileInfo info = new FileInfo(distFilePath);

                // 一時フォルダ配下のパスであるか
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(tmpDir) ? "." : tmpDir);
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                    !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }
                if (!info.FullName.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

            }
            catch
            {
                return null;
            }

            return distFilePath;
        }


        /// <summary>
        /// ファイルを受信する。
        /// </summary>
        /// <param name="dataInfo">パケットのヘッダと今回分ファイルの半切り</param>
        /// <param name="receiveData">受信データ</param>
        private bool ReceiveData(PacketHeader header, byte[] data)
        {
            // 受信トランザクションを探す。
            FTTransactionRecord record = transTable.GetRecord(header.transID, header.address);
            // Packets are matched by transaction ID and sender address, so a packet that arrives
            // without an accepted start request, or after its transaction was removed, is dropped.
            if (record == null)
            {
                // パケットが届いていない
                logger.Information("The corresponding reception transaction doesn't exist.");
                return false;
            }
            // 対象ファイル数のビルダが無い
            if (record.Modules == null || record.Modules.Length == 0)
            {
                logger.Information("The restoration module that corresponds to the reception transaction doesn't exist.");
                return false;
            }

            // 指定した受信しているファイルの IDに対するビルダを取得
            FileBuilder builder = record.GetBuilder(header.fileID);
            if (builder == null)
            {
                logger.Information("The restoration module that corresponds to the file-identification doesn't exist.");
                return false;
            }
            // ビルダーが閉じられていないか
            if (builder.IsOpend == false)
            {
                logger.Information("The restoration module was shut or has not been opened.");
                return false;
            }


            // ファイル復元実行
            if (builder.WorkNext(data) == false)
            {
                // ビルダー開放
                builder.CloseFile();
                // After a failed write the builder is closed, and later packets of this file then
                // meet the IsOpend check above.
                logger.Information("The error occurred while restoring the file.");
                return false;
            }

            return true;
        }


        /// <summary>
        /// 指定した受信しているファイルの ビルダを「閉じる」
        /// </summary>
        /// <param name="header">パケットのヘッダ</param>
        /// <param name="error">送信エラー発生フラグ(送信側)</param>
        private bool RestoreCompleted(PacketHeader header, bool error)
        {
            // Handles the end notice of one file. An incomplete file is only logged, and the
            // method still returns true. When the sender flagged an error, CancelWork is called on
            // the builder before CloseFile.
            logger.Information("IN: RestoreCompleted");

            // 受信トランザクションを探す。
            FTTransactionRecord record = transTable.GetRecord(header.transID, header.address);
            if (record == null)
            {
                logger.Information("The corresponding reception transaction doesn't exist.");
                return false;
            }
            // 対象ファイル数のビルダが無い
            if (record.Modules == null || record.Modules.Length == 0)
            {
                logger.Information("The restoration module that corresponds to the reception transaction doesn't exist.");
                return false;
            }


            // 指定した受信しているファイルの IDに対するビルダを取得
            FileBuilder builder = record.GetBuilder(header.fileID);
            if (builder == null)
            {
                logger.Information("The restoration module that corresponds to the file-identification doesn't exist.");
                return false;
            }
            // ファイル全体受け取っているか (各ファイルに1回ずつ)
            if (!builder.IsCompleted)
            {
                logger.Information("One file was not normally restored.");
            }


            // 送信側でエラーが発生したか
            if (error)
            {
                // ビルダー復元破棄
                logger.Information("SendError == true / CancelWork()");
                builder.CancelWork();
            }


            // ビルダー開放
            builder.CloseFile();

            logger.Information("OUT: RestoreCompleted");
            return true;
        }


        /// <summary>
        /// 送受信規定用
        /// </summary>
        /// <param name="infoData"></param>
        public bool CancelReceive(long transID, string address)
        {
            // Removes the record first, then deletes the temp files named in its info, and finally
            // raises the GUI event with a clone of that info. A failed Remove is logged, but the
            // files are still deleted and the method returns true.
            logger.Information("IN: CancelReceive");

            // 受信トランザクションを探す。
            FTTransactionRecord record = transTable.GetRecord(transID, address);
            if (record == null)
            {
                logger.Information("The corresponding reception transaction doesn't exist.");
                return false;
            }
            FileTransferInfo transInfo = record.TransInfo;
            
            


            // 受信レコードを削除
            if (transTable.Remove(transID, address) == false)
            {
                logger.Error("The reception transaction cannot be deleted.");
            }


            // ファイル作成途中あったものは削除
            this.ThrowReceivedFiles(transInfo);


            // 受信中止
            if (this.ToControlReceiveCanceled != null && ValidateControl() == true)
            {
                object[] param = new object[] { transInfo.Clone() };
                control.Invoke(this.ToControlReceiveCanceled, param);
            }


            logger.Information("OUT: CancelReceive");
            return true;
        }

        /// <summary>
        /// トランザクションを抜ける
        /// </summary>
        /// <param name="infoData">送信データ</param>
        private bool ComplateReceive(long transID, string address)
        {
            // Unlike CancelReceive, this leaves the received files in the temp folder, so the GUI
            // handler can check them with VerifyReceivedFiles using the cloned info.
            logger.Information("IN: ComplateReceive");

            // 受信トランザクションを探す。
            FTTransactionRecord record = transTable.GetRecord(transID, address);
            if (record == null)
            {
               logger.Information("The corresponding reception transaction doesn't exist.");
                return false;
            }
            FileTransferInfo transInfo = record.TransInfo;


            // 受信レコードを削除
            if (transTable.Remove(transID, address) == false)
            {
                logger.Error("The reception transaction cannot be deleted.");
            }


            // 受信完了
            if (this.ToControlReceiveCompleted != null && ValidateControl() == true)
            {
                object[] param = new object[] { transInfo.Clone() };
                control.Invoke(this.ToControlReceiveCompleted, param);
            }


            logger.Information("OUT: ComplateReceive");
            return true;
        }


        /// <summary>
        /// Master の送信開始リストに、対象アドレスを追加
        /// </summary>
        /// <param name="address"></param>
        private bool MemberBeginSend(long transID, string address)
        {
            // 送信開始リストに、
            if (this.stateTable.Add(address, transID) == false)
            {
                logger.Information("The conference member transmission cannot be added.");
                return false;
            }


            // 成員集合
            if (this.ToControlMemberSendStart != null && ValidateControl() == true)
            {
                // Raised with Invoke, so the GUI has handled the new sender before this receive
                // call returns.
                object[] param = new object[] { address.Clone(), transID };
                this.control.Invoke(this.ToControlMemberSendStart, param);
            }


            logger.Information("MemberBeginSend");
            logger.Information(string.Format("address( {0} )", address));
            logger.Information(string.Format("transID( {0} )", transID));

            return true;
        }

        /// <summary>
        /// Master の送信開始リストから、対象アドレスを削除
        /// </summary>
        /// <param name="address"></param>
        private bool MemberEndSend(long transID, string address)
        {
            // The entry is removed by address alone; the transID is used only for the GUI event
            // and the log.
            if (this.stateTable.Remove(address) == false)
            {
                logger.Information("The conference member transmission cannot be deleted.");
                return false;
            }


            // 成員削除
            if (this.ToControlMemberSendEnd != null && ValidateControl() == true)
            {
                object[] param = new object[] { address.Clone(), transID };
                this.control.Invoke(this.ToControlMemberSendEnd, param);
            }


            logger.Information("MemberEndSend");
            logger.Information(string.Format("address( {0} )", address));
            logger.Information(string.Format("transID( {0} )", transID));

            return true;
        }


        /// <summary>
        /// master の送信開始リストをクリア
        /// </summary>
        public void ResetSenderState()
        {
            logger.Information("ResetSenderState");

            // Clears only the master's sender table; receive records are kept.
            stateTable.Clear();
        }


        /// <summary>
        /// 受信トランザクション情報を取得する
        /// </summary>
        /// <returns></returns>
        public FileTransferInfo[] GetRecvTransaction()
        {
            if (this.transTable != null)
                return this.transTable.GetTransInfoList();

            logger.Information("The reception transaction table doesn't exist.");
            return null;
        }


        /// <summary>
        /// 今回受信したファイルをスローする
        /// </summary>
        /// <param name="transInfo">ファイル送受信情報</param>
        public void ThrowReceivedFiles(FileTransferInfo transInfo)
        {
            // For each file, deletes both the temp file and the same path with TempFileExt
            // appended. Attributes are set to Normal before each delete because the builders mark
            // their temp files hidden. A name that GetTempFilePath rejects, or a delete that
            // throws, is logged and skipped, so the remaining files are still tried.
            logger.Information("IN: ThrowReceivedFiles");

            // 受信ファイルをクリア
            for (int i = 0; i < transInfo.FileID.Length; i++)
            {
                string fileName = transInfo.FileName[i];
                string tempName = transInfo.TempName[i];

                logger.Information(string.Format("fileName( {0} )", fileName));
                logger.Information(string.Format("tempName( {0} )", tempName));


                string filePath = GetTempFilePath(tempName);
                if (filePath == null)
                {
                    logger.Error("Passing the temporary file cannot be acquired.");
                    continue;
                }


                // テンポラリファイルを削除
                string extTempPath = filePath+this.clientInfo.TempFileExt;
                try
                {
                    FileInfo file = new FileInfo(filePath);
                    if (file.Exists)
                    {
                        file.Attributes = FileAttributes.Normal;
                        file.Delete();
                    }

                    FileInfo file2 = new FileInfo(extTempPath);
                    if (file2.Exists)
                    {
                        file2.Attributes = FileAttributes.Normal;
                        file2.Delete();
                    }
                }
                catch
                {
                    logger.Error("It makes an error while deleting the temporary file.");
                    continue;
                }
            }

            logger.Information("OUT: ThrowReceivedFiles");
        }




        /// <summary>
        /// 受信ファイルを検証する
        /// </summary>
        /// <param name="transInfo">ファイル送受信情報</param>
        /// <param name="successFiles">受信成功ファイル一覧</param>
        /// <param name="failureFiles">受信失敗ファイル一覧</param>
        public void VerifyReceivedFiles(FileTransferInfo transInfo, out string[] successFiles, out string[] failureFiles)
        {
            // A file counts as received only when its temp file exists and its length equals the
            // FileSize the sender announced; with a FileSize of 2048, a 2000-byte file is a
            // failure. Both out lists hold display names from FileName, not paths, and each file
            // lands in exactly one of them.
            logger.Information("IN: VerifyReceivedFiles");

            successFiles = new string[0];
            failureFiles = new string[0];


            List<string> successList = new List<string>();
            List<string> failureList = new List<string>();

            // 受信ファイルを検証
            for (int i = 0; i < transInfo.FileID.Length; i++)
            {
                string fileName = transInfo.FileName[i];
                long fileSize = transInfo.FileSize[i];
                string tempName = transInfo.TempName[i];

                string filePath = GetTempFilePath(tempName);

                // 一時ファイルへのパスが無いか。
                if (filePath == null)
                {
                    failureList.Add(fileName);
                    logger.Information(string.Format("FailureFile( {0} )", fileName));
                    continue;
                }


                // ファイル情報を取得
                FileInfo file = null;
                try
                {
                    file = new FileInfo(filePath);
                    if (file.Exists == false)
                    {
                        failureList.Add(fileName);
                        logger.Information(string.Format("FailureFile( {0} )", fileName));
                        continue;
                    }
                }
                catch
                {
                    failureList.Add(fileName);
                    logger.Information(string.Format("FailureFile( {0} )", fileName));
                    continue;
                }


                logger.Information(string.Format("TransFileName( {0} )", fileName));
                logger.Information(string.Format("TransFileSize( {0} )", fileSize));
                if (file.Exists) logger.Information(string.Format("ReceiveFileSize( {0} )", file.Length));


                if (( file.Exists ) && ( file.Length == fileSize ))
                {
                    successList.Add(fileName);
                    logger.Information(string.Format("SuccessFile( {0} )", fileName));
                }
                else
                {
                    failureList.Add(fileName);
                    logger.Information(string.Format("FailureFile( {0} )", fileName));
                }
            }

            successFiles = successList.ToArray();
            failureFiles = failureList.ToArray();

            logger.Information("OUT: VerifyReceivedFiles");
        }

        #endregion
    }
}
