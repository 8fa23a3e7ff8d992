/*
 * Runs the server side of a session. It connects to the GM over TCP, asks the GM for initial data,
 * uses that data to set up and open an MCU connection, and then relays traffic in both directions.
 * ConnectGM creates a ServerTransport with this object as its callback target, so the transport
 * drives the On... methods, and each handshake step starts from the callback of the step before.
 * The MCU connection and channel handles kept from those callbacks, together with the parsed
 * _svInitialData, are the state that later sends and shutdown depend on. Messages from the GM and
 * the MCU, user login and logout, send readiness and termination reach the application as events.
 */
using System;
using System.Reflection;
using System.Text;
using CALTETIX.Rtc.RtcFoundationNet;
using PELSALIA.Rtc.GenericTableCS;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Rtc.RtcClCntnrCS;

namespace CALTETIX.Rtc.RtcApSdk
{
	/// <summary>
	/// ServerCallbackInterface の概略説明です。
	/// </summary>
	internal class ServerFoundation : ServerCallbackInterface, IDisposable
	{
		/// <summary>
		/// Builds the outgoing frames and parses the incoming ones, on both the GM socket path and
		/// the MCU path.
		/// </summary>
		private MsgLibrary				_msgLibrary					= new MsgLibrary();			// MSG共通ライブラリクラスのオブジェクト
		/// <summary>
		/// Filled by SetData when the GM's init-data response arrives; the MCU address, port,
		/// timeout, channel, media and this server's ID used later are all read from it.
		/// </summary>
		private SvInitialData			_svInitialData				= new SvInitialData();		// サーバ初期情報オブジェクト
		/// <summary>
		/// Created in ConnectGM, not in the constructor, so every method that uses it needs
		/// ConnectGM to have run first; Dispose releases it and sets it back to null.
		/// </summary>
		private ServerTransport			_serverTransport			= null;						// 通信基盤のオブジェクト
		/// <summary>
		/// Created in the constructor, so the log properties that call into it work before
		/// ConnectGM.
		/// </summary>
		private LoggingNet				_loggingNet					= null;						// ログ出力機能クラス
		/// <summary>
		/// Cast to the transport's own MCUSendMode type and passed to the ServerTransport built in
		/// ConnectGM.
		/// </summary>
		private MCUSendMode				_mcuSendMode;											// 送信方法（FORWARD/MULTICAST）
		/// <summary>
		/// Stored by ConnectGM and sent with the McuListen request; it also appears in the send log
		/// lines.
		/// </summary>
		private	string					_groupID					= String.Empty;				// グループID
		/// <summary>
		/// Sender ID written into every frame that McuSendMessage and McuSendMessage_Byte build;
		/// null until ConnectGM stores it.
		/// </summary>
		private string					_slapID						= null;						// サーバID
		private string					_logFileName				= String.Empty;				// ログファイル名称
		/// <summary>
		/// Set when OnMcuCreateConnection reports success; TerminateRequest uses it to close the
		/// MCU connection and then resets it to IntPtr.Zero.
		/// </summary>
		private IntPtr					_mcuConnection				= IntPtr.Zero;				// MCUの接続ハンドラ
		/// <summary>
		/// Channel handle saved from the most recent login request; every McuSend goes out on it,
		/// so it is IntPtr.Zero until a client has logged in.
		/// </summary>
		private IntPtr					_Channel					= IntPtr.Zero;				// MCUのチャンネルハンドラ
		/// <summary>
		/// This field and the log fields below are handed to McuStartLogger when the init-data
		/// response is handled, so changes made after that point never reach the MCU logger.
		/// </summary>
		private int						_logLevel					= RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;	// ログレベル
		private int						_logBackupHour				= 0;						// ログバックアップ時間
		private int						_logSizeMax					= RTCPDUs_Define.RTCLOG_DEFAULT_LOGSIZEMAX;	// ログ要求時最大サイズ
		private int						_logLineMax					= RTCPDUs_Define.RTCLOG_DEFAULT_LOGLINEMAX;	// ログ出力時最大行数
		private bool					_logFileMode				= true;						// ログファイル使用フラグ
		private int						_logQueueSize				= RTCPDUs_Define.RTCLOG_DEFAULT_LOGQUEUESIZE;	// ログキューサイズ
		private int						_logRetryMax				= RTCPDUs_Define.RTCLOG_DEFAULT_LOGRETRYMAX;	// ログ出力再試行サイズ
		/// <summary>
		/// Converted to uint for McuCreateConnection; a negative value makes Convert.ToUInt32
		/// throw, which OnSocketReceive catches and logs, and the MCU connection is then never
		/// requested.
		/// </summary>
		private int						_mcuRetryCount				= 0;						// MCU接続時のリトライ回数
		private bool					_mcuRetryNotify				= false;					// MCU接続時のリトライ通知有無
		/// <summary>
		/// The local address and port range are read only while the init-data response is handled,
		/// for McuSetConnectionAddress, so they have to be set before the GM answers.
		/// </summary>
		private uint					_localPortMin				= 0;						// ポート番号最小
		private uint					_localPortMax				= 0;						// ポート番号最大
		/// <summary>
		/// Filled from _svInitialData.GetMyID() when the init-data response is handled; it is empty
		/// before that.
		/// </summary>
		private string					_serverID					= String.Empty;				// サーバのユーザID
		private string					_localAddress				= String.Empty;				// IPアドレス
		/// <summary>
		/// ConnectGM compares this with RTCAPSDK_Define.LOG_DEFAULT_FUNCTIONNAME and pushes it to
		/// the transport only when it differs.
		/// </summary>
		private string					_logFunctionName			= "RtcApSdk";				// ログ出力ファンクション名
		/// <summary>
		/// ConnectGM copies this and the file name below onto the transport only when they are
		/// non-empty; an empty value leaves the transport's own setting in place.
		/// </summary>
		private string					_sendSaveFolder				= String.Empty;				// 送信データの保存先
		private string					_sendSaveFileName			= String.Empty;				// 送信データの保存ファイル名

