/*
 * Acts as an abstract server base that wraps a ServerFoundation connection object and a LoggingNet
 * logger, and exposes the foundation's logging, port, MCU retry and send-cache settings as
 * pass-through properties. The constructor creates the foundation, subscribes to its eight
 * notifications, builds the two receive delegates and starts a ProcessingThreadController. Each
 * notification handler logs the call, wraps a target delegate and its arguments in a
 * DelegateExecuteCommand and queues it on that controller instead of invoking it directly.
 * Received data ends in the abstract Receive and GMReceive overrides, while boot, error,
 * terminate, login, logout and send-ready notifications end in the public events. Outgoing traffic
 * goes through Start, the two Send overloads and GMSend, and Dispose stops the controller before
 * disposing the foundation.
 */
using System;
using System.Windows.Forms;
using System.IO;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Rtc.RtcApSdk.Command;
using CALTETIX.Rtc.RtcApSdk.Prosessing;

namespace CALTETIX.Rtc.RtcApSdk
{
	#region サーバエラーイベント引数　ServerErrorEventArgs
	/// <summary>
	/// サーバエラーイベント引数
	/// </summary>
	public class ServerErrorEventArgs : EventArgs
	{
		// エラーコード
		private int _errorCode;
		/// <summary>
		/// エラーコード取得
		/// </summary>
		public int ErrorCode
		{
			// Read-only: the code is fixed when the foundation raises the error, and the error
			// handler below logs it as eight hex digits, so 255 appears as 0x000000FF.
			get
			{
				return _errorCode;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		public ServerErrorEventArgs(int errorCode)
		{
			// There is no setter, so every Error subscriber reads the same code that was passed in
			// here.
			_errorCode = errorCode;
		}
	}
	#endregion

	#region ユーザ情報イベント引数　ServerUserInfoEventArgs
	/// <summary>
	/// ユーザ情報イベント引数
	/// </summary>
	public class ServerUserInfoEventArgs : EventArgs
	{
		/// <summary>
		/// Assigned only by the constructor; login and logout subscribers read it through UserID.
		/// </summary>
		private string _userID;
		/// <summary>
		/// ユーザID取得
		/// </summary>
		public string UserID
		{
			get
			{
				return _userID;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="userID">ユーザID</param>
		public ServerUserInfoEventArgs(string userID)
		{
			_userID = userID;
		}
	}
	#endregion

	/// <summary>
	/// RtcApSdkサーバ抽象クラス
	/// </summary>
	public abstract class RtcApSdkServer : IDisposable
	{
		// ServerFoundation
		private ServerFoundation _serverFoundation = null;
		// ロギング
		private LoggingNet _loggingNet = null;

		// DataMeeting受信ハンドラ
		private ServerReceiveHandler rtcReceiveHandler;
		// GM受信ハンドラ
		private ServerReceiveHandler gmReceiveHandler;
		// 処理スレッド制御クラス
		private ProcessingThreadController processingThreadController;

		#region ログ記録ファイル名　LogFileName
		/// <summary>
		/// ログ記録ファイル名
		/// </summary>
		public string LogFileName
		{
			// Reads and writes go straight to the foundation, and nothing is cached here, so the
			// value is always whatever the foundation currently holds.
			get
			{
				return _serverFoundation.LogFileName;
			}
			set
			{
				_serverFoundation.LogFileName = value;
			}
		}
		#endregion

		#region ログ記録出力レベル　LogLevel
		/// <summary>
		/// ログ記録出力レベル
		/// </summary>
		public virtual int LogLevel
		{
			get
			{
				return _serverFoundation.LogLevel;
			}
			set
			{
				// The local logger is updated before the foundation so that this class's own Debug
				// and Information output follows the new level too; setting only the foundation
				// would leave messages written from here at the old level.
				_loggingNet.SetoutLevel(value);
				_serverFoundation.LogLevel = value;
			}
		}
		#endregion

		#region ログファイルバックアップ　LogBackupHour
		/// <summary>
		/// ログファイルバックアップ
		/// </summary>
		public int LogBackupHour
		{
			get
			{
				// Like the other logging settings, this is stored only in the foundation and is
				// not passed to the local LoggingNet instance.
				return _serverFoundation.LogBackupHour;
			}
			set
			{
				_serverFoundation.LogBackupHour = value;
			}
		}
		#endregion

		#region ログファイル最大サイズ　LogSizeMax
		/// <summary>
		/// ログファイル最大サイズ
		/// </summary>
		public int LogSizeMax
		{
			get
			{
				return _serverFoundation.LogSizeMax;
			}
			set
			{
				_serverFoundation.LogSizeMax = value;
			}
		}
		#endregion

		#region 1ログ最大長　LogLineMax
		/// <summary>
		/// 1ログ最大長
		/// </summary>
		public int LogLineMax
		{
			get
			{
				return _serverFoundation.LogLineMax;
			}
			set
			{
				_serverFoundation.LogLineMax = value;
			}
		}
		#endregion

		#region ログ出力モード　LogFileMode
		/// <summary>
		/// ログ出力モード
		/// </summary>
		public bool LogFileMode
		{
			get
			{
				return _serverFoundation.LogFileMode;
			}
			set
			{
				_serverFoundation.LogFileMode = value;
			}
		}
		#endregion

		#region 論理出力先キューサイズ　LogQueueSize
		/// <summary>
		/// 論理出力先キューサイズ
		/// </summary>
		public int LogQueueSize
		{
			get
			{
				return _serverFoundation.LogQueueSize;
			}
			set
			{
				_serverFoundation.LogQueueSize = value;
			}
		}
		#endregion

		#region ログリトライ最大値　LogRetryMax
		/// <summary>
		/// ログリトライ最大値
		/// </summary>
		public int LogRetryMax
		{
			get
			{
				return _serverFoundation.LogRetryMax;
			}
			set
			{
				_serverFoundation.LogRetryMax = value;
			}
		}
		#endregion

		#region MCU送信リトライ回数　McuRetryCount
		/// <summary>
		/// MCU送信リトライ回数
		/// </summary>
		public int McuRetryCount
		{
			get
			{
				// Stored in the foundation; the Send overloads pass no retry count of their own,
				// so this value is not applied anywhere in this class.
				return _serverFoundation.McuRetryCount;
			}
			set
			{
				_serverFoundation.McuRetryCount = value;
			}
		}
		#endregion

		#region MCU送信リトライできないメディア種別を通知するかどうか　McuRetryNotify
		/// <summary>
		/// MCU送信リトライできないメディア種別を通知するかどうか
		/// </summary>
		public bool McuRetryNotify
		{
			get
			{
				return _serverFoundation.McuRetryNotify;
			}
			set
			{
				_serverFoundation.McuRetryNotify = value;
			}
		}
		#endregion

		#region サーバID　ServerID
		/// <summary>
		/// サーバID
		/// </summary>
		protected string ServerID
		{
			// Protected and read-only, so only derived servers can see the identifier, and only
			// the foundation can set it.
			get
			{
				return _serverFoundation.ServerID;
			}
		}
		#endregion

		#region ローカルアドレス　LocalAddress
		/// <summary>
		/// ローカルアドレス
		/// </summary>
		public string LocalAddress
		{
			get
			{
				return _serverFoundation.LocalAddress;
			}
			set
			{
				_serverFoundation.LocalAddress = value;
			}
		}
		#endregion

		#region ローカルポート番号　LocalPortMin
		/// <summary>
		/// ローカルポート番号
		/// </summary>
		public uint LocalPortMin
		{
			get
			{
				// Start reads both port bounds when it is called and casts them to int for
				// ConnectGM, so they must be set before Start to affect that connection.
				return _serverFoundation.LocalPortMin;
			}
			set
			{
				_serverFoundation.LocalPortMin = value;
			}
		}
		#endregion

		#region ローカルポート番号　LocalPortMax
		/// <summary>
		/// ローカルポート番号
		/// </summary>
		public uint LocalPortMax
		{
			get
			{
				// The upper bound of the same local port range that Start hands to ConnectGM
				// together with LocalPortMin.
				return _serverFoundation.LocalPortMax;
			}
			set
			{
				_serverFoundation.LocalPortMax = value;
			}
		}
		#endregion

		#region ログ出力関数名　LogFunctionName
		/// <summary>
		/// ログ出力関数名
		/// </summary>
		public virtual string LogFunctionName
		{
			get
			{
				// Returns the foundation's copy; the local logger's name begins as "RtcApSdk" from
				// the constructor and changes only through this setter.
				return _serverFoundation.LogFunctionName;
			}
			set
			{
				// As with LogLevel, both the local logger and the foundation are updated so that
				// messages from both sides carry the same function name.
				_loggingNet.SetfunctionName(value);
				_serverFoundation.LogFunctionName = value;
			}
		}
		#endregion

		#region コマンドキュー最大サイズ　QueueMaxSize
		/// <summary>
		/// コマンドキュー最大サイズ
		/// </summary>
		protected int QueueMaxSize
		{
			get
			{
				// The only setting backed by the processing controller rather than the foundation;
				// it limits the controller's command queue that every notification handler below
				// adds to.
				return processingThreadController.QueueMaxSize;
			}
			set
			{
				processingThreadController.QueueMaxSize = value;
			}
		}
		#endregion

		#region 送信キャッシュファイル保存フォルダーのパス　SendSaveFolder
		/// <summary>
		/// 送信キャッシュファイル保存フォルダーのパス
		/// </summary>
		protected string SendSaveFolder
		{
			get
			{
				// Defaults to a TransportCache folder under the per-user application data path,
				// which the constructor assigns.
				return _serverFoundation.SendSaveFolder;
			}
			set
			{
				_serverFoundation.SendSaveFolder = value;
			}
		}
		#endregion

		#region 送信キャッシュファイル名　SendSaveFileName
		/// <summary>
		/// 送信キャッシュファイル名
		/// </summary>
		protected string SendSaveFileName
		{
			get
			{
				return _serverFoundation.SendSaveFileName;
			}
			set
			{
				_serverFoundation.SendSaveFileName = value;
			}
		}
		#endregion

		#region サーバ受信処理デリゲート定義　ServerReceiveHandler
		/// <summary>
		/// サーバ受信処理デリゲート定義
		/// </summary>
		/// <param name="commandID">コマンドID</param>
		/// <param name="receiveData">受信データ</param>
		private delegate void ServerReceiveHandler(int commandID, byte[] receiveData);
		#endregion

		#region DataMeeting受信処理　Receive
		/// <summary>
		/// DataMeeting受信処理
		/// </summary>
		/// <param name="commandID">コマンドID</param>
		/// <param name="receiveData">受信データ</param>
		protected abstract void Receive(int commandID, byte[] receiveData);
		#endregion

		#region GM受信処理　GMReceive
		/// <summary>
		/// GM受信処理
		/// </summary>
		/// <param name="commandID">コマンドID</param>
		/// <param name="receiveData">受信データ</param>
		protected abstract void GMReceive(int commandID, byte[] receiveData);
		#endregion

		#region コンストラクタ　RtcApSdkServer
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks>
		/// 出力先ファイル名(DataMeeting)
		/// MCU送信モード(Normal)
		/// をデフォルトとして出力
		/// </remarks>
		public RtcApSdkServer()
			: this("DataMeeting", MCUSendMode.Normal)
		{
		}
		#endregion

		#region コンストラクタ　RtcApSdkServer
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks>
		/// MCU送信モード(Normal)
		/// をデフォルトとして出力
		/// </remarks>
		/// <param name="logFileName">出力先ファイル名</param>
		public RtcApSdkServer(string logFileName)
			: this(logFileName, MCUSendMode.Normal)
		{
		}
		#endregion

		#region コンストラクタ　RtcApSdkServer
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks>
		/// 出力先ファイル名(DataMeeting)
		/// をデフォルトとして出力
		/// </remarks>
		/// <param name="mcuSendMode">MCU送信モード</param>
		public RtcApSdkServer(MCUSendMode mcuSendMode)
			: this("DataMeeting", mcuSendMode)
		{
		}
		#endregion

		#region コンストラクタ　RtcApSdkServer
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="logFileName">出力先ファイル名</param>
		/// <param name="mcuSendMode">MCU送信モード</param>
		public RtcApSdkServer(string logFileName, MCUSendMode mcuSendMode)
		{
			// ServerFoundationインスタンス生成
			_serverFoundation = new ServerFoundation(logFileName, mcuSendMode);
			// Uses the runtime type name of the concrete subclass, so a derived server named
			// ChatServer caches to "ChatServer" and different derived servers get different file
			// names by default.
			_serverFoundation.SendSaveFileName = this.GetType().Name;
			// Application.LocalUserAppDataPath comes from Windows Forms and gives a per-user local
			// folder; the cache goes in a TransportCache subfolder beneath it.
			this._serverFoundation.SendSaveFolder = Path.Combine(Application.LocalUserAppDataPath, "TransportCache");
			// ハンドラ登録
			_serverFoundation.SetBoot += new ServerFoundation.SetBootEventHandler(_serverFoundation_SetBoot);
			// Every foundation notification is routed to one of the private handlers below, each
			// of which queues its work rather than running subscriber code on the caller's thread.
			_serverFoundation.SetError += new ServerFoundation.SetErrorEventHandler(_serverFoundation_SetError);
			_serverFoundation.SetReceiveData += new ServerFoundation.SetReceivedDataEventHandler(_serverFoundation_SetReceiveData);
			_serverFoundation.SetGMReceiveData += new ServerFoundation.SetGMReceivedDataEventHandler(_serverFoundation_SetGMReceiveData);
			_serverFoundation.SetTerminate += new ServerFoundation.SetTerminateEventHandler(_serverFoundation_SetTerminate);
			_serverFoundation.SetUserLogin += new ServerFoundation.SetUserLoginEventHandler(_serverFoundation_SetUserLogin);
			_serverFoundation.SetUserLogout += new ServerFoundation.SetUserLogoutEventHandler(_serverFoundation_SetUserLogout);
			// Send-ready is the last of the eight subscriptions; after these, the logger, the
			// receive delegates and the controller are created in that order.
			_serverFoundation.SetSendReady += new ServerFoundation.SetSendReadyEventHandler(_serverFoundation_SetSendReady);

			// LoggingNetインスタンス生成
			_loggingNet = new LoggingNet(logFileName);

			// 関数名を設定
			_loggingNet.SetfunctionName("RtcApSdk");

			// ファイル名を設定
			_loggingNet.SetfileName("RtcApSdkServer.cs");

			// デリゲート作成
			rtcReceiveHandler = new ServerReceiveHandler(SetReceive);
			// Both receive delegates are created once here and kept for the life of the object;
			// the receive handlers queue them with (commandID, data), which matches the
			// ServerReceiveHandler signature.
			gmReceiveHandler = new ServerReceiveHandler(SetGMReceive);

			// ProcessingThreadControllerインスタンス作成
			processingThreadController = new ProcessingThreadController(logFileName);

			// スレッド動作開始
			processingThreadController.Start();
		}
		#endregion

		#region リソース解放等処理　Dispose
		/// <summary>
		/// リソース解放等処理
		/// </summary>
		public virtual void Dispose()
		{
			// スレッド動作停止
			processingThreadController.Stop();

			// ServerFoundationインスタンス破棄
			_serverFoundation.Dispose();

			// デストラクタの呼出し抑止
			GC.SuppressFinalize(this);
		}
		#endregion

		#region 接続開始処理　Start
		/// <summary>
		/// 接続開始処理
		/// </summary>
		/// <param name="hostAddress">ホストアドレス</param>
		/// <param name="hostPort">ホストポート</param>
		/// <param name="slapID">SLAP_ID</param>
		/// <param name="groupID">グループID情報</param>
		/// <returns>true：接続成功、false：接続失敗</returns>
		public bool Start(string hostAddress, int hostPort, string slapID, string groupID)
		{
			// Every connection argument is logged at Information level before the attempt, so the
			// log shows what was tried even when ConnectGM fails.
			_loggingNet.Information(string.Format("Start (IN hostAddress:{0}) (hostPort:{1}) (slapID:{2}) (groupID:{3})", hostAddress, hostPort, slapID, groupID));

			// The local port range is read now and cast from uint to int because ConnectGM takes
			// int bounds.
			bool ret = _serverFoundation.ConnectGM(hostAddress, hostPort, slapID, groupID, (int)this.LocalPortMin, (int)this.LocalPortMax);
			// A failed connection produces an Error log entry and a false result; this method
			// catches no exceptions, so any thrown by ConnectGM reach the caller.
			if (!ret)
			{
				_loggingNet.Error(string.Format("ConnectGMで接続失敗"));
			}
			// Returns ConnectGM's result unchanged: true when connected, false when not.
			return ret;
		}
		#endregion

		#region コマンド送信処理　Send
		/// <summary>
		/// コマンド送信処理
		/// </summary>
		/// <param name="address">送信先</param>
		/// <param name="except">除外先</param>
		/// <param name="commandID">コマンドID</param>
		/// <param name="messageData">送信メッセージ</param>
		/// <returns>MCU送信確認を行ったメディア</returns>
		protected MCUSendStatus Send(string[] address, string[] except, int commandID, string messageData)
		{
			// Only the command id is logged, not the message text.
			_loggingNet.Debug(string.Format("Send (commandID:{0})", commandID));

			// The MCUSendStatus from the foundation is returned as it is, with no checks or
			// retries added here.
			return _serverFoundation.McuSendMessage(address, except, commandID, messageData);
		}
		#endregion

		#region コマンド送信処理　Send
		/// <summary>
		/// コマンド送信処理
		/// </summary>
		/// <param name="address">送信先</param>
		/// <param name="except">除外先</param>
		/// <param name="commandID">コマンドID</param>
		/// <param name="sendData">送信メッセージ</param>
		/// <returns>MCU送信確認を行ったメディア</returns>
		protected MCUSendStatus Send(string[] address, string[] except, int commandID, byte[] sendData)
		{
			// sendData.Length is read for the log line, so a null array throws
			// NullReferenceException here before anything reaches the foundation.
			_loggingNet.Debug(string.Format("Send (commandID:{0} sendSiza:{1})", commandID, sendData.Length));

			// Byte payloads go through McuSendMessage_Byte rather than McuSendMessage; apart from
			// that the flow matches the string overload.
			return _serverFoundation.McuSendMessage_Byte(address, except, commandID, sendData);
		}
		#endregion

		#region コマンド送信処理　GMSend
		/// <summary>
		/// コマンド送信処理
		/// </summary>
		/// <param name="commandID">コマンドID</param>
		/// <param name="messageData">送信メッセージ</param>
		protected void GMSend(int commandID, string messageData)
		{
			// GMSend returns nothing, so the caller gets no delivery result from this call.
			_loggingNet.Debug(string.Format("GMSend (IN commandID:{0})", commandID));

			_serverFoundation.GMSendMessage(commandID, messageData);
		}
		#endregion

		#region コマンド受信処理設定　SetReceive
		/// <summary>
		/// コマンド受信処理設定
		/// </summary>
		/// <param name="commandID">コマンドID</param>
		/// <param name="receiveData">受信データ</param>
		private void SetReceive(int commandID, byte[] receiveData)
		{
			// This is the target of rtcReceiveHandler, so the derived Receive override runs only
			// when the controller executes the queued command, not when the foundation raises the
			// event.
			Receive(commandID, receiveData);
		}
		#endregion

		#region DataMeeting受信通知ハンドラ
		/// <summary>
		/// DataMeeting受信通知を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">受信メッセージ</param>
		private void _serverFoundation_SetReceiveData(object sender, ServerFoundation.SetReceivedDataEventArgs e)
		{
			// The handler runs on whatever thread the foundation raises the event on; the only
			// work done there is logging and queueing.
			_loggingNet.Debug(string.Format("SetReceiveData (IN commandID:{0})", e.CommandID));

			// デリゲートチェック
			if (rtcReceiveHandler == null)
			{
				// With no receive delegate the notification is logged and dropped, so the data is
				// never delivered.
				_loggingNet.Debug("SetReceiveData (Event undefinition)");
				return;
			}

			// The delegate and its arguments are packaged so that the controller can invoke them
			// later.
			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			delegateExecuteCommand.ExecDelegate = rtcReceiveHandler;
			// The argument order must match ServerReceiveHandler: the boxed int command id first,
			// then the received byte array.
			delegateExecuteCommand.Param = new object[] { e.CommandID, e.ReceivedData };

			// Only ArgumentNullException from AddCommand is caught and logged at Debug level, so
			// that notification is lost; any other exception travels back to the foundation that
			// raised the event.
			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				// Only the exception message is logged, at Debug level, so a dropped command does
				// not appear at higher log levels.
				_loggingNet.Debug(string.Format("SetReceiveData ArgumentNullException:{0}", ex.Message));
			}
		}
		#endregion

		#region コマンド受信関数　SetGMReceive
		/// <summary>
		/// コマンド受信関数
		/// </summary>
		/// <param name="commandID">コマンドID</param>
		/// <param name="receiveData">受信データ</param>
		private void SetGMReceive(int commandID, byte[] receiveData)
		{
			// コマンド通知
			GMReceive(commandID, receiveData);
		}
		#endregion

		#region GM受信通知ハンドラ
		/// <summary>
		/// GM受信通知を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">受信メッセージ</param>
		private void _serverFoundation_SetGMReceiveData(object sender, ServerFoundation.SetReceivedDataEventArgs e)
		{
			// This mirrors the receive handler, but it queues gmReceiveHandler, which ends in the
			// abstract GMReceive instead of Receive.
			_loggingNet.Debug(string.Format("SetGMReceiveData (IN commandID:{0})", e.CommandID));

			// デリゲートチェック
			if (gmReceiveHandler == null)
			{
				_loggingNet.Debug("SetGMReceiveData (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// The queued delegate is SetGMReceive, so the derived GMReceive override runs when the
			// controller executes the command.
			delegateExecuteCommand.ExecDelegate = gmReceiveHandler;
			// The arguments are in the same (commandID, data) order as the receive handler,
			// matching ServerReceiveHandler.
			delegateExecuteCommand.Param = new object[] { e.CommandID, e.ReceivedData };

			// As above, only ArgumentNullException is caught and logged; any other exception
			// propagates back to the foundation.
			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetGMReceiveData (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion

		#region AP起動通知
		/// <summary>
		/// AP起動における処理
		/// </summary>
		public event ServerBootEventHandler Boot;
		/// <summary>
		/// AP起動処理を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">引数</param>
		private void _serverFoundation_SetBoot(object sender, EventArgs e)
		{
			// Boot is the only notification logged at Information level; the others, apart from
			// Error, are logged at Debug.
			_loggingNet.Information("SetBoot (AP Boot notification)");

			// デリゲートチェック
			if (Boot == null)
			{
				// With no Boot subscribers nothing is queued, so code that subscribes later never
				// sees this boot notification.
				_loggingNet.Debug("SetBoot (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// The event's current invocation list is captured here; because delegates are
			// immutable, handlers added or removed after queueing do not change this call.
			delegateExecuteCommand.ExecDelegate = Boot;
			// The sender becomes this server rather than the foundation, so subscribers receive
			// the RtcApSdkServer instance as sender.
			delegateExecuteCommand.Param = new object[] { this, e };

			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetBoot (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion

		#region エラー通知通知
		/// <summary>
		/// エラー通知通知における処理
		/// </summary>
		public event ServerErrorEventHandler Error;
		/// <summary>
		/// エラー通知処理を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">引数</param>
		private void _serverFoundation_SetError(object sender, ServerErrorEventArgs e)
		{
			// The code is formatted as eight uppercase hex digits, so 4096 logs as 0x00001000;
			// this happens even when Error has no subscribers.
			_loggingNet.Error(string.Format("SetError (Error notification errorCode:0x{0:X8})", e.ErrorCode));

			// デリゲートチェック
			if (Error == null)
			{
				_loggingNet.Debug("SetError (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// The same ServerErrorEventArgs instance from the foundation is passed on, so
			// subscribers read its ErrorCode unchanged.
			delegateExecuteCommand.ExecDelegate = Error;
			delegateExecuteCommand.Param = new object[] { this, e };

			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetError (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion

		#region 接続終了通知
		/// <summary>
		/// 接続終了通知
		/// </summary>
		public event ServerTerminateEventHandler Terminate;
		/// <summary>
		/// 接続終了処理を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">引数</param>
		private void _serverFoundation_SetTerminate(object sender, EventArgs e)
		{
			// Terminate is logged only at Debug level, unlike Boot, so it does not appear in the
			// log at higher output levels.
			_loggingNet.Debug("SetTerminate (Terminate notification)");

			// デリゲートチェック
			if (Terminate == null)
			{
				_loggingNet.Debug("SetTerminate (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// As with Boot, the invocation list is captured at queue time, and this server is
			// passed as sender.
			delegateExecuteCommand.ExecDelegate = Terminate;
			delegateExecuteCommand.Param = new object[] { this, e };

			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetTerminate (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion

		#region ユーザログイン通知
		/// <summary>
		/// ユーザログイン通知における処理
		/// </summary>
		public event ServerUserLoginEventHandler UserLogin;
		/// <summary>
		/// ユーザログイン通知処理を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">引数</param>
		private void _serverFoundation_SetUserLogin(object sender, ServerUserInfoEventArgs e)
		{
			// The user id is not written to the log; it reaches subscribers only through the
			// ServerUserInfoEventArgs passed in Param.
			_loggingNet.Debug("SetUserLogin (User login notification)");

			// デリゲートチェック
			if (UserLogin == null)
			{
				_loggingNet.Debug("SetUserLogin (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// Login subscribers are invoked through the controller with (this, e), the same
			// pattern as the other public events.
			delegateExecuteCommand.ExecDelegate = UserLogin;
			delegateExecuteCommand.Param = new object[] { this, e };

			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetUserLogin (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion

		#region ユーザログアウト通知
		/// <summary>
		/// ユーザログアウト通知における処理
		/// </summary>
		public event ServerUserLogoutEventHandler UserLogout;
		/// <summary>
		/// ユーザログアウト通知処理を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">引数</param>
		private void _serverFoundation_SetUserLogout(object sender, ServerUserInfoEventArgs e)
		{
			// Mirrors the login handler; the user id again appears only in the event arguments and
			// not in the log.
			_loggingNet.Debug("SetUserLogout (User logout notification)");

			// デリゲートチェック
			if (UserLogout == null)
			{
				_loggingNet.Debug("SetUserLogout (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// Logout notifications are queued through the same controller as the login ones.
			delegateExecuteCommand.ExecDelegate = UserLogout;
			delegateExecuteCommand.Param = new object[] { this, e };

			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetUserLogout (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion

		#region 送信準備完了通知
		/// <summary>
		/// 送信準備完了通知における処理
		/// </summary>
		public event ServerSendReadyEventHandler SendReady;
		/// <summary>
		/// 送信準備完了通知処理を行う
		/// </summary>
		/// <param name="sender">発行元</param>
		/// <param name="e">引数</param>
		private void _serverFoundation_SetSendReady(object sender, EventArgs e)
		{
			// The foundation's EventArgs is forwarded as it is; this notification carries no extra
			// data.
			_loggingNet.Debug("SetSendReady (Send ready notification)");

			// デリゲートチェック
			if (SendReady == null)
			{
				_loggingNet.Debug("SetSendReady (Event undefinition)");
				return;
			}

			DelegateExecuteCommand
				delegateExecuteCommand = new DelegateExecuteCommand();
			// Queued like the other events; ArgumentNullException from AddCommand is logged below,
			// and any other exception reaches the foundation.
			delegateExecuteCommand.ExecDelegate = SendReady;
			delegateExecuteCommand.Param = new object[] { this, e };

			try
			{
				// デリゲートに登録
				processingThreadController.AddCommand(delegateExecuteCommand);
			}
			catch (ArgumentNullException ex)
			{
				_loggingNet.Debug(string.Format("SetSendReady (ArgumentNullException:{0})", ex.Message));
			}
		}
		#endregion
	}
}
