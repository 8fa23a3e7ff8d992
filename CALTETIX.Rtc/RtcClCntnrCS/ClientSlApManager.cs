using System;
using System.Collections.Generic;
using PELSALIA.Rtc.GenericTableCS;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcFoundationNet;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// Keeps one OperateClientSLAP per SLAP ID and drives the start order. The SL starts first,
    /// then the AP list is sent, then the APs start one by one. It also forwards meeting, user,
    /// status and login/logout data to MtgSl and the MCU manager.
    /// </summary>
    class ClientSlApManager
    {
		#region 定数

		/// <summary>
		/// SLAP種別：AP
		/// </summary>
		private const int SLAP_TYPE_AP = 0;

		/// <summary>
		/// SLAP種別：SL
		/// </summary>
		private const int SLAP_TYPE_SL = 1;

		#endregion


		#region フィールド

		#region ログ出力レベル

        private CALTETIX.Rtc.RtcLoggingNet.LoggingNet _loggingNet;

		/// <summary>
		/// The m_log level
		/// </summary>
		private int m_logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;

		#endregion

		/// <summary>
		/// The m_clientmcumanager
		/// </summary>
		private ClientMcuManager m_clientmcumanager = null;
		
		/// <summary>
		/// The m_SLAP list
		/// </summary>
		public PELSALIA.Rtc.GenericTableCS.GenericTable m_SLAPList;
		/// <summary>
		/// The m_SLAP dictionary
		/// </summary>
		public SlapListDictionary m_SLAPDictionary = new SlapListDictionary();

		/// <summary>
		/// The _msg library
		/// </summary>
		private CALTETIX.Rtc.RtcFoundationNet.MsgLibrary _msgLibrary = new CALTETIX.Rtc.RtcFoundationNet.MsgLibrary();

		/// <summary>
		/// The m_client container
		/// </summary>
		private ClientContainer m_clientContainer = null;

		/// <summary>
		/// The m_mtg sl
		/// </summary>
		private MtgSl m_mtgSl = null;

		private RtcClCntnr m_clcntnr = null;
		
		/// <summary>
		/// The m_s boot ap id
		/// </summary>
		private string m_sBootApId = string.Empty;

		/// <summary>
		/// The lockobj
		/// </summary>
		public object lockobj = new object();

		private string m_logFileName = string.Empty;

		#endregion


		#region 初期処理

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientSlApManager"/> class.
		/// </summary>
		/// <param name="clientContainer">The client container.</param>
		/// <param name="mtgSl">The MTG sl.</param>
		public ClientSlApManager(ClientContainer clientContainer, MtgSl mtgSl, RtcClCntnr clcntnr, string logFileName)
		{
            _loggingNet = new RtcLoggingNet.LoggingNet(logFileName);      
            _loggingNet.SetfunctionName("RtcClCntnr");
            _loggingNet.SetfileName("ClientSlApManager.cs");

			// A null argument leaves the field null. Later calls that use that field will then
			// throw.
			if (clientContainer != null)
			{
				m_clientContainer = clientContainer;
			}

			if (mtgSl != null)
			{
				m_mtgSl = mtgSl;
			}

			if (clcntnr != null)
			{
				m_clcntnr = clcntnr;
			}

			m_logFileName = logFileName;
		}
		#endregion
		#region 初期化
		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <param name="mcuManager">The mcu manager.</param>
		public void Init(ClientMcuManager mcuManager)
		{
			// A null manager leaves any earlier one in place. All requests sent to the MCU go
			// through this manager.
			if (mcuManager != null)
			{
				m_clientmcumanager = mcuManager;
			}
		}
		#endregion
		#region APリスト送信
		/// <summary>
		/// Sends the ap list.
		/// </summary>
		/// <returns>The retuen code.</returns>
		private int SendApList()
		{
            int nRc = RtcErrorCode.RTC_OK;

			string strSLID = GetSLID();
			// 起動しているクライアントSLが存在するか
			if (!(m_SLAPDictionary.ContainsKey(strSLID)))
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("StartupClSLAPInd (【送信失敗】APリスト送信 クライアントSL[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLID, nRc));
				return nRc;
			}

			// The AP list is sent only after the SL itself has reported its start (BootState 1).
			if (m_SLAPDictionary[strSLID].BootState != RTCPDUs_Define.BOOT_STATE_BOOT)
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("StartupClSLAPInd (【送信失敗】APリスト送信 クライアントSL[{0}]は未起動です。) (errorCode=0x{1:X8})", strSLID, nRc));
				return nRc;
			}
			// AP起動可能通知を送信
			m_mtgSl.ApListInd(m_SLAPList);
			
			return nRc;
		}
		#endregion
		#region SLAP起動通知受信処理
		/// <summary>
		/// Startups the cl slap ind.
		/// </summary>
		/// <param name="strSLAPID">The colon separation string slap ID.</param>
		public void StartupClSLAPInd(ref string strSLAPID)
		{
            // Marks an add-on module as started (BootState 1), then sends the restart notice and
            // either closes the meeting or moves the boot sequence on. An unknown ID is only
            // logged, and nothing is changed or sent.
            int nRc = RtcErrorCode.RTC_OK;

			// クライアントSLAPのデータが設定されているか

			if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("StartupClSLAPInd (【セット失敗】起動したAPの状態設定 クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
				return;
			}
			// ロックスタート
			lock (this.lockobj)
			{

				// 状態設定
				// 起動状態を起動中にセットする
				m_SLAPDictionary[strSLAPID].BootState = RTCPDUs_Define.BOOT_STATE_BOOT;
		
				// オブジェクト状態を起動中にセットする
				m_SLAPDictionary[strSLAPID].ObjectState = ClientMcuManager.STATE_SLAP_INITIALIZED;

				// SLAPの終了指示を偽にセット
				m_SLAPDictionary[strSLAPID].RequestExit = false;
			}
			// クライアントAP起動ステータス通知
			m_clientmcumanager.SendSCClapRestartInd(ref strSLAPID);

			// If a meeting close was requested while this module was starting, FinishedClientBoot
			// is reset and the close runs instead of the next boot step. The module keeps its
			// started state.
			if (m_clientContainer.IsCloseMeeting)
			{
				m_clientContainer.FinishedClientBoot = false;

				// 会議終了処理
				m_clientmcumanager.CloseMeetingInd();
				return;
			}

			// SLID、APIDのチェック
            if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
            {
	            return;
            }

			// クライアントSLの場合は、APリスト送信、クライアントAPの場合はSLへ起動ハンドル送信
			if (m_SLAPDictionary[strSLAPID].SLAPType == SLAP_TYPE_SL)
			{
				SendApList();
			}
			else
			{
				m_mtgSl.NextApBoot();
			}
			
		}
		#endregion
		#region SLAP毎の必要情報の取得
		/// <summary>
		/// SLAPs the atart param check.
		/// </summary>
		/// <param name="strObjID">The string obj ID.</param>
		/// <param name="strIPAddress">The string IP address.</param>
		/// <returns></returns>
		private int SLAPAtartParamCheck(string strObjID, string strIPAddress)
		{
            int nRc = RtcErrorCode.RTC_OK;

			if (strIPAddress == null )
			{
				// エラーログ出力
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 5, 0);
				_loggingNet.Fatal(string.Format("SLAPAtartParamCheck (【SLAP起動】クラコンIPアドレス情報が未設定) (errorCode=0x{0:X8})", nRc));
				return nRc;
			}
			if (strObjID == null)
			{
				// エラーログ出力
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 5, 0);
				_loggingNet.Fatal(string.Format("SLAPAtartParamCheck (【SLAP起動】SLAPのオブジェクト名が未設定) (errorCode=0x{0:X8})", nRc));
				return nRc;
			}
			return nRc;
		}

		/// <summary>
		/// Slaps the init data req.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		/// <returns></returns>
        public PELSALIA.Rtc.GenericTableCS.GenericTable SlapInitDataReq(ref string strSLAPID)
        {
            int nRc = RtcErrorCode.RTC_OK;

            // Returns null when there is no MCU record. Session and media values are always taken
            // from record 0.
            if(m_clientContainer.McuInfo.GetRecordCount() <= 0)
            {
                return null;
            }

            PELSALIA.Rtc.GenericTableCS.GenericTable tblRsp = new PELSALIA.Rtc.GenericTableCS.GenericTable();

            List<String> columnName = new List<String>();
            columnName.Add("McuIPAddr");
            columnName.Add("McuPort");
            columnName.Add("McuSessionID");
            columnName.Add("MeetingID");
            columnName.Add("ServerID");
            columnName.Add("UserID");
            columnName.Add("McuMedia");
            columnName.Add("SLAPID");
            columnName.Add("ChannelID");
            columnName.Add("Protocol");
            columnName.Add("Timeout");
            columnName.Add("LocalAddress");
            columnName.Add("LocalPortMin");
            columnName.Add("LocalPortMax");


            // The 14 field names must stay in the same order as the 14 values appended below,
            // because the record is matched by position.
            tblRsp.SetFieldName(columnName.ToArray());

            // Checked after the table is built. An unknown ID still returns null, not an empty
            // table.
            if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
            {
                nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
                _loggingNet.Error(string.Format("SlapInitDataReq (【送信失敗】クライアントSLAP初期データ応答 クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
                return null;
            }

            //-------初期データの取得------

            columnName.Clear();

            columnName.Add(m_clcntnr.m_strMCUIPAddress);
            columnName.Add(m_clcntnr.ConvertIntToString(m_clcntnr.m_nMCUPortNo));
            columnName.Add(m_clientContainer.McuInfo.GetRecordValue(0,"McuSessionID"));

            columnName.Add(m_clcntnr.m_strCommunicationID);
            columnName.Add(m_clcntnr.m_strServerID);
            columnName.Add(m_clcntnr.m_strUserID);

            columnName.Add(m_clientContainer.McuInfo.GetRecordValue(0,"McuMedia"));
            columnName.Add(strSLAPID);
            columnName.Add(m_SLAPDictionary[strSLAPID].ChannelID);
            columnName.Add(m_clcntnr.ConvertIntToString(m_clcntnr.m_nUseMcuProtocol));
            columnName.Add(m_clcntnr.ConvertIntToString(m_clcntnr.m_nMcuTimeout));

            columnName.Add(m_clcntnr.m_strLocalAddress);
            columnName.Add(m_clcntnr.ConvertIntToString(m_clcntnr.m_nLocalPortMin));
            columnName.Add(m_clcntnr.ConvertIntToString(m_clcntnr.m_nLocalPortMax));

            tblRsp.AppendRecord(columnName.ToArray());

            return tblRsp;
        }
		#endregion

		#region APの終了通知受信処理
		/// <summary>
		/// Terminateclslaps the rsp.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		public void TerminateclSLAPRsp(ref string strSLAPID)
		{
			// ロック開始
			lock (this.lockobj)
			{
				if (m_SLAPDictionary.ContainsKey(strSLAPID))
				{
					// オブジェクト状態をセットする
					m_SLAPDictionary[strSLAPID].ObjectState = ClientMcuManager.STATE_SLAP_INITIALIZED;
					// 起動状態を終了にセットする
					m_SLAPDictionary[strSLAPID].BootState = RTCPDUs_Define.BOOT_STATE_SUSPEND;
				}
			}
			// Checked even when the ID was unknown. The event is set each time a call finds no
			// module with BootState 1, including when the dictionary is empty.
			if (isNothingRunningSLAP())
			{
				_loggingNet.Information("TerminateclSLAPRsp (SL/APすべて終了)");
				// Client-Client 終了要求待ち合わせ情報に立てる
				m_clientContainer.m_hTerminateEvent.Set();
			}
		}
		#endregion
        #region SLAPインスタンスの作成
        /// <summary>
		/// Instances the operation SLAP object.
		/// </summary>
        public void InstanceOperationSLAPObject()
        {
			// 読み込んだ件数分、繰り返し処理を行う

            for (int count = 0; count < m_SLAPList.GetRecordCount(); count++)
            {
				// クライアントSLAPのIDを取得
                string strColonSeparationSLAPID = m_SLAPList.GetRecordValue(count, "SLAPID");
				// SLAP種別を取得
                int nSLAPType = int.Parse(m_SLAPList.GetRecordValue(count, "SLAPType"));

				// クライアントSL名を取得
				string strColonSeparationCLSID = m_SLAPList.GetRecordValue(count, "CLSID");
				//クライアントボード状態
				int clientBootFlag = int.Parse(m_SLAPList.GetRecordValue(count, "ClientBoot"));
				//サーババード状態
				int serverBootFlag = int.Parse(m_SLAPList.GetRecordValue(count, "ServerBootState"));
				//オブジェクトタグ
				string strSlpObjTag = m_SLAPList.GetRecordValue(count, "SLAPObjTag");
				//メディアID
				string strMediaID = m_SLAPList.GetRecordValue(count, "ChannelID");
				//クライアントSLAP毎の情報が管理するクラスクラスクラスの生成
				OperateClientSLAP operateClientSLAP = new OperateClientSLAP(this, strColonSeparationSLAPID, nSLAPType, strColonSeparationCLSID, serverBootFlag, clientBootFlag, strSlpObjTag, strMediaID, m_logFileName);
				operateClientSLAP.LogLevel = this.LogLevel;

				// ロックスタート
				lock (this.lockobj)
				{

					// When a record repeats an ID, the later record replaces the earlier entry, so
					// each ID maps to exactly one object.
					if (m_SLAPDictionary.ContainsKey(strColonSeparationSLAPID))
					{
					
						m_SLAPDictionary[strColonSeparationSLAPID] = operateClientSLAP;
					}
					else
					{
						m_SLAPDictionary.Add(strColonSeparationSLAPID, operateClientSLAP);

					}
				}
            }
        }
        #endregion

		#region SLAPの起動状態のチェック
		/// <summary>
		/// Determines whether [is nothing running slap].
		/// </summary>
		/// <returns>True : 起動中のクライアントSLAPなし / False : クライアントSLAP起動中</returns>
		private bool isNothingRunningSLAP()
		{
			// Starts as true, so an empty dictionary counts as having nothing running.
			bool isNothingRunning = true;
			try
			{
				// 各AP起動状態に起動中の状態があるかチェック
				foreach (OperateClientSLAP slap in m_SLAPDictionary.Values)
				{
					if (RTCPDUs_Define.BOOT_STATE_BOOT == slap.BootState)
					{
						isNothingRunning = false;
						break;
					}
				}

			}
			catch (System.Exception e)
			{
				// エラーログ出力
				_loggingNet.Error(string.Format("isNothingRunningSLAP (*** Exception Client-SLAP {0} ***)", e.Message));
				throw e;
			}
			return isNothingRunning;
		}
		#endregion

		#region SLIDの取得
		/// <summary>
		/// Gets the slID.
		/// </summary>
		/// <returns>SLID</returns>
		public string GetSLID()
		{
			// Returns the key of the first SL-type entry in dictionary order, or an empty string
			// when there is none. Callers then fail the ContainsKey check.
			string strSLID = string.Empty;
			try
			{
				foreach (string key in m_SLAPDictionary.Keys)
				{
					// SLの場合、起動SLAPのIDをSLIDに設定
					if (SLAP_TYPE_SL == m_SLAPDictionary[key].SLAPType)
					{
						strSLID = key;
						break;
					}
				}
	
			}
			catch (System.Exception e)
			{
				// エラーログ出力
				_loggingNet.Error(string.Format("GetSLID (*** Exception Client-SLAP {0} ***)", e.Message));
				throw e;
			}
			return strSLID;
		}
		#endregion


		#region SL,APリクエスト
		#region 会議終了リクエスト送信
		/// <summary>
		/// Closes the meeting req.
		/// </summary>
		public void CloseMeetingReq()
		{
			// 会議終了リクエスト送信
			m_clientmcumanager.SendSCCloseMeetingReq();
		}
		#endregion
		#region SLAP起動リクエスト送信
		/// <summary>
		/// Startups the sv ap req.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		public void StartupSvApReq(ref string strSLAPID)
		{

			// SLAP起動リクエスト送信
			m_clientmcumanager.SendSCStartupSvApReq(ref strSLAPID);
		}
		#endregion

		#region 会議情報リクエスト送信
		/// <summary>
		/// Meetings the info rsp.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		/// <returns>The ret code.</returns>
		public int MeetingInfoRsp(ref string strSLAPID)
		{
			int nRc = RtcErrorCode.RTC_OK;

			_loggingNet.Information(string.Format("MeetingInfoRsp ({0})", strSLAPID));
			// When MeetingInfo is null, the call returns OK without checking the ID or sending
			// anything.
			if (m_clientContainer.MeetingInfo == null)
			{
				_loggingNet.Information("MeetingInfoRsp MeetingInfo == null");
			}
			else
			{
				// クライアントSLAPが存在するか?
				if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
				{
					nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
					_loggingNet.Error(string.Format("MeetingInfoRsp (【送信失敗】会議情報応答 クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
	                
					return nRc;
				}

				m_mtgSl.ProcessMeetingInfo(m_clientContainer.MeetingInfo);
							
			}
			return nRc;
		}
			#endregion
		#region ユーザリストリクエスト送信
			/// <summary>
		/// Users the list req.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		public void UserListReq(ref string strSLAPID)
		{
			// SLAPからユーザリストリクエストを受信
			m_clientmcumanager.SendSCUserListReq(ref strSLAPID);
		}
			#endregion
		#region クライアントステータスリクエスト送信
			
		/// <summary>
		/// Statuses the req.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		public void StatusReq(ref string strSLAPID)
		{
			_loggingNet.Information("StatusReq (Send SLAP to GM) ");
			m_clientmcumanager.SendSCStatusReq(ref strSLAPID);
		}
		
		#endregion
		#endregion
		#region メソッド全般

		#region SLへ起動ハンドル送信
		/// <summary>
		/// Nexts the AP boot.
		/// </summary>
		public void NextAPBoot()
		{
			// Requires an SL entry in the dictionary, because GetSLOperateObject returns null when
			// there is none. The SL is started only once, while its ObjectState is 0. Every later
			// call is treated as an AP start timeout for the ID last stored by APStartInstruction.
			String strSLAPID;

			if (GetSLOperateObject().ObjectState == ClientMcuManager.STATE_SLAP_NOINITIALIZE)
			{
				strSLAPID = GetSLOperateObject().SLAPID;
				_loggingNet.Information(string.Format("NextAPBoot {0}", strSLAPID));
				// 会議情報設定
				m_mtgSl.InitMtgSl(m_clientmcumanager, this);

				// クライアントSLを起動許可する
				StartupClSLAPInd(ref strSLAPID);
			}
			else
			{
				// m_sBootApId holds whatever APStartInstruction last received, which may be empty
				// or null. In that case ApStartTimeout only logs that the ID is missing.
				ApStartTimeout(ref m_sBootApId);
				return;
			}
			// SLへクライアントAP起動ハンドル送信
			if (strSLAPID != String.Empty)
			{
				APBoot(ref strSLAPID);
			}

		}
		#endregion

		#region ClientSLのSLAPObjectクラスを取得
		/// <summary>
		/// Gets the SL operate object.
		/// </summary>
		/// <returns>SLAPObjectクラス</returns>
		private OperateClientSLAP GetSLOperateObject()
		{
			OperateClientSLAP operateClientSLAP = null;
			try
			{
				// 各AP起動状態をチェック
				foreach (OperateClientSLAP slap in m_SLAPDictionary.Values)
				{
					// SLの起動ステータスを確認
					if (SLAP_TYPE_SL == slap.SLAPType)
					{
						_loggingNet.Information(string.Format("GetSLOperateObject (SL:{0})", slap.m_strSLAPID));
						// ClientSLのSLAPObjectクラスを保存
						operateClientSLAP = slap;
						break;
					}
				}
	
			}
			catch (System.Exception e)
			{
				// エラーログ出力
				_loggingNet.Error(string.Format("GetSLOperateObject (*** Exception Client-SLAP {0} ***)", e.Message));
				throw e;
			}
	
			// ClientSLのSLAPObjectクラスを返却
			return operateClientSLAP;
		}
		#endregion

		#region AP起動タイムアウト通知
		/// <summary>
		/// Aps the start timeout.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		/// <returns>The ret code.</returns>
		private int ApStartTimeout(ref string strSLAPID)
		{
			// Always returns OK when the ID is known, and lets MtgSl resume the SL boot control
			// for that ID.
			_loggingNet.Debug(string.Format("I_ApStartTimeout (IN strSLAPID={0})", strSLAPID));
			// OUT:0:正常

			int nRc = RtcErrorCode.RTC_OK;

			_loggingNet.Information(string.Format("ApStartTimeout (Notice timeout to {0})", strSLAPID));

			// クライアントSLID
			string slID = GetSLID();

			// SLAPのチェック
			if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("ApStartTimeout (【送信失敗】AP起動タイムアウト通知 クライアントSL[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
				return nRc;
			}

			// ClientSL初期起動(起動タイマセット→ClientAP起動制御)を再開する
			m_mtgSl.ProcessApStartTimeout(strSLAPID);
    
			return nRc;
		}
		#endregion
		#region SLAPを起動させる

		/// <summary>
		/// Aps the boot.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		private void APBoot(ref string strSLAPID)
		{
            int nRc = RtcErrorCode.RTC_OK;

			// クライアントSLAPのデータが設定されているか
			if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("StartupClSLAPInd (【エラー】AP起動 クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
				return;
			}

			// ロックスタート
			lock (this.lockobj)
			{
				// 状態設定

				// クライアントSLAPのオブジェクト状態を起動開始にセットする
				m_SLAPDictionary[strSLAPID].ObjectState = ClientMcuManager.STATE_SLAP_INITIALIZING;
			}

			// ClientAPの場合はClientAPを起動させる
			if (m_clcntnr.clientAp.ContainsKey(strSLAPID))
			{
				m_clcntnr.clientAp[strSLAPID].Start(m_clcntnr, strSLAPID);
			}		
			
			m_mtgSl.StartupInd();

			return ;
		}

		#endregion
		#region AP起動許可発生
		/// <summary>
		/// Aps the start instruction.
		/// </summary>
		/// <param name="sApId">The s ap id.</param>
		public void APStartInstruction(String sApId)
		{
			// 指定したクライアントＡＰの起動
			m_sBootApId = sApId;
			// The ID is stored before the empty check, so a later timeout refers to this value
			// even when no boot was started.
			_loggingNet.Information(string.Format("APStartInstruction (Start AP:{0})", sApId));
			if ((sApId != null) && (sApId != String.Empty))
			{
				// SLへクライアントAP起動ハンドル送信
				APBoot(ref sApId);
			}

		}
		#endregion
		#region クライアントＡＰの初期起動チェック追加

		/// <summary>
		/// Inits the end.
		/// </summary>
		public void InitEnd()
		{
            int nRc = RtcErrorCode.RTC_OK;

			// Boot is marked finished first, so a meeting close reported after this point no
			// longer resets it in StartupClSLAPInd.
			m_clientContainer.FinishedClientBoot = true;
			_loggingNet.Information(string.Format("InitEnd (InitEnd {0})", m_clcntnr.m_strServerID));
			//--------------------
			// クライアントAPの初期起動チェック追加
			//--------------------
			int iCount = m_clientContainer.m_APBootList.Count;

			// 初期起動時にクライアントＡＰ動的組込機能を使用して存在していたときのみ初期起動を行う
			if (0 < iCount)
			{
				//内部に保持しているＡＰ起動対象のリストを使用する
				for (int count = 0 ; count < iCount ; count++)
				{
					// クライアントＡＰのフレームワーク名
					String strAPId = m_clientContainer.m_APBootList[count];

					// クライアントAPのデータが設定されているか
					if (!(m_SLAPDictionary.ContainsKey(strAPId)))
					{
						nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
						_loggingNet.Error(string.Format("InitEnd (【エラー】AP追加起動時チェック クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strAPId, nRc));
						continue; 
					}
					//未起動のＡＰのみ起動する
					if (m_SLAPDictionary[strAPId].BootState != RTCPDUs_Define.BOOT_STATE_BOOT)
					{
						SendSpecifiedAPStartReq(strAPId);
					}
				}

				//一律でクリアする
				m_clientContainer.m_APBootList.Clear();
			}

			// (クラコン通信完了通知)
			m_clientmcumanager.rtcClCntnrPostMessageHandler.BeginInvoke(RTCPDUs_Define.WM_MCU_STATUS, LauncherEvents.RtcLoginOK, 0,new AsyncCallback(m_clientmcumanager.CallEndInvoke), m_clientmcumanager.rtcClCntnrPostMessageHandler);

			// SL-CC 全AP起動完了通知送信
			m_clientmcumanager.SendSCApAllStartCompletion();

			//クラコン通信中の会議終了要求をキャンセルする要求が来ている場合、会議終了要求
			if (m_clientmcumanager.LoginCancel == true)
			{
				m_clientmcumanager.McuLoginSucceeded = false;
				//会議終了要求
				m_clientmcumanager.LoginCancelReq();
			}

		}

		#endregion

		#region 指定したＡＰの起動を行う
		/// <summary>
		/// Sends the specified AP start req.
		/// </summary>
		/// <param name="sApId">The s ap id.</param>
		/// <returns></returns>
		public int SendSpecifiedAPStartReq(String sApId)
		{
            int nRc = RtcErrorCode.RTC_OK;

			string strSlapID = GetSLID();
			_loggingNet.Information(string.Format("SendSpecifiedAPStartReq (Send Handle to {0})", strSlapID));

			// クライアントAPのチェック
			if (!(m_SLAPDictionary.ContainsKey(sApId)))
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("SendSpecifiedAPStartReq (【送信失敗】APハンドル送信 クライアントSL[{0}]が存在しない。) (errorCode=0x{1:X8})", sApId, nRc));
				return nRc;
			}
			// A request made while the client SL has not started (BootState not 1) returns the
			// error code and sends nothing.
			if (m_SLAPDictionary[strSlapID].BootState != RTCPDUs_Define.BOOT_STATE_BOOT)
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("SendSpecifiedAPStartReq (【送信失敗】APハンドル送信 クライアントSL[{0}]は未起動です。)", strSlapID));
				return nRc;
			}
			// Converted before the type checks. The SL receives the bytes with their length, while
			// an AP is started directly through clientAp.
			byte[] bytSendByte = m_clcntnr.ConvertStringToByte(sApId);
			// SLAP種別がSLの場合、SLへクライアントAP起動ハンドル送信
			if (m_SLAPDictionary[sApId].m_nSLAPType == SLAP_TYPE_SL)
			{
				m_mtgSl.SpecifiedApStartReq((uint)bytSendByte.Length, bytSendByte);

			}
			else if (m_SLAPDictionary[sApId].m_nSLAPType == SLAP_TYPE_AP)
			{
				//  AP種別がAPの場合、ClientAPの起動
				if (m_clcntnr.clientAp.ContainsKey(sApId))
				{
					m_clcntnr.clientAp[sApId].Start(m_clcntnr, sApId);
				}		
			}

			return nRc;
		}
		#endregion

		#region 会議情報通知
		/// <summary>
		/// Meetings the info ind.
		/// </summary>
		public void MeetingInfoInd()
		{
			if (m_clientContainer.MeetingInfo == null)
			{
				_loggingNet.Information("MeetingInfoInd");
			}
			else
			{
				m_mtgSl.ProcessMeetingInfo(m_clientContainer.MeetingInfo);
			}
		}
		#endregion
		#region ステータス応答
		/// <summary>
		/// Statuses the rsp.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		/// <param name="tblRsp">The TBL RSP.</param>
		/// <returns></returns>
        public int StatusRsp(ref string strSLAPID, ref PELSALIA.Rtc.GenericTableCS.GenericTable tblRsp)
		{
			int nRc = RtcErrorCode.RTC_OK;
			
			_loggingNet.Information(string.Format("StatusRsp ({0})", strSLAPID));

			//ステータス設定/送信開始
			// クライアントAPのチェック
			if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
			{
				nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
				_loggingNet.Error(string.Format("StatusRsp (【送信失敗】ステータス応答 クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
				return nRc;
			}
			// The status table is passed on once the ID is known. Its contents are not checked
			// here.
			m_mtgSl.UpdateStatusTable(tblRsp);
			return nRc;
		}
		#endregion
		#region ステータス通知
		/// <summary>
		/// Statuses the ind.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		/// <param name="tblRsp">The TBL RSP.</param>
		public void StatusInd(ref string strSLAPID, ref PELSALIA.Rtc.GenericTableCS.GenericTable tblRsp)
		{
			_loggingNet.Information(string.Format("StatusInd ({0})", strSLAPID));

			// クライアントAPのチェック
			if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
			{
				_loggingNet.Warning(string.Format("StatusInd (【送信失敗】ステータス通知 クライアントSLAP[{0}]が存在しない。)", strSLAPID));
				return;
			}
			// 送信対象のAPが起動されているか
			if (m_SLAPDictionary[strSLAPID].BootState != RTCPDUs_Define.BOOT_STATE_BOOT)
			{
				_loggingNet.Warning(string.Format("StatusInd (【送信失敗】ステータス通知 クライアントSLAP[{0}]は未起動です。)", strSLAPID));
				return;
			}
			m_mtgSl.SetStatusTable(tblRsp);
		}
		#endregion
		#region ログイン通知処理
		/// <summary>
		/// Users the login ind.
		/// </summary>
		/// <param name="strUserID">The string user ID.</param>
		public void UserLoginInd(ref string strUserID)
		{
			SendToSLAPALL(RTCPDUs_Define.CC_USERLOGININD, ref strUserID);
		}
		#endregion
		#region ログアウト通知処理
		/// <summary>
		/// Users the logout ind.
		/// </summary>
		/// <param name="strUserID">The string user ID.</param>
		public void UserLogoutInd(ref string strUserID)
		{
			SendToSLAPALL(RTCPDUs_Define.CC_USERLOGOUTIND, ref strUserID);
		}
		#endregion

		#region クライアントSLAPにメッセージを送信
		/// <summary>
		/// Sends to SLAPALL.
		/// </summary>
		/// <param name="nCommand">The n command.</param>
		/// <param name="strSend">The string send.</param>
		private void SendToSLAPALL(uint nCommand, ref string strSend)
		{
			// ロック開始
			lock (this.lockobj)
			{
				// The whole broadcast runs under lockobj, so state changes made under the same
				// lock cannot happen partway through it.
				try
				{
					// Each started module gets the notice. A module that has not started is logged
					// and skipped, and the loop goes on.
					foreach (string key in m_SLAPDictionary.Keys)
					{
						// 対象のクライアントSLAPが起動していればデータ送信する
						if (m_SLAPDictionary[key].BootState == RTCPDUs_Define.BOOT_STATE_BOOT)
						{
							// 文字列終端がキーとしないようにチェック
							int index = strSend.IndexOf("\0");
							if (index != -1)
							{
								strSend = strSend.Substring(0, index);
							}
							// パラメータの設定
							//コマンド処理
							switch (nCommand)
							{
								// "1" marks a login and "0" a logout. Any other command code is
								// silently ignored.
								case RTCPDUs_Define.CC_USERLOGININD:	/*ログイン通知処理*/
									m_mtgSl.ProcessLoginoutUser(strSend, key, "1");
									break;
								case RTCPDUs_Define.CC_USERLOGOUTIND:	/*ログアウト通知処理*/
									m_mtgSl.ProcessLoginoutUser(strSend, key, "0");
									break;

								default:
									break;
							}
						}
						else
						{
							_loggingNet.Error(string.Format("SendToSLAPALL (*** Failed send data to SLAP. Client-SLAP[{0}] is do not execute. ***)", key));
						}
					}
				}
				catch (System.Exception e)
				{
					// エラーログ出力
					_loggingNet.Error(string.Format("SendToSLAPALL (*** Exception Client-SLAP {0} ***)", e.Message));
					throw e;
				}
			}




		}
		#endregion

		#region 退出通知指示処理
		/// <summary>
		/// Users the leave ind.
		/// </summary>


		public void UserLeaveInd()
		{
			// クラコンに会議終了を要求
			m_clientmcumanager.CloseMeetingInd();
		}
		#endregion

		#region ユーザリスト送信
		/// <summary>
		/// Users the list rsp.
		/// </summary>
		/// <param name="strSLAPID">The string slap ID.</param>
		/// <returns>The ret code.</returns>
		public int UserListRsp(ref string strSLAPID)
		{
			int nRc = RtcErrorCode.RTC_OK;

			// チェック
			if (m_clientContainer.UserInfo == null)
			{
				_loggingNet.Information("UserListRsp (m_clientContainer.UserInfo == null)");
			}
			else
			{
				// クライアントAPのチェック
				if (!(m_SLAPDictionary.ContainsKey(strSLAPID)))
				{
					nRc = CALTETIX.Rtc.RtcFoundationNet.RtcError.MakeErrorCode(ClientMcuManager.RTC_MODULE_CODE_CL_CONTAINER, 15, 0);
					_loggingNet.Error(string.Format("UserListRsp (【送信失敗】ユーザリスト応答 クライアントSLAP[{0}]が存在しない。) (errorCode=0x{1:X8})", strSLAPID, nRc));
					return nRc;
				}

				m_mtgSl.ProcessUserList(m_clientContainer.UserInfo);
			}
			return nRc;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// Gets or sets the log level.
		/// </summary>
		/// <value>The log level.</value>
		public int LogLevel
		{
			get { return m_logLevel; }
			// Sets the logger level before storing the value, so LogLevel and the logger stay in
			// step. New entries take this level when they are created.
			set { _loggingNet.SetoutLevel(value); m_logLevel = value; }
		}
		#endregion

		#region 終了要求指示
        /// <summary>
        /// Sets the request exit.
        /// </summary>
        /// <param name="requestExit">if set to <c>true</c>, every SLAP is asked to exit.</param>
		public void SetRequestExit(bool requestExit)
		{
			try
			{
				// 各AP起動状態をチェック
				foreach (OperateClientSLAP slap in m_SLAPDictionary.Values)
				{
					slap.RequestExit = requestExit;
				}

			}
			catch (System.Exception e)
			{
				// エラーログ出力
				_loggingNet.Error(string.Format("SetRequestExit (*** Exception Client-SLAP {0} ***)", e.Message));
				throw e;
			}
		}
		#endregion

		#endregion

    }
}