		#region イベント

		// ブート通知
		internal delegate void SetBootEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised from OnMcuListen after the startup notice has been sent to the GM.
		/// </summary>
		public event SetBootEventHandler SetBoot;
		/// <summary>
		/// Each On... helper calls its handlers directly, on whatever thread delivered the
		/// transport callback that led here.
		/// </summary>
		private void OnSetBoot(EventArgs e)
		{
			if (SetBoot != null)
			{
				SetBoot(this, e);
			}
		}
		//エラー通知
		internal delegate void SetErrorEventHandler(object sender, ServerErrorEventArgs e);
		public event SetErrorEventHandler SetError;
		private void OnSetError(ServerErrorEventArgs e)
		{
			if (SetError != null)
			{
				SetError(this, e);
			}
		}
		// 受信データ通知
		internal class SetReceivedDataEventArgs : EventArgs
		{
			private int _commandID;
			private byte[] _receivedData;

			public int CommandID
			{
				get {return _commandID;}
			}
			public byte[] ReceivedData
			{
				get {return _receivedData;}
			}
			/// <summary>
			/// Stores the array reference as given, without a copy, so handlers share the buffer
			/// with the code that parsed it.
			/// </summary>
			public SetReceivedDataEventArgs(int commandID, byte[] reveivedData)
			{
				_commandID = commandID;
				_receivedData = reveivedData;
			}
		}
		internal delegate void SetReceivedDataEventHandler(object sender, SetReceivedDataEventArgs e);
		/// <summary>
		/// Raised from OnMcuReceive for every MCU message, with the command type and body taken out
		/// of the frame.
		/// </summary>
		public event SetReceivedDataEventHandler SetReceiveData;
		private void OnSetReceiveData(SetReceivedDataEventArgs e)
		{
			if (SetReceiveData != null)
			{
				SetReceiveData(this, e);
			}
		}
		// 受信データ通知（GMから受信した電文）
		internal delegate void SetGMReceivedDataEventHandler(object sender, SetReceivedDataEventArgs e);
		/// <summary>
		/// Raised from OnSocketReceive for every GM command except the init-data response, the
		/// termination request and the login/logout notices.
		/// </summary>
		public event SetGMReceivedDataEventHandler SetGMReceiveData;
		private void OnSetGMReceiveData(SetReceivedDataEventArgs e)
		{
			if (SetGMReceiveData != null)
			{
				SetGMReceiveData(this, e);
			}
		}
		// 送信可能通知
		internal delegate void SetSendReadyEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised when the transport calls OnMcuSendReady.
		/// </summary>
		public event SetSendReadyEventHandler SetSendReady;
		private void OnSetSendReady(EventArgs e)
		{
			if (SetSendReady != null)
			{
				SetSendReady(this, e);
			}
		}
		// 終了通知
		internal delegate void SetTerminateEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised from OnMcuCloseConnection when the MCU reports the connection closed.
		/// </summary>
		public event SetTerminateEventHandler SetTerminate;
		private void OnSetTerminate(EventArgs e)
		{
			if (SetTerminate != null)
			{
				SetTerminate(this, e);
			}
		}
		// ユーザ入室通知
		internal delegate void SetUserLoginEventHandler(object sender, ServerUserInfoEventArgs e);
		/// <summary>
		/// The event data is built from the GM message body decoded as Shift_JIS.
		/// </summary>
		public event SetUserLoginEventHandler SetUserLogin;
		private void OnSetUserLogin(ServerUserInfoEventArgs e)
		{
			if (SetUserLogin != null)
			{
				SetUserLogin(this, e);
			}
		}
		// ユーザ退室通知
		internal delegate void SetUserLogoutEventHandler(object sender, ServerUserInfoEventArgs e);
		public event SetUserLogoutEventHandler SetUserLogout;
		private void OnSetUserLogout(ServerUserInfoEventArgs e)
		{
			if (SetUserLogout != null)
			{
				SetUserLogout(this, e);
			}
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// ログファイル名称
		/// </summary>
		public string LogFileName
		{
			get
			{
				return _logFileName;
			}
			// Changing the name after construction does not move the LoggingNet file opened in the
			// constructor; the new name reaches only the ServerTransport created in ConnectGM and
			// McuStartLogger.
			set
			{
				lock (this)
				{
					_logFileName = value;
				}
			}
		}

		/// <summary>
		/// ログレベル
		/// </summary>
		public int LogLevel
		{
			get
			{
				return _logLevel;
			}
			set
			{
				lock (this)
				{
					_logLevel = value;
				}
				// Applied to this object's logger at once; the transport receives the level only
				// once, when ConnectGM creates it.
				_loggingNet.SetoutLevel(value);
			}
		}

		/// <summary>
		/// ログバックアップ時間
		/// </summary>
		public int LogBackupHour
		{
			get {return _logBackupHour;}
			set
			{
				lock (this)
				{
					_logBackupHour = value;
				}
			}
		}

		/// <summary>
		/// ログ要求時最大サイズ
		/// </summary>
		public int LogSizeMax
		{
			get
			{
				return _logSizeMax;
			}
			set
			{
				lock (this)
				{
					_logSizeMax = value;
				}
			}
		}

		/// <summary>
		/// ログ出力時最大行数
		/// </summary>
		public int LogLineMax
		{
			get
			{
				return _logLineMax;
			}
			set
			{
				lock (this)
				{
					_logLineMax = value;
				}
			}
		}

		/// <summary>
		/// ログファイル使用フラグ
		/// </summary>
		public bool LogFileMode
		{
			get
			{
				return _logFileMode;
			}
			set
			{
				lock (this)
				{
					_logFileMode = value;
				}
			}
		}

		/// <summary>
		/// ログキューサイズ
		/// </summary>
		public int LogQueueSize
		{
			get
			{
				return _logQueueSize;
			}
			set
			{
				lock (this)
				{
					_logQueueSize = value;
				}
			}
		}

		/// <summary>
		/// ログ出力再試行サイズ
		/// </summary>
		public int LogRetryMax
		{
			get
			{
				return _logRetryMax;
			}
			set
			{
				lock (this)
				{
					_logRetryMax = value;
				}
			}
		}

		/// <summary>
		/// MCU接続リトライ回数
		/// </summary>
		public int McuRetryCount
		{
			get
			{
				return _mcuRetryCount;
			}
			set
			{
				lock (this)
				{
					_mcuRetryCount = value;
				}
			}
		}
	 
   
		/// <summary>
		/// MCU接続リトライ通知有無
		/// </summary>
		public bool McuRetryNotify
		{
			get
			{
				return _mcuRetryNotify;
			}
			set
			{
				// Passed unchanged to McuCreateConnection together with the retry count.
				lock (this)
				{
					_mcuRetryNotify = value;
				}
			}
		}

		/// <summary>
		/// サーバのユーザID
		/// </summary>
		public string ServerID
		{
			// Read-only; filled in only when the GM's init-data response is processed.
			get
			{
				return _serverID;
			}
		}


		/// <summary>
		/// 具体アドレス（IPアドレス）
		/// </summary>
		public string LocalAddress
		{
			get
			{
				return _localAddress;
			}
			// Sent with the port range to McuSetConnectionAddress as this server's local endpoint
			// for the MCU connection.
			set
			{
				lock (this)
				{
					_localAddress = value;
				}
			}
		}
		/// <summary>
		/// 最小のポート番号
		/// </summary>
		public uint LocalPortMin
		{
			get
			{
				return _localPortMin;
			}
			set
			{
				lock (this)
				{
					_localPortMin = value;
				}
			}
		}
		/// <summary>
		/// 最大のポート番号
		/// </summary>
		public uint LocalPortMax
		{
			get
			{
				return _localPortMax;
			}
			set
			{
				lock (this)
				{
					_localPortMax = value;
				}
			}
		}
		/// <summary>
		/// ログ出力クラスで使用しているファンクション名称
		/// </summary>
		public string LogFunctionName
		{
			get
			{
				return _logFunctionName;
			}
			set
			{
				lock (this)
				{
					_logFunctionName = value;
				}
				// Renames this object's log function at once; ConnectGM copies the name to the
				// transport only if it differs from the default RtcApSdk name.
				_loggingNet.SetfunctionName(value);
			}
		}

		/// <summary>
		/// 送信データの保存先フォルダ
		/// </summary>
		public string SendSaveFolder
		{
			get
			{
				return _sendSaveFolder;
			}
			// Read only when ConnectGM builds the transport, so setting it later has no effect on
			// sends.
			set
			{
				_sendSaveFolder = value;
			}
		}

		/// <summary>
		/// 送信データの保存ファイル名
		/// </summary>
		public string SendSaveFileName
		{
			get
			{
				return _sendSaveFileName;
			}
			set
			{
				_sendSaveFileName = value;
			}
		}

		#endregion

		/// <summary>
		/// RtcApSdk::CServerFoundationクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="logFileName">ログファイル名</param>
		/// <param name="mcuSendMode">送信方法（FORWARD/MULTICAST）</param>
		public ServerFoundation(string logFileName, MCUSendMode mcuSendMode)
		{
			_mcuConnection							=		IntPtr.Zero;
			_serverTransport						=		null;
			_logFileName							=		logFileName;
			_mcuSendMode							=		mcuSendMode;
			// Logs through this logger go to the given file under the default RtcApSdk function
			// name until LogFunctionName changes it.
			_loggingNet								=		new CALTETIX.Rtc.RtcLoggingNet.LoggingNet(logFileName);
			_loggingNet.SetfunctionName(RTCAPSDK_Define.LOG_DEFAULT_FUNCTIONNAME);
			_loggingNet.SetfileName("ServerFoundation.cs");
		}

		#region Dispose
		public void Dispose()
		{
			// Only the transport is released; a second Dispose does nothing because the field has
			// been set to null.
			if(_serverTransport != null)
			{
				_serverTransport.Dispose();
				_serverTransport = null;
			}
		}
		#endregion	Dispose

		#region メインメッセージ送受信処理
		#region ConnectGM
		/// <summary>
		/// ＧＭへ接続します。
		/// </summary>
		/// <param name="hostAddress">ＧＭのIPアドレス</param>
		/// <param name="hostPort">ＧＭのポート番号</param>
		/// <param name="slapID">サーバのユーザID</param>
		/// <param name="groupID">ミーティングID</param>
		/// <param name="minPort">具体ポート要求番号</param>
		/// <param name="maxPort">具体ポート要求番号</param>
		public bool ConnectGM(string hostAddress, int hostPort, string slapID, string groupID, int minPort, int maxPort)
		{
			bool	connected		= true;

			try
			{
				_slapID					=		 slapID;
				_groupID				=		 groupID;
				//サーバ側：転送基盤生成応答
				_serverTransport		=		new ServerTransport(this, _logFileName, (RtcFoundationNet.MCUSendMode)_mcuSendMode);
				_serverTransport.LogLevel = _logLevel;
				// The transport keeps its own default function name unless the caller changed it.
				if (_logFunctionName.Equals(RTCAPSDK_Define.LOG_DEFAULT_FUNCTIONNAME) == false)
				{
					_serverTransport.LogFunctionName = _logFunctionName;
				}
				if (_sendSaveFolder != String.Empty)
				{
					_serverTransport.SendSaveFolder = _sendSaveFolder;
				}
				if (_sendSaveFileName != String.Empty)
				{
					_serverTransport.SendSaveFileName = _sendSaveFileName;
				}

				// GMに対してTCP接続要求を行う
				connected = _serverTransport.SocketConnect(hostAddress, hostPort, minPort, maxPort);
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				// TargetSite can be null, and the method name is then logged as an empty string;
				// every catch block in this class follows the same pattern.
				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				_loggingNet.Error(String.Format("ConnectGM (methodName={0}, ex.ToString()={1})",methodName ,ex.ToString()));
				// Any exception, including one from the ServerTransport constructor, is logged and
				// reported as false.
				connected = false;
			}

			return connected;
		}
#endregion ConnectGM

		#region サーバーとGM間通信

	   #region OnSocketConnect

		/// <summary>
		/// ＧＭとのTCP接続が確立した際に呼び出されます。
		/// </summary>
		public void OnSocketConnect()
		{
			// ＧＭにサーバ初期情報要求(CMD_SERVER_INIT_DATA_REQ)を送信
			byte[]	data				=	null;
			uint	size				=	0;

			try
			{
				// 電文生成
				data						=		_msgLibrary.ShiftJISGenerateMessage((byte)'S', RTCPDUs_Define.SLAPID_SYSTEM, RTCPDUs_Define.SS_SVSLAPINITDATAREQ, String.Empty);

				// サイズ取得
				_msgLibrary.GetMessageSize(data, out size);

				// GM向けに送信
				_serverTransport.SocketSend(data, size);
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				// A failed request is only logged, so no init data arrives and the MCU setup never
				// starts.
				_loggingNet.Error(String.Format("OnSocketConnect (methodName={0}) (ex.ToString()={1})", methodName,ex.ToString()));
			}
		}
	#endregion

	   #region OnSocketReceive
		/// <summary>
		/// ＧＭ向けにデータを受信した際に呼び出されます。
		/// </summary>
		/// <param name="data">受信データ</param>
		public void OnSocketReceive(byte[] data)
		{
			try
			{
				byte					protocol					=		0;
				string					userID						=		String.Empty;
				uint					commandType					=		0;
				uint					dataLength					=		0;
				byte[]					receiveData					=		null;
				bool					retc						=		false;

				// The whole buffer length is given as the frame size; the commandType out value
				// picks the branch below.
				retc = _msgLibrary.InterpretMessage(data, Convert.ToUInt32(data.Length), out protocol, out userID, out commandType, out dataLength, out receiveData);

				// 受信データをShift JIS形式で文字列化する
				string					messageString				=		String.Empty;
				// If receiveData is null, messageString stays empty for the text handlers, while
				// SetGMReceiveData is passed null data.
				if (receiveData != null)
				{
					// GM messages are Shift_JIS text, the same encoding ShiftJISGenerateMessage
					// uses for frames sent to the GM.
					Encoding			encoding					=		Encoding.GetEncoding("Shift_JIS");
					messageString									=		encoding.GetString(receiveData);
				}

				#region CMD_SERVER_INIT_DATA_RSP
				// Four command types are handled here. Any other command goes to SetGMReceiveData
				// as raw bytes, with its type converted to int; a type above int.MaxValue makes
				// that conversion throw, and the catch below logs it.
				if ( commandType == RTCPDUs_Define.SS_SVSLAPINITDATARSP )
				{
					// The whole MCU setup runs inside this receive callback, so its exceptions are
					// also caught below.
					this.OnReceiveSvSLAPInitDataRSP( messageString );
				}
				#endregion CMD_SERVER_INIT_DATA_RSP
				#region
				else if( commandType == RTCPDUs_Define.SS_TERMINATESVSLAPREQ )
				{
					// システム終了要求電文の場合
					this.TerminateRequest();
				}
				#endregion
				#region CMD_LOGIN_NOTICE_RSP
				else if (commandType == RTCPDUs_Define.SS_USERLOGININD)
				{
					// 入室通知要求の場合
					OnSetUserLogin(new ServerUserInfoEventArgs(messageString));
				}
				#endregion
				#region CMD_LOGOUT_NOTICE_RSP
				else if (commandType == RTCPDUs_Define.SS_USERLOGOUTIND)
				{
					// 退室通知要求の場合
					OnSetUserLogout(new ServerUserInfoEventArgs(messageString));
				}
				#endregion
				else
				{
					// アプリから受信した数値制御要求電文の場合
					OnSetGMReceiveData(new SetReceivedDataEventArgs(Convert.ToInt32(commandType), receiveData));
				}
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				// Exceptions from any handler, including the application's event subscribers, end
				// up here and are only logged; the transport never sees them.
				_loggingNet.Error(String.Format("OnSocketReceive (methodName={0}) (ex.ToString()={1})", methodName,ex.ToString()));
			}
		}
		#endregion OnSocketReceive

		#region OnSocketClose
		/// <summary>
		/// ＧＭとのTCP接続が切断した際に呼び出されます。
		/// </summary>
		public void OnSocketClose()
		{
			// ログ出力
			_loggingNet.Information("OnSocketClose");
		}
		#endregion

		#region OnReceiveSvSLAPInitDataRSP
		/// <summary>
		/// ＧＭからサーバ初期情報応答(CMD_SERVER_INIT_DATA_RSP)を受信した際に呼び出されます。
		/// </summary>
		public void OnReceiveSvSLAPInitDataRSP(string messageString)
		{
			int						errorcode					= 0;	// エラー要因
			PELSALIA.Rtc.GenericTableCS.GenericTable commandTable				=	new PELSALIA.Rtc.GenericTableCS.GenericTable();

			// サーバ初期情報オブジェクトの設定
			_svInitialData.SetData(messageString);
			// SetData must run first, because the ID, protocol, address, port and timeout used
			// below all come from the parsed message.
			_serverID					= _svInitialData.GetMyID();
			uint mcuProtocol			= _svInitialData.GetMcuProtocol();						// プロトコル識別

			// MCU初期化
			errorcode					= _serverTransport.McuInitialize();
			// A failed MCU initialize stops the setup; nothing is sent back to the GM, so the
			// startup notice is never sent and SetBoot never fires.
			if (errorcode != 0)
			{
				// ログ出力
				_loggingNet.Error(String.Format("OnReceiveSvSLAPInitDataRSP (MCU初期化に失敗しました。errorcode={0})", errorcode));
				return;
			}

			// ログの初期化
			errorcode					= _serverTransport.McuStartLogger(this._logFileName, 
																  this._logLevel, 
																  this._logBackupHour, 
																  this._logSizeMax, 
																  this._logLineMax, 
																  this._logFileMode, 
																  this._logQueueSize, 
																  this._logRetryMax);
			// A logger setup failure is only logged, and the MCU setup continues.
			if (errorcode != 0)
			{
				// ログ出力
				_loggingNet.Error(String.Format("OnReceiveSvSLAPInitDataRSP (MCUログ初期化に失敗に失敗しました。errorcode={0})", errorcode));
			}

			// The local address and port range come from this object's properties, and the MCU
			// address and port come from the GM's data; a failure here stops the setup.
			errorcode = _serverTransport.McuSetConnectionAddress(mcuProtocol, _localAddress, _localPortMin, _localPortMax, _svInitialData.GetMcuAddress(), _svInitialData.GetMcuPort());
			if (errorcode != 0)
			{
				// ログ出力
				_loggingNet.Error(String.Format("OnReceiveSvSLAPInitDataRSP (MCU接続アドレス、MCUポート設定に失敗しました。errorcode={0})", errorcode));
				return;
			}

			errorcode = _serverTransport.McuSetConnectionTimeout(mcuProtocol, _svInitialData.GetMcuTimeout());
			// A timeout setting failure is only logged, and the setup still goes on to
			// McuCreateConnection, whose result arrives in OnMcuCreateConnection.
			if(errorcode != 0)
			{
				// ログ出力
				_loggingNet.Error("OnReceiveSvSLAPInitDataRSP (MCU接続タイムアウト設定に失敗しました。デフォルト値の 60,000（1分）を使用します。)");
			}

			// MCUに接続あるいは自身のIPアドレスをリッスン
			_serverTransport.McuCreateConnection(mcuProtocol, Convert.ToUInt32(_mcuRetryCount), _mcuRetryNotify, 0);
		}
		#endregion OnReceiveSvSLAPInitDataRSP

		#region
		/// <summary>
		/// ＧＭからシステム終了要求を受信した際、MCUに通知を行います。
		/// </summary>
		public void TerminateRequest()
		{
			// 使用しているリソースを開放
			_loggingNet.Information("TerminateRequest Start");
			// The MCU connection is closed and its handle cleared before the GM is answered. This
			// runs outside the try, so an exception here reaches OnSocketReceive's catch and no
			// termination response is sent.
			_serverTransport.McuCloseConnection(_mcuConnection, RTCPDUs_Define.MCU_CLOSECONNECTION_TIMEOUT);
			_mcuConnection = IntPtr.Zero;

			// ＧＭにシステム終了応答を送信
			byte[]	data				= null;
			uint	size				= 0;

			try
			{
				// システム終了応答作成
				data						=		_msgLibrary.ShiftJISGenerateMessage((byte)'S', RTCPDUs_Define.SLAPID_SYSTEM, RTCPDUs_Define.SS_TERMINATESVSLAPRSP, String.Empty);

				// サイズ取得
				_msgLibrary.GetMessageSize(data, out size);

				// GM向けに送信
				_serverTransport.SocketSend(data, size);

				// Logged only when the response was sent without an exception.
				_loggingNet.Information("TerminateRequest End");
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				_loggingNet.Error(String.Format("TerminateRequest (methodName={0}) (ex.ToString()={1})", methodName,ex.ToString()));
			}
		}
		#endregion

		#endregion サーバーとGM間通信
		#endregion メインメッセージ送受信処理

		#region MCU間通信

		#region OnMcuCreateConnection
		/// <summary>
		/// MCUサーバからの接続完了するときに呼び出されます。
		/// </summary>
		/// <param name="connection">DEF_CONNECTION構造体へのポインタ</param>
		/// <param name="status">接続状態</param>
		/// <param name="descriptor">ディスクリプタ</param>
		/// <param name="errorcode">エラー結果（実装依存）</param>
		public void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode)
		{
			// status(接続状態)が異常の場合
			if(status != 0)
			{
				// ログ出力
				_loggingNet.Error(String.Format("OnMcuCreateConnection (接続で異常がありました errorcode[{0}]) (status={1})", errorcode, status));
				// Any non-zero status ends the handshake here. Only status 0 stores the handle and
				// sends the listen request, using the group ID from ConnectGM and the ID, channel,
				// media and timeout from the init data; the answer arrives in OnMcuListen.
				return;
			}
		
			// メンバ変数に接続ハンドラを保存
			_mcuConnection = connection;

			// リッスンの送信
			_serverTransport.McuListen(_svInitialData.GetMyID(), _groupID, _svInitialData.GetChannelID(), _svInitialData.GetMedia(), connection, _svInitialData.GetMcuTimeout());

			return;
		}
		#endregion OnMcuCreateConnection

