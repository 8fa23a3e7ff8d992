/*
 * Defines the error-code event arguments and an abstract client base that forwards its log and MCU
 * settings to a ClientFoundation and turns that object's notifications into queued work. The
 * constructor creates the foundation, subscribes handlers to its SetBoot, SetError, SetReceiveData
 * and SetSendReady events, then creates and starts a ProcessingThreadController. Each handler
 * wraps its target delegate and arguments in a DelegateExecuteCommand and passes it to AddCommand
 * rather than calling it directly. Received data is routed through SetReceive to the derived
 * class's Receive. Start joins a meeting through the foundation, and the protected Send overloads
 * forward messages to it.
 */
using System;
using CALTETIX.Rtc.RtcLoggingNet;
using System.IO;
using System.Windows.Forms;
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Rtc.RtcApSdk.Prosessing;
using CALTETIX.Rtc.RtcApSdk.Command;


namespace CALTETIX.Rtc.RtcApSdk
{
    /// <summary>
    /// エラー時の引数クラス
    /// </summary>
    public class ClientErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The error code is set only through the constructor and exposed read-only, so the
        /// arguments cannot change after they are queued.
        /// </summary>
        private int _errorCode;
        /// <summary>
        /// エラーコード
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        public ClientErrorEventArgs(int errorCode)
        {
            this._errorCode = errorCode;
        }
    }

    /// <summary>
    /// RtcApSdkクライアント
    /// </summary>
    public abstract class RtcApSdkClient : IDisposable
    {
        /// <summary>
        /// クライアント基盤
        /// </summary>
        private ClientFoundation _clientFoundation;

        /// <summary>
        /// ログクラスインスタンス
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// Logファイル名
        /// </summary>
        public string LogFileName
        {
            // This setting and the log and MCU settings below keep no local copy; each get and set
            // reads or writes the foundation's property.
            set { _clientFoundation.LogFileName = value; }
            get { return _clientFoundation.LogFileName; }
        }

        /// <summary>
        /// ログ出力レベル
        /// </summary>
        public virtual int LogLevel
        {
            set {
                // The level goes to this class's own logger as well as to the foundation, while
                // the getter reports only the foundation's value.
                _loggingNet.SetoutLevel(value);
                _clientFoundation.LogLevel = value;
            }
            get { return _clientFoundation.LogLevel; }
        }

        /// <summary>
        /// バックアップログファイル生成周期
        /// </summary>
        public int LogBackupHour
        {
            get { return _clientFoundation.LogBackupHour; }
            set { _clientFoundation.LogBackupHour = value; }
        }

        /// <summary>
        /// バックアップログファイルサイズ上限
        /// </summary>
        public int LogSizeMax
        {
            get { return _clientFoundation.LogSizeMax; }
            set { _clientFoundation.LogSizeMax = value; }
        }

        /// <summary>
        /// バックアップログファイル出力行数上限
        /// </summary>
        public int LogLineMax
        {
            get { return _clientFoundation.LogLineMax; }
            set { _clientFoundation.LogLineMax = value; }
        }

        /// <summary>
        /// ログファイル出力指定
        /// </summary>
        public bool LogFileMode
        {
            get { return _clientFoundation.LogFileMode; }
            set { _clientFoundation.LogFileMode = value; }
        }
        /// <summary>
        /// ログ退避キューサイズ
        /// </summary>
        public int LogQueueSize
        {
            get { return _clientFoundation.LogQueueSize; }
            set { _clientFoundation.LogQueueSize = value; }
        }
        /// <summary>
        /// ログ退避バッファ最大値
        /// </summary>
        public int LogRetryMax
        {
            get { return _clientFoundation.LogRetryMax; }
            set { _clientFoundation.LogRetryMax = value; }
        }

        /// <summary>
        /// ＭＣＵ設定情報
        /// ＭＣＵ再試行すべき処理数
        /// </summary>
        public int McuRetryCount
        {
            get { return _clientFoundation.McuRetryCount; }
            set { _clientFoundation.McuRetryCount = value; }
        }

        /// <summary>
        /// ＭＣＵ設定情報
        /// ＭＣＵ続行要求ダイアログ
        /// </summary>
        public bool McuRetryNotify
        {
            get { return _clientFoundation.McuRetryNotify; }
            set { _clientFoundation.McuRetryNotify = value; }
        }

        /// <summary>
        /// サーバID
        /// </summary>
        protected string ServerID
        {
            get { return _clientFoundation.ServerID; }
        }

        /// <summary>
        /// ユーザID
        /// </summary>
        protected string UserID
        {
            get { return _clientFoundation.UserID; }
        }

        /// <summary>
        /// ログ関数名
        /// </summary>
        public virtual string LogFunctionName
        {
            set
            {
                // As with LogLevel, the name goes to this class's logger and to the foundation.
                _loggingNet.SetfunctionName(value);
                _clientFoundation.LogFunctionName = value;
            }
            get
            {
                return _clientFoundation.LogFunctionName;
            }
        }

        /// <summary>
        /// キューの最大値
        /// </summary>
        protected int QueueMaxSize
        {
            get
            {
                // Reads through processingThreadController, so it works only after the constructor
                // has created the controller.
                return processingThreadController.QueueMaxSize;
            }
            set
            {
                processingThreadController.QueueMaxSize = value;
            }
        }

        /// <summary>
        /// 送信用の一時ファイル保存先ディレクトリ名
        /// </summary>
        protected string SendSaveFolder
        {
            get
            {
                return _clientFoundation.SendSaveFolder;
            }

            set
            {
                _clientFoundation.SendSaveFolder = value;
            }
        }

        /// <summary>
        /// 送信用の一時ファイル保存先ファイル名
        /// </summary>
        protected string SendSaveFileName
        {
            get
            {
                return _clientFoundation.SendSaveFileName;
            }
            set
            {
                _clientFoundation.SendSaveFileName = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RtcApSdkClient():this("DataMeeting",MCUSendMode.Normal)
        {
           
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName">ユーザ指定ログ識別名</param>
        public RtcApSdkClient(string logFileName):this(logFileName, MCUSendMode.Normal)
        { 
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mcuSendMode">MCUの送信モード</param>
        public RtcApSdkClient(MCUSendMode mcuSendMode):this("DataMeeting",mcuSendMode)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName">ユーザ指定ログ識別名</param>
        /// <param name="mcuSendMode">MCUの送信モード</param>
        public RtcApSdkClient(string logFileName, MCUSendMode mcuSendMode)
        {
            // The other constructors chain to this one, with "DataMeeting" as the default log name
            // and MCUSendMode.Normal as the default send mode.
            _clientFoundation = new ClientFoundation(logFileName, mcuSendMode);

            // Uses the runtime type name, so a subclass named ChatClient stores its temporary send
            // file as "ChatClient". The folder is TransportCache under
            // Application.LocalUserAppDataPath.
            _clientFoundation.SendSaveFileName = this.GetType().Name;
            _clientFoundation.SendSaveFolder = Path.Combine(Application.LocalUserAppDataPath, "TransportCache");
       
            //通知の登録
            _clientFoundation.SetBoot += new ClientFoundation.SetBootEventHandler(_clientFoundation_SetBoot);
            _clientFoundation.SetError += new ClientFoundation.SetErrorEventHandler(_clientFoundation_SetError);
            _clientFoundation.SetReceiveData += new ClientFoundation.SetReceivedDataEventHandler(_clientFoundation_SetReceiveData);
            _clientFoundation.SetSendReady += new ClientFoundation.SetSendReadyEventHandler(_clientFoundation_SetSendReady);
            
            //ログ出力生成
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcApSdk");
            _loggingNet.SetfileName("RtcApSdkClient.cs");

            // Set once, so every received-data notification queues the same delegate, which calls
            // the abstract Receive.
            receiveHandler = SetReceive;
             
            // Created and started last. Each notification handler uses this field, as do
            // QueueMaxSize and Dispose.
            processingThreadController = new ProcessingThreadController(logFileName);
            processingThreadController.Start();
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public virtual void Dispose()
        {
            processingThreadController.Dispose();
            _clientFoundation.Dispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 会議スタート
        /// ＳＬＡＰ端末と会社系システム間の通信経路を確立し、所属する会議室に入室します。
        /// </summary>
        public void Start(RtcClCntnr rtcClCntnr, string slapID)
        {
            _loggingNet.Information("Start (slapID:"+slapID+")");
            // Hands the container and SLAP ID to the foundation's InitStart; the ID is also
            // written to the information log.
            _clientFoundation.InitStart(rtcClCntnr, slapID);
        }
            
        /// <summary>
        /// メッセージ送信
        /// </summary>
        /// <param name="address">宛先のIPアドレスとポート番号が入ったの文字列配列</param>
        /// <param name="except">宛先から除外するクライアントのコンテンツIDの文字列配列</param>
        /// <param name="commandID">コマンドID</param>
        /// <param name="messageData">文字列型の送信データ</param>
        /// <returns> MCUSendStatus：受理状態取得</returns>
        protected MCUSendStatus Send(string[] address, string[] except, int commandID, string messageData)
        {
            // Returns whatever MCUSendStatus the foundation reports. Only the command ID is
            // logged, not the message text.
            _loggingNet.Debug("Send (commandID:" + commandID + ")");
            return _clientFoundation.McuSendMessage(address, except, commandID, messageData);
        }

        /// <summary>
        /// メッセージ送信
        /// </summary>
        /// <param name="address">宛先のIPアドレスとポート番号が入ったの文字列配列</param>
        /// <param name="except">宛先から除外するクライアントのコンテンツIDの文字列配列</param>
        /// <param name="commandID">コマンドID</param>
        /// <param name="sendData">送信データ</param>
        /// <returns> MCUSendStatus：受理状態取得</returns>
        protected MCUSendStatus Send(string[] address, string[] except, int commandID, byte[] sendData)
        {
            // sendData must not be null, since its Length is read for the log before the call is
            // forwarded. Bytes go to McuSendMessage_Byte, while the string overload uses
            // McuSendMessage.
            _loggingNet.Debug("Send (commandID:" + commandID + " sendSize:" + sendData.Length + ")");

            return _clientFoundation.McuSendMessage_Byte(address, except, commandID, sendData);
        }

        /// <summary>
        /// データを受信する。
        /// 派生先は、当メソッドをオーバライドする
        /// </summary>
        /// <param name="commandID">コマンドID</param>
        /// <param name="receiveData">受信データ</param>
        protected abstract void Receive(int commandID, byte[] receiveData);

        /// <summary>
        /// 受信処理のデリゲート
        /// </summary>
        private ClientReceiveHandler receiveHandler;

        /// <summary>
        /// 受信処理の呼び出し
        /// </summary>
        /// <param name="commandID">コマンドID</param>
        /// <param name="receiveData">受信データ</param>
        private void SetReceive(int commandID, byte[] receiveData)
        {
            // Invoked through receiveHandler when a queued DelegateExecuteCommand runs. The Param
            // array built in _clientFoundation_SetReceiveData supplies the command ID and the
            // bytes in that order.
            Receive(commandID, receiveData);
        }

        /// <summary>
        /// プロセス実行を管理するスレッドコントローラのインスタンス
        /// </summary>
        private ProcessingThreadController processingThreadController;

        /// <summary>
        /// 受信データ通知のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">通知パラメータ</param>
        private void _clientFoundation_SetReceiveData(object sender, ClientFoundation.SetReceivedDataEventArgs e)
        {
            _loggingNet.Debug("SetReceiveData (commandID:" + e.CommandID + ")");
            if (receiveHandler == null)
            {
                _loggingNet.Debug("SetReceiveData (Event undefinition)");
                return;
            }

            //キューの登録
            DelegateExecuteCommand dec = new DelegateExecuteCommand();
            dec.ExecDelegate = receiveHandler;
            // DynamicInvoke matches the array by position, so the order must follow SetReceive's
            // parameters: CommandID first, then ReceivedData.
            dec.Param = new object[] { e.CommandID, e.ReceivedData };

            try
            {
                // A failure to queue that surfaces as ArgumentNullException is logged at debug
                // level and dropped, so the foundation's event call returns normally. Other
                // exception types are not caught here.
                processingThreadController.AddCommand(dec);
            }
            catch (ArgumentNullException exception)
            {
                _loggingNet.Debug("SetReceiveData (ArgumentNullException:" + exception.Message + ")");
                return; //errorで止めてはいけない
            }


            return;
        }

        /// <summary>
        /// ブート完了のデリゲート
        /// </summary>
        public event ClientBootEventHandler Boot;

        /// <summary>
        /// ブート完了通知のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _clientFoundation_SetBoot(object sender, EventArgs e)
        {
            _loggingNet.Information("SetBoot (AP Boot notification)");

            // The event field is read at this point; with no subscribers the notification is only
            // logged.
            if (Boot == null)
            {
                _loggingNet.Debug("SetBoot (Event undefinition)");
                return;
            }

            //キューの登録
            DelegateExecuteCommand dec = new DelegateExecuteCommand();
            // Takes the event's current delegate, so handlers added or removed after this line do
            // not change the queued call. All subscribers run in one DynamicInvoke, with this
            // client rather than the foundation as sender.
            dec.ExecDelegate = Boot;
            dec.Param = new object[] { this, e };

            try
            {
                processingThreadController.AddCommand(dec);
            }
            catch (ArgumentNullException exception)
            {
                _loggingNet.Debug("SetBoot (ArgumentNullException:" + exception.Message + ")");
                return; //errorで止めてはいけない
            }

            return;
        }

        /// <summary>
        /// エラー通知のデリゲート
        /// </summary>
        public event ClientErrorEventHandler Error;

        /// <summary>
        /// エラー報告のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _clientFoundation_SetError(object sender, ClientErrorEventArgs e)
        {
            // The code is logged as eight uppercase hex digits, so 255 becomes 0x000000FF and -1
            // becomes 0xFFFFFFFF.
            _loggingNet.Error("SetError (Error notification errorCode:0x" + e.ErrorCode.ToString("X8") + ")");

            if (Error == null)
            {
                _loggingNet.Debug("SetError (Event undefinition)");
                return;
            }
            //キューの登録
            DelegateExecuteCommand dec = new DelegateExecuteCommand();
            // Queued with the same ClientErrorEventArgs instance, so subscribers read the code the
            // foundation reported.
            dec.ExecDelegate = Error;
            dec.Param = new object[] { this, e };

            try
            {
                processingThreadController.AddCommand(dec);
            }
            catch (ArgumentNullException exception)
            {
                _loggingNet.Debug("SetError (ArgumentNullException:" + exception.Message + ")");
                return; //errorで止めてはいけない
            }

            return;
        }

        /// <summary>
        /// 送信受付可能通知のデリゲート
        /// </summary>
        public event ClientSendReadyEventHandler SendReady;

        /// <summary>
        /// メッセージ送信が可能な状態になったことを通知のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _clientFoundation_SetSendReady(object sender, EventArgs e)
        {
            _loggingNet.Debug("SetSendReady (Send ready notification)");

            if (SendReady == null)
            {
                _loggingNet.Debug("SetSendReady (Event undefinition)");
                return;
            }

            //キューの登録
            DelegateExecuteCommand dec = new DelegateExecuteCommand();
            // Same pattern as the boot notification: the current SendReady delegate is queued with
            // this client and the original EventArgs.
            dec.ExecDelegate = SendReady;
            dec.Param = new object[] { this, e };

            try
            {
                processingThreadController.AddCommand(dec);
            }
            catch (ArgumentNullException exception)
            {
                _loggingNet.Debug("SetSendReady (ArgumentNullException:" + exception.Message + ")");
                return; //errorで止めてはいけない
            }

            return;
        }

        /// <summary>
        /// 会議終了のメソッド
        /// </summary>
        internal void ProcessTerminateAp()
        {
            _loggingNet.Debug("ProcessTerminateAp (End demand)");

            // Ends the meeting by passing the request to the foundation.
            _clientFoundation.ProcessTerminateAp();
        }
    }
}
