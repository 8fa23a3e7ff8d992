/*
 * Keeps per-application state (OperateClientSLAP) and the meeting-room logic (MtgSl) that drives
 * the start of a meeting on the client. MtgSl takes meeting info, application lists, status
 * updates and user notifications, and sends requests through a ClientSlApManager set in InitMtgSl,
 * which must run first. Startup is tracked by bits in m_nStartupFlag: meeting info sets 0x0001,
 * and StartupInd then sets 0x0010 once and asks for the user list and status unless the meeting is
 * multicast. ApListInd and NextApBoot start the applications one at a time through APInformation
 * and send InitEnd when none is left. SlapListDictionary maps string keys to OperateClientSLAP
 * instances.
 */
using System;
using System.Collections.Generic;
using PELSALIA.Rtc.GenericTableCS;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    ///<summary>
    ///SLAPのクラス
    ///</summary>
    internal class OperateClientSLAP
    {
        private LoggingNet _loggingNet;

        ///<summary>
        ///SLAP起動フラグ
        ///</summary>
        private int			m_nBootState;

        ///<summary>
        ///SLAPのObject状態
        ///</summary>
        private int			m_nObjectState;

        ///<summary>
        ///終了要求
        ///</summary>
        private bool		m_bRequestExit;

        ///<summary>
        ///チャンネルID
        ///</summary>
        private string		m_strChannelID;

        ///<summary>
        ///ClientSLAP管理クラスのインスタンス
        ///</summary>
        public ClientSlApManager	m_SlApManager;
        ///<summary>
        ///SLAPのID
        ///</summary>
        public string		m_strSLAPID;

        ///<summary>
        ///SLAPのType
        ///</summary>
        public int			m_nSLAPType;

        ///<summary>
        ///サーバ起動フラグ
        ///</summary>
        public int			m_nServerBootFlag;

        ///<summary>
        ///SLAP起動フラグ
        ///</summary>
        public int			m_nBootFlag;

        ///<summary>
        ///SLAP起動フラグのプロパティ
        ///</summary>
        ///<value>起動フラグ</value>
        public int BootState
        {
            get
            {
                return m_nBootState;
            }
            set
            {
                m_nBootState = value;
            }
        }

        ///<summary>
        ///チャンネルIDのプロパティ
        ///</summary>
        ///<value>チャンネルID</value>
        public string ChannelID
        {
            get
            {
                return m_strChannelID;
            }
            set
            {
                m_strChannelID = value;
            }
        }

        ///<summary>
        ///SLAPのObject状態
        ///</summary>
        ///<value>SLAPのObject状態</value>
        public int ObjectState
        {
            get
            {
                return m_nObjectState;
            }
            set
            {
                m_nObjectState = value;
            }
        }

        ///<summary>
        ///SLAPのTypeプロパティ
        ///</summary>
        ///<value>SLAPType</value>
        public int SLAPType
        {
            get
            {
                return m_nSLAPType;
            }
            set
            {
                m_nSLAPType = value;
            }
        }

        ///<summary>
        ///SLAPのIDプロパティ
        ///</summary>
        ///<value>SLAP ID</value>
        public string SLAPID
        {
            get
            {
                return m_strSLAPID;
            }
            set
            {
                m_strSLAPID = value;
            }
        }

        ///<summary>
        ///終了要求プロパティ
        ///</summary>
        ///<value>終了要求 bool値</value>
        public bool RequestExit
        {
            get
            {
                return m_bRequestExit;
            }
            set
            {
                m_bRequestExit = value;
            }
        }

        ///<summary>
        ///サーバ起動フラグのプロパティ
        ///</summary>
        ///<value>起動フラグ</value>
        public int BootFlag
        {
            get
            {
                return m_nBootFlag;
            }
            set
            {
                m_nBootFlag = value;
            }
        }
        /// <summary>
        /// Log level until LogLevel is set; the setter passes the new value to the logger before
        /// storing it.
        /// </summary>
        private int m_logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;
        public int LogLevel
        {
            get
            {
                return m_logLevel;
            }
            set
            {
                _loggingNet.SetoutLevel(value);
                this.m_logLevel = value;
            }
        }

        /// <summary>
        /// This constructor leaves _loggingNet null, so setting LogLevel on such an instance throws
        /// NullReferenceException.
        /// </summary>
        public OperateClientSLAP() { }

        ///<summary>
        ///コンストラクタ
        ///</summary>
        public OperateClientSLAP( ClientSlApManager SlApManager, 
			string strSLAPID,		int nSLAPType,
			string strClsID, 		int nServerBootFlg, 
			int nBootFlg, 
			string strObjName,		string strChannelID
            , string logFileName)
        {
            // Each instance gets its own LoggingNet on the given file.
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcClCntnr");
            _loggingNet.SetfileName("OperateClientSLAP.cs");
            
            m_SlApManager		= SlApManager;
			m_strSLAPID			= strSLAPID;
			m_nSLAPType			= nSLAPType;
			m_nBootFlag			= nBootFlg;
			m_nServerBootFlag	= nServerBootFlg;
			
			m_bRequestExit		= false;
			m_strChannelID		= strChannelID;

			// Each new instance starts suspended and not initialized, whatever flags are passed
			// in.
			BootState			= RTCPDUs_Define.BOOT_STATE_SUSPEND;
			m_nObjectState		= ClientMcuManager.STATE_SLAP_NOINITIALIZE;
		}

		///<summary>
		///終了要求を出す
		///</summary>
		public void Terminate()
        {
			// Terminate only changes these two values and stops nothing itself.
			BootState = RTCPDUs_Define.BOOT_STATE_SUSPEND;
			RequestExit = true;
		}
	}
    /// <summary>
    /// 会議室SLクラス
    /// </summary>
    internal class MtgSl
    {
        private LoggingNet _loggingNet;
        private ClientMcuManager m_mcu;
        private ClientContainer m_clientcontainer;                       // ClientContainer本体クラス

        private RtcClCntnr m_clcntnr;

        /// <summary>
        /// Application list with start states; ApListInd replaces it and NextApBoot searches it.
        /// </summary>
        private APInformation m_APInfo = new APInformation();
        /// <summary>
        /// Replaced by each ProcessMeetingInfo call.
        /// </summary>
        GenericTable m_tblMeetingInfo = new GenericTable();

        /// <summary>
        /// With APBOOT_DEFAULT, NextApBoot sends InitEnd once no application is left;
        /// APBOOT_FROM_CLIENT, set by SpecifiedApStartReq, suppresses that until InitMtgSl resets
        /// the mode.
        /// </summary>
        private const int APBOOT_DEFAULT = 0;
        private const int APBOOT_FROM_CLIENT = 1;

        private int m_nStartupFlag;                 // 起動フラグ
        private int m_nAPStartMode;               // AP起動モード

        /// <summary>
        /// Set true when meeting info has Cast "1" and set back to false only by InitMtgSl; while
        /// true, StartupInd sends no user list or status request.
        /// </summary>
        private bool m_bIsMulticast;     // FALSE:通常会議(ただしＭＣＵending はのぞく)  TRUE:マルチキャスト受信

        /// <summary>
        /// UpdateStatusTable replaces both tables whole, while SetStatusTable merges single-record
        /// updates keyed by column 0.
        /// </summary>
        GenericTable m_tblStatusFlag = new GenericTable();        // ClientUserSLAPからの位置情報アップデート情報の格納Table1
        GenericTable m_tblStatusTime = new GenericTable();        // ClientUserSLAPからの位置情報アップデート情報の格納Table2

        System.Threading.ManualResetEvent m_hOnLogoutEvent;
        System.Threading.ManualResetEvent m_hOnCloseEvent;

        private ClientSlApManager m_slap;      // ClientSLAP管理クラスのインスタンス
        private const string MODERATOR = "1";
        private const string NOT_MODERATOR = "0";
        private const string NO_RIGHT = "0";	//発言権を消す
        private const string REQUESTING = "1";	//発言権を求める
        private const string HAS_RIGHT = "2";	//発言権があるかどうか
        private const string NOT_ACCEPT = "";	//許可されていない(文字エラー対応)

        /// <summary>
        /// Column 0 holds the user ID used as the key when SetStatusTable merges a single-user
        /// update.
        /// </summary>
        private const int STATUSIND_STATUS_USERID = 0;
        private const int STATUSIND_TIME_USERID = 0;

        // Logging関連
        private int m_logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;
        public int LogLevel
        {
            get
            {
                return m_logLevel;
            }
            set
            {
                _loggingNet.SetoutLevel(value);
                this.m_logLevel = value;
            }
        }
        public MtgSl(ClientContainer clientContainer, RtcClCntnr clcntnr, string logFileName)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcClCntnr");
            _loggingNet.SetfileName("MtgSl.cs");
            // A null argument leaves the field null, and the methods that use it
            // (ProcessLoginoutUser, ProcessUserList, SpecifiedApStartReq) then throw
            // NullReferenceException.
            if (clientContainer != null)
            {
                m_clientcontainer = clientContainer;
            }

            if (clcntnr != null)
            {
                m_clcntnr = clcntnr;
            }
        }

        /// <summary>
        /// ContainerSLAP初期化処理
        /// </summary>
        /// <param name="mcu"> Mcu通信ようクラス</param>
        /// <param name="slap"> SLAP通信ようクラス</param>
        public void InitMtgSl(ClientMcuManager mcu,	ClientSlApManager slap)
        {
            // Events and managers are set only when still null, so a second InitMtgSl keeps the
            // first mcu and slap but still resets the mode, multicast and startup values below.
            if (m_hOnLogoutEvent == null)
            {
                m_hOnLogoutEvent = new System.Threading.ManualResetEvent(false);
            }
            if (m_hOnCloseEvent == null)
            {
                m_hOnCloseEvent = new System.Threading.ManualResetEvent(false);
            }
            // Mcu通信用クラスを設定
            if (m_mcu == null)
            {
                m_mcu = mcu;
            }

            // Slap通信用クラスを設定
            if (m_slap == null)
            {
                m_slap = slap;
            }

            m_nAPStartMode = APBOOT_DEFAULT;
            m_bIsMulticast = false;
            // Clearing every startup bit lets the next meeting info run StartupInd's request step
            // again.
            m_nStartupFlag = 0x0000;
        }

        ///<summary>
        ///CC_CloseMeetingReq：会議室終了
        ///</summary> 
        public void CloseMeetingReq()
        {
            _loggingNet.Information("MtgSL CloseMeetingReq");

            // Checked for null here, unlike StartupSvApReq, which relies on InitMtgSl having set
            // m_slap.
            if (m_slap != null)
                m_slap.CloseMeetingReq();
            else
                _loggingNet.Error(0, "CloseMeetingReq", "ERR:会議室終了　データ管理クラスのインスタンスがない");

            return;
        }
        /// <summary>
        /// CC_StartupSvApReq：サーバAP起動要求
        /// </summary>
        public void StartupSvApReq(string strSlApID)
        {
            _loggingNet.Information("MtgSL StartupSvApReq");
            
            // Passed by ref, so the manager may change strSlApID, but that change stays local and
            // is lost.
            m_slap.StartupSvApReq(ref strSlApID);

            return;
        }

        /// <summary>ログイン・ログアウト通知</summary>
        /// <param name="strMessageData">参加者情報(文字列型)</param>
        public void ProcessLoginoutUser(string strMessageData, string strSlapID, string strParticipantFlag)
        {
            bool bParticipantState;
            // Only exactly "1" gives true; any other value, including null, gives false.
            if (strParticipantFlag == "1")
            {
                bParticipantState = true;
            }
            else
            {
                bParticipantState = false;
            }
            m_clientcontainer.StateChanged(strMessageData, strSlapID, bParticipantState);
            return;
        }

        /// <summary>会議室情報受信：CC_MeetingInfoInd：会議を開始</summary>
        public void ProcessMeetingInfo(GenericTable tblStatus)
        {
            m_tblMeetingInfo = tblStatus;

            string name = m_tblMeetingInfo.GetRecordValue(0, "Name");
            string stime = m_tblMeetingInfo.GetRecordValue(0, "STime");
            string etime = m_tblMeetingInfo.GetRecordValue(0, "EndDateTime");
            string cast = m_tblMeetingInfo.GetRecordValue(0, "Cast");

            // Only "1" sets multicast, and no other value sets it back to false here.
            if (cast == "1")
            {
                m_bIsMulticast = true;
            }

            // Locked because other calls change the same flags under lock(this).
            lock (this)
            {
                // Bit 0x0001 marks that meeting info has arrived, which StartupInd waits for.
                m_nStartupFlag |= 0x0001;
            }

            // Called directly, so StartupInd always finds 0x0001 set here; a repeated meeting info
            // finds 0x0010 already set and only logs.
            StartupInd();

            return;
        }

        /// <summary>CC_UserListReq</summary>
        private void UserListReq()
        {
            _loggingNet.Information("MtgSL UserListReq");

            // "00000" is passed by ref, and any value the manager writes back is ignored.
            string seqno = "00000";
            m_slap.UserListReq(ref seqno);

            return;
        }

        /// <summary>CC_StatusReq</summary>
        private void StatusReq()
        {
            _loggingNet.Information("MtgSL StatusReq");

            string seqNo = "00000";
            m_slap.StatusReq(ref seqNo);

            return;
        }

        /// <summary>AP起動失敗応答</summary>
        public void ProcessApStartTimeout(string strMessageData)
        {
            _loggingNet.Warning(string.Format("ProcessApStartTimeout (AP[{0}]の起動に失敗しました。)", strMessageData));

            // A failed start moves on to the next pending application; the failed one stays marked
            // "1" and is not tried again.
            NextApBoot();

            return;
        }


        /// <summary>次のAPを起動する</summary>
        public void NextApBoot()
        {
            // Empty means no record has SLAPType "0", ClientBoot "1" and state "0".
            string sApid = m_APInfo.GetInitialBootAPID();
            if (sApid != String.Empty)
            {
                // Marked "1" before the start instruction, so the next search moves on to the
                // following pending application: the started application may report its start,
                // and run that search on the MCU callback thread, before the instruction returns.
                m_APInfo.SetServerBootStatus(sApid, "1");               // 起動しましたにセットする。
                m_slap.APStartInstruction(sApid);

            }
            else
            {
                // After SpecifiedApStartReq has set APBOOT_FROM_CLIENT, running out of
                // applications only logs and InitEnd is not sent.
                if (m_nAPStartMode == APBOOT_DEFAULT)
                {
                    m_slap.InitEnd();
                    _loggingNet.Information("MtgSL NextApBoot (m_nAPStartMode == MtgSl.APBOOT_DEFAULT)");
                }
                else
                {
                    _loggingNet.Information("MtgSL NextApBoot");
                }
            }
        }

        /// <summary>CC_StartupInd：アプリケーション起動</summary>
        /// <remarks>
        /// 0x0001	会議室情報取得
        /// 0x0010	StartupInd完了
        /// 0x0100	AP起動完了応答
        /// </remarks>
        public void StartupInd()
        {
            // Startup continues only when the meeting info has arrived (0x0001); until then the
            // call only logs the current flags.
            if ((m_nStartupFlag & 0x0001) != 0x0001)
            {
                _loggingNet.Information(string.Format("MtgSL StartupInd ([{0}])", m_nStartupFlag));
                return;
            }

            // For example, a flag of 0x0001 enters this branch and becomes 0x0011; a later call
            // then skips the requests and logs "[17]".
            if ((m_nStartupFlag & 0x0010) != 0x0010)
            {
                lock (this)
                {
                    m_nStartupFlag |= 0x0010;
                }

                // The SL (00000) has already reported its start from NextAPBoot; reporting it
                // again here would send the AP list again and boot every AP a second time.

                if (!m_bIsMulticast)     //通常会議時 
                {
                    // Both requests are sent once per startup, and only for a meeting that is not
                    // multicast.
                    UserListReq();
                    StatusReq();
                }
            }
            else
            {
                _loggingNet.Information(string.Format("MtgSL StartupInd ([{0}])", m_nStartupFlag));
                return;
            }
        }


        /// <summary>SLからの強制アプリ起動応答</summary>
        public void SpecifiedApStartReq(uint nSize, System.Byte[] byteData)
        {
            // An empty result means there is nothing to start, and the mode is then left
            // unchanged.
            string strData = m_clcntnr.ConvertByteToString(byteData);

            if (strData != String.Empty)                        // 起動則ＡＰがあれば
            {
                // From here on NextApBoot stops sending InitEnd.
                m_nAPStartMode = APBOOT_FROM_CLIENT;            // ContainerからのAP起動
                m_slap.APStartInstruction(strData);
            }
        }

        ///<summary>
        ///ステータスの情報を更新するメソッド
        ///</summary>
        ///<param name="tblStatus">置き換えるGenericTable</param>
        public void UpdateStatusTable(GenericTable tblStatus)
        {
            _loggingNet.Information("MtgSL UpdateStatusTable");
            // Both tables are replaced whole from the Status and Time text fields of record 0.
            m_tblStatusFlag.Restore(tblStatus.GetRecordValue(0, "Status"));
            m_tblStatusTime.Restore(tblStatus.GetRecordValue(0, "Time"));
        }

        ///<summary>
        ///ステータステーブルにレコードを追加するメソッド
        ///</summary>
        ///<param name="tblAddData">追加するGenericTable</param>
        public void SetStatusTable(GenericTable tblAddData)
        {
            _loggingNet.Information("MtgSL SetStatusTable");
            // Held across both merges so that two concurrent calls cannot interleave their changes
            // to the tables.
            lock(this)
            {
                GenericTable tblStatus = new GenericTable();
                tblStatus.Restore(tblAddData.GetRecordValue(0, "Status"));
                // For example, a Status text with one record for user "U1" while the table already
                // has rows drops the old "U1" row and appends the new one; zero or several
                // records, or an empty table, replace the table whole.
                if (tblStatus.GetRecordCount() == 1  &&  0 < m_tblStatusFlag.GetRecordCount())
                {//１ユーザ単位
                    //ユーザのupdateデータの場合
                    string strFindID = tblStatus.GetRecordValue(0, STATUSIND_STATUS_USERID);
                    int index = m_tblStatusFlag.GetRecordPosition(STATUSIND_STATUS_USERID, strFindID);
                    if (0 <= index)
                    {//既に登録されているので、削除して更新する
                        // Delete then append moves the user's row to the end, so row order follows
                        // update order.
                        m_tblStatusFlag.DeleteRecord(index);
                    }
                    string[] strRecord = tblStatus.GetRecordValue(0);
                    m_tblStatusFlag.AppendRecord(strRecord);
                }
                else
                {
                    m_tblStatusFlag = tblStatus;
                }
            
                GenericTable tblTime = new GenericTable();
                tblTime.Restore(tblAddData.GetRecordValue(0, "Time"));
                // Same rule for the Time table, decided on its own, so one table can be merged
                // while the other is replaced.
                if (tblTime.GetRecordCount() == 1  &&  0 < m_tblStatusTime.GetRecordCount())
                {//１ユーザ単位
                    //ユーザのupdateデータの場合
                    string strFindID = tblTime.GetRecordValue(0, STATUSIND_TIME_USERID);
                    int index = m_tblStatusTime.GetRecordPosition(STATUSIND_TIME_USERID, strFindID);
                    if (0 <= index)
                    {//既に登録されているので、削除して更新する
                        m_tblStatusTime.DeleteRecord(index);
                    }
                    string[] strRecord = tblTime.GetRecordValue(0);
                    m_tblStatusTime.AppendRecord(strRecord);
                }
                else
                {
                    m_tblStatusTime = tblTime;
                }
            }
        }

        ///<summary>
        ///CC_ApListInd：アプリケーションリスト通知
        ///</summary>
        ///<param name="table">アプリケーションのリスト</param>
        public void ApListInd(GenericTable table)
        {
            // Restore sets every start state to "0", so a new list restarts the sequence from the
            // first eligible application.
            m_APInfo.Restore(table);

            string AP_Id = m_APInfo.GetInitialBootAPID();
            if (AP_Id != String.Empty)
            {
                // Marked before the start instruction, as in NextApBoot.
                m_APInfo.SetServerBootStatus(AP_Id, "1");               // 起動しましたにセットする。
                m_slap.APStartInstruction(AP_Id);
            }
            else
            {
                // Unlike NextApBoot, InitEnd is sent here whatever m_nAPStartMode is.
                m_slap.InitEnd();
            }
        }

        ///<summary>
        ///CC_UserLeaveInd：自退出
        ///</summary>
        public void UserLeaveInd()
        {
            if (m_slap != null)
                m_slap.UserLeaveInd();
            else
                _loggingNet.Error(0, "UserLeaveInd", "ERR:会議室退場　データ管理クラスのインスタンスがない");

            return;
        }


        /// <summary>CC_UserListRsp：参加ユーザ通知</summary>
        /// <param name="tblStatus">参加ユーザ情報</param>
        public void ProcessUserList(GenericTable tblStatus)
        {
            _loggingNet.Information("MtgSL ProcessUserList");
            // Forwards the user list unchanged; m_clientcontainer must have been given to the
            // constructor.
            m_clientcontainer.UserList(tblStatus);
        }
    }

    /// <summary>
    /// Plain Dictionary with no added members; keys use the default case-sensitive string
    /// comparison.
    /// </summary>
    internal class SlapListDictionary : Dictionary<string, OperateClientSLAP> { }

}