		#region OnMcuCloseConnection
		/// <summary>
		/// MCUサーバからの切断通知を受信した際に呼び出されます。
		/// </summary>
		/// <param name="connection">セッションのハンドラ</param>
		/// <param name="status">切断状態</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuCloseConnection(IntPtr connection, int status, int errorcode)
		{
			// ログ出力
			_loggingNet.Information(String.Format("OnMcuCloseConnection (errorcode[0x{0:X8}])", errorcode));

			// Terminate処理開始
			OnSetTerminate(new EventArgs());
		}
		#endregion OnMcuCloseConnection

		#region OnMcuReconnectStatus
		/// <summary>
		/// MCUサーバから再接続状況の通知を受信した際に呼び出されます。
		/// </summary>
		/// <param name="connection">セッションのハンドラ</param>
		/// <param name="status">切断状態</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode)
		{
			if (status == 10053)
			{
				return;
			}
		}
		#endregion OnMcuReconnectStatus

		#region OnMcuReceive
		/// <summary>
		/// MCUサーバからのデータ受信通知を受信した際に呼び出されます。
		/// </summary>
		/// <param name="userID">データ送信元のユーザID</param>
		/// <param name="buffer">送信されたユーザデータ</param>
		/// <param name="size">送信されたデータのサイズ</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuReceive(String userID, byte[] buffer, uint size, int errorcode)
		{
			try
			{
				byte					protocol					= 0;
				string					slapID						= String.Empty;
				uint					commandType					= 0;
				uint					dataLength					= 0;
				byte[]					receiveData					= null;
				bool					retc						= false;

				// The size from the callback bounds the parse instead of buffer.Length, and the
				// body is passed on as raw bytes with no text decoding.
				retc = _msgLibrary.InterpretMessage(buffer, size, out protocol, out slapID, out commandType, out dataLength, out receiveData);

				// 待ち受けたデータを通知
				OnSetReceiveData(new SetReceivedDataEventArgs(Convert.ToInt32(commandType), receiveData));

			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				_loggingNet.Error(String.Format("OnMcuReceive (methodName={0}) (ex.ToString()={1})", methodName,ex.ToString()));
			}
		}
		#endregion OnMcuReceive

