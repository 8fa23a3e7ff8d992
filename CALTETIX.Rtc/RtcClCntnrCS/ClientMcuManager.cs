/*
 * Manages the client's connection to the MCU server and turns the transport's callbacks into
 * posted messages for the client container. Init sets up a ClientTransport with this object as its
 * callback target. InitMcu then requests a connection, and OnMcuCreateConnection records it and
 * starts the login, whose result arrives in OnMcuLogin, which requests the AP list. OnMcuReceive
 * decodes each incoming message and passes it by command number to the container's ReceiveMassage
 * through an asynchronous delegate; the public *Rsp and *Ind methods take decoded payloads, update
 * the shared MeetingInfo, UserInfo and SLAP tables and pass results to the SLAP manager. Per-SLAP
 * request bits in m_mapRequestData let a single broadcast reply reach every SLAP that asked, while
 * locked flags and three ManualResetEvents coordinate login, cancel, logout and close between
 * threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELSALIA.Rtc.GenericTableCS;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcFoundationNet;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>APAPに送るイベント</summary>
    class ClientMcuManager : ClientCallbackInterface, System.IDisposable
    {
        #region define

        /// <summary>
        /// 要求情報
        /// </summary>
        private const uint requestNONE = 0x00000000;
        /// <summary>
        /// Flag bits for outstanding requests. requestAPLIST is tracked in m_nRequestData for the
        /// whole client; the others are OR-ed per SLAPID into m_mapRequestData. requestMAX is all
        /// four bits together: 1 | 2 | 4 | 8 = 0xF.
        /// </summary>
        private const uint requestAPLIST = 0x00000001;
        private const uint requestMEETINGINFO = 0x00000002;
        private const uint requestUSERLIST = 0x00000004;
        private const uint requestSTATUS = 0x00000008;
        private const uint requestMAX = 0x0000000F;

    #region State List

        /// <summary>
        /// 状態=初期化していません
        /// </summary>
        public const int STATE_SLAP_NOINITIALIZE = 0;
        /// <summary>
        /// 状態=初期化中
        /// </summary>
        public const int STATE_SLAP_INITIALIZING = 1;
        /// <summary>
        /// 状態=初期化完了
        /// </summary>
        public const int STATE_SLAP_INITIALIZED = 2;
        /// <summary>
        /// 状態=初期化不可
        /// </summary>
        public const int STATE_SLAP_INITFAIL = 3;
        /// <summary>
        /// 状態=終了説明表示
        /// </summary>
        public const int STATE_SLAP_FINISHED = 4;

    #endregion State List

    #region Error Definition

        /// <summary>
        /// MAKEERRORCODE 関数で使用する
        /// モジュールコード定義 (TranspotMgmt 拡張エラー)
        /// </summary>
        public const int RTC_MODULE_CODE_CL_CONTAINER = ( 0x0120 );

    #endregion Error Definition

    #region Log

        /// <summary>ログ機能</summary>
        private LoggingNet _loggingNet = null;

	#endregion Log

        #endregion

        /// <summary>
        /// クライアントコンテナ
        /// </summary>
        private ClientContainer m_clientcontainer = null;

        /// <summary>
        /// Hashテーブル管理(ステータス要求用)
        /// </summary>
        public Hashtable m_mapRequestData = new Hashtable();

        /// <summary>
        /// 要求情報
        /// </summary>
        private uint m_nRequestData = requestNONE;

        /// <summary>
        /// The request bits pending for a SLAPID in m_mapRequestData.
        /// </summary>
        private uint GetRequestData(string strSLAPID)
        {
            // The Hashtable indexer returns null for a key that was never stored, so a SLAPID with
            // no entry reads as requestNONE. The unboxing cast works because every writer here
            // stores a uint expression.
            object requestData = m_mapRequestData[strSLAPID];
            return requestData == null ? requestNONE : (uint)requestData;
        }

        /// <summary>
        /// GC
        /// </summary>
        private ClientSlApManager m_clientSlApManager = null;

        /// <summary>
        /// クライアントコンテナ(Oject)
        /// </summary>
        private RtcClCntnr m_clcntnr = null;

        /// <summary>
        /// 自端末のチャネル
        /// </summary>
        private IntPtr m_hChannel = System.IntPtr.Zero;

        /// <summary>
        /// 会議終了待ちイベント
        /// </summary>
        public System.Threading.ManualResetEvent m_hOnMcuCloseEvent = null;

        /// <summary>
        /// ログイン待ちイベント
        /// </summary>
        private System.Threading.ManualResetEvent m_hOnLogin = null;

        /// <summary>
        /// ログインキャンセル待ちイベント
        /// </summary>
        private System.Threading.ManualResetEvent m_hLoginCancel = null;

        /// <summary>
        /// MCU再ログイン状態
        /// </summary>
        private bool m_bMcuReconnect = false;

        /// <summary>
        /// ログインキャンセル状態
        /// </summary>
        private bool m_bLoginCancel = false;
        /// <summary>
        /// ログインキャンセル状態
        /// </summary>
        public bool LoginCancel
        {
            // The lock(this) is shared by all four locked properties. This flag is written by
            // LoginCancelReq and read by OnMcuLogin, which can run on another thread.
            set
            {
                lock (this)
                {
                    this.m_bLoginCancel = value; 
                }
            }
            get 
            {
                lock (this)
                {
                    return this.m_bLoginCancel;
                }
            }
        }

        /// <summary>
        /// ログイン成功状態
        /// </summary>
        private bool m_bMcuLoginSucceeded = false;
        /// <summary>
        /// ログアウトステータス
        /// </summary>
        private uint m_nLogoutStatus = 0;
        /// <summary>
        /// ログアウトステータス
        /// </summary>
        public uint LogoutStatus
        {
            // Holds the latest logout reason as a LauncherEvents value converted to uint. 0 means
            // no reason has been stored yet, and OnMcuLogout only fills in RtcLogout in that case.
            set
            {
                lock (this)
                {
                    this.m_nLogoutStatus = value;
                }
            }
            get
            {
                lock (this)
                {
                    return this.m_nLogoutStatus;
                }
            }
        }

        /// <summary>
        /// ログイン成功状態
        /// </summary>
        public bool McuLoginSucceeded
        {
            // Set to true only by OnMcuLogin, after its cancel check has passed. LoginCancelReq
            // reads it after waiting on m_hLoginCancel to decide how to back out.
            set
            {
                lock (this)
                {
                    this.m_bMcuLoginSucceeded = value;
                }
            }
            get
            {
                lock (this)
                {
                    return this.m_bMcuLoginSucceeded;
                }
            }
        }

        /// <summary>
        /// 通信クラス
        /// </summary>
        public ClientTransport m_ClientTrans = null;

        /// <summary>
        /// Mcuとのログアウト実施状態
        /// </summary>
        private bool m_bMcuLogoutCalled = false;

        /// <summary>
        /// Mcuとのログアウト実施状態
        /// </summary>
        public bool McuLogoutCalled
        {
            // McuLogout sets this before calling the transport. OnMcuCloseConnection then reads it
            // to treat the close as requested rather than as a server-side drop.
            get
            {
                lock (this)
                {
                    return (m_bMcuLogoutCalled);
                }
            }
            set
            {
                lock (this)
                {
                    m_bMcuLogoutCalled = value;
                }
            }
        }

        /// <summary>
        /// Bound to m_clcntnr.ReceiveMassage in the constructor. Every notification from this class
        /// goes through BeginInvoke with (message id, payload, option), CallEndInvoke as the
        /// callback and the delegate itself as the state, so the posting callback returns without
        /// waiting for the receiver.
        /// </summary>
        public RtcClCntnrPostMessageHandler rtcClCntnrPostMessageHandler;

        /// <summary>
        /// メッセージライブラリ
        /// </summary>
        private MsgLibrary _msgLibrary = new MsgLibrary();

        /// <summary>
        /// 指定ログファイル名
        /// </summary>
        private string _logFileName = string.Empty;
        /// <summary>
        /// アプリケーション固有詳細ログの出力レベル
        /// </summary>
        private int m_logLevel = RTCPDUs_Define.RTCLOG_DEFAULT_LOGLEVEL;

        /// <summary>
        /// アプリケーション固有詳細ログの出力レベル
        /// </summary>
        public int LogLevel
        {
            // The getter returns the stored level. The setter below changes it for this class's
            // logger only.
            get { return m_logLevel; }
            set 
            { 
                // The logger is updated before the field is stored. The transport copied
                // m_logLevel once in Init, so setting this afterwards does not change the
                // transport's level.
                _loggingNet.SetoutLevel( value );
                m_logLevel = value;
            }
        }     

        /// <summary>
        /// LogType
        /// </summary>
        enum LOG_TYPE
        {
            /// <summary>Transport layer connection log</summary>
            Transport = 0,
            /// <summary>Http Develop log</summary>
            HttpDevelop = 1
        }

        /// <summary>
        /// AsyncCallback
        /// </summary>
        /// <param name="result">result</param>
        public void CallEndInvoke( IAsyncResult result )
        {
            // AsyncState is the delegate passed as the last BeginInvoke argument, so EndInvoke is
            // called on the same delegate that started the call, as async delegates require. Any
            // exception thrown by ReceiveMassage comes out here, on the completion thread.
            RtcClCntnrPostMessageHandler handler = (RtcClCntnrPostMessageHandler)result.AsyncState;
            handler.EndInvoke( result );
        }
            
        #region ClientCallbackInterface メンバ

        /// <summary>
        /// MCU接続接続結果
        /// </summary>
        /// <param name="connection">MCU接続IF</param>
        /// <param name="status">ステータス</param>
        /// <seealso cref="MCUConstants.STATUS"/>
        /// <param name="descriptor">接続プロトコルID</param>
        /// <param name="errorcode">エラーコード</param>
        /// <seealso cref="MCUConstants.ERRORCODE"/>
        /// <returns>void</returns>
        public void OnMcuCreateConnection(IntPtr connection, Int32 status, UInt32 descriptor, Int32 errorcode)
        {
            int nRet = 0;
            // Any status other than RTC_MCU_STATUS_OK is handled as a failed connection in the
            // else branch.
            if (status == (int)MCUConstants.RTC_MCU_STATUS_OK)
            {
                // The connection handle and protocol descriptor are stored before the login.
                // MCUCloseConnection later closes this handle, and the login call below uses the
                // same connection.
                m_clcntnr.m_hMcuConnection = connection;
                m_clcntnr.m_nUseMcuProtocol = descriptor;

                // Both calls copy the configured MCU address and port into the "use" fields. The
                // descriptor argument does not change the result.
                SetUseMcuAddress(descriptor);
                SetUseMcuPort(descriptor);

                // The numbers are formatted as strings because McuInfo records are string arrays.
                string strTimeout = string.Format("{0}", m_clcntnr.m_nMcuTimeout);
                string strMcuProtocol = string.Format("{0}", m_clcntnr.m_nUseMcuProtocol);
                string strMcuPort = string.Format("{0}", m_clcntnr.m_nUseMcuPort);

                List<string> mcuInfoRecord = new List<string>();
                // The record order here must match the McuInfo columns.
                mcuInfoRecord.Add(m_clcntnr.m_strUseMcuAddress);
                mcuInfoRecord.Add(strMcuPort);
                mcuInfoRecord.Add(m_clcntnr.m_strPassword);
                mcuInfoRecord.Add(strMcuProtocol);
                mcuInfoRecord.Add(m_clcntnr.m_strMedia);
                mcuInfoRecord.Add(m_clcntnr.m_strMCUProxy);
                mcuInfoRecord.Add(strTimeout);

                // One McuInfo record is appended each time this callback reports success. Nothing
                // here removes earlier records.
                this.m_clientcontainer.McuInfo.AppendRecord(mcuInfoRecord.ToArray());

                //---------------------------------------------------------------
                // MCUにログインを行なう。
                // MCUとのログイン結果は、OnMcuLoginコールバックからの通知で行ないます。
                //---------------------------------------------------------------
                m_hChannel = m_ClientTrans.McuLogin(this.m_clcntnr.m_strUserID,
                    this.m_clcntnr.m_strPassword,
                    this.m_clcntnr.m_strServerID,
                    this.m_clcntnr.m_strCommunicationID,
                    RTCPDUs_Define.DEF_CONTROL_CHANNEL_ID,
                    this.m_clcntnr.m_strMedia,
                    connection,
                    this.m_clcntnr.m_nMcuTimeout);

                // A zero channel means the login could not be started. Otherwise the login result
                // comes later through OnMcuLogin, and m_hChannel is the channel that SendToMCU and
                // McuLogout use.
                if (m_hChannel == IntPtr.Zero)
                {					
					// The logged code is built from module code 0x0120 and the container's
					// connect-fail error, with 0 as the last part. It is not taken from the
					// callback's errorcode argument.
					nRet = RtcError.MakeErrorCode(
                        RTC_MODULE_CODE_CL_CONTAINER,
						(int)ClError.RTC_ERR_CLIENTCONTAINER_MCU_CREATE_CONNECT_FAIL, 
						0);

					_loggingNet.Error(string.Format(
                        "OnMcuCreateConnection (サーバにログインに失敗しました。) (errorCode=0x{0:X8})", 
                        nRet));

					// The reason is stored before two posts are queued: a status notice, then a
					// close-connection request. Both are separate BeginInvoke calls on the thread
					// pool, so they are not guaranteed to run in that order.
					this.LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLoginFailed);

					//ログアウト通知(ビューワがイベント受信してログアウト画面を出力）
					rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, LauncherEvents.RtcLoginFailed, 0, 
						new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

					//通信切断（ログイン時）
					rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.BC_CLOSE_CONNECTION_POSTMESSAGE, 0, 0, 
						new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

					// On the success path nothing follows the login call. The method simply ends
					// once the login has been started.
					return;
				}
            }
            else
            {
                // On this path no connection handle is stored. m_hMcuConnection keeps the zero
                // value that Init set.
                nRet = RtcError.MakeErrorCode(
                    RTC_MODULE_CODE_CL_CONTAINER,
					(int)ClError.RTC_ERR_CLIENTCONTAINER_MCU_CREATE_CONNECT_FAIL, 
					0);

				_loggingNet.Error(string.Format(
                    "OnMcuCreateConnection (MCU接続失敗) (errorCode=0x{0:X8})", 
                    nRet));

				// RtcConnectFailed is posted first, followed by the connection-fail close message,
				// which is the same message InitMcu posts when its connection request fails.
				this.LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcConnectFailed);

				//ログアウト通知(ビューワがイベント受信してログアウト画面を出力）
				rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, LauncherEvents.RtcConnectFailed, 0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

				//MCU切断
                rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.BC_CLOSE_CONECTION_FAIL_POSTMESSTAGE, 0, 0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

				// The early return ends the failure path. No further handling follows either
				// branch.
				return;
			}
        }


        /// <summary>
        /// MCU切断結果
        /// </summary>
        /// <param name="connection">接続対象</param>
        /// <param name="status">ステータス</param>
        /// <seealso cref="MCUConstants.STATUS"/>
        /// <param name="errorcode">エラーコード</param>
        /// <returns>void</returns>
        public void OnMcuCloseConnection(IntPtr connection, Int32 status, Int32 errorcode)
        {
            // The handle is cleared before any branch runs. From here on, MCUCloseConnection
            // passes IntPtr.Zero to the transport.
            m_clcntnr.m_hMcuConnection = IntPtr.Zero;

            //---------------------------------------------------------------
            // MCU再接続失敗エラー
            //---------------------------------------------------------------
            if (this.m_bMcuReconnect
           && status == (int)McuStatus.Pingfail)
            {
                // This branch applies only while a reconnect is in progress, meaning
                // OnMcuReconnectStatus saw Pingfail and set m_bMcuReconnect, and only when this
                // close also reports Pingfail.
                _loggingNet.Error(string.Format(
                    "OnMcuCloseConnection (MCUの再接続に失敗しました。)"));

                // The reconnect-failure reason is stored before the viewer is notified through the
                // status post below.
                this.LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcRecconectFailed);

                //---------------------------------------------------------------
                // 通知
                //---------------------------------------------------------------
				//ログアウト通知(ビューワがイベント受信してログアウト画面を出力）
                rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE,
					LauncherEvents.RtcRecconectFailed, 
					0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

                // Clearing the flag keeps a later close from being reported again as a reconnect
                // failure.
                this.m_bMcuReconnect = false;
                return;
            }


            //---------------------------------------------------------------
            //             正常終了
            //---------------------------------------------------------------
            if (McuLogoutCalled)
            {
                // For a logout this client requested, the close only releases m_hOnMcuCloseEvent,
                // and the viewer gets no notice.
                this.m_hOnMcuCloseEvent.Set();
                // Any other close, such as the server going down, falls through. It stores
                // RtcRecconectFailed as the reason and posts CLOSE_MEETING_IND.
                return;
            }

            // サーバダウンで、OnMcuCloseが受信したため解除させる
            _loggingNet.Warning("OnMcuCloseConnection (MCUサーバダウンが原因で、OnMcuCloseConnectionが呼ばれた。)");

			//ログアウト理由
            this.LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcRecconectFailed); 

            //---------------------------------------------------------------
            // 通知
            //---------------------------------------------------------------
			//退室通知
            rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.CLOSE_MEETING_IND_POSTMESSAGE, 
				0,
				0, 
				new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
        }

        /// <summary>
        /// MCU再接続通知
        /// </summary>
        /// <param name="connection">通信ID</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード</param>
        /// <returns>void</returns>
        public void OnMcuReconnectStatus(IntPtr connection, Int32 status, Int32 errorcode)
        {
            //---------------------------------------------------------------
            // MCUとの接続が切れた場合
            //---------------------------------------------------------------
            // MCUとの接続が切れた場合Pingのタイムアウトが
            // 設定した回数を超ると、通信切断された場合の通知処理
            if (
                status == (int)McuStatus.Pingfail
               )
            {
            
                // Pingfail means the ping timeouts reached their limit and the transport has
                // started reconnecting. The viewer is told RtcReconnectStart.
                _loggingNet.Warning(string.Format(
                    "OnMcuReconnectStatus (MCUの再接続を開始しました。)"));

                rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
					LauncherEvents.RtcReconnectStart, 
					0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

                // The flag set here lets OnMcuCloseConnection recognise a Pingfail close as a
                // reconnect that failed.
                this.m_bMcuReconnect = true;

                return;
            }

            //---------------------------------------------------------------
            // MCUとの再接続が成功した場合
            //---------------------------------------------------------------
            if( status == (int)MCUConstants.RTC_MCU_STATUS_OK )
            {
                // A successful reconnect posts RtcRecconectConnected and clears the reconnect
                // flag.
                _loggingNet.Information("OnMcuReconnectStatus");

                rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
					LauncherEvents.RtcRecconectConnected, 
					0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

                // Any status other than Pingfail or RTC_MCU_STATUS_OK is ignored, and the
                // reconnect flag keeps its value.
                this.m_bMcuReconnect = false;
            }
        }

        /// <summary>
        /// MCU受信
        /// </summary>
        /// <param name="userID">ユーザID</param>
        /// <param name="buffer">受信データ[ＡＰ名，ＡＰ固有電文]</param>
        /// <param name="size">データサイズ</param>
        /// <param name="errorcode">エラーコード</param>
        /// <returns>void</returns>
        public void OnMcuReceive(string userID, byte[] buffer, UInt32 size, Int32 errorcode)
        {
            // These locals are filled by InterpretMessage. They keep their zero or empty values if
            // decoding fails.
            byte nMsgKind = 0;
            string strSLAPID = string.Empty;
            UInt32 nCommandID = 0;			/* コマンドID           */
            UInt32 nOption = 0;				/* オプション	        */
            byte[] SendData = null;	    /* 送信データ           */
            UInt32 nDataSize = 0;			/* アプリ固有電文サイズ	*/

            _loggingNet.Information("OnMcuReceive (サーバから電文受信します。)");

            // The length is read from the buffer by GetMessageSize, not taken from the size
            // argument. InterpretMessage runs only if that read succeeds, and its bool result
            // becomes RTC_OK or the library's last error code.
            int nRet = _msgLibrary.GetMessageSize(buffer, out nDataSize);
            if (RtcError.IsSucceeded(nRet))
            {
                nRet = _msgLibrary.InterpretMessage(buffer, nDataSize, out nMsgKind, out strSLAPID, out nCommandID, out nOption, out SendData) ? RtcErrorCode.RTC_OK : _msgLibrary.GetMsgLibraryLastError();
            }

            // The test is nRet < 0, so it depends on failure codes from either step being
            // negative.
            if (nRet < 0 )
            {
                _loggingNet.Error(string.Format(
                    "OnMcuReceive (電文の解釈に失敗しました。) (errorCode=0x{0:X8})", 
                    nRet));

                return;
            }

            _loggingNet.Information(string.Format(
                "OnMcuReceive (nCommandID={0})",
                nCommandID));

			// 自クライアントを指し示す
			if (nMsgKind == MsgLibrary.MSGKIND_CL && strSLAPID == PublicConstants.RTC_SLAPID_BROADCAST)
			{
				// Messages of client kind addressed to the broadcast SLAPID go to the viewer
				// unconditionally. Each case maps one command to one post id and passes SendData
				// and nOption; strSLAPID is not forwarded.
				switch (nCommandID)
				{
					//AP一覧応答
					case (uint)MsgLibrary.MSGKIND_CL_MINE:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.APLIST_RSP_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						//APコマンド
					case (uint)MsgLibrary.MSGKIND_CL_APP_STOPPING:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.TERMINATE_CLAPP_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						//ユーザログアウト要求
					case (uint)MsgLibrary.MSGKIND_CL_LOGOUT:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLOGOUT_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						//全員退出通知
					case (uint)MsgLibrary.MSGKIND_CL_CLOSE_MEETING:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.CLOSE_MEETING_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						//ＳＬ指定ＡＰ起動要求
					case (uint)MsgLibrary.MSGKIND_CL_SPECIFIED_STARTUP:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STARTUP_CLAPP_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						//ミーティング情報応答
					case (uint)MsgLibrary.MSGKIND_CL_MEETINGINFO_RSP:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.MEETINGINFO_RSP_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						// ユーザログイン同報通知
					case (uint)MsgLibrary.MSGKIND_CL_LOGINED:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLOGIN_IND_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						// ミーティング情報通知
					case (uint)MsgLibrary.MSGKIND_CL_MEETINGINFO_IND:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.MEETINGINFO_IND_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						// ユーザ権限応答
					case (uint)MsgLibrary.MSGKIND_CL_USERLIST_RSP:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLIST_RSP_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;
						// 他端末情報通知
					case (uint)MsgLibrary.MSGKIND_CL_OTHERS_STATUS:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_IND_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
						break;	
                     //---------------------------------------------------------------
                     // ユーザログアウト通知
                     //---------------------------------------------------------------
                     case (uint)MsgLibrary.MSGKIND_CL_LOGOUTED:
						rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLOGOUT_IND_POSTMESSAGE, SendData, (int)nOption, 
							new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
                        break;
                    // A command not listed here is dropped without any log entry.
                    default:
                        break;
				}
			}
			else
			{
				// 該当SLAP Objectを探す
				if( m_clientSlApManager.m_SLAPDictionary.ContainsKey(strSLAPID) )
				{
					// Every other message, including a non-client kind with the broadcast SLAPID,
					// lands here. This table is the same as the broadcast one; the only difference
					// is that the SLAPID must be in m_SLAPDictionary. A change to one switch needs
					// the same change in the other.
					switch( nCommandID )
					{
						//AP一覧応答
						case (uint)MsgLibrary.MSGKIND_CL_MINE:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.APLIST_RSP_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							//APコマンド
						case (uint)MsgLibrary.MSGKIND_CL_APP_STOPPING:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.TERMINATE_CLAPP_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							//ユーザログアウト要求
						case (uint)MsgLibrary.MSGKIND_CL_LOGOUT:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLOGOUT_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							//全員退出通知
						case (uint)MsgLibrary.MSGKIND_CL_CLOSE_MEETING:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.CLOSE_MEETING_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							//ＳＬ指定ＡＰ起動要求
						case (uint)MsgLibrary.MSGKIND_CL_SPECIFIED_STARTUP:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STARTUP_CLAPP_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							//ミーティング情報応答
						case (uint)MsgLibrary.MSGKIND_CL_MEETINGINFO_RSP:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.MEETINGINFO_RSP_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							// ユーザログイン同報通知
						case (uint)MsgLibrary.MSGKIND_CL_LOGINED:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLOGIN_IND_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							// ミーティング情報通知
						case (uint)MsgLibrary.MSGKIND_CL_MEETINGINFO_IND:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.MEETINGINFO_IND_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							// ユーザ権限応答
						case (uint)MsgLibrary.MSGKIND_CL_USERLIST_RSP:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLIST_RSP_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
							// 他端末情報通知
						case (uint)MsgLibrary.MSGKIND_CL_OTHERS_STATUS:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_IND_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
							break;
                        //---------------------------------------------------------------
                        // ユーザログアウト通知
                        //---------------------------------------------------------------
                        case (uint)MsgLibrary.MSGKIND_CL_LOGOUTED:
							rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.USERLOGOUT_IND_POSTMESSAGE, SendData, (int)nOption, 
								new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
                            break;
                        default:
                            break;
					}
				}
				else
				{
					// A message for an unknown SLAPID is logged with that ID and then dropped.
					nRet = RtcError.MakeErrorCode(
						RTC_MODULE_CODE_CL_CONTAINER,
						(int)ClError.RTC_ERR_CLIENTCONTAINER_MCU_MESSAGE_RECEIVE_FAIL, 
						0);

					_loggingNet.Error(string.Format(
                        "OnMcuReceive (対象SLAPが存在しない={0}) (errorCode=0x{1:X8})", 
                        strSLAPID, 
                        nRet));
				}
			}

        }

        /// <summary>
        /// MCU送信
        /// </summary>
        /// <param name="channel">自端末のチャネル</param>
        /// <param name="status">処理状態</param>
        /// <param name="errorcode">エラーコード</param>
        /// <returns>void</returns>
        public void OnMcuSend(IntPtr channel, Int32 status, Int32 errorcode)
        {
        }

        /// <summary>
        /// MCU送信可能通知
        /// </summary>
        /// <returns>void</returns>
        public void OnMcuSendReady()
        {
        }

        /// <summary>
        /// MCUログイン通知
        /// </summary>
        /// <param name="channel">自端末のチャネル</param>
        /// <param name="status">処理状態</param>
        /// <param name="errorcode">エラーコード</param>
        /// <returns>void</returns>
        public void OnMcuLogin(IntPtr channel, Int32 status, Int32 errorcode)
        {
			// Only the status decides what happens here. Any status that is not listed leaves
			// every flag unchanged.
			bool ret;
			switch (status)
			{
				// MCU_LOGIN_OK and MCU_LOGIN are handled the same way.
				case (Int32)MCUConstants.MCU_LOGIN_OK:
				case (Int32)MCUConstants.MCU_LOGIN:

					//////////////////////////////////////////////////////////////
					//マルチログイン停止ログイン
					//////////////////////////////////////////////////////////////
					this.m_hLoginCancel.Reset();
					// m_hLoginCancel was reset just above, so a LoginCancelReq running now blocks
					// until this callback has decided. m_hOnLogin is created signaled and left
					// signaled by LoginCancelReq, so this wait normally returns at once. A timeout
					// is only logged and processing continues.
					ret = m_hOnLogin.WaitOne(RTCPDUs_Define.LOGIN_TIMEOUT, true);
                    if (ret == false)
                    {
                        // タイムアウトしました
                        _loggingNet.Warning(
                            "OnMcuLogin (LOGIN処理開始待ちがタイムアウトしました。)");
                    }
                    // If a cancel was requested, the callback releases LoginCancelReq and returns.
                    // The login is not marked as succeeded and the AP list is not requested.
                    if (this.LoginCancel)
                    {
                        this.m_hLoginCancel.Set();
                        _loggingNet.Information(
                            "OnMcuLogin m_hLoginCancel.Set");
                        return;
                    }

					// The success flag is set before m_hLoginCancel is signaled. That way
					// LoginCancelReq, once its wait ends, already sees true.
					this.McuLoginSucceeded = true;
					this.m_hLoginCancel.Set();

                    //---------------------------------------------------------------
                    //  初期化
                    //---------------------------------------------------------------
                    m_mapRequestData.Clear();
                    // Request bits left over from an earlier session are cleared. SendSCAppListReq
                    // depends on m_nRequestData being 0 here, because it increments it to get
                    // requestAPLIST.
                    m_nRequestData = requestNONE;

                    //---------------------------------------------------------------
                    // 要求
                    //---------------------------------------------------------------
                    this.SendSCAppListReq();

                    // The AP-list request is sent while still inside this callback. Its reply then
                    // goes through OnMcuReceive, the viewer and AppListRsp.
                    return;

            // LOGIN_OUT and LOGIN_REJECT differ only in their log text. Both store and post
            // RtcLoginFailed.
            case (Int32)MCUConstants.MCU_LOGIN_OUT:

					//検索結果
					LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLoginFailed);

					rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
						LauncherEvents.RtcLoginFailed, 
						0, 
						new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

                    _loggingNet.Warning(
                        "OnMcuLogin (退出処理を開始します。)");

                    return;

				case (Int32)MCUConstants.MCU_LOGIN_REJECT:

					//検索結果
					LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLoginFailed);

					rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
						LauncherEvents.RtcLoginFailed, 
						0, 
						new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
                    
                    _loggingNet.Warning(
						"OnMcuLogin (ログインが拒否された。)");

					return;

				// A busy login posts RtcLoginBusy but leaves LogoutStatus unchanged.
				case (Int32)MCUConstants.MCU_LOGIN_BUSY:

					rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
						LauncherEvents.RtcLoginBusy, 
						0, 
						new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

					_loggingNet.Warning(
						"OnMcuLogin (ログインビジー)");
                    
					return;
			}
        }

        /// <summary>
        /// MCUログアウト通知
        /// </summary>
        /// <param name="channel">自端末IF</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード</param>
        /// <returns>void</returns>
        public void OnMcuLogout(IntPtr channel, Int32 status, Int32 errorcode)
        {
            // nStatus holds a snapshot of the stored reason, taken through the locked property.
            uint nStatus;
            switch (status)
            {
                case (Int32)MCUConstants.MCU_LOGOUT_OK:

                    // An earlier reason is kept. For example, if OnMcuCreateConnection stored
                    // RtcLoginFailed, a later MCU_LOGOUT_OK leaves it as is, and RtcLogout is
                    // written only when the value is still 0.
                    nStatus = this.LogoutStatus;
                    if (nStatus == 0)
                    {
                        LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLogout);           
                    }
                    else
                    {
                        _loggingNet.Debug(string.Format(
                            "OnMcuLogout ログアウトステータス更新無 【ログアウトステータス】={0}", nStatus));
                    }

                    _loggingNet.Information("OnMcuLogout");
                    return;

                case (Int32)MCUConstants.MCU_LOGOUT_ERROR:
                    // An error logout overwrites any earlier reason with RtcAbort and tells the
                    // viewer.
                    LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcAbort);

                    rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
                        LauncherEvents.RtcAbort,
                        0, 
                        new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);

                    // システムがアボートしたと判断。
                    _loggingNet.Warning(
                        "OnMcuLogout (コミュニケーションサーバがアボートした。)");

                    return;

                    // Unknown logout statuses are only logged. LogoutStatus is not touched.
                    default:

                        // 未知の状態
                        _loggingNet.Warning(
                            "OnMcuLogout (未知の状態が通知された。)");

                        return;
            }
        }
        #endregion ClientCallbackInterface メンバ

        /// <summary>
        /// ＡＰリストによるＳＬＡＰ生成
        /// </summary>
        /// <param name="byData">AP一覧情報</param>
        /// <param name="uDataSize">AP一覧情報サイズ</param>
        public void AppListRsp(byte[] byData, UInt32 uDataSize)
        {

            // An AP list arrives in the reply to SendSCAppListReq. If requestAPLIST is not
            // pending, the list is unsolicited and is dropped.
            if ((requestAPLIST & m_nRequestData) == requestNONE)
            {
                _loggingNet.Warning(
                    "AppListRsp (APリストは要求していない)");

                return;
            }

            // Once a SLAP list exists, later lists are ignored, and requestAPLIST is left as it
            // was.
            if( m_clientSlApManager.m_SLAPList != null )
            {
                _loggingNet.Information(
                    "AppListRsp");

                return;
            }

            // The bit is known to be set from the check above, so this subtraction only clears it:
            // 1 - 1 = 0.
            m_nRequestData -= requestAPLIST;

            m_clientSlApManager.m_SLAPList = new GenericTable();

            if( m_clientSlApManager == null )
            {
                int nRet = RtcError.MakeErrorCode(
                    RTC_MODULE_CODE_CL_CONTAINER,
                    (int)ClError.RTC_ERR_CLIENTCONTAINER_NEW, 
                    0);

                _loggingNet.Error(string.Format(
                        "AppListRsp (SLAPリストの生成に失敗しました。) (errorCode=0x{0:X8})", 
                        nRet));
            }

            // The bytes are converted to text, restored into the new table, and then
            // InstanceOperationSLAPObject is called on the SLAP manager. The viewer is notified
            // last, after the list is filled.
            string strApList = m_clcntnr.ConvertByteToString(byData);

            m_clientSlApManager.m_SLAPList.Restore(strApList);

            m_clientSlApManager.InstanceOperationSLAPObject();

            // ビューワへイベント送信
            rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.LAPLIST_SEND_POSTMESSAGE, 0, 0, 
				new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
        }

        /// <summary>
        /// ＳＬＡＰ終了要求⇒ＡＰ終了要求伝達について
        /// </summary>
        /// <param name="byData">ＳＬＡＰＩＤ</param>
        /// <param name="uDataSize">ＳＬＡＰＩＤサイズ</param>
        public void TerminateClAppReq(byte[] byData, UInt32 uDataSize)
        {
            // byData is turned into a string by ConvertByteToString. Termination is forwarded only
            // for SLAPIDs in the dictionary, and the host receives the SLAP object, not the ID.
            string strSLAPID = m_clcntnr.ConvertByteToString(byData);

            if (!m_clientSlApManager.m_SLAPDictionary.ContainsKey(strSLAPID))
            {
                _loggingNet.Error(string.Format(
                    "TerminateClAppReq (APリストに無いSLAPIDで、AP終了要求を受けました。) (strSLAPID={0})", 
                    strSLAPID));

                return;
            }

            rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.TERMINATE_SLAP_POSTMESSAGE,  
				m_clientSlApManager.m_SLAPDictionary[strSLAPID], 
				0, 
				new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
        }

        /// <summary>
        ///  ユーザログアウト要求⇒アプリケーション終了通知伝達をする
        /// </summary>
        public void UserLogoutReq()
        {
            // This only posts RtcLogoutRequest to the viewer. LogoutStatus is not changed here.
            rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.STATUS_NOTIFY_POSTMESSAGE, 
				LauncherEvents.RtcLogoutRequest,  
				0, 
				new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);  
		}

        /// <summary>
        /// ＭＣＵ通信結果（MEETINGINFO）
        /// </summary>
        /// <param name="byData">ミーティング情報</param>
        /// <param name="nDataSize">ミーティング情報サイズ</param>
        public void MeetingInfoRsp(byte[] byData, UInt32 nDataSize)
        {
            // The loop below walks an ArrayList snapshot of the keys. Writing
            // m_mapRequestData[strIndex] inside the loop changes the Hashtable's version, which
            // would make an enumerator over its live Keys throw.
            _loggingNet.Information(
                "MeetingInfoRsp");

            // 要求アリなら
            foreach (string strSLAPID in new ArrayList(m_mapRequestData.Keys))
            {
                // The copy is needed because a foreach iteration variable cannot be passed by ref
                // to MeetingInfoRsp. The same applies to StatusrRsp and UserListRsp.
                string strIndex = strSLAPID;

                // The meeting info is restored and handed on once for each key pending in
                // m_mapRequestData with requestMEETINGINFO.
                if ((GetRequestData(strIndex) & requestMEETINGINFO) != requestNONE)
                {
                    // リストから削除
                    m_mapRequestData[strIndex] = GetRequestData(strIndex) & ~requestMEETINGINFO;

                    // Only the meeting-info bit is cleared. For example, 0x6 & ~0x2 = 0x4 leaves
                    // the user-list request still pending.
                    string strMeetingInfo = m_clcntnr.ConvertByteToString(byData);

                    // MeetingInfo is restored from the same bytes once for each pending SLAP, and
                    // each restore replaces the last one before that SLAP is told.
                    m_clientcontainer.MeetingInfo.Restore(strMeetingInfo);

                    m_clientSlApManager.MeetingInfoRsp(ref strIndex);
                }
            }
        }

        /// <summary>
        /// 保持しているＳＬＡＰに[MeetingInfo]を通知
        /// </summary>
        /// <param name="byData">ミーティング情報</param>
        /// <param name="nDataSize">ミーティング情報サイズ</param>
        public void MeetingInfoInd(byte[] byData, UInt32 nDataSize)
        {
            _loggingNet.Information(
                "MeetingInfoInd");

            // An indication is not tied to any request. It always replaces MeetingInfo and is then
            // passed to the SLAP manager through MeetingInfoInd.
            string strMeetingInfo = m_clcntnr.ConvertByteToString(byData);

            //ミーティング情報取得
            m_clientcontainer.MeetingInfo.Restore(strMeetingInfo);

            m_clientSlApManager.MeetingInfoInd();
        }

        /// <summary>
        /// [ＳＬＡＰ]⇒[取得Status]設定
        /// </summary>
        /// <param name="byData">Status情報</param>
        /// <param name="nDataSize">Status情報サイズ</param>
        public void StatusrRsp(byte[] byData, UInt32 nDataSize)
        {
            _loggingNet.Information(
                "StatusrRsp");

            // Any exception in the loop is logged with its message and then thrown again to the
            // caller.
            try
            {
                // 要求アリなら
                foreach (string strSLAP in m_clientSlApManager.m_SLAPDictionary.Keys)
                {
                    // This loop walks m_SLAPDictionary, so writing into m_mapRequestData inside it
                    // does not disturb the enumeration. Pending bits for a SLAPID not in the
                    // dictionary stay set.
                    string strIndex = strSLAP;

                    // The response is handed to each SLAP whose requests in m_mapRequestData include
                    // requestSTATUS. A new table is restored for each SLAP, so each one gets its own copy.
                    if ((GetRequestData(strIndex) & requestSTATUS) != requestNONE)
                    {
                        // リストから削除
                        m_mapRequestData[strIndex] = GetRequestData(strIndex) & ~requestSTATUS;

                        // Each SLAP gets its own GenericTable restored from the same bytes, so
                        // changes one SLAP makes to its table do not reach another.
                        GenericTable objTable = new GenericTable();
                        string strStatus = m_clcntnr.ConvertByteToString(byData);
                        objTable.Restore(strStatus);

                        m_clientSlApManager.StatusRsp(ref strIndex, ref objTable);
                    }
                }
            }
            catch (Exception ex)
            {
                _loggingNet.Error(
                    string.Format("StatusrRsp (*** Exception Client-Mcu Manager {0} ***)", ex.Message));
                throw ex;
            }
        }

        /// <summary>
        /// SLAPにSTATUS_INDを送信
        /// </summary>
        /// <param name="byData">Status情報</param>
        /// <param name="nDataSize">Status情報サイズ</param>
        public void StatusInd(byte[] byData, UInt32 nDataSize)
        {
            _loggingNet.Debug(
                "StatusInd (GMからステータス通知を受信)");

            // The status text is restored once into a new table, which is passed to the single SL
            // found by GetSLID.
            GenericTable objTable = new GenericTable();
            string strStatus = m_clcntnr.ConvertByteToString(byData);

            objTable.Restore(strStatus);

            //リストからSL自端末を取得
            string strSLID = m_clientSlApManager.GetSLID();

            // GetSLID returning an empty string means no SL is in the list. The status is then
            // logged as an error and dropped.
            if (strSLID != string.Empty)
            {
                m_clientSlApManager.StatusInd(ref strSLID, ref objTable);
                return;
            }

            _loggingNet.Error(
                "StatusInd (リストにSLが存在しない)");
            return;
        }

        /// <summary>
        /// [ＳＬＡＰ]⇒[ＳＬＡＰ固有ユーザログイン通知]
        /// </summary>
        /// <param name="byData">ユーザID</param>
        /// <param name="nDataSize">ユーザIDサイズ</param>
        public void UserLoginInd(byte[] byData, UInt32 nDataSize)
        {
            _loggingNet.Information(
                "UserLoginInd");

            // The payload is just the user ID, converted with the same ConvertByteToString as the
            // other handlers.
            string strUserID = m_clcntnr.ConvertByteToString(byData);

            // ★ユーザリスト情報の変更★
            int position = m_clientcontainer.UserInfo.GetRecordPosition(
                "UserID", strUserID);

            // A login sets both State and Attend to 1. The matching logout sets only State to 0,
            // so Attend stays set. A user in no row of the list has no record to change.
            if (0 <= position)
            {
                m_clientcontainer.UserInfo.SetRecordValue(
                    RTCPDUs_Define.USERLIST_STATE_LOGIN, 
                    position, 
                    "State");

                m_clientcontainer.UserInfo.SetRecordValue(
                    "1", 
                    position, 
                    "Attend");
            }

            // The SLAP manager is told about the login even when the user has no row in UserInfo.
            m_clientSlApManager.UserLoginInd(ref strUserID);
        }

        /// <summary>
        /// [ＳＬＡＰ]⇒[ＳＬＡＰ固有ユーザログアウト通知]
        /// </summary>
        /// <param name="byData">ユーザID</param>
        /// <param name="nDataSize">ユーザIDサイズ</param>
        public void UserLogoutInd(byte[] byData, UInt32 nDataSize)
        {
            _loggingNet.Information(
                "UserLogoutInd");

            // The logout payload is a user ID, decoded the same way as in UserLoginInd.
            string strUserID = m_clcntnr.ConvertByteToString(byData);

            // ★ユーザリスト情報の変更★
            int position = m_clientcontainer.UserInfo.GetRecordPosition(
                "UserID", strUserID);

            // GetRecordPosition returns a negative value when no row matches, and in that case
            // UserInfo is left unchanged.
            if (0 <= position)
            {
                m_clientcontainer.UserInfo.SetRecordValue(
                    RTCPDUs_Define.USERLIST_STATE_LOGOUT, 
                    position, 
                    "State");
            }

            //GCで送信
            m_clientSlApManager.UserLogoutInd(ref strUserID);
        }

        /// <summary>
        /// The method first checks the SLAPs for boot state, then reports the meeting end to the
        /// viewer. It is called from LoginCancelReq and may also be called from elsewhere.
        /// </summary>
        public void CloseMeetingInd()
        {
            //---------------------------------------------------------------
            // 再接続後、会議終了通知の処理を継続する
            //---------------------------------------------------------------
            try
            {
                foreach (OperateClientSLAP objOperateSLAP in m_clientSlApManager.m_SLAPDictionary.Values)
                {
                    // The first SLAP whose ObjectState is STATE_SLAP_INITIALIZING (1) sets
                    // FinishedClientBoot to true, and the scan stops there. If no SLAP is
                    // initializing, the flag keeps its value.
                    if (objOperateSLAP.ObjectState == STATE_SLAP_INITIALIZING)
                    {
                        _loggingNet.Information(
                            string.Format("CloseMeetingInd ([{0}]Pending meeting end notice)", objOperateSLAP.ObjectState));

                        m_clientcontainer.FinishedClientBoot = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then thrown again, so the viewer notice below is
                // skipped.
                _loggingNet.Error(
                    string.Format("CloseMeetingInd (*** Exception Client-Mcu Manager {0} ***)", ex.Message));
                throw ex;
            }
            //---------------------------------------------------------------
            // ビューワに退室通知
            //---------------------------------------------------------------
            // ログアウト中以外

            if (m_clientcontainer.IsCloseMeeting == false)
            {
                // ログアウトステータス
                LogoutStatus = Convert.ToUInt32(LauncherEvents.RtcLogout);

                // While IsCloseMeeting is false, the stored reason is overwritten with RtcLogout,
                // unlike OnMcuLogout, which keeps an earlier reason, and then CLOSE_MEETING_IND is
                // posted. When IsCloseMeeting is true, nothing is posted.
                rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.CLOSE_MEETING_IND_POSTMESSAGE, 0, 0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
            }
        }


        /// <summary>
        /// ログインキャンセル要求
        /// </summary>
        /// <returns>void</returns>
        public void LoginCancelReq()
        {
            //--------------------------------------------------------------
            // ログインキャンセル状態を有効にして、ログイン処理を抑止する
            //--------------------------------------------------------------
            this.m_hOnLogin.Reset();
            // ログイン完了中にログインキャンセルを処理した場合用
            this.LoginCancel = true;
            // The Reset and Set leave m_hOnLogin signaled overall. Because the flag is written
            // between them, any OnMcuLogin that passes its wait after this point reads LoginCancel
            // as true.
            this.m_hOnLogin.Set();
            // If OnMcuLogin is between its reset of m_hLoginCancel and its set, this blocks until
            // it has decided. Otherwise the event is still signaled and the wait returns at once.
            // A timeout is only logged.
            bool ret = this.m_hLoginCancel.WaitOne(RTCPDUs_Define.LOGIN_TIMEOUT, true);
            if (ret == false)
            {
                // タイムアウトしました
                _loggingNet.Warning(
                    "LoginCancelReq (ログインキャンセル待ちがタイムアウトしました。)");
            }

            // ログイン成功済み
            if (this.McuLoginSucceeded)
            {
                //ログイン成功後のキャンセル要求

                _loggingNet.Information(
                    "LoginCancelReq");
            }
            else // 未ログイン
            {
                // ログインキャンセル要求

                _loggingNet.Information(
                    "LoginCancelReq");

                // If the login never succeeded, the client backs out. With FinishedClientBoot set,
                // it goes through CloseMeetingInd; otherwise it posts a close-connection request.
                if (m_clientcontainer.FinishedClientBoot)
                {
                    CloseMeetingInd();
                }
                else
                {
                    rtcClCntnrPostMessageHandler.BeginInvoke((int)ClCntnrPostMessage.BC_CLOSE_CONNECTION_POSTMESSAGE, 0, 0, 
						new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
                }
            }

        }
        //---------------------------------------------------------------
        //             コンストラクタ
        //---------------------------------------------------------------
        public ClientMcuManager(ClientContainer clientContainer, RtcClCntnr clcntnr, string logFileName)
        {
            // ロガー情報を作成
            _logFileName = logFileName;
            // The logger is created first, so every later step, including a failing Init, can log.
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcClCntnr");
            _loggingNet.SetfileName("ClientMcuManager.cs");

            // A null argument leaves the field null. Later methods then dereference it without
            // checking.
            if( clientContainer != null )
            {
                m_clientcontainer = clientContainer;
            }

            if( clcntnr != null )
            {
                m_clcntnr = clcntnr;
            }

            // clcntnr must not be null here, because the handler is bound to its ReceiveMassage
            // and m_clcntnr would otherwise still be null, which throws.
            this.rtcClCntnrPostMessageHandler = new RtcClCntnrPostMessageHandler( m_clcntnr.ReceiveMassage );
        }

        /// <summary>
        /// メモリ解放を行う
        /// </summary>
        public void Dispose()
        {
            // Only the transport is disposed. Calling this more than once calls the transport's
            // Dispose each time.
            if( m_ClientTrans != null )
            {
                m_ClientTrans.Dispose();
            }
        }

        //---------------------------------------------------------------
        //             初期化
        //---------------------------------------------------------------
        public Int32 Init(ClientSlApManager clientSlApManager)
        {
            // Init returns 0 on success or the first nonzero code from a step. It must succeed
            // before InitMcu, since the transport and both login events are created here.
            int nRet = 0;

            String strServer = m_clcntnr.m_strMCUIPAddress;
            uint nPort = m_clcntnr.m_nMCUPortNo;

            // The connection handle is cleared so that no old handle is used before
            // OnMcuCreateConnection stores a new one.
            m_clcntnr.m_hMcuConnection = IntPtr.Zero;

            // Passing null keeps any SLAP manager already stored.
            if( clientSlApManager != null )
            {
                m_clientSlApManager = clientSlApManager;
            }

            // イベント作成
            m_hOnMcuCloseEvent = new System.Threading.ManualResetEvent(true);

            // 通信クラス作成
            m_ClientTrans = new ClientTransport(
                this, _logFileName);

            // The transport receives this object as its callback target. Its log level is copied
            // once here, from m_logLevel.
            m_ClientTrans.LogFunctionName = "RtcClCntnr";
            m_ClientTrans.LogLevel = this.m_logLevel;

            if (m_ClientTrans == null)
            {
                nRet = RtcError.MakeErrorCode(
                    RTC_MODULE_CODE_CL_CONTAINER,
                    (int)ClError.RTC_ERR_CLIENTCONTAINER_NEW, 
                    0);

                _loggingNet.Error(string.Format(
                    "Init (MCU接続オブジェクトの生成に失敗しました。) (errorCode=0x{0:X8})", 
                    nRet));

                return nRet;
            }

            // MCU拡張ログ開始
            this.StartMcuExtendLogger();

            // Initialization must come before setting the address and timeout. A nonzero code is
            // returned unchanged, and the login events are then never created.
            nRet = m_ClientTrans.McuInitialize();
            if (nRet != 0)
            {
                return nRet;
            }

            // 接続情報取得
            nRet = this.GetMcuServer();
            // A failure in GetMcuServer, which sets the connection address, is logged and
            // returned.
            if (nRet != 0)
            {
                _loggingNet.Error("Init (MCU情報の取得に失敗した)");
                return nRet;
            }

            // タイムアウト設定
            nRet = m_ClientTrans.McuSetConnectionTimeout(m_clcntnr.m_nMcuProtocol, m_clcntnr.m_nMcuTimeout);

            // The login events are created only after every step succeeds. They start signaled, so
            // OnMcuLogin's first wait and LoginCancelReq's wait both return immediately.
            if (nRet == 0)
            {
                // ログインコールバック
                this.m_hOnLogin = new System.Threading.ManualResetEvent(true);
                this.m_hLoginCancel = new System.Threading.ManualResetEvent(true);

            }
            else
            {
                return nRet;
            }

            return nRet;
        }

        /// <summary>
        ///Httpサーバ接続情報取得
        /// </summary>
        private int GetMcuServer()
        {
            //*************************
            // 接続情報取得（コンフィグ）
            //*************************
            return GetMcuServerFromConfig();
        }
        //---------------------------------------------------------------
        //  ＳＬに送るメッセージの作成
        //---------------------------------------------------------------
        //
        //-------------------
        // 要求
        //-------------------
        private int SendSCAppListReq()
        {
			// LoginSucceeded is set on the container before the send and whatever its result.
			int nRet = 0;	// エラーコード

            //ログインに成功したか？
			this.m_clientcontainer.LoginSucceeded = true;

            _loggingNet.Information("SendSCAppListReq");

            // This is an increment, not a bitwise OR. After the reset in OnMcuLogin, it turns 0
            // into requestAPLIST (1), the bit AppListRsp checks. It is done before the send, since
            // the answer may be handled before the send returns; a failed send takes it back.
            m_nRequestData++;

            // The request goes to the server ID with the broadcast SLAPID and an empty payload.
            // The reply is matched to this request only through the requestAPLIST bit.
            nRet = this.SendToMCU(
                m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_APLIST_REQ,
                string.Empty);

            if (nRet != 0)
            {
                // A failed send takes the increment back, for example 1 - 1 = 0, so a stray reply
                // would be ignored by AppListRsp.
                m_nRequestData--;
                _loggingNet.Error(
                    "SendSCAppListReq (【MCU送信失敗】APリスト要求)");

                return nRet;
            }

            return nRet;
        }

        //
        //--------------------------------
        // SLAPID指定SLAP再起動通知
        //--------------------------------
        
        public Int32 SendSCClapRestartInd(ref string strSLAPID)
        {
			int nRet = 0;	// エラーコード

            _loggingNet.Information("SendSCClapRestartInd");

            // The SLAPID is sent as the payload. No request bit is recorded, because no reply is
            // tracked for this notice.
            nRet = this.SendToMCU(
                m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_CLAPP_RESTARTED,
                strSLAPID);

            if (nRet != 0)
            {
                _loggingNet.Error(
                    "SendSCClapRestartInd (【MCU送信失敗】クライアントSLAP再起動通知)");

                return nRet;
            }

            return nRet;
        }

        //
        //-------------------
        // 会議終了要求
        //-------------------
        public Int32 SendSCCloseMeetingReq()
        {
			int nRet = 0;	// エラーコード

            _loggingNet.Information("SendSCCloseMeetingReq");

            // Sent addressed to the server with an empty payload, and no reply is tracked. The
            // caller gets the SendToMCU code.
            nRet = this.SendToMCU(
                m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_CLOSE_MEETING,
                string.Empty);

            if (nRet != 0)
            {
                _loggingNet.Error(
                    "SendSCCloseMeetingReq (【MCU送信失敗】会議終了要求)");

                return nRet;
            }

            return nRet;
        }

        //
        //---------------------------------------------
        // ＳＬＡＰＩＤ指定ＡＰ起動要求受付確認直行通信
        //---------------------------------------------
        public Int32 SendSCStartupSvApReq(ref string strSLAPID)
        {
			int nRet = 0;	// エラーコード

            // The SLAPID goes in the payload. Like the restart notice, this request sets no
            // request bit.
            nRet = this.SendToMCU(
                m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_SPECIFIED_STARTUP_REQ,
                strSLAPID);

            if (nRet != 0)
            {
                _loggingNet.Error(
                    "SendSCStartupSvApReq (【MCU送信失敗】ＡＰ起動要求)");

                return nRet;
            }
            return nRet;
        }

        //
        //--------------------
        // ＳＬＡＰＩＤ指定ユーザリスト要求
        //--------------------
        public Int32 SendSCUserListReq(ref string strSLAPID)
        {
			int nRet = 0;	// エラーコード


            _loggingNet.Information("SendSCUserListReq");

            // The SLAPID is recorded with the bits of the requests it has pending before the
            // send, since the answer may be handled before the send returns; a failed send takes
            // the bit back.
            m_mapRequestData[strSLAPID] = GetRequestData(strSLAPID) | requestUSERLIST;

            // The SLAPID itself is not sent. The request is broadcast-addressed with an empty
            // payload, and the reply is routed only by the bits. For example, if two SLAPs each
            // call this before the reply arrives, UserListRsp serves both from that single reply.
            nRet = this.SendToMCU(
				m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_USERLIST_REQ,
                string.Empty);

            if (nRet != 0)
            {
                m_mapRequestData[strSLAPID] = GetRequestData(strSLAPID) & ~requestUSERLIST;
                _loggingNet.Error(
                    "SendSCUserListReq (【MCU送信失敗】ユーザリスト要求)");

                return nRet;
            }

            return nRet;
        }

        //
        //--------------------
        // ＳＬＡＰＩＤ指定status要求
        //--------------------
        public Int32 SendSCStatusReq(ref string strSLAPID)
        {
			int nRet = 0;	// エラーコード
            _loggingNet.Information(
                "SendSCStatusReq");

            // The SLAPID is recorded with the bits of the requests it has pending before the
            // send, since the answer may be handled before the send returns; a failed send takes
            // the bit back.
            m_mapRequestData[strSLAPID] = GetRequestData(strSLAPID) | requestSTATUS;

            // Like the user-list request, this sends no SLAPID. StatusrRsp hands the single reply
            // to every SLAP whose requestSTATUS bit is set.
            nRet = this.SendToMCU(
				m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_STATUS_REQ,
                string.Empty);

            if (nRet != 0)
            {
                m_mapRequestData[strSLAPID] = GetRequestData(strSLAPID) & ~requestSTATUS;
                _loggingNet.Error(
                    "SendSCStatusReq (【MCU送信失敗】ステータス要求)");

                return nRet;
            }

            return nRet;
        }

        //
        //-----------------------
        // 全AP起動完了通知
        //-----------------------
        public Int32 SendSCApAllStartCompletion()
        {
			int nRet = 0;	// エラーコード
            _loggingNet.Information(
                "SendSCApAllStartCompletion");

            // This notice is sent to the server with an empty payload, and nothing is recorded in
            // the request bits.
            nRet = this.SendToMCU(
                m_clcntnr.m_strServerID,
                PublicConstants.RTC_SLAPID_BROADCAST,
                (uint)MsgLibrary.MSGKIND_SC_ALL_APSTARTED,
                string.Empty);

            if (nRet != 0)
            {
                _loggingNet.Error(
                    "SendSCApAllStartCompletion (【MCU送信失敗】全AP起動完了通知)");

                return nRet;
            }
            return nRet;
        }


        private int GetMcuServerFromConfig()
        {
            // Every address and port value comes from fields already on m_clcntnr. The transport's
            // code is logged and returned if it is nonzero.
            int nRet = 0;
            nRet = this.SetConnectionAddress(
                this.m_clcntnr.m_nMcuProtocol,
                m_clcntnr.m_strLocalAddress,
                m_clcntnr.m_nLocalPortMin,
                m_clcntnr.m_nLocalPortMax,
                m_clcntnr.m_strMCUIPAddress,
                m_clcntnr.m_nMCUPortNo);
            
            if (nRet != 0)
            {
                _loggingNet.Error(string.Format(
                    "GetMcuServerFromConfig (MCU接続アドレス設定に失敗しました(MCU_PROTOCOL_TCP_IP)) (errorCode=0x{0:X8})", 
                    nRet));

                return nRet;
            }

            return nRet;
        }

        /// <summary>
        /// MCUに送信
        /// </summary>
        /// <param name="strUserID">ユーザID</param>
        /// <param name="strSLAPID">SLAPID</param>
        /// <param name="nCommand">command</param>
        /// <param name="strSend">送信文字列</param>
        /// <returns>エラー情報</returns>
        private Int32 SendToMCU(string strUserID, string strSLAPID, UInt32 nCommand, string strSend)
        {
            int nRet = 0;

            // The message is built as MSGKIND_SC with Shift-JIS text. A null result means
            // generation failed, and the library's last error is returned.
            byte[] sendMsg = _msgLibrary.ShiftJISGenerateMessage(
                MsgLibrary.MSGKIND_SC, 
                strSLAPID, 
                nCommand, 
                strSend);
            if (sendMsg == null)
            {
                nRet = _msgLibrary.GetMsgLibraryLastError();

                _loggingNet.Error(string.Format(
                    "SendToMCU (電文メッセージの生成に失敗しました。) (errorCode=0x{0:X8})", 
                    nRet));

                return nRet;
            }

            // 電文サイズを取得しておく
            UInt32 nDataSize = 0;
            // The size to send is read back from the generated message, not from strSend.
            nRet = _msgLibrary.GetMessageSize(sendMsg, out nDataSize);

            if (RtcError.IsFailure(nRet))
            {
                _loggingNet.Error(string.Format(
                    "SendToMCU ([0x{0:X8}]電文メッセージのサイズ取得に失敗しました。)", 
                    nRet));

                return nRet;
            }

            #region Message

            // Two recipient slots are passed, and only the first is ever filled. An empty
            // strUserID leaves both slots null.
            string[] recvUserList = new string[2] { null, null };
            if (strUserID != string.Empty)
            {
                recvUserList[0] = strUserID;
            }

            // m_hChannel is the channel from McuLogin. Before OnMcuCreateConnection has logged in,
            // it is IntPtr.Zero.
            nRet = m_ClientTrans.McuSend(
                this.m_hChannel,
                recvUserList,
                null,
                nDataSize,
                sendMsg);

            // Failures are detected with RtcError.IsFailure, and the transport's own code is
            // returned.
            if (RtcError.IsFailure(nRet))
            {
                _loggingNet.Error(string.Format(
                    "SendToMCU ([0x{0:X8}]電文メッセージの送信に失敗しました。)", 
                    nRet));

                return nRet;
            }

            #endregion

            return nRet;
        }

        private Int32 StartMcuExtendLogger()
        {
            int nRet = 0;
            try
            {
                // Every logger setting is read from m_clcntnr.
                nRet = m_ClientTrans.McuStartLogger(
                    m_clcntnr.m_fileName,
                    m_clcntnr.m_logLevel,
                    m_clcntnr.m_logBackuphour,
                    m_clcntnr.m_fileSizeMax,
                    m_clcntnr.m_lineNoMax,
                    m_clcntnr.m_logMode,
                    m_clcntnr.m_queueSizeMax,
                    m_clcntnr.m_retryMax);
            }
            catch (Exception)
            {
                // Any exception is swallowed with a warning, so the method then returns 0. Init
                // ignores this return value in any case.
                _loggingNet.Warning("StartMcuExtendLogger (ファイル名が設定されていないため、拡張MCUログが出力できません)");
            }

            return nRet;
        }


        /// <summary>
        /// MCU通信サーバアドレス設定
        /// </summary>
        /// <param name="descriptor">接続プロトコルID</param>
        /// <seealso cref="MCUConstants.RTC_MCU_PROTOCOL"/>
        /// <param name="localAddress">自端末アドレス</param>
        /// <param name="localPortMin">ポート番号(最小値)</param>
        /// <param name="localPortMax">ポート番号(最大値)</param>
        /// <param name="address">サーバアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <returns></returns>
        private int SetConnectionAddress(UInt32 descriptor, string localAddress, UInt32 localPortMin, UInt32 localPortMax,
                                string address, UInt32 port)
        {
            // This passes straight through to the transport, and the transport's code is returned
            // unchanged.
            return m_ClientTrans.McuSetConnectionAddress(descriptor, localAddress, localPortMin, localPortMax,
                                                                address, port);
        }


        /// <summary>
        /// Httpサーバからログアウト
        /// </summary>
        /// <returns></returns>
        public Int32 McuLogout()
        {
			int nRet = 0;	// エラーコード

            // The flag is set before the transport call, so an OnMcuCloseConnection that follows
            // is treated as a requested close and only signals m_hOnMcuCloseEvent.
            McuLogoutCalled = true;

            // Httpサーバからログアウトを行なう。
            // Httpサーバとのログアウト結果は、コールバックからの通知で行ないます。
            nRet = this.m_ClientTrans.McuLogout(
                this.m_hChannel);

            // A negative code counts as failure here. The close event is then not set and
            // McuLogoutCalled stays true.
            if (nRet < 0)
            {
                _loggingNet.Warning(string.Format(
                    "McuLogout (4:MCUからログアウト:0x{0:X8})", 
                    nRet));
                return nRet;
            }
            _loggingNet.Information("McuLogout");
            // The event is set on success here and is also set by OnMcuCloseConnection, so
            // whichever comes first releases a waiter.
            this.m_hOnMcuCloseEvent.Set();

            return nRet;
        }
        /// <summary>
        /// HTTPサーバと切断
        /// </summary>
        /// <returns></returns>
        public Int32 MCUCloseConnection()
        {
            // This uses the stored handle. After OnMcuCloseConnection has run, that handle is
            // IntPtr.Zero.
            return m_ClientTrans.McuCloseConnection(
                this.m_clcntnr.m_hMcuConnection,
                RTCPDUs_Define.MCU_CLOSECONNECTION_TIMEOUT );
        }

        /// <summary>
        /// Httpサーバと接続
        /// </summary>
        /// <returns>void</returns>
        public void InitMcu()
        {
            // MCUとの接続要求を行なう。
            IntPtr hMcuConnection = m_ClientTrans.McuCreateConnection(
                this.m_clcntnr.m_nMcuProtocol,
                Convert.ToUInt32(this.m_clcntnr.m_nMcuLoginRetryMax),
                m_clcntnr.m_bmcuRetryNotify,
                0 );

            // A nonzero handle only means the request was accepted; the outcome arrives in
            // OnMcuCreateConnection. On zero, the viewer is sent the connection-fail close, and
            // LogoutStatus is not set.
            if ( hMcuConnection == IntPtr.Zero )
            {

                _loggingNet.Error(
                    "InitMcu (MCU接続要求に失敗しました。)");

                // ビューワ通知
                rtcClCntnrPostMessageHandler.BeginInvoke( (int)ClCntnrPostMessage.BC_CLOSE_CONECTION_FAIL_POSTMESSTAGE, 
					0, 
					0, 
					new AsyncCallback( CallEndInvoke ), rtcClCntnrPostMessageHandler);
            }
        }

        public void SendConnectionStatusInd(uint nStatus)
        {
            // The status is forwarded to the container, with 0 as its second argument.
            m_clientcontainer.ConnectionStatus(nStatus, 0);

            return;
        }

        public void StartupClAppReq(byte[] byData, UInt32 nDataSize)
        {
            _loggingNet.Information(
                "StartupClAppReq");

            // What happens depends on the boot phase. Before the AP list is sent to the SL, the
            // SLAP's list row is marked. After it is sent but before client boot finishes, the
            // SLAPID is queued in m_APBootList. After that, the SLAP object is acted on directly.
            string strSLAPID = m_clcntnr.ConvertByteToString(byData);


            // ＡＰリスト応答を送信前
            if (!m_clientcontainer.IsAPListSentToSL)
            {
                if (m_clientSlApManager.m_SLAPList != null)
                {
                    int position = m_clientSlApManager.m_SLAPList.GetRecordPosition("SLAPID", strSLAPID);
                    if (0 <= position)
                    {
                        // A "1" in the ClientBoot column records the request on the SLAP list row.
                        // A SLAPID with no row is ignored.
                        m_clientSlApManager.m_SLAPList.SetRecordValue("1", position, "ClientBoot");
                    }
                }
                else
                {
                    // If no SLAP list exists yet, the request is logged and lost.
                    _loggingNet.Error(
                        "StartupClAppReq (this.m_clientSlApManager.m_SLAPList が NULL です。)");
                }

            }
            // ＡＰリスト応答を送信後
            else if (m_clientcontainer.IsAPListSentToSL
            && !m_clientcontainer.FinishedClientBoot)
            {
                // 起動したＬＡＰ保留リストに起動要求をセットする
                m_clientcontainer.m_APBootList.Add(strSLAPID);
            }
            else
            {
                // 該当SLAP Objectを探す
                if (!m_clientSlApManager.m_SLAPDictionary.ContainsKey(strSLAPID))
                {
                    _loggingNet.Warning(string.Format(
                        "StartupClAppReq (APリストに無いSLAPIDで、AP起動要求を受けました。) (SLAPID={0})", 
                        strSLAPID));

                    return;
                }

                // A SLAP whose BootState is STATE_SLAP_INITIALIZING is treated as already started,
                // and the request is only logged.
                if (m_clientSlApManager.m_SLAPDictionary[strSLAPID].BootState != STATE_SLAP_INITIALIZING)
                {
                    // 完了済み（起動したＳＬＡＰ保留リストの処理で起動要求を発行）
                    if (m_clientcontainer.FinishedClientBoot)
                    {
                        // With boot finished, the start request is sent at once through the SLAP
                        // manager.
                        m_clientSlApManager.SendSpecifiedAPStartReq(strSLAPID);
                    }
                    else
                    {//「そのほか」の時OperationSLAPの一覧が生成される前の起動要求
                        // BootFlag is set under the SLAP manager's lockobj, so the manager code
                        // that shares that lock does not see a partial update.
                        lock (m_clientSlApManager.lockobj)
                        {
                            m_clientSlApManager.m_SLAPDictionary[strSLAPID].BootFlag = PublicConstants.RTC_BOOT_FLAG_ON;
                        }
                    }
                }
                else
                {
                    _loggingNet.Warning(string.Format(
                        "StartupClAppReq (このSL/APは起動済み。) (SLAPID={0})", strSLAPID));
                }
            }
        }

        public void UserListRsp(byte[] byData, UInt32 nDataSize)
        {
            // Any exception in the loop is logged with its message and then thrown again to the
            // caller.
            try
            {
                // 要求アリなら
                foreach (string strSLAP in m_clientSlApManager.m_SLAPDictionary.Keys)
                {
                    string strIndex = strSLAP;


                    // The user list is restored and handed on once for each SLAP whose requests in
                    // m_mapRequestData include requestUSERLIST.
                    if ((GetRequestData(strIndex) & requestUSERLIST) != requestNONE)
                    {
                        // リストから削除
                        m_mapRequestData[strIndex] = GetRequestData(strIndex) & ~requestUSERLIST;

                        // UserInfo is restored from the same bytes once for each pending SLAP, and
                        // each restore replaces the last before that SLAP is told through
                        // UserListRsp.
                        string strUserList = m_clcntnr.ConvertByteToString(byData);

                        m_clientcontainer.UserInfo.Restore(strUserList);

                        m_clientSlApManager.UserListRsp(ref strIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                _loggingNet.Error(
                    string.Format("UserListRsp (*** Exception Client-Mcu Manager {0} ***)", ex.Message));
                throw ex;
            }
        }

        /// <summary>
        /// 使用MCUポートNo取得
        /// </summary>
        /// <param name="descriptor"></param>
        void SetUseMcuPort(uint descriptor)
        {
            // The port used is always the configured MCU port, whatever descriptor is passed.
            m_clcntnr.m_nUseMcuPort = m_clcntnr.m_nMCUPortNo;
        }

        /// <summary>
        /// 使用MCUIPアドレス取得
        /// </summary>
        /// <param name="descriptor"></param>
        void SetUseMcuAddress(uint descriptor)
        {
            //--------------------------------------
            //                config
            //--------------------------------------
            m_clcntnr.m_strUseMcuAddress = m_clcntnr.m_strMCUIPAddress;
        }
    }
}
