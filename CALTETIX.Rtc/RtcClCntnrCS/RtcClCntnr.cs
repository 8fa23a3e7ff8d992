/*
 * Conference container that holds logging, MCU and SLAP settings, keeps client AP instances by
 * SLAP ID, and passes meeting operations and incoming MCU messages to a ClientContainer created in
 * the constructor. Start records the connection parameters once, registers this object's three
 * report methods with the container, initializes the container and then runs the container's
 * InitMcu on a new thread. ReceiveMassage picks one container method for each message code. The
 * methods registered in AddEvent raise the public report events. Helper methods convert between
 * strings, byte arrays and numbers at one character per byte.
 */
using System;
using System.Collections.Generic;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Rtc.RtcApSdk;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// The connection fields start as null, zero or string.Empty, and Start relies on those
    /// starting values to detect a second call.
    /// </summary>
    public class RtcClCntnr : IDisposable
    {
        #region constant
        #region CLAP
        /// <summary>
        /// クライアントＡＰの数
        /// </summary>
        private const int CLIENAP_MAX_COUNT = 16;
        /// <summary>
        /// Args.LAUNCHIP
        /// </summary>
        protected const int Arg_LAUNCHIP = 0;
        /// <summary>
        /// Args.LAUNCHPORT
        /// </summary>
        protected const int Arg_LAUNCHPORT = 1;
        /// <summary>
        /// Args.ONETIMEPASSWORD
        /// </summary>
        protected const int Arg_ONETIMEPASSWORD = 2;
        /// <summary>
        /// Args.SVID
        /// </summary>
        protected const int Arg_SVID = 3;
        /// <summary>
        /// Args.GID
        /// </summary>
        protected const int Arg_GID = 4;
        /// <summary>
        /// Args.USERID
        /// </summary>
        protected const int Arg_USERID = 5;
        /// <summary>
        /// Args.MAX
        /// </summary>
        protected const int Arg_MAX = 6;
        #endregion
        #endregion

        #region mamber
        /// <summary>
        /// ログファイル名
        /// </summary>
        internal string m_fileName = "DataMeeting";
        /// <summary>
        /// ログ出力レベル
        /// </summary>
        internal int m_logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;
        /// <summary>
        /// バックアップログファイルサイズ上限
        /// </summary>
        internal int m_fileSizeMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGSIZEMAX;
        /// <summary>
        /// バックアップログファイル出力行数上限
        /// </summary>
        internal int m_lineNoMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLINEMAX;
        /// <summary>
        /// バックアップログファイル生成周期
        /// </summary>
        internal int m_logBackuphour = 0;
        /// <summary>
        /// ログファイル出力指定
        /// </summary>
        internal bool m_logMode = true;
        /// <summary>
        /// ログ退避キューサイズ
        /// </summary>
        internal int m_queueSizeMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGQUEUESIZE;
        /// <summary>
        /// ログ退避バッファ最大値
        /// </summary>
        internal int m_retryMax = RTCPDUs_Define.RTCLOG_DEFAULT_LOGRETRYMAX;
        /// <summary>
        /// ＭＣＵ接続プロトコル
        /// </summary>
        internal uint m_nMcuProtocol = RTCPDUs_Define.MCU_DEFAULT_PROTOCOL;
        /// <summary>
        /// ＭＣＵタイムアウト監視時間
        /// 50000mSec(50秒)を標準で設定
        /// </summary>
        internal uint m_nMcuTimeout = RTCPDUs_Define.MCU_DEFAULT_TIMEOUT;
        /// <summary>
        /// ＭＣＵ再試行すべき処理数
        /// </summary>
        internal int m_nMcuLoginRetryMax;
        /// <summary>
        /// ＭＣＵ続行要求ダイアログ
        /// </summary>
        internal bool m_bmcuRetryNotify = false;
        /// <summary>
        /// SLAPブートタイムアウト監視時間
        /// 60000mSec(60秒)を標準で設定
        /// </summary>
        internal uint m_nSLAPBootTimeout = RTCPDUs_Define.SLAP_DEFAULT_BOOTTIMEOUT;
        /// <summary>
        /// ワンタイムパスワード
        /// </summary>
        internal string m_strPassword = string.Empty;
        /// <summary>
        /// ＭＣＵサーバＩＰアドレス
        /// </summary>
        internal string m_strMCUIPAddress;
        /// <summary>
        /// ＭＣＵサーバポート番号
        /// </summary>
        internal uint m_nMCUPortNo;
        /// <summary>
        /// 自端末ＩＰアドレス
        /// </summary>
        internal string m_strLocalAddress = string.Empty;
        /// <summary>
        /// ポート番号（最小値）
        /// </summary>
        internal uint m_nLocalPortMin;
        /// <summary>
        /// ポート番号（最大値）
        /// </summary>
        internal uint m_nLocalPortMax;
        /// <summary>
        /// メディア情報
        /// </summary>
        internal string m_strMedia = string.Empty;
        /// <summary>
        /// MCUProxy情報
        /// </summary>
        internal string m_strMCUProxy = string.Empty;
        /// <summary>
        /// ユーザID
        /// </summary>
        internal string m_strUserID;
        /// <summary>
        /// サーバID
        /// </summary>
        internal string m_strServerID;
        /// <summary>
        /// 会議室ID
        /// </summary>
        internal string m_strCommunicationID;
        /// <summary>
        /// ＭＣＵハンドル
        /// </summary>
        internal IntPtr m_hMcuConnection;
        /// <summary>
        /// ＭＣＵ接続プロトコル
        /// </summary>
        internal uint m_nUseMcuProtocol;
        /// <summary>
        /// ＭＣＵ接続IPアドレス
        /// </summary>
        internal string m_strUseMcuAddress;
        /// <summary>
        /// クライアントAP情報リスト
        /// </summary>
        internal System.Collections.Generic.Dictionary<String, CALTETIX.Rtc.RtcApSdk.RtcApSdkClient> clientAp = new System.Collections.Generic.Dictionary<string, CALTETIX.Rtc.RtcApSdk.RtcApSdkClient>();
        /// <summary>
        /// ＭＣＵ接続ポート番号
        /// </summary>
        internal uint m_nUseMcuPort;
        /// <summary>
        /// 会議スレッド
        /// </summary>
        internal System.Threading.Thread m_InitThread;
        #endregion

        #region event
        /// <summary>
        /// 回線連絡状態報告イベント
        /// </summary>
        public event ConnectionStatusEventHandler ConnectionStatusReport;
        /// <summary>
        /// ユーザログイン/ログアウト報告イベント
        /// </summary>
        public event UserLoginOutEventHandler UserLoginOutReport;
        /// <summary>
        /// ユーザリスト報告イベント
        /// </summary>
        public event UserListRspEventHandler UserListRspReport;
        #endregion

        #region pricate
        /// <summary>
        /// ClientContainer
        /// </summary>
        private ClientContainer m_clientcontainer;
        /// <summary>
        /// ロギングNet
        /// </summary>
        private LoggingNet _loggingNet;
        #endregion

        #region property

        #region ログ情報
        /// <summary>
        /// Logファイル名
        /// </summary>
        public string LogFileName
        {
            get
            {
                return m_fileName;
            }
            set
            {
                // Only stores the string; it does not re-create _loggingNet.
                m_fileName = value;
            }
        }
        /// <summary>
        /// ログ出力レベル
        /// </summary>
        public int LogLevel
        {
            get
            {
                return m_logLevel;
            }
            set
            {
                // Applies the level to this object's logger and to the container as well as
                // storing it. The constructor always sets m_clientcontainer, so this setter can
                // run before Start.
                _loggingNet.SetoutLevel(value);
                m_logLevel = value;
                m_clientcontainer.LogLevel = value;
            }
        }
        /// <summary>
        /// バックアップログファイル生成周期
        /// </summary>
        public int LogBackupHour
        {
            get
            {
                // m_logBackuphour starts at 0 rather than at an RTCPDUs_Define default like the
                // other log settings.
                return m_logBackuphour;
            }
            set
            {
                m_logBackuphour = value;
            }
        }
        /// <summary>
        /// バックアップログファイルサイズ上限
        /// </summary>
        public int LogSizeMax
        {
            get
            {
                return m_fileSizeMax;
            }
            set
            {
                // Of the log settings, only this setter takes lock(this). OnCCSlapInitDataReq and
                // OnCCStartupClSLAPInd hold the same lock, so the setter waits while either is
                // inside its container call.
                lock (this)
                {
                    m_fileSizeMax = value;
                }
            }
        }
        /// <summary>
        /// バックアップログファイル出力行数上限
        /// </summary>
        public int LogLineMax
        {
            get
            {
                return m_lineNoMax;
            }
            set
            {
                m_lineNoMax = value;
            }
        }
        /// <summary>
        /// ログファイル出力指定
        /// </summary>
        public bool LogFileMode
        {
            get
            {
                return m_logMode;
            }
            set
            {
                m_logMode = value;
            }
        }
        /// <summary>
        /// ログ退避キューサイズ
        /// </summary>
        public int LogQueueSize
        {
            get
            {
                return m_queueSizeMax;
            }
            set
            {
                m_queueSizeMax = value;
            }
        }
        /// <summary>
        /// ログ退避バッファ最大値
        /// </summary>
        public int LogRetryMax
        {
            get
            {
                return m_retryMax;
            }
            set
            {
                m_retryMax = value;
            }
        }
        #endregion

        #region Mcu
        /// <summary>
        /// ＭＣＵ設定情報
        /// ＭＣＵ再試行すべき処理数
        /// </summary>
        public int McuRetryCount
        {
            get
            {
                // Backed by m_nMcuLoginRetryMax, which has no initializer and so starts at 0.
                return m_nMcuLoginRetryMax;
            }
            set
            {
                m_nMcuLoginRetryMax = value;
            }
        }
        /// <summary>
        /// ＭＣＵ設定情報
        ///ＭＣＵ続行要求ダイアログ
        /// </summary>
        public bool McuRetryNotify
        {
            get
            {
                return m_bmcuRetryNotify;
            }
            set
            {
                m_bmcuRetryNotify = value;
            }
        }

        /// <summary>
        /// ＭＣＵ設定情報
        /// ＭＣＵ接続プロトコルを設定
        /// </summary>
        public uint McuProtocol
        {
            get
            {
                return m_nMcuProtocol;
            }
            set
            {
                m_nMcuProtocol = value;
            }
        }
        /// <summary>
        /// ＭＣＵ設定情報
        /// ＭＣＵ接続タイムアウト時間を設定
        /// </summary>
        public uint McuTimeout
        {
            get
            {
                return m_nMcuTimeout;
            }
            set
            {
                // Stored without range checks, like the other MCU and boot settings.
                m_nMcuTimeout = value;
            }
        }
        /// <summary>
        /// BootTimeout：SLAPブートタイムアウト監視時間の設定、取得処理
        /// </summary>
        public uint BootTimeout
        {
            get
            {
                return m_nSLAPBootTimeout;
            }
            set
            {
                m_nSLAPBootTimeout = value;
            }
        }

        #endregion

        #endregion
        #region constructor

        /// <summary>
        /// 初期処理
        /// </summary>
        public RtcClCntnr(): this("DataMeeting")
        {
           
        }
        /// <summary>
        /// Every public constructor ends here; the parameterless one passes "DataMeeting", which
        /// matches m_fileName's initial value.
        /// </summary>
        public RtcClCntnr(string logFileName)
        {
            // The container is built in the constructor and receives this object, so it exists
            // before any forwarding setter such as LogLevel can be called.
            _loggingNet = new LoggingNet(logFileName);
           _loggingNet.SetfunctionName("RtcClCntnr");
            _loggingNet.SetfileName("RtcClCntnr.cs");
           
            //管理層の作成
            m_clientcontainer = new ClientContainer(this,logFileName);
            //ログ情報の保持
            LogFileName = logFileName;
        }

        #endregion

        #region destructor
        public void Dispose()
        {
            m_clientcontainer.Dispose();
        }
        #endregion

        #region SDK methods


        /// <summary>
        /// 会議に参加する  
        ///  ＳＬＡＰ端末と会社系システム間の通信経路を確立し、所属する会議室に入室します。
        /// </summary>
        /// <param name="MCUIPAddress">MCUサーバIPアドレス</param>
        /// <param name="MCUPortNo">MCUサーバ通信ポート番号</param>
        /// <param name="UserID">ユーザーID</param>
        /// <param name="ServerID">サーバーID</param>
        /// <param name="CommunicationID">会議に割り当てられたID</param>
        /// <param name="Password">ワンタイムパスワード</param>
        /// <param name="localAddress">自端末IP</param>
        /// <param name="localPortMin">ポート番号（最小値）</param>
        /// <param name="localPortMax">ポート番号（最大値）</param>
        public void Start(string MCUIPAddress, UInt32 MCUPortNo, string UserID, string ServerID, string CommunicationID,
            string Password, string localAddress, UInt32 localPortMin, UInt32 localPortMax)
        {
            // The password is masked in the log; all other arguments are written as given.
            _loggingNet.Information("Start (IN MCUIPAddress="+MCUIPAddress+")("+
                "MCUPortNo=" + MCUPortNo + ")(" +
                "UserID=" + UserID + ")("+
                "ServerID=" + ServerID + ")(" +
                "CommunicationID=" + CommunicationID + ")("+
                "Password=*****)("+
                "localAddress=" + localAddress + ")(" +
                "localPortMin=" + localPortMin + ")(" +
                "localPortMax=" + localPortMax + ")");

            // Each parameter is checked and stored in turn, and the method logs and returns at the
            // first field that already holds a value. If the first call passed a non-null address,
            // a second call stops at this check and nothing after it runs again.
            if (m_strMCUIPAddress != null)
            {
                _loggingNet.Error("Start (二重スタート　MCUサーバIPは登録済みです) (IPAddress=" + m_strMCUIPAddress + ")");
                return;
            }
            m_strMCUIPAddress = MCUIPAddress;                           //MCUサーバ保持

            // A stored port of 0 cannot be told apart from an unset one.
            if (m_nMCUPortNo != 0)
            {
                _loggingNet.Error("Start (二重スタート　MCUサーバPORTは登録済みです) (MCUPortNo=" + m_nMCUPortNo + ")");
                return;
            }
            m_nMCUPortNo = MCUPortNo;

            if (m_strUserID != null)
            {
                _loggingNet.Error("Start (二重スタート　ユーザIDは登録済みです) (UserID=" + m_strUserID + ")");
                return;
            }
            m_strUserID = UserID;

            if (m_strServerID != null)
            {
                _loggingNet.Error("Start (二重スタート　サーバIDは登録済みです) (ServerID=" + m_strServerID + ")");
                return;
            }
            m_strServerID = ServerID;                                   //サーバＩＤ保持

            if (m_strCommunicationID != null)
            {
                _loggingNet.Error("Start (二重スタート　会議室IDは登録済みです) (CommunicationID=" + m_strCommunicationID + ")");
                return;
            }
            m_strCommunicationID = CommunicationID;                     //会議室ＩＤ保持

            // Password and local address start as string.Empty rather than null, so that value is
            // their unset marker.
            if (m_strPassword != string.Empty)
            {
                _loggingNet.Error("Start (二重スタート　OneTimePasswordは登録済みです) (Password=*****)");
                return;
            }
            m_strPassword = Password;                                   //ワンタイムパスワード保持

            if (m_strLocalAddress != string.Empty)
            {
                _loggingNet.Error("Start (二重スタート　自端末IPは登録済みです) (LocalAddress=" + m_strLocalAddress + ")");
                return;
            }
            m_strLocalAddress = localAddress;                                    //自端末IP保持

            if (m_nLocalPortMin != 0)
            {
                _loggingNet.Error("Start (二重スタート　ポート番号最小値は登録済みです) (LocalPortMin=" + m_nLocalPortMin + ")");
                return;
            }
            m_nLocalPortMin = localPortMin;                                     //ポート番号最小保持

            if (m_nLocalPortMax != 0)
            {
                _loggingNet.Error("Start (二重スタート　ポート番号最大値は登録済みです) (LocalPortMax=" + m_nLocalPortMax + ")");
                return;
            }
            // After the last value is stored, AddEvent registers the report methods before
            // InitContainer and before the InitMcu thread starts, so callbacks raised during
            // initialization already have handlers. The thread is kept in m_InitThread and not
            // joined, so Start returns while InitMcu runs.
            m_nLocalPortMax = localPortMax;                                    //ポート番号最大保持

        
            //コールバック登録を先行する
            AddEvent();

            //管理層初期化
            m_clientcontainer.InitContainer();

            //会議スレッドを作成
		    m_InitThread = new System.Threading.Thread(m_clientcontainer.InitMcu);
		    //会議スレッドを開始
		    m_InitThread.Start();

        }

        /// <summary>
        /// クライアントAP情報リストに追加
        /// </summary>
        /// <param name="slapID">SLAPID</param>
        /// <param name="instance">クライアントAP情報</param>
        public void AddClientAp(string slapID, RtcApSdkClient instance)
        {
            _loggingNet.Information("AddClientAp");
            // A SLAP ID that is already registered keeps its first instance, and the new one is
            // ignored with no log entry. A null slapID makes the Dictionary throw
            // ArgumentNullException.
            if (!clientAp.ContainsKey(slapID))
            {
                clientAp.Add(slapID, instance);
            }
        }


        /// <summary>
        /// 会議からの退出
        /// </summary>
        public void ExitMeeting()
        {
            _loggingNet.Information("ExitMeeting");
            // Leaving the meeting is carried out by the container's login-cancel request.
            m_clientcontainer.LoginCancelReq();
        }

        /// <summary>
        /// 会議からのクローズ
        /// </summary>
        public void CloseMeeting()
        {
            _loggingNet.Information("CloseMeeting");
            m_clientcontainer.CloseMeetingReq();
        }


        /// <summary>
        /// 回線連絡状態報告
        /// </summary>
        /// <param name="nStatus"></param>
        /// <param name="nDetails"></param>
        private void OnConnectionStatus
            (UInt64 nStatus, UInt64 nDetails)
        {
            // Registered with the container in AddEvent. Raises ConnectionStatusReport
            // synchronously on the calling thread, and does nothing when no handler is attached.
            if (this.ConnectionStatusReport != null)
            {
                ConnectionStatusReportEventArgs eventArgs = new ConnectionStatusReportEventArgs();
                eventArgs.nStatus = nStatus;
                eventArgs.nDetails = nDetails;

                this.ConnectionStatusReport(this, eventArgs);
            }
        }

        /// <summary>
        /// ユーザログイン/ログアウト報告
        /// </summary>
        /// <param name="userID">ユーザID</param>
        /// <param name="slapID">SLAPID</param>
        /// <param name="isattend">attend:true/leave:false</param>
        private void OnUserStateChanged(string userID, string slapID, bool isattend)
        {
            // Same pattern as OnConnectionStatus: the event arguments are built only when
            // UserLoginOutReport has a subscriber.
            if (this.UserLoginOutReport != null)
            {
                UserLoginOutReportEventArgs eventArgs = new UserLoginOutReportEventArgs();

                eventArgs.userID = userID;
                eventArgs.slapID = slapID;
                eventArgs.IsAttend = isattend;

                UserLoginOutReport(this, eventArgs);
            }
        }

        /// <summary>
        /// ユーザリスト報告
        /// </summary>
        /// <param name="tblStatus"></param>
        private void OnUserList(GenericTable tblStatus)
        {
            if (this.UserListRspReport != null)
            {
                UserListRspReportEventArgs eventArgs = new UserListRspReportEventArgs();
                // The table is handed to subscribers as received, without being read here.
                eventArgs.tblStatus = tblStatus;

                UserListRspReport(this, eventArgs);
            }
        }

        #endregion SLAP methods

        #region RtcApSdk methods

        
        /// <summary> 
        /// 通知登録
        /// </summary> 
        private void AddEvent()
        {
            //回線連絡状態イベントハンドラ
            m_clientcontainer.AddConnectionEventHandler(this.OnConnectionStatus);
            //ユーザステートイベントハンドラ
            m_clientcontainer.AddStateChangedEventHandler(this.OnUserStateChanged);
            //ユーザリストイベントハンドラ
            m_clientcontainer.AddUserListEventHandler(this.OnUserList);
        }
        
        /// <summary>
        /// 処理メゾット(MCUよりの受信メッセージ登録メソット)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        internal void ReceiveMassage(UInt32 message, Object wParam, Int32 lParam)
        {
            //メッセージにより分岐
            switch (message)
            {


                //LoopbackBootS
                case RTCPDUs_Define.WM_NEXTAPBOOT:
                    // NextAPBoot and the other cases without a payload ignore wParam and lParam.
                    m_clientcontainer.NextAPBoot();
                    break;

                //McuRetry
                case RTCPDUs_Define.WM_INITMCU:
                    //会議スレッドを作成
                    System.Threading.Thread mcuThread = new System.Threading.Thread(m_clientcontainer.InitMcu);
                    //会議スレッドを開始
                    mcuThread.Start();
                    // The retry thread started above is a local variable separate from
                    // m_InitThread, so each WM_INITMCU starts another InitMcu run without waiting
                    // for an earlier one.
                    break;

                //CallTerminateSlapRequest
                case RTCPDUs_Define.WM_SLAP_TERMINATE:
                    // wParam is cast directly to OperateClientSLAP, so any other payload type
                    // throws InvalidCastException.
                    m_clientcontainer.CallTerminateSlap((OperateClientSLAP)wParam);
                    break;
               
                //LogoutReq
                case RTCPDUs_Define.WM_LOGOUT_PHASE1:
                    m_clientcontainer.LogoutPhase1();
                    break;

                //LogoutReq2
                case RTCPDUs_Define.WM_LOGOUT_PHASE2:
                    // Convert.ToInt32 accepts any IConvertible payload, such as a boxed int or a
                    // numeric string, and turns null into 0.
                    m_clientcontainer.LogoutPhase2(System.Convert.ToInt32(wParam));
                    break;

                //LogoutReq3
                case RTCPDUs_Define.WM_LOGOUT_PHASE3:
                    m_clientcontainer.LogoutPhase3();
                    break;

                //ConnectionStatusInd
                case RTCPDUs_Define.WM_MCU_STATUS:
                    // Convert.ToUInt32 turns the boxed status into an unsigned value; a negative
                    // number throws OverflowException.
                    m_clientcontainer.SendConnectionStatusInd(System.Convert.ToUInt32(wParam));
                    break;
                //SendMeetingInfoRsp
                case RTCPDUs_Define.WM_SC_MEETINGINFORSP:
                    // The byte-array messages all follow this form: wParam is cast to Byte[] and
                    // lParam, an Int32, goes through Convert.ToUInt32. So 128 becomes 128u, while
                    // a negative lParam throws OverflowException before the container is called.
                    m_clientcontainer.MeetingInfoRsp((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //SendMeetingInfoInd
                case RTCPDUs_Define.WM_SC_MEETINGINFOIND:
                    m_clientcontainer.MeetingInfoInd((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //StatusRsp
                case RTCPDUs_Define.WM_SC_STATUSRRSP:
                    m_clientcontainer.StatusrRsp((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //StatusInd
                case RTCPDUs_Define.WM_SC_STATUSIND:
                    m_clientcontainer.StatusInd((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //UserLoginReq
                case RTCPDUs_Define.WM_SC_USERLOGININD:
                    m_clientcontainer.UserLoginInd((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //UserLogoutReq
                case RTCPDUs_Define.WM_SC_USERLOGOUTIND:
                    m_clientcontainer.UserLogoutInd((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //StartupClApReq
                case RTCPDUs_Define.WM_SC_STARTUPCLAPPREQ:
                    m_clientcontainer.StartupClAppReq((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;
                //UserListRsp
                case RTCPDUs_Define.WM_SC_USERLISTRSP:
                    m_clientcontainer.UserListRsp((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;

                //TerminateClApReq
                case RTCPDUs_Define.WM_SC_TERMINTATECLAPPREQ:
                    m_clientcontainer.TerminateClAppReq((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;

                //CloseMeetingReq
                case RTCPDUs_Define.WM_SC_CLOSEMEETINGIND:
                    m_clientcontainer.CloseMeetingInd();
                    break;
                //UserLogoutRsp
                case RTCPDUs_Define.WM_SC_USERLOGOUTREQ:
                    
                    // Like the boot and logout-phase cases, this case and CloseMeetingInd ignore
                    // both parameters.
                    m_clientcontainer.UserLogoutReq();
                    break;
                //AppListRsp
                case RTCPDUs_Define.WM_SC_APPLISTRSP:
                    m_clientcontainer.AppListRsp((Byte[])wParam, System.Convert.ToUInt32(lParam));
                    break;


                //対象外
                default:
                    // Unknown codes are logged as a warning with their decimal value and otherwise
                    // ignored.
                    _loggingNet.Warning("ReceiveMassage (対象外のイベント[" + message + "]を受信)");
                    break;
            }
        }

        #region イベントおよびメソッド
        /// <summary>
        /// AP初期化要求(SDK→会社系システム:イベント)
        /// </summary>
        /// <param name="strSLAPID">ＳＬＡＰＩＤ</param>
        /// <returns>機種先情報テーブル</returns>
        internal PELSALIA.Rtc.GenericTableCS.GenericTable OnCCSlapInitDataReq(string strSLAPID)
        {
            // The container receives a ref to this method's local copy of the ID, so any change it
            // makes is not seen by this method's caller. The table it returns is passed back
            // unchanged.
            PELSALIA.Rtc.GenericTableCS.GenericTable tblAPInfo = null;

            // lock(this) serializes this call with OnCCStartupClSLAPInd and the LogSizeMax setter.
            lock (this)
            {
                tblAPInfo = m_clientcontainer.SlapInitDataReq(ref strSLAPID);
            }
            return tblAPInfo;
        }

        /// <summary>
        /// ＳＬＡＰ起動通知
        /// </summary>
        /// <param name="strSLAPID">SLAPID</param>
        internal void OnCCStartupClSLAPInd(string strSLAPID)
        {
            lock (this)
            {
                // Same ref-on-a-local-copy and locking as OnCCSlapInitDataReq.
                m_clientcontainer.StartupClSLAPInd(ref strSLAPID);
            }
        }
        #endregion SDK event

        #region Casted bit servise

        /// <summary>
        /// Casted bit servise
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="status"></param>
        /// <param name="errorcode"></param>
        internal void McuCloseConnectionRsp(
            IntPtr connection,
            Int32 status,
            Int32 errorcode)
        {
            // The connection handle, status and error code are passed to the container unchanged.
            m_clientcontainer.McuCloseConnectionRsp(connection, status, errorcode);
        }
        #endregion Casted bit servise
        #endregion RtcApSdk methods

        #region その他(ユーティリティ等)
        /// <summary>
        /// 文字列→バイト配列
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        internal byte[] ConvertStringToByte(string strData)
        {
            // Each char becomes one byte, so only code points from 0 to 255 convert. For example
            // "AB" becomes {65, 66}, while a char such as 'あ' makes Convert.ToByte throw an
            // OverflowException.
            Byte[] byData = new Byte[strData.Length];

            // An empty string yields an empty array; a null string throws NullReferenceException
            // at Length.
            for (int i = 0; i < strData.Length; i++)
            {
                byData[i] = System.Convert.ToByte(strData[i]);
            }

            return byData;
        }
        /// <summary>
        /// バイト配列→文字列
        /// </summary>
        /// <param name="byData"></param>
        /// <returns></returns>
        internal string ConvertByteToString(byte[] byData)
        {
            // An empty array returns string.Empty. For characters 0 to 255, this reverses
            // ConvertStringToByte.
            string strData = string.Empty;

            // Each byte maps to the char with the same code, so {65, 66} becomes "AB". The result
            // is built by repeated concatenation, which costs quadratic time on long arrays.
            for (int i = 0; i < byData.Length; i++)
            {
                strData = strData + System.Convert.ToChar(byData[i]);
            }

            return strData;
        }
        /// <summary>
        /// 数値→文字列
        /// </summary>
        /// <param name="nData"></param>
        /// <returns></returns>
        internal string ConvertIntToString(uint nData)
        {
            // Writes the decimal digits without separators, so 50000 becomes "50000" and 0 becomes
            // "0".
            return string.Format("{0}",nData);
        }
        #endregion
    }

}