		#region OnMcuSend
		/// <summary>
		/// MCUサーバ送信通知を受信した際に呼び出されます。
		/// </summary>
		/// <param name="channel">トンネルのハンドラ</param>
		/// <param name="status">送信結果</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuSend(IntPtr channel, int status, int errorcode)
		{

		}

		/// <summary>
		/// 送信可能通知を受信した際に呼び出されます。
		/// </summary>
		public void OnMcuSendReady()
		{
			// ユーザアプリケーションにMCU送信可能を通知
			OnSetSendReady(new EventArgs());
		}
		#endregion OnMcuSend

		#region OnMcuListen
		/// <summary>
		/// MCUサーバからリッスンの応答があったら通知します。
		/// </summary>
		/// <param name="channel">トンネルのハンドラ</param>
		/// <param name="status">接続状態</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuListen(IntPtr channel, int status, int errorcode)
		{
			// Only status 1 counts as a successful listen; every other value, including 0, is
			// logged as a failure with the error code in hex.
			switch(status)
			{
				case 1:
				{
					// ＧＭにログイン完了通知(CMD_LOGIN_OK_NOTICE)を送信
					byte[]	data				= null;
					uint	size				= 0;

					try
					{
						// ログイン応答作成
						data						=		_msgLibrary.ShiftJISGenerateMessage((byte)'S', RTCPDUs_Define.SLAPID_SYSTEM, RTCPDUs_Define.SS_STARTUPSVSLAPIND, String.Empty);

						// サイズ取得
						_msgLibrary.GetMessageSize(data, out size);

						// The GM is told the server has started before the application's SetBoot
						// handlers run; if building or sending the notice throws, SetBoot is not
						// raised.
						_loggingNet.Information("OnMcuListen (Notice start to GM)");
						// GM向けに送信
						_serverTransport.SocketSend(data, size);
						_loggingNet.Information("OnMcuListen end");

						// Boot処理開始
						OnSetBoot(new EventArgs());
					}
					catch (Exception ex)
					{
						string   methodName = String.Empty;

						MethodBase methodBase = ex.TargetSite;
						if(methodBase != null)
						{
							methodName = methodBase.Name;
						}
						_loggingNet.Error(String.Format("OnMcuListen (methodName={0}) (ex.ToString()={1})", methodName,ex.ToString()));
					}
				}
					break;

				default:
					_loggingNet.Error(String.Format("OnMcuListen (ログインの待ち受けに失敗しました errorcode[{0:X8}])", errorcode));
					break;
			}
			return;
		}
		#endregion OnMcuListen

