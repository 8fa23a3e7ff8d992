/*
 * Connects a client container to an MCU transport and relays traffic between them. InitStart
 * creates the transport and two wait events, then asks the container for an initial-data table.
 * ProcessSLAPInitDataRsp parses that table into connection fields and calls InitMCU to start the
 * connection. The transport reports progress through the OnMcu* callbacks: a successful connection
 * triggers a login, and a successful login raises SetBoot and notifies the container. Incoming
 * messages are decoded and raised as SetReceiveData, and outgoing payloads are wrapped by the
 * message library before McuSend. ProcessTerminateAp logs out and closes the connection, blocking
 * on events that OnMcuLogout and OnMcuCloseConnection set.
 */
using System;
using CALTETIX.Rtc.RtcFoundationNet;
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Rtc.RtcLoggingNet;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcApSdk {
		/// <summary>
		/// Implements ClientCallbackInterface because InitStart passes this instance into
		/// ClientTransport, which then calls the public OnMcu* methods below.
		/// </summary>
		internal class ClientFoundation: ClientCallbackInterface , IDisposable{

				#region 定数定義
				/// <summary>
				/// Milliseconds each wait in McuLogout may block: one wait for the logout callback
				/// and one for the close callback, so a full teardown can block for about 20
				/// seconds.
				/// </summary>
				private const int OnLogout_TimeOut = 10000;
				#endregion

				#region 変数定義

				/// <summary>
				/// Builds outgoing messages in McuSendMessage and McuSendMessage_Byte, and parses
				/// incoming buffers in OnMcuReceive.
				/// </summary>
				MsgLibrary _msgLibrary = new MsgLibrary();
				/// <summary>
				/// Stays null until the first InitStart, so McuSend and McuLogout need InitStart to
				/// have run first.
				/// </summary>
				private ClientTransport _clientTransport ;

				/// <summary>
				/// Filled from the UserID field of the initial data and sent with every McuLogin
				/// call; exposed read-only through UserID.
				/// </summary>
				private String _userID = String.Empty;
				/// <summary>
				/// InitStart sets this to the caller's id for the initial-data request, then
				/// ProcessSLAPInitDataRsp replaces it with the table's SLAPID; outgoing messages
				/// use the replaced value.
				/// </summary>
				private String _slapID = String.Empty;

				/// <summary>
				/// MCU情報(初期データ内容)
				/// </summary>
				private RtcClCntnr _rtcClCntnrCS;
				/// <summary>
				/// These connection parameters stay empty or zero until ProcessSLAPInitDataRsp
				/// fills them; InitMCU and both McuLogin calls read them.
				/// </summary>
				private String _mcuIPAddress = String.Empty;
				private uint _mcuPort = 0;
				private String _meetingID = String.Empty;
				private String _serverID = String.Empty;
				private String _sessionID = String.Empty;
				private String _media = String.Empty;
				private LoggingNet _loggingNet;
				private String _localAddress = String.Empty;
				/// <summary>
				/// Set from the Protocol field, then overwritten by the descriptor that
				/// OnMcuCreateConnection reports.
				/// </summary>
				private uint _descriptor = 0;
				private uint _channelID = 0;
				private uint _timeout = 0;
				private uint _localPortMin = 0;
				private uint _localPortMax = 0;
				/// <summary>
				/// Recorded when a connect or reconnect succeeds; McuLogout and Dispose pass it to
				/// McuCloseConnection.
				/// </summary>
				private IntPtr _mcuConnectHandle = IntPtr.Zero;
				/// <summary>
				/// Returned by McuLogin and used by McuSend and McuLogout; it stays IntPtr.Zero
				/// until a login request has been issued.
				/// </summary>
				private IntPtr _mcuLoginHandle = IntPtr.Zero;
				/// <summary>
				/// Set by successful connect and reconnect callbacks; only McuLogout clears this
				/// flag and _isMcuLogin.
				/// </summary>
				private bool _isMcuConnected = false;
				private bool _isMcuLogin = false;
				/// <summary>
				/// Created once in InitStart and reused; McuLogout resets each event and waits on
				/// it, and the matching callback sets it.
				/// </summary>
				private ManualResetEvent _logoutEvent = null;
				private ManualResetEvent _closeEvent = null;
				/// <summary>
				/// Passed to McuCreateConnection via Convert.ToUInt32, so a negative count throws
				/// OverflowException out of InitMCU.
				/// </summary>
				private int _mcuRetryCount = 0;
				private bool _mcuRetryNotify = false;
				private MCUSendMode _mcuSendMode = 0;
				/// <summary>
				/// Every field is read from row 0, and 14 matches the number of fields
				/// ProcessSLAPInitDataRsp reads.
				/// </summary>
				private int AP_CC_CLSLAPINITDATARSP_ROW= 0;
				private int AP_CC_CLSLAPINITDATARSP_FIELDSIZE = 14;

				//ログ情報
				private string _logFileName = String.Empty;
				/// <summary>
				/// The logger settings below are passed to McuStartLogger only once, inside
				/// InitMCU, so changes made after InitStart do not reach the MCU logger.
				/// </summary>
				private int _logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;	// logger出力レベル
				private int _logBackupHour = 0;		// logger出力ファイルのバックアップ時間
				private int _logSizeMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGSIZEMAX;	// logger出力ファイルの最大サイズ
				private int _logLineMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLINEMAX;	// logger出力ファイルの最大行数
				private bool _logFileMode = true;		// logger出力方式(真：別スレッド、偽：同スレッド)
				private int _logQueueSize = RTCPDUs_Define.RTCLOG_DEFAULT_LOGQUEUESIZE;	// loggerキューのサイズ
				private int _logRetryMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGRETRYMAX;	// loggerキューが最大サイズ以上になった場合の、出力保持しておく最大サイズ

				//他ログ情報
				private string _logFunctionName = "RtcApSdk";
				//送信データログ
				private string _sendSaveFolder = String.Empty;
				private string _sendSaveFileName = String.Empty;

				#endregion

				#region プロパティ
				/// <summary>
				/// Setters take lock(this) but getters read without locking.
				/// </summary>
				public string LogFileName {
						get { return _logFileName; }
						set {
								lock(this) {
										_logFileName = value;
								}
						}
				}
				/// <summary>
				/// Applies the new level to this class's logger immediately; the transport receives
				/// _logLevel only when InitStart first creates it.
				/// </summary>
				public int LogLevel {
						get { return _logLevel; }
						set {
								lock(this) {
										_logLevel = value;
								}
								_loggingNet.SetoutLevel(value);
						}
				}
				public int LogBackupHour {
						get { return _logBackupHour; }
						set {
								lock(this) {
										_logBackupHour = value;
								}
						}
				}
				public int LogSizeMax {
						get { return _logSizeMax; }
						set {
								lock(this) {
										_logSizeMax = value;
								}
						}
				}
				public int LogLineMax {
						get { return _logLineMax; }
						set {
								lock(this) {
										_logLineMax = value;
								}
						}
				}
				public bool LogFileMode {
						get { return _logFileMode; }
						set {
								lock(this) {
										_logFileMode = value;
								}
						}
				}
				public int LogQueueSize {
						get { return _logQueueSize; }
						set {
								lock(this) {
										_logQueueSize = value;
								}
						}
				}
				public int LogRetryMax {
						get { return _logRetryMax; }
						set {
								lock(this) {
										_logRetryMax = value;
								}
						}
				}
				/// <summary>
				/// Read only when InitMCU calls McuCreateConnection, so set it before InitStart.
				/// </summary>
				public int McuRetryCount {
						get { return _mcuRetryCount; }
						set {
								lock(this) {
										_mcuRetryCount = value;
								}
						}
				}
				public bool McuRetryNotify {
						get { return _mcuRetryNotify; }
						set {
								lock(this) {
										_mcuRetryNotify = value;
								}
						}
				}
				public string ServerID {
						get { return _serverID; }
				}
				public string UserID {
						get { return _userID; }
				}
				/// <summary>
				/// Takes effect on this logger at once; the transport receives the name only at
				/// creation, and only when it differs from "RtcApSdk".
				/// </summary>
				public string LogFunctionName {
						get { return _logFunctionName; }
						set {
								_loggingNet.SetfunctionName(value);
								_logFunctionName = value;
						}
				}
				/// <summary>
				/// Copied to the transport only at creation and only when not empty; the same holds
				/// for SendSaveFileName.
				/// </summary>
				public string SendSaveFolder {
						get { return _sendSaveFolder; }
						set { _sendSaveFolder = value; }
				}
				public string SendSaveFileName {
						get { return _sendSaveFileName; }
						set { _sendSaveFileName = value; }
				}
				#endregion
				/// <summary>
				/// SetBoot fires after login succeeds, SetError after a failed connection,
				/// SetReceiveData per decoded message, and SetSendReady when the transport calls
				/// OnMcuSendReady.
				/// </summary>
				internal delegate void SetBootEventHandler(object sender, EventArgs e);
				internal delegate void SetErrorEventHandler(object sender, ClientErrorEventArgs e);
				internal delegate void SetReceivedDataEventHandler(object sender, SetReceivedDataEventArgs e);
				/// <summary>
				/// 共有送信制御ストップ解除応答通知N=iに対するハンドラー
				/// </summary>
				/// <param name="sender">通知発信源</param>
				/// <param name="e">メッセージイベント引数</param>
				internal delegate void SetSendReadyEventHandler(object sender, EventArgs e);

				public event SetBootEventHandler SetBoot;
				public event SetErrorEventHandler SetError;
				public event SetReceivedDataEventHandler SetReceiveData;
				public event SetSendReadyEventHandler SetSendReady;

				/// <summary>
				/// Each raiser checks for subscribers first, so raising an event nobody handles
				/// does nothing.
				/// </summary>
				private void OnSetBoot(EventArgs e) {
						if( SetBoot != null ) {
								SetBoot(this, e);
						}
				}
				private void OnSetError(ClientErrorEventArgs e) {
						if( SetError != null ) {
								SetError(this, e);
						}
				}
				private void OnSetReceiveData(SetReceivedDataEventArgs e) {
						if( SetReceiveData != null ) {
								SetReceiveData(this, e);
						}
				}
				private void OnSetSendReady(EventArgs e) {
						if( SetSendReady != null ) {
								SetSendReady(this, e);
						}
				}
				/// <summary>
				/// Carries the command id and payload from OnMcuReceive; the array is stored as
				/// passed, not copied.
				/// </summary>
				internal class SetReceivedDataEventArgs: EventArgs {
						public int CommandID {
								get
								{
										return _commandID;
								}
						}
						public byte[] ReceivedData {
								get
								{
										return _receivedData;
								}
						}

						int _commandID = 0;
						byte [] _receivedData = null;
						public SetReceivedDataEventArgs( int commandID , byte[] reveivedData) {
								_commandID = commandID;
								_receivedData = reveivedData;
						}
				}

				// コンストラクタ
				public ClientFoundation(string logFileName, MCUSendMode mcuSendMode) {

						// MCUクライアントトランスポート
						_clientTransport = null;
						// The transport and wait events are built later in InitStart, so a new
						// instance only has its logger ready.
						_isMcuConnected = false;
						_isMcuLogin = false;
						_logoutEvent = null;
						_closeEvent = null;

						_logFileName = logFileName;
						_mcuSendMode = mcuSendMode;

						// This logger is tagged with the "RtcApSdk" function name; LogFunctionName
						// can change the tag later.
						_loggingNet = new LoggingNet(logFileName);
						_loggingNet.SetfunctionName("RtcApSdk");
						_loggingNet.SetfileName("ClientFoundation.cs");

				}

				// Dispose()でインスタンスが解放された時に走る処理
				public void Dispose() {
						// When logged in, closes the connection directly with the transport close
						// timeout and does not wait for OnMcuCloseConnection; ProcessTerminateAp
						// is the path that logs out and waits.
						if(_isMcuLogin) {
								//ログインしていたら切断する
								_clientTransport.McuCloseConnection(_mcuConnectHandle, RTCPDUs_Define.MCU_CLOSECONNECTION_TIMEOUT);
						}
						if(_clientTransport != null ) {
								_clientTransport.Dispose();
						}

						if(_logoutEvent != null) {
								_logoutEvent.Close();
								_logoutEvent = null;
						}

						if(_closeEvent != null) {
								_closeEvent.Close();
								_closeEvent = null;
						}
						GC.SuppressFinalize(this);
				}
				#region メイン処理
				/// <summary>
				/// 初期化処理
				/// </summary>
				/// <param name="rtcClCntnrCS">RtcClCntnr?</param>
				/// <param name="slapID">クライアントSLAPPID?</param>
				public void InitStart(RtcClCntnr rtcClCntnrCS, string slapID){
						// The container must be set before the initial-data request, because
						// SendCCClSLAPInitdataReq and later callbacks call into it.
						_rtcClCntnrCS = rtcClCntnrCS;
						_slapID = slapID;

						// MCUクライアントトランスポート
						if (_clientTransport == null) {
								// The transport is built only on the first call; later calls reuse
								// it, so log settings changed afterwards are not copied again.
								_clientTransport = new ClientTransport(this, _logFileName, (RtcFoundationNet.MCUSendMode)_mcuSendMode);
								_clientTransport.LogLevel = _logLevel;
								if(!_logFunctionName.Equals("RtcApSdk")){
										_clientTransport.LogFunctionName = _logFunctionName;
								}
								if(_sendSaveFolder != String.Empty){
										_clientTransport.SendSaveFolder = _sendSaveFolder;
								}
								if(_sendSaveFileName != String.Empty){
										_clientTransport.SendSaveFileName = _sendSaveFileName;
								}
						}

						// Created once; McuLogout resets them before each wait, so a signal from
						// an earlier teardown cannot satisfy a new wait.
						if(_logoutEvent == null) {
								_logoutEvent = new ManualResetEvent(false);
						}

						if(_closeEvent == null) {
								_closeEvent = new ManualResetEvent(false);
						}

						// The container answers synchronously with the table, and processing it
						// starts the connection. InitStart returns once the connection is
						// requested, not when login completes; SetBoot reports that.
						GenericTable initDataRsp = SendCCClSLAPInitdataReq();
						ProcessSLAPInitDataRsp(initDataRsp);
				}
				#endregion

				#region 要求処理
				/// <summary>
				/// MCU初期化処理
				/// </summary>
				private int InitMCU() {
						// Returns the first nonzero status from initialize or address setup. A
						// logger start failure is only logged. Otherwise the timeout-setting
						// status is returned, and the connection outcome arrives later through
						// OnMcuCreateConnection.
						int result = 0;
						result = _clientTransport.McuInitialize();
						if(result != 0) {
								return result;
						}
						result = _clientTransport.McuStartLogger(
							_logFileName,
							_logLevel,
							_logBackupHour,
							_logSizeMax,
							_logLineMax,
							_logFileMode,
							_logQueueSize,
							_logRetryMax);
						if(result != 0) {
								_loggingNet.Warning("InitMCU (MCUログ初期化に失敗)");
						}
						result = _clientTransport.McuSetConnectionAddress(_descriptor , _localAddress , _localPortMin , _localPortMax , _mcuIPAddress , _mcuPort);
						if(result != 0) {
								return result;
						}
						result = _clientTransport.McuSetConnectionTimeout(_descriptor , _timeout);
						// Connection progress is reported asynchronously to OnMcuCreateConnection
						// and OnMcuReconnectStatus.
						_clientTransport.McuCreateConnection(_descriptor, Convert.ToUInt32(_mcuRetryCount) , _mcuRetryNotify , 0);
						return result;
				}

				/// <summary>
				/// MCU切断処理（MCUログアウト、MCU切断を実行）
				/// </summary>
				private void McuLogout() {
						// Logout must come before close, because the logout uses the login handle
						// over the open connection; each step waits up to OnLogout_TimeOut for its
						// callback.
						try {
								if(_isMcuLogin) {
										// Reset before issuing the request, so only the
										// OnMcuLogout triggered by this logout ends the wait.
										_logoutEvent.Reset();
										//MCUログアウト
										int ret = _clientTransport.McuLogout(_mcuLoginHandle);
										if(ret == 0) {
												_loggingNet.Debug("McuLogout (McuLogout OK)");
												//MCUログアウト指示が正常の場合、OnMcuLogoutが呼び出される
												//OnMcuLogout待ち
												bool signaled = _logoutEvent.WaitOne(OnLogout_TimeOut, false);
												if(signaled) {
														_loggingNet.Debug("McuLogout (OnMcuLogout待ちOK)");
												} else {
														_loggingNet.Warning("McuLogout (OnMcuLogout待ちタイムアウト)");
												}
										} else {
												_loggingNet.Warning(String.Format("McuLogout (McuLogout NG = {0})", ret));
										}
										// Cleared even when the logout call fails or the wait
										// times out, so a second call skips straight to closing.
										_isMcuLogin = false;
								}
								if(_isMcuConnected) {
										// Same reset-then-wait pattern, matched to
										// OnMcuCloseConnection.
										_closeEvent.Reset();
										//MCU切断
										int ret = _clientTransport.McuCloseConnection(_mcuConnectHandle, RTCPDUs_Define.MCU_CLOSECONNECTION_TIMEOUT);
										if(ret == 0) {
												_loggingNet.Debug("McuLogout (McuCloseConnection OK)");
												//MCU切断指示が正常の場合、OnMcuCloseConnectionが呼び出される
												//OnMcuCloseConnection待ち
												bool signaled = _closeEvent.WaitOne(OnLogout_TimeOut, false);
												if(signaled) {
														_loggingNet.Debug("McuLogout (OnMcuCloseConnection待ちOK)");
												} else {
														_loggingNet.Warning("McuLogout (OnMcuCloseConnection待ちタイムアウト)");
												}
										} else {
												_loggingNet.Warning(String.Format("McuLogout (McuCloseConnection NG = {0})", ret));
										}
								}
								// Cleared whether or not a close was attempted, leaving both flags
								// false on normal exit.
								_isMcuConnected = false;
						} catch(Exception ex) {
								String methodName = String.Empty;
								MethodBase mb = ex.TargetSite;
								if(mb != null) {
										methodName = mb.Name;
								}
								//エラーのため処理続行（ログ出力のみ）
								_loggingNet.Warning(String.Format("McuLogout (methodName={0}) (ex.ToString()={1})", methodName, ex.ToString()));
						}
				}

				//[Error]
				//10048 : 指定したアドレスは使用中です。
				//10049 : 指定したアドレスはローカルコンピュータからは利用できません。
				//10047 : 指定したファミリのアドレスはこのソケットでは使用できません。
				//10061 : 接続を試みましたが、強制的に拒否されました。
				//10039 : 宛先アドレスが必要です。
				//10056 : ソケットは既に接続されています。
				//10051 : 現時点では、このホストからネットワークに到達できません。
				//10055 : 利用できるバッファ領域がありません。ソケットは接続できません。
				//10057 : ソケットが接続できません。
				//10038 : 記述子はソケットではなく、ファイルです。
				//10060 : 接続を試みましたが、タイムアウトしました。
				//10014 : 引数 lpSockAddrLenが不正です。
				//10024 : 利用できるファイル記述子がありません。

				/// <summary>
				/// MCUエラーコード判定とログ出力
				/// </summary>
				/// <param name="errorCode">MCUエラーコード</param>
				private void LogOutputMcuErr(int errorCode) {

						// Known socket codes get a specific Fatal message and any other code gets
						// the default one; the code is logged as eight hex digits, e.g. 10061
						// appears as 0x0000274D.
						switch(errorCode) {
								case 10014://引数 lpSockAddrLenが不正です。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (引数 lpSockAddrLenが不正です。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10024://利用できるファイル記述子がありません。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (利用できるファイル記述子がありません。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10048://指定したアドレスは使用中です。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (指定したアドレスは使用中です。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10049://指定したアドレスはローカルコンピュータからは利用できません。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (指定したアドレスはローカルコンピュータからは利用できません。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10047://指定したファミリのアドレスはこのソケットでは使用できません。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (指定したファミリのアドレスはこのソケットでは使用できません。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10061://接続を試みましたが、強制的に拒否されました。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (接続を試みましたが、強制的に拒否されました。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10039://宛先アドレスが必要です。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (宛先アドレスが必要です。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10056://ソケットは既に接続されています。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (ソケットは既に接続されています。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10051://現時点では、このホストからネットワークに到達できません。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (現時点では、このホストからネットワークに到達できません。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10055://利用できるバッファ領域がありません。ソケットは接続できません。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (利用できるバッファ領域がありません。ソケットは接続できません。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10057://ソケットが接続できません。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (ソケットが接続できません。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10038://記述子はソケットではなく、ファイルです。
									  _loggingNet.Fatal(String.Format("LogOutputMcuErr (記述子はソケットではなく、ファイルです。) (errorCode=0x{0:X8})", errorCode));
										break;
								case 10060://接続を試みましたが、タイムアウトしました。
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (接続を試みましたが、タイムアウトしました。) (errorCode=0x{0:X8})", errorCode));
										break;
								default://対応無以外
										_loggingNet.Fatal(String.Format("LogOutputMcuErr (対応していないMCU接続ステータス情報を受け取りました。) (errorCode=0x{0:X8})", errorCode));
										break;
						}
						// Subscribers receive SetError first, then the container is told of the
						// failure with a zero handle.
						OnSetError(new ClientErrorEventArgs(errorCode));
						// 0x00002745 equals 10053 in decimal, the same status value
						// OnMcuCloseConnection forwards in its 10053 branch.
						_rtcClCntnrCS.McuCloseConnectionRsp(
						IntPtr.Zero
						, 0x00002745 //通信異常発生
						, errorCode);
				}

				/// <summary>
				/// MCU接続確立ステータス通知 N=i に対するハンドラー
				/// </summary>
				/// <param name="connection">MCUトランスポートが接続指示の際に発行したAPから生存する接続ハンドルです。　この接続ハンドルは接続確立した時にシステムから払い出された有効な接続ハンドルです。</param>
				/// <param name="status">MCTPの確立処理の結果のステータスです。</param>
				/// <param name="descriptor">MCUトランスポートの接続方式を設定した値です</param>
				/// <param name="errorcode">ソケットエラーを通知します。</param>
				public void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode) {
						// A connect notification arriving while already logged in is logged and
						// ignored, so the existing handles stay in place.
						if(_isMcuLogin) {
								_loggingNet.Error(String.Format("OnMcuCreateConnection (既にMCUにログインしています。) (errorcode={0})", errorcode));
								return;
						}
						// On success the handle and descriptor are recorded before McuLogin,
						// because the login call needs the connection handle; the login outcome
						// arrives later in OnMcuLogin.
						if (status == 0) {
			        _isMcuConnected = true;
							_mcuConnectHandle = connection;
							_descriptor = descriptor;
								//接続した場合、ログインを行います
				        _mcuLoginHandle = _clientTransport.McuLogin(
				          _userID , 
				          _sessionID ,
				          _serverID ,
				          _meetingID ,
				          _channelID ,
				          _media ,
				          _mcuConnectHandle , 
				          _timeout );
								// A zero login handle ends the method with no event raised, while
								// _isMcuConnected stays true.
								if( _mcuLoginHandle == IntPtr.Zero) {
										return;
								}
						} else {
								// A non-zero status means the connection failed; the socket error
								// code is routed through LogOutputMcuErr.
								LogOutputMcuErr(errorcode);
						}
				}

				/// <summary>
				/// MCU切断結果ステータス通知 N=i に対するハンドラー
				/// </summary>
				/// <param name="connection">MCUトランスポートが接続指示の際に発行したAPから生存する接続ハンドルです。　この接続ハンドルは接続確立した時にシステムから払い出された有効な接続ハンドルです。</param>
				/// <param name="status">接続切断結果ステータスです。</param>
				/// <param name="errorcode">Scok_errorを割り当てます。</param>
				public void OnMcuCloseConnection(IntPtr connection, int status, int errorcode) {
						// Signalled before the status is examined, so McuLogout's wait ends on
						// both success and failure.
						if(_closeEvent != null) {
								_closeEvent.Set();
						}

						// Status 0 needs no notification; 10053 and every other nonzero status are
						// both forwarded to the container and differ only in the log text.
						if(status == 0) {

						} else if(status == 10053) {
								_loggingNet.Warning("OnMcuCloseConnection (再接続に失敗しました。クラコンへ通知します。)");
								_rtcClCntnrCS.McuCloseConnectionRsp(
									connection
								, status //再接続に失敗しました
								, errorcode);
						} else {
								_loggingNet.Warning(String.Format("OnMcuCloseConnection (MCUの切断に失敗しました。想定外のステータス) (status=[{0}])", status));
								_rtcClCntnrCS.McuCloseConnectionRsp(
									connection
								, status
								, errorcode);
						}

				}

				/// <summary>
				/// MCU再接続ステータス通知 N=i に対するハンドラー
				/// </summary>
				/// <param name="connection">MCUトランスポートが接続指示の際に発行したAPから生存する接続ハンドルです。　この接続ハンドルは接続確立した時にシステムから払い出された有効な接続ハンドルです。</param>
				/// <param name="status">MCUの再接続結果のステータスが設定されます。</param>
				/// <param name="errorcode">Win_errorを設定して発行します。errnoの値</param>
				public void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode) {
						// Returns at once while _isMcuLogin is set; only McuLogout clears that
						// flag.
						if(_isMcuLogin) {
								return;
						}
						// On success, logs in again with the stored parameters; unlike
						// OnMcuCreateConnection, the descriptor is not updated, and a nonzero
						// status does nothing.
						if (status == 0) {
								_isMcuConnected = true;
								_mcuConnectHandle = connection;

								_mcuLoginHandle = _clientTransport.McuLogin(
								  _userID ,
								  _sessionID ,
								  _serverID ,
								  _meetingID ,
								  _channelID ,
								  _media ,
								  _mcuConnectHandle ,
								  _timeout );
						}
				}

				/// <summary>
				/// メッセージ受信時のハンドラー
				/// </summary>
				/// <param name="userID">自分のユーザーID、自分から送信したのか、他人から受信したのか区別する</param>
				/// <param name="buffer">受信データのバイナリデータ</param>
				/// <param name="size">受信データのデータサイズ</param>
				/// <param name="errorcode"></param>
				public void OnMcuReceive(string userID, byte[] buffer, uint size, int errorcode) {
						// Only a buffer the message library can interpret raises SetReceiveData.
						// Only its command id and payload are passed on, and a command id above
						// int.MaxValue makes Convert.ToInt32 throw.
						_loggingNet.Debug(String.Format("OnMcuReceive (受信イベント発生) (size=[{0}])", size));

						byte messageType=0;
						string slapID=null;
						uint commandID=0;
						uint dataSize=0;
						byte[] commandData = null;
						if(_msgLibrary.InterpretMessage(buffer , size , out messageType , out slapID , out commandID , out dataSize , out commandData)) {
								OnSetReceiveData(new SetReceivedDataEventArgs(Convert.ToInt32(commandID), commandData));
						}
				}


				/// <summary>
				/// メッセージ送信時のハンドラー
				/// </summary>
				/// <param name="channel">MCUトランスポートが接続指示の際に発行する接続ハンドルです</param>
				/// <param name="status">MCU送信処理の結果のステータスです</param>
				/// <param name="errorcode">Win_errorを設定して発行します</param>
				public void OnMcuSend(IntPtr channel, int status, int errorcode) {
				}


				/// <summary>
				/// メッセージ送信制御情報の解除通知
				/// </summary>
				public void OnMcuSendReady() {
						// Forwards the transport's send-ready notice to SetSendReady subscribers
						// with empty arguments.
						OnSetSendReady(new EventArgs());
				}

				/// <summary>
				/// MCUログイン結果通知
				/// </summary>
				/// <param name="channel"></param>
				/// <param name="status"></param>
				/// <param name="errorcode"></param>
				public void OnMcuLogin(IntPtr channel, int status, int errorcode) {
						// Statuses 1 and 2 both count as success: the flag is set before SetBoot
						// so handlers see a logged-in state, then the container gets the startup
						// notice. Statuses 3, 4 and others are only logged; no SetError is raised.
						switch(status) {
								case 1:
								case 2:
										_loggingNet.Information("OnMcuLogin");
										_isMcuLogin = true;
										OnSetBoot(new EventArgs());
										SendCCStartupInd();
										break;
								case 3:
										_loggingNet.Error(String.Format("OnMcuLogin (MCUログインを拒否されました。) (errorcode={0})", errorcode));
										break;
								case 4:
										_loggingNet.Error(String.Format("OnMcuLogin (MCUログインをタイムアウトしました。) (errorcode={0})", errorcode));
										break;
								default:
										_loggingNet.Error(String.Format("OnMcuLogin (MCUログインに失敗しました。（原因不明）) (errorcode={0})", errorcode));
										break;
						}
				}

				/// <summary>
				/// MCU ログアウト結果通知
				/// </summary>
				/// <param name="channel">MCUトランスポートが取得した、MCU接続管理に宣言した"mcu_channel_info"のポインタです　この構造体はライブラリのイニシアルセクションにて獲得され、MCU接続確立にて設定されたコネクションハンドルとともに保持整備されています　※Mcu_LoginのloginHandle、Mcu_LogoutのMcuConnectionHandleとは別物</param>
				/// <param name="status">ログアウトの正常終了 RtcMcuTp_2.5.2に準ずる</param>
				/// <param name="errorcode">ソケットエラーを通知する場合に使用されます。</param>
				public void OnMcuLogout(IntPtr channel, int status, int errorcode) {
						// Statuses 1 and 2 are logged as failures and anything else as success,
						// but the event is set in every case so McuLogout stops waiting.
						if(status == 1) {
								_loggingNet.Warning("OnMcuLogout (MCUログアウトに失敗しました。（リスン側がアボート）)");
						} else if(status == 2) {
								_loggingNet.Warning("OnMcuLogout (MCUログアウトに失敗しました。（回線切断のためのログアウト）)");
						} else {
								_loggingNet.Information("OnMcuLogout");
						}
						if(_logoutEvent != null) {
								_logoutEvent.Set();
						}
				}
				#endregion

				#region MCU送受信処理
				/// <summary>
				/// MCU経由でメッセージ送信を行う（byte[]指定無し版）
				/// </summary>
				/// <param name="address">送信先配列</param>
				/// <param name="except">送信除外先配列</param>
				/// <param name="commandID">コマンドID</param>
				/// <param name="messageData">メッセージデータ</param>
				/// <returns></returns>
				public MCUSendStatus McuSendMessage(string[] address, string[] except, int commandID, string messageData) {
						// Stays Send_NG if building or sending throws. For example, a negative
						// commandID makes Convert.ToUInt32 throw, which is caught and logged.
						MCUSendStatus result = MCUSendStatus.Send_NG;
						byte[] bNextMessageData = null;
						try {
										bNextMessageData = _msgLibrary.UnicodeGenerateMessage(
											Convert.ToByte('C'),
											_slapID,
											Convert.ToUInt32(commandID),
											messageData);
								// The size given to the transport is the length of the whole built
								// message, not of messageData.
								result = McuSend(address , except , Convert.ToUInt32(bNextMessageData.Length) , bNextMessageData);

						} catch(Exception ex) {
								String methodName = String.Empty;
								MethodBase mb = ex.TargetSite;
								if(mb != null) {
										methodName = mb.Name;
								}
								_loggingNet.Error(String.Format("McuSendMessage (_meetingID:{0}) (_slapID:{1}) (commandID:{2}) (methodName:{3}) (ex.ToString():{4})",
									_meetingID, _slapID, commandID, methodName, ex.ToString()));
						}
						//正常、異常問わずログ出力（デバッグ用）
						_loggingNet.Debug(String.Format("McuSendMessage (_meetingID:{0}) (_slapID:{1}) (commandID:{2})", _meetingID, _slapID, commandID));
						return result;
				}

				/// <summary>
				/// MCU経由でメッセージ送信を行う（byte[]指定あり版）
				/// </summary>
				/// <param name="address">送信先配列</param>
				/// <param name="except">送信除外先配列</param>
				/// <param name="commandID">コマンドID</param>
				/// <param name="sendData">送信データ</param>
				/// <returns></returns>
				public MCUSendStatus McuSendMessage_Byte(string[] address, string[] except, int commandID, byte[] sendData) {
						MCUSendStatus result = MCUSendStatus.Send_NG;
						byte[] bNextMessageData = null;
						try {
										// Unlike McuSendMessage, the payload length is passed
										// explicitly; a null sendData throws on .Length, and the
										// catch turns that into Send_NG.
										bNextMessageData = _msgLibrary.GenerateMessage(
											Convert.ToByte('C'),
											_slapID,
											Convert.ToUInt32(commandID),
											Convert.ToUInt32(sendData.Length),
											sendData);
								result = McuSend(address , except , Convert.ToUInt32(bNextMessageData.Length) , bNextMessageData);
						} catch(Exception ex) {
								String methodName = String.Empty;
								MethodBase mb = ex.TargetSite;
								if(mb != null) {
										methodName = mb.Name;
								}
								_loggingNet.Error(String.Format("McuSendMessage_Byte (_meetingID:{0}) (_slapID:{1}) (commandID:{2}) (methodName:{3}) (ex.ToString():{4})",
									_meetingID, _slapID, commandID, methodName, ex.ToString()));
						}
						//正常、異常問わずログ出力（デバッグ用）
						_loggingNet.Debug(String.Format("McuSendMessage_Byte (_meetingID:{0}) (_slapID:{1}) (commandID:{2})", _meetingID, _slapID, commandID));
						return result;
				}


				/// <summary>
				/// MCU経由でメッセージ送信を行う（処理会わせ）
				/// </summary>
				/// <param name="address">送信先配列</param>
				/// <param name="except">送信除外先配列</param>
				/// <param name="dataSize">送信データサイズ</param>
				/// <param name="data">送信データ</param>
				private MCUSendStatus McuSend(string[] address, string[] except, uint dataSize, byte[] data) {
						// Sends with the login handle, so sending before McuLogin returns a handle
						// passes IntPtr.Zero.
						MCUSendStatus result = MCUSendStatus.Send_NG;
						int status = _clientTransport.McuSend(
							_mcuLoginHandle ,
							address ,
							except ,
							dataSize ,
							data );
						// Only 0 is Send_OK; the single code -266985185 maps to Send_Busy, and
						// every other status is Send_NG.
						switch(status) {
								case 0://正常
										result = MCUSendStatus.Send_OK;
										break;
								case -266985185://送信不可
										result = MCUSendStatus.Send_Busy;
										break;
								default:
										result = MCUSendStatus.Send_NG;
										break;
						}
						return result;
				}
				#endregion

				#region MCUメッセージ送信処理
				/// <summary>
				/// クライアントSLAP初期データ要求メッセージ送信処理
				/// </summary>
				private GenericTable SendCCClSLAPInitdataReq() {
						_loggingNet.Debug("SendCCClSLAPInitdataReq (【AP】クライアントSLAP初期データ要求送信)");
						// The container returns the initial-data table directly, which InitStart
						// hands to ProcessSLAPInitDataRsp.
						return _rtcClCntnrCS.OnCCSlapInitDataReq(_slapID);
				}


				/// <summary>
				/// クライアントSLAP起動完了通知メッセージ送信処理
				/// </summary>
				private void SendCCStartupInd() {
						// Called from OnMcuLogin only after _isMcuLogin is set and SetBoot has
						// been raised.
						_loggingNet.Debug("SendCCStartupInd (【AP】クライアントSLAP起動完了通知)");
						_rtcClCntnrCS.OnCCStartupClSLAPInd(_slapID);
				}
				#endregion

				#region 初期データ設定
				/// <summary>
				/// クライアントSLAP初期データ応答メッセージ処理
				/// </summary>
				/// <param name="initDataRsp">クライアントSLAP初期データ応答</param>
				public void ProcessSLAPInitDataRsp(GenericTable initDataRsp) {
						// A wrong field count is logged, but every field is still read.
						// UInt32.Parse throws on empty, non-numeric, negative or oversized text
						// (e.g. "-1" gives OverflowException), which aborts before InitMCU runs.
						if(initDataRsp.GetFieldCount() != AP_CC_CLSLAPINITDATARSP_FIELDSIZE) {
								_loggingNet.Error(String.Format("ProcessSLAPInitDataRsp (クライアントSLAP初期データ応答メッセージが異常です。)"));
						}

						//MCUIPアドレス
						_mcuIPAddress = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "McuIPAddr");

						//MCUポート
						_mcuPort = UInt32.Parse(initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "McuPort"));

						//MCUセッションID
						_sessionID = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "McuSessionID");

						//会議ID
						_meetingID = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "MeetingID");

						//業務サーバID
						_serverID = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "ServerID");

						//自ユーザID
						_userID = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "UserID");

						//メディアタイプ
						_media = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "McuMedia");
          
						//自SLAPID
						_slapID = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "SLAPID");

						//_channelID
						_channelID = UInt32.Parse(initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "ChannelID"));

						//MCUモード（通信方式）
						_descriptor = UInt32.Parse(initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "Protocol"));

						//タイムアウト値
						_timeout = UInt32.Parse(initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "Timeout"));

						//製品ローカルアドレス
						_localAddress = initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "LocalAddress");

						//ローカルポート最小値
						_localPortMin = UInt32.Parse(initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "LocalPortMin"));

						//ローカルポート最大値
						_localPortMax = UInt32.Parse(initDataRsp.GetRecordValue(AP_CC_CLSLAPINITDATARSP_ROW, "LocalPortMax"));

						// All fields are parsed at this point; each value is logged at Debug level
						// before the connection starts.
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_mcuIPAddress={0})", _mcuIPAddress));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_mcuPort={0})", _mcuPort));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_sessionID={0})", _sessionID));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_meetingID={0})", _meetingID));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_serverID={0})", _serverID));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_userID={0})", _userID));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_media={0})", _media));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_slapID={0})", _slapID));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_channelID={0})", _channelID));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_descriptor={0})", _descriptor.ToString()));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_timeout={0})", _timeout.ToString()));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_localAddress={0})", _localAddress));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_localPortMin={0})", _localPortMin.ToString()));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (_localPortMax={0})", _localPortMax.ToString()));
						_loggingNet.Debug(String.Format("ProcessSLAPInitDataRsp (InitMCU)"));

						// Starts the MCU connection; its return status is not used here, and
						// progress arrives through the OnMcu* callbacks.
						InitMCU();
				}
				#endregion
				/// <summary>
				/// Blocks for up to two OnLogout_TimeOut waits and leaves the transport and events
				/// alive; Dispose releases those.
				/// </summary>
				public void ProcessTerminateAp() {
						McuLogout();
				}
        
		}
	}
