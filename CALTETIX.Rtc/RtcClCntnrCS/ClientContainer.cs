/*
 * Holds the client container's shared state (the MCU, meeting and user information tables, login
 * and close-meeting flags, log level) and the three helper objects it builds: MtgSl,
 * ClientMcuManager and ClientSlApManager. Most public methods simply forward to one of these
 * helpers. InitContainer must run after construction; it creates the terminate event and any
 * missing tables, then initialises the MCU manager followed by the SL/AP manager. Logout runs in
 * three phases, each passed to the next by posting through the MCU manager's post-message handler,
 * and each guarded by a static counter shared by every instance. Callbacks to FC go through
 * multicast delegates that are registered with the Add methods.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using PELSALIA.Rtc.GenericTableCS;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcFoundationNet;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// ClientContainer クラスです。
    /// RtcClCntnrのメンバです。
    /// </summary>
    class ClientContainer : IDisposable
    {
        #region Constant
        /// <summary>
        /// MCU情報テーブル用のカラム名（McuIPAddr）
        /// </summary>
        public const string FLD_MCUINFO_IPADDR = "McuIPAddr";

        /// <summary>
        /// MCU情報テーブル用のカラム名（McuPort）
        /// </summary>
        public const string FLD_MCUINFO_PORT = "McuPort";

        /// <summary>
        /// MCU情報テーブル用のカラム名 (MCU Session ID)
        /// </summary>
        public const string FLD_MCUINFO_SESSIONID = "McuSessionID";

        /// <summary>
        /// MCU情報テーブル用のカラム名 (McuProtocol)
        /// </summary>
        public const string FLD_MCUINFO_PROTOCOL = "McuProtocol";

        /// <summary>
        /// MCU情報テーブル用のカラム名 (McuMedia)
        /// </summary>
        public const string FLD_MCUINFO_MEDIA = "McuMedia";

        /// <summary>
        /// MCU情報テーブル用のカラム名 (McuProxy)
        /// </summary>
        public const string FLD_MCUINFO_PROXY = "McuProxy";

        /// <summary>
        /// MCU情報テーブル用のカラム名 (McuTimeOut)
        /// </summary>
        public const string FLD_MCUINFO_TIMEOUT = "McuTimeOut";

        /// <summary>
        /// SLAP起動フラグ（未起動）
        /// </summary>
        public const int SLAP_BOOTFLAG_DOWN = 0;

        /// <summary>
        /// SLAP起動フラグ（起動済み）
        /// </summary>
        public const int SLAP_BOOTFLAG_UP = 1;
        #endregion //Constant

        #region Member variable
        /// <summary>
        /// ログイン成功したかの判定用
        /// </summary>
        private bool m_bIsLoginSucceeded = false;

        /// <summary>
        /// 会議終了指示受信の判定用
        /// </summary>
        private bool m_bSCCloseMeetingInd = false;

        /// <summary>
        /// <para> REGISTERAPREQ処理のタイムアウト待ち中にHTTPチャンクが受信した場合はその通知を溜めておく配列。</para>
        /// <para> (Even if CloseMeetingInd or UserListInd receive during REGISTERAPREQ is received, container manage the APlist.)</para>
        /// </summary>
        public System.Collections.Generic.List<string> m_APBootList;

        /// <summary>
        /// <para>MCU情報テーブル</para>
        /// <para>Field Name[McuIPAddr]   : MCUのコールアドレス(ドメイン名表記も可能なIPアドレス)</para>
        /// <para>Field Name[McuPort]     : MCUのポート番号(Default：80)</para>
        /// <para>Field Name[McuSessionID]: MCUセッションID</para>
        /// </summary>
        GenericTable m_McuInfo;

        /// <summary>
        /// 会議情報テーブル
        /// </summary>
        GenericTable m_MeetingInfo;

        /// <summary>
        /// ユーザ情報テーブル
        /// </summary>
        GenericTable m_UserInfo;

        /// <summary>
        /// 終了イベント (SLAP終了イベント待ちに利用するイベント)
        /// </summary>
        public ManualResetEvent m_hTerminateEvent = null;

        /// <summary>
        /// LoggingNet for Logging
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// クライアントのBoot処理が完了したかをチェックするためのフラグ(true:完了済み、false:未完了)
        /// </summary>
        bool m_bFinishedClientBoot = false;

        /// <summary>
        /// Read and written only through IsAPListSentToSL; nothing in this class changes it.
        /// </summary>
        bool m_bIsAPListSentToSL = false;

        // タスク（オブジェクト）
        /// <summary>
        /// MCUマネージャーのタスク（オブジェクト）
        /// </summary>
        ClientMcuManager m_McuManager;

        /// <summary>
        /// APマネージャーのタスク（オブジェクト）。
        /// </summary>
        public ClientSlApManager m_SlApManager;

        /// <summary>
        /// MtgSLのタスク（オブジェクト）
        /// </summary>
        MtgSl m_mtgSl;

        /// <summary>
        /// RtcClCntnr
        /// </summary>
        RtcClCntnr m_clcntnr;

        /// <summary>
        /// SLAPスレッド
        /// </summary>
        Thread m_SLAPThread = null;

        #region Counter for Logout phase
        /// <summary>
        /// Logout phase1からの呼出回数
        /// </summary>
        static int logoutPhase1Count;

        /// <summary>
        /// Logout phase2からの呼出回数
        /// </summary>
        static int logoutPhase2Count;

        /// <summary>
        /// Logout phase3からの呼出回数
        /// </summary>
        static int logoutPhase3Count;
        #endregion

        /// <summary>
        /// SLAPの終了指示受付中のフラグ
        /// </summary>
        public bool IsCloseMeeting
        {
            get { return m_bSCCloseMeetingInd; }
            set { m_bSCCloseMeetingInd = value; }
        }

        /// <summary>
        /// クライアントのBoot処理が完了したかをチェックするためのフラグ
        /// </summary>
        public bool FinishedClientBoot
        {
            get { return m_bFinishedClientBoot; }
            set { m_bFinishedClientBoot = value; }
        }

        /// <summary>
        /// ログイン成功したかのフラグ
        /// </summary>
        public bool LoginSucceeded
        {
            get { return m_bIsLoginSucceeded; }
            set { m_bIsLoginSucceeded = value; }
        }

        /// <summary>
        /// MCU情報テーブル
        /// </summary>
        public GenericTable McuInfo
        {
            get { return m_McuInfo; }
            set { m_McuInfo = value; }
        }

        /// <summary>
        /// 会議情報テーブル
        /// </summary>
        public GenericTable MeetingInfo
        {
            get { return m_MeetingInfo; }
            set { m_MeetingInfo = value; }
        }

        /// <summary>
        /// ユーザ情報テーブル
        /// </summary>
        public GenericTable UserInfo
        {
            get { return m_UserInfo; }
            set { m_UserInfo = value; }
        }

        /// <summary>
        /// AP List send to SL or not
        /// </summary>
        public bool IsAPListSentToSL
        {
            get { return m_bIsAPListSentToSL; }
            set { m_bIsAPListSentToSL = value; }
        }

        /// <summary>
        /// Starts at the library default, but only the LogLevel setter passes a level to
        /// _loggingNet and the helpers; the constructor does not.
        /// </summary>
        private int m_logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;
        /// <summary>
        /// ログレベル
        /// </summary>
        public int LogLevel
        {
            get { return m_logLevel; }
            set {
                // Pushes the new level to the logger, to this container and to all three helpers,
                // so they log at the same level. The helpers are built in the constructor, so they
                // are never null here.
                _loggingNet.SetoutLevel(value);
                m_logLevel = value;

                m_mtgSl.LogLevel = value;
                m_McuManager.LogLevel = value;
                m_SlApManager.LogLevel = value;
            }
        }
        #endregion // Member variable

        #region Constructor
        /// <summary>
        /// RtcClCntnr初期化時に、各管理タスクを初期化する。
        /// </summary>
        public ClientContainer(RtcClCntnr clcntnr, string logFileName)
        {
            // Every line this logger writes is tagged with the function name "RtcClCntnr" and this
            // file name.
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcClCntnr");
            _loggingNet.SetfileName("ClientContainer.cs");

            m_clcntnr = clcntnr;

            // MtgSl is created first because ClientSlApManager takes it as an argument. All three
            // helpers get this container, the owning RtcClCntnr and the same log file name.
            m_mtgSl = new MtgSl(this, m_clcntnr, logFileName);
            m_McuManager = new ClientMcuManager(this, m_clcntnr, logFileName);
            m_SlApManager = new ClientSlApManager(this, m_mtgSl, m_clcntnr, logFileName);
            // Starts empty; this class creates the list but never reads it.
            m_APBootList = new List<string>();
        }

        /// <summary>
        /// Disposes only m_McuManager.
        /// </summary>
        public void Dispose()
        {
            m_McuManager.Dispose();
        }
        #endregion // Constructor


        #region Initialization
        /// <summary>
        /// ClientContainerの初期化
        /// </summary>
        public void InitContainer()
        {
            // 終了イベントの初期化
            m_hTerminateEvent = new ManualResetEvent(false);

            // 初期データ用に、会議情報テーブル、ユーザ情報テーブルがNULL場合は新規作成する。
            if (m_MeetingInfo == null)
            {
                // Created only when the table is null, so a table assigned through MeetingInfo
                // before InitContainer is kept. The columns are Name, STime, EndDateTime and Cast.
                m_MeetingInfo = new GenericTable();
                List<string> meetingInfoList = new List<string>();
                meetingInfoList.Add("Name");
                meetingInfoList.Add("STime");
                meetingInfoList.Add("EndDateTime");
                meetingInfoList.Add("Cast");
                m_MeetingInfo.SetFieldName(meetingInfoList.ToArray());
            }

            // Same rule as the meeting table; the columns are UserID, Name, State and Attend.
            if (m_UserInfo == null)
            {
                m_UserInfo = new GenericTable();
                List<string> userInfoList = new List<string>();
                userInfoList.Add("UserID");
                userInfoList.Add("Name");
                userInfoList.Add("State");
                userInfoList.Add("Attend");
                m_UserInfo.SetFieldName(userInfoList.ToArray());
            }

            // 初期化を実施
            if (m_McuManager.Init(m_SlApManager) != 0)
            {
                // Any nonzero result from Init is a failure. The logout jumps straight to phase 3
                // without running phases 1 and 2.
                _loggingNet.Error("InitContainer (「Logout Phase3」 初期化に失敗したので終了処理を開始します。)");
                // BeginInvoke runs the handler asynchronously, with CallEndInvoke as the
                // completion callback. The return that follows skips SL/AP manager init and
                // McuInfo table creation, so McuInfo can stay null after a failed init.
                m_McuManager.rtcClCntnrPostMessageHandler.BeginInvoke((uint)LauncherEvents3.RtcClCntnrLogoutPhase3, 0, 0, m_McuManager.CallEndInvoke, m_McuManager.rtcClCntnrPostMessageHandler);
                return;
            }

            // 初期化を実施
            m_SlApManager.Init(m_McuManager);

            // Built only after both managers have initialised. Its seven columns come from the
            // FLD_MCUINFO_ constants, in the order they are added.
            if (m_McuInfo == null)
            {
                m_McuInfo = new GenericTable();
                List<string> mcuInfoList = new List<string>();
                mcuInfoList.Add(FLD_MCUINFO_IPADDR);
                mcuInfoList.Add(FLD_MCUINFO_PORT);
                mcuInfoList.Add(FLD_MCUINFO_SESSIONID);
                mcuInfoList.Add(FLD_MCUINFO_PROTOCOL);
                mcuInfoList.Add(FLD_MCUINFO_MEDIA);
                mcuInfoList.Add(FLD_MCUINFO_PROXY);
                mcuInfoList.Add(FLD_MCUINFO_TIMEOUT);
                m_McuInfo.SetFieldName(mcuInfoList.ToArray());
            }
        }
        #endregion // Initialization

        #region Logout
        // SLAPスレッド終了完了を待ち、MCUログアウトを行うスレッド関数
        private void WaitTerminateAllSLAPThread(object obj)
        {
            // Body of m_SLAPThread, which is started by LogoutPhase1 with this container as obj.
            // It waits on m_hTerminateEvent for at most m_nSLAPBootTimeout milliseconds, then
            // posts logout phase 2.
            try
            {
                ClientContainer me = (ClientContainer) obj;
                // WaitOne returns true if the event was set and false on timeout. The timeout is
                // cast from the container field to int milliseconds.
                bool isEvent = me.m_hTerminateEvent.WaitOne((int) me.m_clcntnr.m_nSLAPBootTimeout, true);

                if (isEvent)
                {
                    _loggingNet.Information("WaitTerminateAllSLAPThread ");
                }
                else
                {
                    _loggingNet.Warning("WaitTerminateAllSLAPThread (全SL/AP終了確認する前にタイムアウトした。)");
                }

                _loggingNet.Information("WaitTerminateAllSLAPThread [Logout Phase2]");
                // Phase 2 is posted whether the wait succeeded or timed out. A timeout only
                // changes which log line was written above.
                m_McuManager.rtcClCntnrPostMessageHandler.BeginInvoke((uint)LauncherEvents3.RtcClCntnrLogoutPhase2, 0, 0, m_McuManager.CallEndInvoke, m_McuManager.rtcClCntnrPostMessageHandler);

            }
            catch(Exception ex)
            {
                // If an exception is thrown, phase 2 is not posted. The method name is taken from
                // TargetSite and stays empty when TargetSite is null.
                string methodName = String.Empty;
                System.Reflection.MethodBase methodBase = ex.TargetSite;
                if (methodBase != null)
                {
                    methodName = methodBase.Name;
                }

                //例外処理
                _loggingNet.Error(string.Format("WaitTerminateAllSLAPThread (予期しない例外を取得) (methodName={0}) (ex.ToString()={1})", methodName, ex.ToString()));
            }
        }

        /// <summary>
        /// Runs once per logout cycle: logoutPhase1Count stays at 1 until LogoutPhase3 clears all
        /// counters, so repeat calls only log.
        /// </summary>
        public void LogoutPhase1()
        {
            // logoutPhase1Count is static, so the once-per-cycle guard is shared by every
            // ClientContainer instance.
            if (logoutPhase1Count == 0)
            {
                logoutPhase1Count ++;

                // Marks the SL/AP manager as exiting before the waiter thread starts and before
                // each client AP is terminated.
                m_SlApManager.SetRequestExit(true);

                // 全SL終了待ちスレッド起動
                this.m_SLAPThread = new Thread(new ParameterizedThreadStart(this.WaitTerminateAllSLAPThread));
                // The thread receives this container as its argument, which
                // WaitTerminateAllSLAPThread casts back to read the event and the timeout.
                this.m_SLAPThread.Start(this);

                // Walks every client AP registered in the owning RtcClCntnr. Each one stops its
                // watchdog, then gets a terminate response.
                foreach (KeyValuePair<string, RtcApSdkClient> api in m_clcntnr.clientAp)
                {
                    // Stop avt watchdog timer.
                    api.Value.ProcessTerminateAp();

                    // TerminateclSLAPRsp
                    string id = api.Key;
                    // api.Key is a property and cannot be passed by ref, so it is first copied
                    // into the local id.
                    m_SlApManager.TerminateclSLAPRsp(ref id);
                }

                // Set the flag of ending
                m_hTerminateEvent.Set();
                // Because the event is set right after the loop, the waiter thread wakes at once.
                // Phase 2 is then posted as soon as the loop finishes, not after the full timeout,
                // unless the loop itself took longer than the timeout.
                _loggingNet.Information("LogoutPhase1 (Set End Event)");
            }
            else
            {
                _loggingNet.Information("LogoutPhase1 (Complete)");
            }
        }

        /// <summary>
        /// Runs once per logout cycle. It joins the SL/AP waiter thread, stops client AP watchdogs,
        /// logs out of or closes the MCU connection, waits for the close to be confirmed, then
        /// posts phase 3. LogoutCode is used only in the repeat-call log message.
        /// </summary>
        public void LogoutPhase2(int LogoutCode)
        {
            if (logoutPhase2Count == 0)
            {
                logoutPhase2Count ++;

                // SLAPスレッド解放待ち.
                // LogoutPhase1()の末尾で
                // m_hTerminateEvent.Set()が発行され、WaitTerminateAllSLAPThread()のWaitOne()が解除されて
                // m_SLAPThreadのスレッド解放が行われる
                if (m_SLAPThread != null)
                {
                    // Join waits up to m_nSLAPBootTimeout milliseconds. On timeout the event is
                    // set again and the thread gets one more wait of the same length.
                    bool bRet = m_SLAPThread.Join((int)m_clcntnr.m_nSLAPBootTimeout);

                    if (!bRet)
                    {
                        _loggingNet.Warning("LogoutPhase2 (SL/AP終了監視スレッド解放待ちがタイムアウトしたのでスレッド強制終了。)");
                        m_hTerminateEvent.Set();
                        m_SLAPThread.Join((int)m_clcntnr.m_nSLAPBootTimeout);
                    }
                    else if (bRet)
                    {
                        _loggingNet.Information("LogoutPhase2 (Wait SL/AP end OK)");
                    }
                    // Cleared even when the second Join also timed out.
                    m_SLAPThread = null;
                }

                // Every client AP's watchdog is stopped here again, as in phase 1. Phase 1 can be
                // skipped when InitContainer fails or when phase 2 is posted directly.
                foreach (KeyValuePair<string, RtcApSdkClient> api in m_clcntnr.clientAp)
                {
                    // Stop avt watchdog timer.
                    api.Value.ProcessTerminateAp();
                }

                // MCUログアウト成功時やMCUネットワーク切断時等、
                // MCUログアウトは失敗しても、MCUネットワーク切断を行う.
                if (m_clcntnr.m_hMcuConnection != IntPtr.Zero)
                {
                    // A zero handle is taken to mean the MCU connection is already gone, and the
                    // whole logout and close step is skipped.
                    int nRet;

                    // A zero return is success. Otherwise the code falls back to closing the
                    // connection outright.
                    nRet = m_McuManager.McuLogout();
                    if (nRet == 0)
                    {
                        _loggingNet.Information("LogoutPhase2 (McuLogout)");
                    }
                    else
                    {
                        // The code is logged as eight hex digits; a return of -1, for example,
                        // appears as 0xFFFFFFFF.
                        _loggingNet.Warning(string.Format("LogoutPhase2 ([0x{0:X8}]MCUログアウトに失敗)", nRet));

                        nRet = m_McuManager.MCUCloseConnection();
                        if (nRet == 0)
                        {
                            _loggingNet.Information("LogoutPhase2 (MCUCloseConnection)");
                        }
                        else
                        {
                            _loggingNet.Error(string.Format("LogoutPhase2 ([0x{0:X8}]MCUCloseConnectionに失敗)", nRet));

                            // The wait below should not block, because OnMcuCloseConnection() will not be called.
                            m_McuManager.m_hOnMcuCloseEvent.Set();
                        }
                    }

                    // 応答を待ち合わせる
                    bool bRet = m_McuManager.m_hOnMcuCloseEvent.WaitOne((int)m_clcntnr.m_nSLAPBootTimeout, true);
                    // Waits up to m_nSLAPBootTimeout milliseconds for m_hOnMcuCloseEvent. It is
                    // set either by the MCU close path or directly above when closing failed.
                    if (bRet)
                    {
                        _loggingNet.Information("LogoutPhase2 (OnMcuCloseConnection OK)");
                    }
                    else
                    {
                        nRet = RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 2, 0);
                        _loggingNet.Error("LogoutPhase2 (OnMcuCloseConnection待ち、タイムアウト)");
                    }
                }
                else
                {
                    _loggingNet.Warning("LogoutPhase2 (既にMCUは切断済みなので、MCUログアウトは行いません。)");
                }

                _loggingNet.Information("LogoutPhase2 (「Logout Phase3」)");
                // Phase 3 is posted whatever the logout or close outcome was.
                m_McuManager.rtcClCntnrPostMessageHandler.BeginInvoke((uint)LauncherEvents3.RtcClCntnrLogoutPhase3, 0, 0, m_McuManager.CallEndInvoke, m_McuManager.rtcClCntnrPostMessageHandler);
            }
            else
            {
                // The counter is not incremented on this path, so this message always reports call
                // number 2 until ClearCounter resets the counter.
                _loggingNet.Warning(string.Format("LogoutPhase2 ({0}回目のため実行しない。) (Logoutコード={1})", logoutPhase2Count + 1, LogoutCode));
            }
        }

        /// <summary>
        /// ログアウト処理
        /// </summary>
        public void LogoutPhase3()
        {
            //ログアウト処理を1回でも実施していれば、ここで処理終了、そうでなければ実行する。
            if (logoutPhase3Count == 0)
            {
                // The counter is only reset by ClearCounter at the end of this method, so while a
                // cycle is in progress a second phase-3 call only logs.
                logoutPhase3Count ++;

                // Set elsewhere in the MCU manager and by LoginCancelReq and CloseMeetingInd in
                // this class.
                uint packedLogoutStatus = m_McuManager.LogoutStatus;

                // 正常系終了時（RtcLogout、RtcRecconectFailed、0）.
                if (packedLogoutStatus == Convert.ToUInt32(LauncherEvents.RtcLogout)
                 || packedLogoutStatus == 0
                 || packedLogoutStatus == Convert.ToUInt32(LauncherEvents.RtcRecconectFailed))
                {
                    // 回線接続状態通知イベント作成、FCに送信する。
                    SendConnectionStatusInd(packedLogoutStatus);
                }
                else
                {
                    //FC_LogoutPhase2DisconectNWが実行された可能性が高いケースなので、回線接続状態通知は行わない。
                    _loggingNet.Warning("LogoutPhase3 (異常系終了なので、LogoutPhase3()内でMCU_LOGOUTの回線接続状態通知は行いません。)");
                }
            }
            else
            {
                 // As in phase 2, the count shown is the stored count plus one.
                 _loggingNet.Warning(string.Format("LogoutPhase3 ({0}回目のため実行しない。)", logoutPhase3Count + 1));
            }

            // カウンタ類初期化
            ClearCounter();

        }

        /// <summary>
        /// Resets all three static counters, which re-arms every phase for the next logout cycle.
        /// LogoutPhase3 calls it on both its first and its repeat calls.
        /// </summary>
        private void ClearCounter()
        {
            logoutPhase1Count = 0;
            logoutPhase2Count = 0;
            logoutPhase3Count = 0;
        }

        #endregion // Logout

        /// <summary>
        /// 回線接続状態通知のイベント通知処理（FCに送信する）
        /// </summary>
        /// <param name="nStatus">LogoutPhase3()で作成したパックされた回線接続状態通知のステータス</param>
        public void SendConnectionStatusInd(uint nStatus)
        {
            // Logs the packed status received from LogoutPhase3, then hands it unchanged to the
            // MCU manager, which sends it to FC.
            _loggingNet.Debug(string.Format("I_SendConnectionStatusInd (IN nStatus={0})", nStatus));

            // 要求者（RtcClCntnrLogoutPhase3()の処理で、回線接続状況イベントを送りたい場合に呼んで下さい。）

            // 回線接続状態通知のイベント通知処理（FCに送信する）
            m_McuManager.SendConnectionStatusInd(nStatus);
        }

        /// <summary>
        /// 次に実行するAPのBoot処理を行う
        /// </summary>
        public void NextAPBoot()
        {
            // Forwards to the SL/AP manager, which picks and boots the next AP.
            m_SlApManager.NextAPBoot();
        }

        /// <summary>
        /// 起動されたクライアントSL/APを終了する
        /// </summary>
        /// <param name="slap">終了対象のクライアントSL/AP</param>
        public void CallTerminateSlap(OperateClientSLAP slap)
        {
            // Terminate is called only when BootState equals SLAP_BOOTFLAG_UP (1). A value of 0 or
            // any other value leaves the SL/AP untouched.
            if (slap.BootState == SLAP_BOOTFLAG_UP)
            {
                slap.Terminate();
            }
        }
        #region SlapInitDataReq~StartupClSLAPInd

        /// <summary>
        /// SLAPから審議端末情報を取得する
        /// </summary>
        /// <param name="strSLAPID"></param>
        /// <returns></returns>
        public GenericTable SlapInitDataReq(ref string strSLAPID)
        {
            // The ID is passed by ref, so the SL/AP manager can change the caller's string.
            return m_SlApManager.SlapInitDataReq(ref strSLAPID);
        }

        /// <summary>
        /// SLに起動完了の通知
        /// </summary>
        /// <param name="strSLAPID"></param>
        public void StartupClSLAPInd(ref string strSLAPID)
        {
            m_SlApManager.StartupClSLAPInd(ref strSLAPID);
        }
        #endregion //SlapInitDataReq~StartupClSLAPInd

        #region FC Callback
        /// <summary>
        /// 回線接続状態通知イベントハンドラ
        /// </summary>
        FCConnectionStatus m_OnConnectionStatusHandler;

        /// <summary>
        /// ユーザ状態変更通知イベントハンドラ
        /// </summary>
        FCUserStateChangedEvent m_OnStateChangedEventHandler;

        /// <summary>
        /// ユーザリスト応答通知イベントハンドラ
        /// </summary>
        FCUserListEvent m_OnUserListEventHandler;

        /// <summary>
        /// 回線接続状態通知イベント登録
        /// </summary>
        /// <param name="handler"></param>
        public void AddConnectionEventHandler(FCConnectionStatus handler)
        {
            // += builds a multicast delegate, so adding the same handler twice makes it run twice
            // for every notification.
            m_OnConnectionStatusHandler += handler;
        }

        /// <summary>
        /// ユーザ状態変更通知イベント登録
        /// </summary>
        /// <param name="handler"></param>
        public void AddStateChangedEventHandler(FCUserStateChangedEvent handler)
        {
            m_OnStateChangedEventHandler += handler;
        }

        /// <summary>
        /// ユーザリスト応答通知イベント登録
        /// </summary>
        /// <param name="handler"></param>
        public void AddUserListEventHandler(FCUserListEvent handler)
        {
            m_OnUserListEventHandler += handler;
        }

        /// <summary>
        /// FCへの回線接続状態通知
        /// </summary>
        /// <param name="nStatus">回線接続状態</param>
        /// <param name="Details">Logout部分理由</param>
        public void ConnectionStatus(uint nStatus, uint Details)
        {
            // At least one handler must already be registered, because invoking a null delegate
            // throws NullReferenceException. The uint arguments widen implicitly to the delegate's
            // UInt64 parameters.
            m_OnConnectionStatusHandler(nStatus, Details);
        }

        /// <summary>
        /// FCへのユーザ状態変更通知
        /// </summary>
        /// <param name="strLoginUserID"></param>
        /// <param name="strSlapId"></param>
        /// <param name="bAttend"></param>
        public void StateChanged(string strLoginUserID, string strSlapId, bool bAttend)
        {
            // Same precondition as ConnectionStatus: AddStateChangedEventHandler must have been
            // called first.
            m_OnStateChangedEventHandler(strLoginUserID, strSlapId, bAttend);
        }

        /// <summary>
        /// FCへのユーザリスト応答通知
        /// </summary>
        /// <param name="tblStatus">ユーザリストを含むテーブル</param>
        public void UserList(GenericTable tblStatus)
        {
            // Same precondition: AddUserListEventHandler must have been called first.
            m_OnUserListEventHandler(tblStatus);
        }
        #endregion // FC Callback

        #region FC API

        /// <summary>
        /// One-time MCU preparation
        /// </summary>
        public void InitMcu()
        {
            // Any exception from the MCU manager is logged with the throwing method's name and
            // then swallowed, so callers never see it.
            try
            {
                m_McuManager.InitMcu();
            }
            catch (Exception ex)
            {
                string methodName = String.Empty;
                System.Reflection.MethodBase methodBase = ex.TargetSite;
                if (methodBase != null)
                {
                    methodName = methodBase.Name;
                }

                //例外処理
                _loggingNet.Error(string.Format("InitMcu (予期しない例外を取得) (methodName={0}) (ex.ToString()={1})", methodName, ex.ToString()));
            }

        }

        /// <summary>
        /// ログイン中止要求
        /// </summary>
        public void LoginCancelReq()
        {
            // Setting this will disturb call back of FCUserList when client wait user list after mcu login.
            m_McuManager.LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLogout);

            // LogoutStatus is set to RtcLogout first, so a later LogoutPhase3 treats this as a
            // normal end and sends the connection status.
            m_mtgSl.UserLeaveInd();
        }

        /// <summary>
        /// 会議情報要求の応答受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void MeetingInfoRsp(byte[] byData, uint nDataSize)
        {
            // Passes the raw bytes and their size straight to the MCU manager, which parses them.
            // The same forwarding is used by the indication and response handlers below.
            m_McuManager.MeetingInfoRsp(byData, nDataSize);
        }

        /// <summary>
        /// 会議情報通知受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void MeetingInfoInd(byte[] byData, uint nDataSize)
        {
            m_McuManager.MeetingInfoInd(byData, nDataSize);
        }

        /// <summary>
        /// ユーザ状態要求の応答受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void StatusrRsp(byte[] byData, uint nDataSize)
        {
            m_McuManager.StatusrRsp(byData, nDataSize);
        }

        /// <summary>
        /// ユーザ状態通知受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void StatusInd(byte[] byData, uint nDataSize)
        {
            m_McuManager.StatusInd(byData, nDataSize);
        }

        /// <summary>
        /// ユーザ参加通知の受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void UserLoginInd(byte[] byData, uint nDataSize)
        {
            m_McuManager.UserLoginInd(byData, nDataSize);
        }

        /// <summary>
        /// ユーザ退室通知の受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void UserLogoutInd(byte[] byData, uint nDataSize)
        {
            m_McuManager.UserLogoutInd(byData, nDataSize);
        }

        /// <summary>
        /// クライアントサーバ起動要求受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void StartupClAppReq(byte[] byData, uint nDataSize)
        {
            m_McuManager.StartupClAppReq(byData, nDataSize);
        }

        /// <summary>
        /// 会議終了要求の通知受信
        /// </summary>
        public void CloseMeetingReq()
        {
            // Goes to MtgSl, unlike most FC calls, which go to the MCU manager.
            m_mtgSl.CloseMeetingReq();
        }

        /// <summary>
        /// ユーザリスト要求の受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void UserListRsp(byte[] byData, uint nDataSize)
        {
            m_McuManager.UserListRsp(byData, nDataSize);
        }

        /// <summary>
        /// クライアントサーバ終了要求の通知受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void TerminateClAppReq(byte[] byData, uint nDataSize)
        {
            m_McuManager.TerminateClAppReq(byData, nDataSize);
        }

        /// <summary>
        /// 会議終受信
        /// </summary>
        public void CloseMeetingInd()
        {
            // RtcLogout is recorded before the MCU manager handles the close, so LogoutPhase3
            // later sends the normal connection status.
            m_McuManager.LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLogout);

            m_McuManager.CloseMeetingInd();
        }

        /// <summary>
        /// ユーザ退室要求受信
        /// </summary>
        public void UserLogoutReq()
        {
            m_McuManager.UserLogoutReq();
        }

        /// <summary>
        /// クライアントサーバリスト要求の受信
        /// </summary>
        /// <param name="byData"></param>
        /// <param name="nDataSize"></param>
        public void AppListRsp(byte[] byData, uint nDataSize)
        {
            m_McuManager.AppListRsp(byData, nDataSize);
        }

        /// <summary>
        /// CloseMeetingIndを受信する前にMCU側からLogoutが発生したときにBoot中のSLAPを終了する
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="status"></param>
        /// <param name="errorcode"></param>
        public void McuCloseConnectionRsp(IntPtr connection, int status, int errorcode)
        {
            // Passes the connection handle, status and error code unchanged to the MCU manager's
            // close handler.
            m_McuManager.OnMcuCloseConnection(connection, status, errorcode);
        }
        #endregion //FC API
    }

}