		#region OnMcuLoginRequest
		/// <summary>
		/// ログインの要求を受信した際に呼び出されます。
		/// </summary>
		/// <param name="channel">トンネルのハンドラ</param>
		/// <param name="userID">ユーザのハンドラ</param>
		/// <param name="circuitID">サーキットのハンドラ</param>
		/// <param name="onetimePasswd">ワンタイムパスワード</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuLoginRequest(IntPtr channel, string userID, string circuitID, string onetimePasswd, int errorcode)
		{
			// ログ出力
			_loggingNet.Information("OnMcuLoginRequest (MCU_ACCEPT_ACCEPT)");


			// ログイン要求を受け入れる
			_serverTransport.McuAccept(userID, circuitID, 2, channel);
					// メンバ変数にチャンネルハンドラを保存
			_Channel	=	channel;
		}
		#endregion OnMcuLoginRequest

		#region OnMcuLogoutNotification
		/// <summary>
		/// ログアウトの通知を受信した際に呼び出されます。
		/// </summary>
		/// <param name="channel">チャネルのハンドラ</param>
		/// <param name="userID">ユーザのハンドラ</param>
		/// <param name="circuitID">サーキットのハンドラ</param>
		/// <param name="status">退室状態</param>
		/// <param name="errorcode">エラーコード（実装依存）</param>
		public void OnMcuLogoutNotification(IntPtr channel, string userID, string circuitID, int status, int errorcode)
		{
			// 退室完了時にAnswerを返却する
			if ( status == 1 )
			{
				// ログアウトの応答
				_serverTransport.McuLogoutAnswer(channel, userID, circuitID);
			}
		}
		#endregion OnMcuLogoutNotification

		#endregion MCU間通信
        
		#region メインメッセージ送信
		/// <summary>
		/// メインメッセージをMCU経由で送信します。
		/// </summary>
		/// <param name="address">宛先（未使用)</param>
		/// <param name="except">除外宛先（配列、NULLで省略）</param>
		/// <param name="commandID">コマンド識別番号</param>
		/// <param name="messageData">送信するCSV形式のパラメタ文字列、またはバイナリデータ</param>
		/// <remarks>
		/// アプリケーション毎に加工したCSVパラメタ文字列、
		/// またはバイナリデータをデータ部にセットして送信する。
		/// </remarks>
        public MCUSendStatus McuSendMessage(string[] address, string[] except, int commandID, string messageData)
		{
			// Stays Send_NG if building or sending the frame throws, so callers see a failure
			// status instead of an exception.
			MCUSendStatus			returnCode			= MCUSendStatus.Send_NG;
			// The frame is built with UnicodeGenerateMessage, unlike the Shift_JIS frames sent to
			// the GM, and the full array length is passed on as the size.
			byte[]					sendData			= null;

			try
			{
				// 電文生成
				sendData					=		_msgLibrary.UnicodeGenerateMessage((byte)'S', this._slapID, Convert.ToUInt32(commandID), messageData);

				// 送信
				returnCode					=		McuSend(address, except, Convert.ToUInt32(sendData.Length), sendData);
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				_loggingNet.Error(String.Format("McuSendMessage (_groupID:{0}) (_slapID:{1}) (commandID:{2}) (methodName:{3}) (ex.ToString():{4})",_groupID ,_slapID ,commandID ,methodName ,ex.ToString()));
			}
			// This debug line is written whether or not the send succeeded.
			_loggingNet.Debug(String.Format("McuSendMessage (_groupID:{0}) (_slapID:{1}) (commandID:{2})",_groupID ,_slapID ,commandID));
			return returnCode;
		}
	
		/// <summary>
		/// メインメッセージをMCU経由で送信します。
		/// </summary>
		/// <param name="address">宛先（未使用)</param>
		/// <param name="except">除外宛先（配列、NULLで省略）</param>
		/// <param name="commandID">コマンド識別番号</param>
		/// <param name="sendData">送信データのバイト配列</param>
		/// <remarks>
		/// アプリケーションが作成したバイナリデータをデータ部にセットして送信する。
		/// </remarks>
        public MCUSendStatus McuSendMessage_Byte(string[] address, string[] except, int commandID, byte[] sendData)
		{
			MCUSendStatus			returnCode			= MCUSendStatus.Send_NG;
			// The caller's bytes become the frame body unchanged, with their length as the body
			// length; a null sendData throws inside the try and ends as Send_NG.
			byte[]					sendSvData			= null;

			try
			{
				// 電文生成
				sendSvData					=		_msgLibrary.GenerateMessage((byte)'S', this._slapID, Convert.ToUInt32(commandID), Convert.ToUInt32(sendData.Length), sendData);

				// 送信
				returnCode					=		McuSend(address, except, Convert.ToUInt32(sendSvData.Length), sendSvData);
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;

				MethodBase methodBase = ex.TargetSite;
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				_loggingNet.Error(String.Format("McuSendMessage_Byte (_meetingID:{0}) (_slapID:{1}) (method:{2}) (methodName:{3}) (ex.ToString():{4})",_groupID ,_slapID ,commandID,methodName ,ex.ToString()));
			}
			_loggingNet.Debug(String.Format("McuSendMessage_Byte (_meetingID:{0}) (_slapID:{1}) (method:{2})",_groupID ,_slapID ,commandID));
            return returnCode;
		}

		/// <summary>
		/// メインメッセージをMCU経由で送信します。
		/// </summary>
		/// <param name="address">宛先（未使用)</param>
		/// <param name="except">除外宛先（配列、NULLで省略）</param>
		/// <param name="dataSize">送信するデータのバイトサイズ</param>
		/// <param name="data">送信するデータ</param>
        private MCUSendStatus McuSend(string[] address, string[] except, uint dataSize, byte[] data)
		{
            MCUSendStatus returnCode = MCUSendStatus.Send_NG;
            // Sends on the channel saved at login, and passes address and except to the transport
            // unchanged.
            int result = _serverTransport.McuSend(_Channel, address, except, dataSize, data);
            // A result of 0 maps to Send_OK and -266985185 maps to Send_Busy; every other result
            // is Send_NG.
            switch (result)
            {
                case 0:
                    returnCode = MCUSendStatus.Send_OK;
                    break;
                case -266985185:
                    returnCode = MCUSendStatus.Send_Busy;
                    break;
                default:
                    returnCode = MCUSendStatus.Send_NG;
                    break;
            }
            return returnCode;
		}
        #endregion メインメッセージ送信
     
		/// <summary>
		/// メインメッセージをＧＭ経由（ＡＰ―ＧＭ間ＴＣＰ接続）で送信します。
		/// </summary>
		/// <param name="commandID">コマンド識別番号</param>
		/// <param name="messageData">送信するパラメタ文字列</param>
		public void GMSendMessage(int commandID, string messageData)
		{
			byte[]	data				= null;
			uint	size				= 0;

			// Goes over the GM TCP socket rather than the MCU, with the text encoded as Shift_JIS
			// and SLAPID_SYSTEM as the sender, the same framing the handshake messages use.
			try
			{
				// 電文生成
				// String型データはShift JIS形式でバイナリ化する
				data						=		_msgLibrary.ShiftJISGenerateMessage((byte)'S', RTCPDUs_Define.SLAPID_SYSTEM, Convert.ToUInt32(commandID), messageData);

				// サイズ取得
				_msgLibrary.GetMessageSize(data, out size);

				// GMに送信
				_serverTransport.SocketSend(data, size);
			}
			catch (Exception ex)
			{
				string   methodName = String.Empty;
				MethodBase methodBase = ex.TargetSite;
				
				if(methodBase != null)
				{
					methodName = methodBase.Name;
				}
				_loggingNet.Error(String.Format("GMSendMessage (commandID:{0}) (methodName:{1}) (ex.ToString():{2})",commandID ,methodName ,ex.ToString()));
			}
		    return;
		}
	}
}
