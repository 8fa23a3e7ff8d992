using System;
using System.Runtime.InteropServices;
using System.Threading;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcFoundationNet
{
	/// <summary>
	/// McuWrapperクラス
	/// </summary>
	public class McuWrapper : IDisposable
	{
		/// <summary>
		/// Bit-flag transport protocols. A descriptor passed to the setters below is tested against
		/// each flag with a bitwise AND.
		/// </summary>
		private enum MCU_PROTOCOL : uint
		{
			// ***** Transport Protocol *****
			MCU_PROTOCOL_TCP_IP					= 0x00000001,	// TCP/IP

			// ***** Transport Protocol *****
			MCU_PROTOCOL_HTTP_TUNNELING			= 1024,	// HTTP TUNNELING
			MCU_PROTOCOL_HTTP_TUNNELING_PROXY	= 2048,	// HTTP TUNNELING with PROXY
			MCU_PROTOCOL_HTTP_POLLING_SSL		= 4096,	// HTTP POLLING with SSL
			MCU_PROTOCOL_HTTP_POLLING_SSL_PROXY	= 8192,	// HTTP POLLING with SSL(PROXY)
			MCU_PROTOCOL_HTTP_POLLING			= 16384,	// HTTP POLLING
			MCU_PROTOCOL_HTTP_POLLING_PROXY		= 32768,	// HTTP POLLING(PROXY)

			/// <summary>
			/// Sentinel that ends the scans over _protocol. It is never sent to the library, and it
			/// must stay the last element of _protocol.
			/// </summary>
			MAX_PROTOCOL						= 0xffffffff,
		};

		/// <summary>
		/// 再接続回数
		/// </summary>
		private const int RECONNECTCOUNT = 0;
	
		/// <summary>
		/// static配列
		/// </summary>
		private static MCU_PROTOCOL[] _protocol = {	MCU_PROTOCOL.MCU_PROTOCOL_TCP_IP,
			MCU_PROTOCOL.MCU_PROTOCOL_HTTP_TUNNELING,
			MCU_PROTOCOL.MCU_PROTOCOL_HTTP_TUNNELING_PROXY,
			MCU_PROTOCOL.MCU_PROTOCOL_HTTP_POLLING_SSL,
			MCU_PROTOCOL.MCU_PROTOCOL_HTTP_POLLING_SSL_PROXY,
			MCU_PROTOCOL.MCU_PROTOCOL_HTTP_POLLING,
			MCU_PROTOCOL.MCU_PROTOCOL_HTTP_POLLING_PROXY,
			MCU_PROTOCOL.MAX_PROTOCOL};

		/// <summary>
		/// 解放クラスインタフェース
		/// </summary>
		private McuCallbackInterface _instance;

        /// <summary>
        /// ロギングクラス
        /// </summary>
        private LoggingNet _loggingNet;
		/// <summary>
		/// LogLevelプロパティ
		/// </summary>
		public int LogLevel{
			// Changes only this class's logger. The native library's logger is configured
			// separately through McuStartLogger.
			set{ _loggingNet.SetoutLevel(value); }
		}

		/// <summary>
		/// LogFunctionNameプロパティ
		/// </summary>
		public string LogFunctionName{
			set{ _loggingNet.SetfunctionName(value); }
		}
        /// <summary>
        /// 接続ハンドル
        /// </summary>
        private IntPtr _connection = IntPtr.Zero;

		/// <summary>
		/// チャンネルハンドル
		/// </summary>
        private IntPtr _channel = IntPtr.Zero;

		/// <summary>
		/// ログイン状態
		/// </summary>
		private int _loginStatus;

		/// <summary>
		/// ログアウト状態
		/// </summary>
		private int _logoutStatus;

		/// <summary>
		/// 接続完了通知通知イベント
		/// </summary>
		private ManualResetEvent _connectionEvent;

		/// <summary>
		/// ログイン通知イベント
		/// </summary>
		private ManualResetEvent _loginEvent;

		/// <summary>
		/// ログアウト通知イベント
		/// </summary>
		private ManualResetEvent _logoutEvent;

        /// <summary>
        /// MCUライブラリとのインターフェースメソッド
        /// </summary>
		/// <remarks>
        /// MCUライブラリがメモリを解放し無いように、
        /// MCUライブラリとのインターフェースメソッドはここで保持しておく。
        /// </remarks>
		private OnMcuReceiveHandler _onMcuReceiveHandler = null;
		/// <summary>
		/// Each field below holds the delegate whose function pointer the library keeps. Without
		/// this reference the garbage collector could reclaim the delegate while native code can
		/// still call it. Every += adds another entry, so repeated logins or connections grow these
		/// lists.
		/// </summary>
		private OnMcuCreateConnectionHandler _onMcuCreateConnectionHandler = null;
		private OnMcuCloseConnectionHandler _onMcuCloseConnectionHandler = null;
		private OnMcuReconnectStatusHandler _onMcuReconnectStatusHandler = null;
		private OnMcuSendHandler _onMcuSendHandler = null;
		private OnMcuLoginHandler _onMcuLoginHandler = null;
		private OnMcuLogoutHandler _onMcuLogoutHandler = null;
		private OnMcuListenHandler _onMcuListenHandler = null;
		private OnMcuLoginRequestHandler _onMcuLoginRequestHandler = null;
		private OnMcuLogoutNotificationHandler _onMcuLogoutNotificationHandler = null;
		private OnMcuSendReadyHandler _onMcuSendReadyHandler = null;

		/// <summary>
		/// 通知用インスタンスを指定する
		/// </summary>
		/// <param name="instance">通知用インスタンス</param>
		/// <param name="logFileName">ログファイル名</param>
        /// <returns>なし</returns>
		public McuWrapper(McuCallbackInterface instance, string logFileName)
		{
            // The logger is created before anything else, because every later step may log through
            // it.
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcFoundationNet");
            _loggingNet.SetfileName("McuWrapper.cs");
			_instance = instance;
            _connection = IntPtr.Zero;
            _channel = IntPtr.Zero;
			// These status fields only carry a callback's status back to a waiting Login or Logout
			// call.
			_loginStatus = 0;
			_logoutStatus = 0;
            // Null events mean no Login or Logout call is waiting, so callbacks skip signalling.
            _connectionEvent = null;
            _loginEvent = null;
            _logoutEvent = null;

			// インターフェース用メソッドを生成して保持
			OnMcuSendHandler onMcuSendHandler = new OnMcuSendHandler( OnMcuSend );
			// The send handler is created once here because McuSend passes this field's pointer on
			// every send, rather than a fresh delegate.
			_onMcuSendHandler += onMcuSendHandler;
		}

		#region IDisposable メンバ

		/// <summary>
		/// 解放処理
		/// </summary>
        /// <returns>なし</returns>
		public virtual void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// MCUコネクション（要求／応答）通知
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="descriptor">接続プロトコル</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
		public void OnMcuCreateConnection(IntPtr connection, IntPtr caller, int status, uint descriptor, int errorcode)
		{
			// Only status RTC_MCU_STATUS_OK stores the handle. Login treats a _connection that is
			// still zero after the wait as a failed connection.
			if (status == (int)MCUConstants.RTC_MCU_STATUS_OK)
			{
				_connection = connection;
			}
			// The event is signalled on success and on failure alike, so a waiting Login always
			// wakes up and then checks _connection.
			if (_connectionEvent != null)
			{
				_connectionEvent.Set();
			}
			// Client code is notified after Set, so the thread waiting in Login may resume before
			// this forward has run.
			_instance.OnMcuCreateConnection(connection, status, descriptor, errorcode);
		}

		/// <summary>
		/// MCUコネクション切断通知
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuCloseConnection(IntPtr connection, IntPtr caller, int status, int errorcode)
		{
			_instance.OnMcuCloseConnection(connection, status, errorcode);
		}

		/// <summary>
		/// 再接続状態通知
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuReconnectStatus(IntPtr connection, IntPtr caller, int status, int errorcode)
		{
			_instance.OnMcuReconnectStatus(connection, status, errorcode);
		}

		/// <summary>
		/// MCUデータ送信応答
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuSend(IntPtr channel, IntPtr caller, int status, int errorcode)
		{
			_instance.OnMcuSend(channel, status, errorcode);
		}

		/// <summary>
		/// 送信可能通知
		/// </summary>
		/// <param name="caller">コールバック識別用ポインタ</param>
        /// <returns>なし</returns>
        public void OnMcuSendReady(IntPtr caller)
		{
			_instance.OnMcuSendReady();
		}
	
		/// <summary>
		/// MCUデータ受信応答
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="userID">送信元ユーザーID</param>
		/// <param name="dataSize">受信データのサイズ</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuReceive(IntPtr channel, IntPtr caller, string userID, uint dataSize, int errorcode)
		{
            byte[] data = null;
            int error = errorcode;
            uint size = 0;

			// Data is pulled from the library only when the notification reports no error.
			// Otherwise the client receives a null buffer, size 0 and the library's error code.
			if (errorcode == 0)
			{
				// The buffer is sized exactly to the reported dataSize. For example, dataSize 512
				// gives a 512-byte array that MCUReceiveEx fills.
				data = new byte[dataSize];
				if (data == null)
				{
					error = RtcError.MakeErrorCode(304, 
						2, 
						0, 
						10);
                    _loggingNet.Error("OnMcuReceive" + 
						string.Format("([0x{0:X8}]データ受信領域を確保できませんでした)", error));
				}
				else
				{
					// The library returns how many bytes it copied. Anything other than the
					// announced size is treated as a failed read.
					size = MCUReceiveEx(data, dataSize, channel);
					if (size != dataSize)
					{
						// On a size mismatch the partial data is dropped, so the client sees a
						// null buffer, size 0 and an error code of its own.
						data = null;
						size = 0;
						error = RtcError.MakeErrorCode(304, 2, 0, 11);
						_loggingNet.Error("OnMcuReceive" + 
							string.Format("([0x{0:X8}]受信したデータサイズがOnMcuReceiveで通知されたサイズではありませんでした)", 
							MCUGetLastError()));
					}
				}
			}

			// Forwarded on every path, so the client hears about each receive notification,
			// including failed ones.
			_instance.OnMcuReceive(userID, data, size, error);
            if (data != null)
            {
                data = null;
            }
		}
		
		/// <summary>
		/// MCUログイン通知
		/// </summary>
        /// <param name="channel">チャンネルハンドル</param>
        /// <param name="caller">コールバック識別用ポインタ</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
		public void OnMcuLogin(IntPtr channel, IntPtr caller, int status, int errorcode)
		{
			// Only statuses MCU_LOGIN_OK and MCU_LOGIN record the channel handle that Send and Logout
			// later use.
			switch(status)
			{
				case (int)MCUConstants.MCU_LOGIN_OK:
				case (int)MCUConstants.MCU_LOGIN:
					_channel = channel;
					break;
			}
			// The status is stored only while a Login call is waiting. Notifications arriving at
			// other times are just forwarded.
			if (_loginEvent != null)
			{
				_loginStatus = status;
				_loginEvent.Set();
			}
			_instance.OnMcuLogin(channel, status, errorcode);
		}

		/// <summary>
		/// MCUログアウト通知
		/// </summary>
        /// <param name="channel">チャンネルハンドル</param>
        /// <param name="caller">コールバック識別用ポインタ</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuLogout(IntPtr channel, IntPtr caller, int status, int errorcode)
		{
			// The channel is cleared on every logout notification, whatever its status, before the
			// client is told.
			_channel = IntPtr.Zero;
			// This wakes a Logout call blocked on the event. It has no effect when no call is
			// waiting.
			if (_logoutEvent != null)
			{
				_logoutStatus = status;
				_logoutEvent.Set();
			}
			_instance.OnMcuLogout(channel, status, errorcode);
		}

		/// <summary>
		/// MCUリスン通知
		/// </summary>
        /// <param name="channel">チャンネルハンドル</param>
        /// <param name="caller">コールバック識別用ポインタ</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuListen(IntPtr channel, IntPtr caller, int status, int errorcode)
		{
			_instance.OnMcuListen(channel, status, errorcode);
		}

		/// <summary>
		/// MCUログイン要求通知
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="userID">ログイン要求ユーザーID</param>
		/// <param name="circuitID">VCID</param>
		/// <param name="onetimePasswd">ワンタイムパスワード</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuLoginRequest( IntPtr channel, IntPtr caller,string userID, string circuitID, 
			string onetimePasswd, int errorcode)
		{
			_instance.OnMcuLoginRequest(channel, userID, circuitID, onetimePasswd, errorcode);
		}

		/// <summary>
		/// MCUログアウト要求通知
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="userID">ログイン要求ユーザーID</param>
		/// <param name="circuitID">VCID</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public void OnMcuLogoutNotification(IntPtr channel, IntPtr caller, string userID, string circuitID, 
			int status, int errorcode)
		{
			_instance.OnMcuLogoutNotification(channel, userID, circuitID, status, errorcode);
		}

		#region mcu mcu=クライアントとサーバがするメソッド

		/// <summary>
		/// 通信ライブラリにログインする
		/// </summary>
		/// <param name="descriptor">プロトコル</param>
		/// <param name="userID">ユーザID</param>
		/// <param name="onetimepasswd">ワンタイムパスワード</param>
		/// <param name="serverID">サーバID</param>
		/// <param name="groupID">グループ番号</param>
		/// <param name="channelID">チャンネル番号</param>
		/// <param name="media">メディア</param>
		/// <param name="timeout">タイムアウト値（ミリ秒）</param>
        /// <returns>0正常/負常</returns>
		public int Login(uint descriptor,
			string userID,
			string onetimepasswd, 
			string serverID,
			string groupID, 
			uint channelID,
			string media,
			uint timeout)
		{
			// Start value: -1 marks any failed step and stops the later steps. On the login path
			// the final value is replaced by the status from the login notification.
			int iResult = 1;
            IntPtr iRet = IntPtr.Zero;

			// 通知用イベント作成
			_connectionEvent = new ManualResetEvent(false);
			// new never returns null, so this branch is never taken; the path continues in the
			// else branch.
			if (_connectionEvent == null)
			{
				int iErr = RtcError.MakeErrorCode(304,
				15,
				0,
				11);
				_loggingNet.Error("Login" + string.Format("([0x{0:X8}]接続完了通知イベントの生成に失敗しました)",iErr));
				iResult = -1;
			}
			else
			{
				// MCUにコネクション接続を要求
				iRet = McuCreateConnection(descriptor,
					RECONNECTCOUNT,
					false,
					0);

				// 接続要求に失敗したら接続を解除
                if (iRet == IntPtr.Zero)
				{
					// A zero handle from the request means no create-connection callback will
					// arrive, so waiting would block forever.
					_connection = IntPtr.Zero;
					iResult = -1;
				}

				// 接続要求できたら接続完了通知を待つ
				if(iResult != -1)
				{
					// Waits with no time limit. Login returns only after OnMcuCreateConnection
					// fires; the timeout argument goes to the library and not to this wait.
					_connectionEvent.WaitOne();
				}
				// 通知用イベントを閉じる
				_connectionEvent.Close();				
				// Nulling the field after Close stops a late callback from calling Set on a closed
				// event.
				_connectionEvent = null;

				// 接続が成功したかどう確認する
                if (_connection == IntPtr.Zero)
				{
					iResult = -1;
				}
			}

			// 接続成功ならログインする
			if (iResult != -1)
			{
				// 通知用イベント作成
				_loginEvent = new ManualResetEvent(false);
				if (_loginEvent == null)
				{
					int iErr = RtcError.MakeErrorCode(304,
						15,
						0,
						11);
                    _loggingNet.Error("Login" + string.Format("([0x{0:X8}]MCUログイン通知イベントの生成に失敗しました)", iErr));
					iResult = -1;
				}
				else
				{
					// MCUにログインを要求
					iRet = McuLogin(userID,
						onetimepasswd,
						serverID,
						groupID,
						channelID,
						media,
						_connection,
						timeout);

					// ログイン要求に失敗したか確認する
                    if (iRet == IntPtr.Zero)
					{
						// With no channel requested no notification will come, so -1 is stored as
						// the result directly.
						_loginStatus = -1;
						iResult      = -1;
					}

					// ログイン要求できたらログイン通知を待つ
					if(iResult != -1)
					{
						// Blocks until OnMcuLogin stores the status and signals. There is no time
						// limit on this wait.
						_loginEvent.WaitOne();
					}
					// 通知用イベントを閉じる
					_loginEvent.Close();
					// Cleared so that later login notifications do not touch a closed event.
					_loginEvent = null;

                    // The caller receives the status the library reported, for example 1 or 2 when
                    // the channel was recorded, or -1 when the request failed.
                    iResult = _loginStatus;
				}
			}
			return iResult;
		}

		/// <summary>
		/// 通信ライブラリからログアウトする
		/// </summary>
        /// <param name="timeout">ログアウトタイムアウト時間(ミリ秒)</param>
		/// <returns>0:正常、負:エラー</returns>
        public int Logout(uint timeout)
		{
			// This value is overwritten by the close result below, so only the connection close
			// decides the return value.
			int iResult = -1;

			// 通知用イベント作成
			_logoutEvent = new ManualResetEvent(false);
			if (_logoutEvent == null)
			{
				int iErr = RtcError.MakeErrorCode(304,
				15,
				0,
				11);
                _loggingNet.Error("Logout" + string.Format("([0x{0:X8}]ログアウト通知イベントの生成に失敗しました)", iErr));
			}
			else
			{
				// MCUにログアウトを要求
				iResult = McuLogout(_channel);
				if (iResult != 0 )
				{
					// MCUログアウトに失敗したらチャンネルは利用しないのでここで解除
					_channel = IntPtr.Zero;
				}

				// ログアウトが要求できたらログアウト通知を待つ
                if (iResult == 0)
				{
					// Blocks without a time limit until OnMcuLogout signals. The notification also
					// clears _channel.
					_logoutEvent.WaitOne();
				}
				// 通知用イベントを閉じる
				_logoutEvent.Close();
				_logoutEvent = null;
			}

            // 常にコネクションを切断する
            iResult = MCUCloseConnection(_connection, timeout); //相手がすでに切断していると失敗するがその場合でも
																//自分がコネクションを解放する
			// The closed handle is dropped, so that a later Login whose connection fails does
			// not take it for a connected one.
			_connection = IntPtr.Zero;

			return iResult;
		}

		/// <summary>
		/// 通信ライブラリにデータを送信する
		/// </summary>
		/// <param name="to">送信先ユーザID配列</param>
		/// <param name="except">送信対象外ユーザID配列</param>
		/// <param name="dataSize">送信データサイズ</param>
		/// <param name="data">送信データ</param>
		/// <remarks>
		/// 送信抑制などは、このクラスでは行わない
		/// </remarks>
		/// <returns>結果</returns>
		public int Send(string[] to,
			string[] except,
            uint dataSize,
			byte[] data)
		{
			int ii;

            if (to != null)
            {
                for (ii = 0; ii < to.Length; ii++)
                {
                    ;
                }
            }
            if (except != null)
            {
                for (ii = 0; ii < except.Length; ii++)
                {
                    ;
                }
            }
            // Goes through McuSend, which adds the terminating null entry that the library
            // expects.
            return McuSend(_channel, to, except, dataSize, data);
		}
		#endregion mcu mcu=クライアントとサーバがするやつ

		#region mcu wrap
		/// <summary>
		/// 通信ライブラリのコネクション接続の待ち時間を設定する
		/// </summary>
		/// <param name="descriptor">プロトコル</param>
		/// <param name="timeout">通信ライブラリのコネクション接続の待ち時間</param>
		/// <returns>結果</returns>
		public int McuSetConnectionTimeout( uint descriptor, uint timeout )
		{
			int iResult = 0;

			// An empty match leaves the result at 0, so a descriptor that matches no protocol
			// reports success without calling the library.
			for (int ii = 0; _protocol[ii] != McuWrapper.MCU_PROTOCOL.MAX_PROTOCOL; ii++)
			{
				_loggingNet.Debug("McuSetConnectionTimeout" + string.Format("(protocol：{0})",_protocol[ii]));
				// Matches every flag that descriptor holds. Descriptor 1024 matches only the 1024
				// entry; 3072 (1024|2048) matches both; 0 matches none.
				if ((descriptor & (uint)_protocol[ii]) == (uint)_protocol[ii])
				{
					iResult = MCUSetConnectionTimeout((uint)_protocol[ii], timeout);
					// Stops at the first failure. Protocols handled earlier in the list keep the
					// timeout they were given.
					if (iResult != 0)
					{
						break;
					}
				}
			}

			return iResult;
		}

		/// <summary>
		/// 通信ライブラリでプロキシを設定する
		/// </summary>
		/// <param name="descriptor">プロトコル</param>
		/// <param name="proxySetting">プロキシ設定方法</param>
		///	<param name="proxyServer">プロキシサーバ</param>
		/// <param name="bypassList">追加バイパスリスト</param>
		/// <returns>結果</returns>
		public int McuSetProxy(uint descriptor,
			int proxySetting, 
			string proxyServer, 
			string bypassList)
		{
			int iResult = 0;
			for (int ii = 0; _protocol[ii] != McuWrapper.MCU_PROTOCOL.MAX_PROTOCOL; ii++)
			{
                _loggingNet.Debug("McuSetProxy" + string.Format("(protocol:{0:X8})",
					  (uint)_protocol[ii]));

				// Same flag test as the timeout setter: a descriptor that combines several flags
				// matches each of them.
				if ((descriptor & (uint)_protocol[ii]) == (uint)_protocol[ii])
				{
					iResult = MCUSetProxy((uint)_protocol[ii], 
						proxySetting, 
						proxyServer, 
						bypassList);
					// The first nonzero library result ends the scan and is returned. Earlier
					// protocols keep their proxy settings.
					if (iResult != 0)
					{
                        _loggingNet.Error("McuSetProxy" + string.Format("([0x{0:X8}]MCUプロキシ設定に失敗しました)",
															iResult));
						break;
					}
				}
			}

			return iResult;
		}

		/// <summary>
		/// 通信ライブラリに接続先のアドレスとポートを設定する
		/// </summary>
		/// <param name="descriptor">MCTYPE</param>
		/// <param name="localAddress">ローカルアドレス</param>
		///	<param name="localPortMin">ローカルポートの最小値</param>
		///	<param name="localPortMax">ローカルポートの最大値</param>
        /// <param name="address">アドレス（IP文字列IPｖ4形式）</param>
        /// <param name="port">ポート</param>
		/// <returns>結果</returns>
		public int McuSetConnectionAddress(
			uint descriptor,
			string localAddress,
			uint localPortMin,
			uint localPortMax,
			string address,
			uint port)
		{
			int iResult = 0;
			for (int ii = 0; _protocol[ii] != McuWrapper.MCU_PROTOCOL.MAX_PROTOCOL; ii++)
			{
				// Same flag test; a combined descriptor configures each protocol it holds.
				if ((descriptor & (uint)_protocol[ii]) == (uint)_protocol[ii])
				{
					iResult = MCUSetConnectionAddress( (uint)_protocol[ii], 
						localAddress,
						localPortMin, 
						localPortMax, 
						address, 
						port);
					// The scan stops at the first failure, so later protocols in the list keep
					// their previous address.
					if (iResult != 0)
					{
						_loggingNet.Error("McuSetConnectionAddress" + 
							string.Format("([0x{0:X8}]MCU接続アドレス設定に失敗しました)",
											iResult));
						break;
					}
				}
			}
			return iResult;
		}

		#region mcu wrap 接続
		/// <summary>
		/// MCU利用中のプロトコル取得
		/// </summary>
        /// <param name="connection">接続ハンドル</param>
        /// <returns>結果</returns>
        public UInt32 McuGetUsingProtocol(IntPtr connection)
		{
			uint iResult = MCUGetUsingProtocol(connection);
			// The library uses 0 to mean failure, so the detail is taken from MCUGetLastError.
			if (iResult == 0)
			{
				_loggingNet.Error("McuGetUsingProtocol" + string.Format("([0x{0:X8}]MCU利用中プロトコル取得に失敗しました)",	MCUGetLastError()));
			}

			return iResult;
		}

		/// <summary>
		/// MCUに別装置への接続を要求する (非同期)
		/// </summary>
		/// <param name="descriptor">MCUコネクション接続プロトコル指定</param>
		/// <param name="reconnectCount">再接続回数</param>
		/// <param name="bNotify">再接続状態通知の指定</param>
		/// <param name="disconnectOnReconnectCount">再接続情報を通知する回数</param>
		/// <returns>接続ハンドル</returns>
        public IntPtr McuCreateConnection(uint descriptor,
                                              uint reconnectCount,
                                              bool bNotify,
                                              uint disconnectOnReconnectCount)
		{
            IntPtr iRet = IntPtr.Zero;
            // The identification pointer is always zero. The callbacks in this class ignore the
            // caller argument.
            IntPtr callerp = IntPtr.Zero;

			// インターフェース用メソッドを生成して保持
			OnMcuCreateConnectionHandler onMcuCreateConnectionHandler = 
				new OnMcuCreateConnectionHandler( OnMcuCreateConnection );
			// The local delegate and the field both reference the same object, so the pointer
			// handed over below stays valid.
			_onMcuCreateConnectionHandler += onMcuCreateConnectionHandler;

			OnMcuCloseConnectionHandler onMcuCloseConnectionHandler = 
				new OnMcuCloseConnectionHandler( OnMcuCloseConnection );
			_onMcuCloseConnectionHandler += onMcuCloseConnectionHandler;

			OnMcuReconnectStatusHandler onMcuReconnectStatusHandler = 
				new OnMcuReconnectStatusHandler( OnMcuReconnectStatus );
			_onMcuReconnectStatusHandler += onMcuReconnectStatusHandler;

			OnMcuSendReadyHandler onMcuSendReadyHandler = 
				new OnMcuSendReadyHandler( OnMcuSendReady );
			_onMcuSendReadyHandler += onMcuSendReadyHandler;

			// ライブラリに渡す
			if (bNotify)
			{
				iRet = MCUCreateConnectionEx( descriptor,
					callerp,
					reconnectCount,
					Marshal.GetFunctionPointerForDelegate(onMcuCreateConnectionHandler),
					Marshal.GetFunctionPointerForDelegate(onMcuCloseConnectionHandler),
					Marshal.GetFunctionPointerForDelegate(onMcuReconnectStatusHandler),
					Marshal.GetFunctionPointerForDelegate(onMcuSendReadyHandler),
					disconnectOnReconnectCount);
			}
			else
			{
				iRet = MCUCreateConnection( descriptor,
					callerp,
					reconnectCount,
					Marshal.GetFunctionPointerForDelegate(onMcuCreateConnectionHandler),
					Marshal.GetFunctionPointerForDelegate( onMcuCloseConnectionHandler )  ,
					Marshal.GetFunctionPointerForDelegate( onMcuSendReadyHandler ),
					disconnectOnReconnectCount);
			}
            // A zero handle means no OnMcuCreateConnection callback will follow. The detail is
            // read from the library's last error.
            if (iRet == IntPtr.Zero)
			{
				_loggingNet.Error("McuCreateConnection" + string.Format("([0x{0:X8}]MCU接続要求に失敗しました)",
					MCUGetLastError()));
			}
			else
			{
				_loggingNet.Information("McuCreateConnection OK");
			}

			return iRet;
		}

		/// <summary>
		/// 別装置とのMCUコネクションを切断する (非同期)
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="timeout">タイムアウト（ミリ秒）</param>
		/// <returns>結果</returns>
		public Int32 McuCloseConnection(IntPtr connection, UInt32 timeout)
		{
			// A nonzero result is logged and also returned to the caller.
			int iResult = MCUCloseConnection(connection, timeout);
			if (iResult != 0)
			{
				_loggingNet.Error("McuCloseConnection" + string.Format("([0x{0:X8}]MCU切断に失敗しました)", iResult));
			}
			return iResult;
		}
		#endregion mcu wrap 接続

		#region mcuwrp.cs セッション

		/// <summary>
		/// チャンネルを介して指定したMCU利用クライアントにデータを送信する
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="to">送信対象の指定複数(STRING_TO_USERID型配列)</param>
		/// <param name="except">送信対象外の指定複数(STRING_TO_USERID型配列)</param>
		/// <param name="dataSize">送信するデータのサイズ（バイト単位）</param>
		/// <param name="data">送信データ</param>
		/// <returns>結果</returns>
		public Int32 McuSend(IntPtr channel,
			string[] to,
			string[] except,
            uint dataSize,
			byte[] data)
		{
			string[] toArray   = null;
			string[] exceptArray = null; 

			if (to != null)
			{
				int ii;// CS0168 警告回避のため下記のようにしてます
		        for (ii = 0; ii < to.Length; ii++)
				{
					;
				}

				// The library reads these arrays up to a null entry. If the last element is not
				// null, the ids are copied into an array one slot longer whose last slot is null,
				// for example {"a","b"} becomes {"a","b",null}, and {} becomes {null}. An array
				// already ending in null is passed as is.
				if (to.Length == 0 || to[to.Length-1] != null)
				{
					toArray = new string[to.Length +1];
					Array.Copy(to, toArray, to.Length);
				}
				else
				{
					toArray = to;
				}
			}

			if (except != null)
			{
				int ii;// CS0168 警告回避のため下記のようにしてます
		        for (ii = 0; ii < except.Length; ii++)
				{
					;
				}

				// The exclusion list is terminated by a null entry in the same way as the
				// recipient list.
				if (except.Length == 0 || except[except.Length-1] != null)
				{
					exceptArray = new string[except.Length +1];
					Array.Copy(except, exceptArray, except.Length);
				}
				else
				{
					exceptArray = except;
				}
			}

			// Every send reports back through the single handler held since construction, so
			// OnMcuSend is always the completion callback.
			return MCUSend(channel, toArray, exceptArray, dataSize, 
				data, Marshal.GetFunctionPointerForDelegate(_onMcuSendHandler));
		}
		#endregion mcuwrp.cs セッション

		#region mcuwrp.cs チャンネル
		/// <summary>
		/// MCUに指定した通報チャンネルへログインを要求する (非同期)
		/// </summary>
		/// <param name="userID">ユーザーID</param>
		/// <param name="onetimePasswd">ワンタイムパスワード</param>
		/// <param name="serverID">対地サーバーID</param>
		/// <param name="groupID">対地グループ番号</param>
		/// <param name="channelID">対地チャンネル番号</param>
		/// <param name="media">メディア情報</param>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="timeout">タイムアウト[ms]</param>
		/// <returns>チャンネルハンドル</returns>
        public IntPtr McuLogin(string userID,
                                  string onetimePasswd,
                                  string serverID,
                                  string groupID,
                                  uint channelID,
                                  string media,
                                  IntPtr connection,
                                  uint timeout)
		{
            IntPtr iRet = IntPtr.Zero;
            IntPtr callerp = IntPtr.Zero;

			// インターフェース用メソッドを生成して保持
			OnMcuLoginHandler onMcuLoginHandler  = new OnMcuLoginHandler( OnMcuLogin );
			// Login, logout and receive handlers are added to their fields so that they stay
			// reachable for as long as the channel may call them.
			_onMcuLoginHandler += onMcuLoginHandler;

			OnMcuLogoutHandler onMcuLogoutHandler  = new OnMcuLogoutHandler( OnMcuLogout );
			_onMcuLogoutHandler += onMcuLogoutHandler;
			
			OnMcuReceiveHandler onMcuReceiveHandler  = new OnMcuReceiveHandler( OnMcuReceive );
			_onMcuReceiveHandler += onMcuReceiveHandler;

			// ライブラリに渡す
			iRet = MCULogin(userID, onetimePasswd, serverID, groupID, channelID, media, 
				connection, timeout, 
				callerp,
				Marshal.GetFunctionPointerForDelegate(onMcuLoginHandler),
				Marshal.GetFunctionPointerForDelegate(onMcuLogoutHandler),
				Marshal.GetFunctionPointerForDelegate(onMcuReceiveHandler));
			
			// A zero channel handle means the login was not started and no login notification will
			// come.
			if (iRet == IntPtr.Zero)
			{
				_loggingNet.Error("McuLogin" + string.Format("([0x{0:X8}]MCUログインに失敗しました)",	
					MCUGetLastError()));
			}

			return iRet;
		}

		/// <summary>
		/// MCUに指定した通報チャンネルからログアウトを要求する (非同期)
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuLogout(IntPtr channel)
		{
			int iResult = MCULogout(channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuLogout" + string.Format("([0x{0:X8}]MCUログアウトに失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// MCUにログインしてくる相手を待つ (非同期)
		/// </summary>
        /// <param name="serverID">チャンネルを使って接続を受けるサーバーID</param>
        /// <param name="groupID">チャンネルを使って接続を受けるグループID</param>
        /// <param name="channelID">チャンネルを使って接続を受けるチャンネルID</param>
        /// <param name="media">対地送受信先ポート番号(複数)</param>
        /// <param name="connection">接続ハンドル</param>
        /// <param name="timeout">タイムアウト[ms]</param>
        /// <returns>チャンネルハンドル</returns>
        public IntPtr McuListen(string serverID,
                                string groupID,
                                uint channelID,
                                string media,
                                IntPtr connection,
                                uint timeout)
		{
            IntPtr iRet = IntPtr.Zero;
            IntPtr callerp = IntPtr.Zero;

			// インターフェース用メソッドを生成して保持
			OnMcuReceiveHandler onMcuReceiveHandler  = new OnMcuReceiveHandler( OnMcuReceive );
			// Listening registers its own receive handler, so each listen adds another entry to
			// _onMcuReceiveHandler.
			_onMcuReceiveHandler += onMcuReceiveHandler;

			OnMcuListenHandler onMcuListenHandler  = new OnMcuListenHandler( OnMcuListen );
			_onMcuListenHandler += onMcuListenHandler;
			
			OnMcuLoginRequestHandler onMcuLoginRequestHandler  = new OnMcuLoginRequestHandler( OnMcuLoginRequest );
			_onMcuLoginRequestHandler += onMcuLoginRequestHandler;
			
			OnMcuLogoutNotificationHandler onMcuLogoutNotificationHandler  = new OnMcuLogoutNotificationHandler( OnMcuLogoutNotification );
			_onMcuLogoutNotificationHandler += onMcuLogoutNotificationHandler;

			// ライブラリに渡す
			iRet = MCUListen(serverID, groupID, channelID, media, connection, timeout, 
				callerp,
				Marshal.GetFunctionPointerForDelegate(onMcuReceiveHandler),
				Marshal.GetFunctionPointerForDelegate(onMcuListenHandler),
				Marshal.GetFunctionPointerForDelegate(onMcuLoginRequestHandler),
				Marshal.GetFunctionPointerForDelegate(onMcuLogoutNotificationHandler));
			
			// A zero handle means listening did not start and none of the four callbacks will fire
			// for it.
			if (iRet == IntPtr.Zero)
			{
				_loggingNet.Error("McuListen" + string.Format("([0x{0:X8}]MCUリスンに失敗しました)",	
					MCUGetLastError()));
			}

			return iRet;
		}

		/// <summary>
		/// ログイン要求受信コールバックの中でログイン要求の受け付けするときに呼ぶ
		/// </summary>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">ユーザ共通制御番号</param>
		/// <param name="statusID">状態</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuAccept(string userID,
                                   string circuitID,
                                   Int32 statusID,
                                   IntPtr channel)
		{
			// Intended to be called from within the login request callback, using the channel that
			// callback supplied.
			int iResult = MCUAccept(userID, circuitID, statusID, channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuAccept" + string.Format("([0x{0:X8}]MCUアクセプトに失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// ログイン要求受信コールバックの中でログイン要求の受け付けをキャンセルするときに呼ぶ
		/// </summary>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">ユーザ共通制御番号</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuAbort(string userID,
                                  string circuitID,
                                  IntPtr channel)
		{
			int iResult = MCUAbort(userID, circuitID, channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuAbort" + string.Format("([0x{0:X8}]MCUアボートに失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// ログアウト要求受信コールバックの中でログアウト要求に応答するときに呼ぶ
		/// </summary>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">ユーザ共通制御番号</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuLogoutAnswer(string userID,
                                         string circuitID,
                                         IntPtr channel)
		{
			int iResult = MCULogoutAnswer(userID, circuitID, channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuLogoutAnswer" + string.Format("([0x{0:X8}]MCUログアウト応答に失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// 受信帯域設定（受信セッション毎）
		/// </summary>
		/// <param name="bandwidth">帯域サイズ（単位：k0・切り捨て）</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuSetRecvSessionBandwidth(Int32 bandwidth,
                                                    IntPtr channel)
		{
            int iResult = 0;
            // Nonzero results are logged and returned unchanged.
            iResult = MCUSetRecvSessionBandwidth(bandwidth, channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuSetRecvSessionBandwidth" + string.Format("()", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// チャンネル帯域設定
		/// </summary>
		/// <param name="bandwidth">帯域サイズ（単位：k0・切り捨て）</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuSetChannelBandwidth(Int32 bandwidth,
                                                IntPtr channel)
		{
            int iResult = 0;
            iResult = MCUSetChannelBandwidth(bandwidth, channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuSetChannelBandwidth" + 
								  string.Format("([0x{0:X8}]チャネル帯域の設定に失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// チャンネル優先度設定
		/// </summary>
		/// <param name="priority">チャンネル優先度</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
        public Int32 McuSetChannelPriority(uint priority,
                                               IntPtr channel)
		{
            int iResult = 0;
            iResult = MCUSetChannelPriority(priority, channel);
			if (iResult != 0)
			{
				_loggingNet.Error("McuSetChannelPriority" + 
								  string.Format("([0x{0:X8}]チャネル優先度の設定に失敗しました)", iResult));
			}
			return iResult;
		}
		#endregion mcuwrp.cs チャンネル

		#region mcuwrap 起動終了
		/// <summary>
		/// MCUのLogger起動
		/// </summary>
		/// <param name="logFileName">ログファイル名</param>
		/// <param name="outLevel">出力形態（デバッグ、UIのWarning以上）</param>
		/// <param name="expire">ログの残す時間</param>
		/// <param name="fileSizeMax">ログファイル毎の最大サイズ</param>
		/// <param name="lineNoMax">ログファイル毎の最大行数</param>
		/// <param name="logMode">ファイル書き込みモード（上書き、追記）</param>
		/// <param name="queueSizeMax">ログ出力用貯め行数</param>
		/// <param name="retryMax">リトライ最大回数</param>
		/// <returns>結果</returns>
        public Int32 McuStartLogger(string logFileName,
                                        Int32 outLevel,
                                        Int32 expire,
                                        Int32 fileSizeMax,
                                        Int32 lineNoMax,
                                        bool logMode,
                                        Int32 queueSizeMax,
                                        Int32 retryMax)
		{
			int iResult = 0;
			// The native library's own logger, separate from this class's LoggingNet.
			iResult = MCUStartLogger( logFileName, outLevel, expire, fileSizeMax, 
				lineNoMax, logMode, queueSizeMax, retryMax );
			// A failure is logged only as a warning, and the result is still returned for the
			// caller to act on.
			if (iResult != 0)
			{
				_loggingNet.Warning("McuStartLogger" + 
					string.Format("([0x{0:X8}]MCUのLogger起動に失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// 通信ライブラリの初期化
		/// </summary>
		/// <returns>結果</returns>
		public Int32 McuInitialize()
		{
			int iResult = 0;
			// Must succeed before any connection, login or listen call is made on the library.
			iResult = MCUInitialize();
			if (iResult != 0)
			{
				_loggingNet.Error("McuInitialize" + 
					string.Format("([0x{0:X8}]トランスポートライブラリの初期化に失敗しました)", iResult));
			}
			return iResult;
		}

		/// <summary>
		/// 通信ライブラリの終了
		/// </summary>
		/// <returns>結果</returns>
		public Int32 McuFinalize()
		{
			int iResult = 0;
			// Any open connections should be closed before this call.
			iResult = MCUFinalize();
			if (iResult != 0)
			{
				_loggingNet.Error("McuFinalize" + 
					string.Format("([0x{0:X8}]トランスポートライブラリの終了に失敗しました)", iResult));
			}
			return iResult;
		}

		#endregion mcuwrap 起動終了

		#endregion

		#region RTCTransportWrapper

		/// <summary>
		/// コネクション接続の待ち時間を設定する
		/// </summary>
		/// <param name="descriptor">MCUコネクション接続プロトコル</param>
		/// <param name="timeout">通信ライブラリのコネクション接続の待ち時間</param>
        /// <returns>エラーコード(0=成功)</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUSetConnectionTimeout")]
		private static extern Int32 MCUSetConnectionTimeout( UInt32 descriptor, UInt32 timeout );

		/// <summary>
		/// プロキシを設定する
		/// </summary>
		/// <param name="descriptor">プロトコル</param>
		/// <param name="proxySetting">プロキシ設定方法</param>
		///	<param name="proxyServer">プロキシサーバ</param>
		/// <param name="bypassList">追加バイパスリスト</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUSetProxy")]
		private static extern Int32 MCUSetProxy(uint descriptor,
			int proxySetting, 
			string proxyServer, 
			string bypassList);

		/// <summary>
		/// IP/PORTを設定する
		/// </summary>
		/// <param name="descriptor">MCUコネクション接続プロトコル指定</param>
		/// <param name="localAddress">ローカルアドレス</param>
		///	<param name="localPortMin">ローカルポートの最小値</param>
		///	<param name="localPortMax">ローカルポートの最大値</param>
		/// <param name="address">アドレス（IP文字列IPｖ4形式）</param>
		/// <param name="port">ポート番号</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUSetConnectionAddress")]
		private static extern Int32 MCUSetConnectionAddress(
			uint descriptor, 
			string localAddress,
			uint localPortMin, 
			uint localPortMax, 
			string address, 
			uint port);

		/// <summary>
		/// MCU利用中のプロトコル取得
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <returns>利用中プロトコル（失敗時は0）</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUGetUsingProtocol")]
		private static extern uint MCUGetUsingProtocol(IntPtr connection);

		/// <summary>
		/// MCUに別装置への接続を要求する (非同期)
		/// </summary>
		/// <param name="descriptor">MCUコネクション接続プロトコル指定</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="reconn_cnt">再接続回数</param>
		/// <param name="OnMcuCreateConnection">OnMcuCreateConnectionコールバック関数</param>
		/// <param name="OnMcuCloseConnection">OnMcuCloseConnectionコールバック関数</param>
		/// <param name="OnMcuReconnectStatus">OnMcuReconnectStatusコールバック関数</param>
		/// <param name="OnMcuSendReady">OnMcuSendReadyコールバック関数</param>
		/// <param name="disconnectOnReconnectCount">再接続情報を通知する回数</param>
		/// <returns>接続ハンドル（失敗時は0）</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUCreateConnectionEx")]
		private static extern IntPtr MCUCreateConnectionEx(
			uint descriptor,
			IntPtr caller,
			uint reconn_cnt,
			IntPtr OnMcuCreateConnection,
			IntPtr OnMcuCloseConnection,
			IntPtr OnMcuReconnectStatus,
			IntPtr OnMcuSendReady,
			uint disconnectOnReconnectCount);

		/// <summary>
		/// MCUに別装置への接続を要求する (非同期)
		/// </summary>
		/// <param name="descriptor">MCUコネクション接続プロトコル指定</param>
		/// <param name="caller">OnMcuCreateConnection呼び出し時に通知される識別用ポインタ</param>
		/// <param name="reconn_cnt">再接続回数</param>
		/// <param name="OnMcuCreateConnection">OnMcuCreateConnectionコールバック関数</param>
		/// <param name="OnMcuCloseConnection">OnMcuCloseConnectionコールバック関数</param>
		/// <param name="OnMcuSendReady">OnMcuSendReadyコールバック関数</param>
		/// <param name="disconnectOnReconnectCount">再接続情報を通知する回数</param>
		/// <returns>接続ハンドル（失敗時は0）</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUCreateConnection")]
		private static extern IntPtr MCUCreateConnection(
			uint descriptor,
			IntPtr caller,
			uint reconn_cnt,
			IntPtr OnMcuCreateConnection,
			IntPtr OnMcuCloseConnection,
			IntPtr OnMcuSendReady,
			uint disconnectOnReconnectCount);


		/// <summary>
		/// 別装置とのMCUコネクションを切断する (非同期)
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
        /// <param name="timeout">タイムアウト[ms]</param>
		/// <returns>成否（0:成功、負:エラー）</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUCloseConnection")]
		private static extern Int32 MCUCloseConnection(IntPtr connection, uint timeout);

		/// <summary>
		/// チャンネルを介して指定したMCU利用クライアントにデータを送信する
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="to">送信対象の指定複数(STRING_TO_USERID型配列)</param>
		/// <param name="except">送信対象外の指定複数(STRING_TO_USERID型配列)</param>
		/// <param name="dataSize">送信するデータのサイズ（バイト単位）</param>
		/// <param name="data">送信データ</param>
		/// <param name="OnMcuSend">OnMcuSendコールバック関数</param>
		/// <returns>成否（0:成功、負:エラー）</returns>
		[DllImport("RTCTransportWrapper.dll", CharSet=CharSet.Ansi, EntryPoint="MCUSend")]
		private static extern Int32 MCUSend(IntPtr channel,
			[In, Out] string[] to,
			[In, Out] string[] except,
			uint dataSize,
			byte[] data,
			IntPtr OnMcuSend);

		/// <summary>
		/// MCUに指定した通報チャンネルへログインを要求する (非同期)
		/// </summary>
		/// <param name="userID">ユーザーID</param>
		/// <param name="onetimePasswd">ワンタイムパスワード</param>
		/// <param name="serverID">対地サーバーID</param>
		/// <param name="groupID">対地グループ番号</param>
		/// <param name="channelID">対地チャンネル番号</param>
		/// <param name="media">メディア情報</param>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="timeout">タイムアウト[ms]</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="OnMcuLogin">OnMcuLoginコールバック関数</param>
		/// <param name="OnMcuLogout">OnMcuLogoutコールバック関数</param>
		/// <param name="OnMcuReceive">OnMcuReceiveコールバック関数</param>
		/// <returns>チャンネルハンドル</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCULogin")]
		private static extern IntPtr MCULogin(
			string userID,
			string onetimePasswd,
			string serverID,
			string groupID,
			uint channelID,
			string media,
			IntPtr connection,
			uint timeout,
			IntPtr caller,
			IntPtr OnMcuLogin,
			IntPtr OnMcuLogout,
			IntPtr OnMcuReceive);

		/// <summary>
		/// MCUに指定した通報チャンネルからログアウトを要求する (非同期)
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>成否（0:成功、0以外：エラー）</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCULogout")]
		private static extern Int32 MCULogout(IntPtr channel);

		/// <summary>
		/// MCUにログインしてくる相手を待つ (非同期)
		/// </summary>
		/// <param name="serverID">チャンネルを使って接続を受けるサーバーID</param>
		/// <param name="groupID">チャンネルを使って接続を受けるグループID</param>
		/// <param name="channelID">チャンネルを使って接続を受けるチャンネルID</param>
		/// <param name="media">対地送受信先ポート番号</param>
		/// <param name="connection">MCU接続ハンドル</param>
		/// <param name="timeout">タイムアウト[ms]</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="OnMcuReceive">OnMcuReceiveコールバック関数</param>
		/// <param name="OnMcuListen">OnMcuListenコールバック関数</param>
		/// <param name="OnMcuLoginRequest">OnMcuLoginRequestコールバック関数</param>
		/// <param name="OnMcuLogoutNotification">OnMcuLogoutNotificationコールバック関数</param>
		/// <returns>チャンネルハンドル</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUListen")]
		private static extern IntPtr MCUListen(
			string serverID,
			string groupID,
			uint channelID,
			string media,
			IntPtr connection,
			uint timeout,
			IntPtr caller,
			IntPtr OnMcuReceive,
			IntPtr OnMcuListen,
			IntPtr OnMcuLoginRequest,
			IntPtr OnMcuLogoutNotification);

		/// <summary>
		/// ログイン要求受信コールバックの中でログイン要求の受け付けするときに呼ぶ
		/// </summary>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">ユーザ共通制御番号</param>
		/// <param name="statusID">MCUタイトル情報のステータス</param>
		/// <param name="channel">要求受信チャンネルハンドル</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", CharSet=CharSet.Ansi, EntryPoint="MCUAccept")]
		private static extern Int32 MCUAccept(string userID,
			string circuitID,
			Int32 statusID,
			IntPtr channel);

		/// <summary>
		/// ログイン要求受信コールバックの中でログイン要求の受け付けをキャンセルするときに呼ぶ
		/// </summary>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">ユーザ共通制御番号</param>
		/// <param name="channel">要求受信チャンネルハンドル</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", CharSet=CharSet.Ansi, EntryPoint="MCUAbort")]
		private static extern Int32 MCUAbort(string userID,
			string circuitID,
			IntPtr channel);

		/// <summary>
		/// ログアウト要求受信コールバックの中でログアウト要求に応答するときに呼ぶ
		/// </summary>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">ユーザ共通制御番号</param>
		/// <param name="channel">要求受信チャンネルハンドル</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", CharSet=CharSet.Ansi, EntryPoint="MCULogoutAnswer")]
		private static extern Int32 MCULogoutAnswer(string userID,
			string circuitID,
			IntPtr channel);

		/// <summary>
		/// 受信帯域設定（受信セッション毎）
		/// </summary>
		/// <param name="bandwidth">帯域サイズ（単位：k0・切り捨て）</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUSetRecvSessionBandwidth")]
		private static extern Int32 MCUSetRecvSessionBandwidth(Int32 bandwidth,
			IntPtr channel);

		/// <summary>
		/// チャンネル帯域設定
		/// </summary>
		/// <param name="bandwidth">帯域サイズ（単位：k0・切り捨て）</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUSetChannelBandwidth")]
		private static extern Int32 MCUSetChannelBandwidth(Int32 bandwidth,
			IntPtr channel);

		/// <summary>
		/// チャンネル優先度設定
		/// </summary>
		/// <param name="priority">チャンネル優先度</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUSetChannelPriority")]
		private static extern Int32 MCUSetChannelPriority(uint priority,
			IntPtr channel);

		/// <summary>
		/// MCUのLogger起動
		/// </summary>
		/// <param name="logFileName">ログファイル名</param>
		/// <param name="outLevel">出力形態（デバッグ、UIのWarning以上）</param>
		/// <param name="expire">ログの残す時間</param>
		/// <param name="fileSizeMax">ログファイル毎の最大サイズ</param>
		/// <param name="lineNoMax">ログファイル毎の最大行数</param>
		/// <param name="logMode">ファイル書き込みモード（上書き、追記）</param>
		/// <param name="queueSizeMax">ログ出力用貯め行数</param>
		/// <param name="retryMax">リトライ最大回数</param>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUStartLogger")]
		private static extern Int32 MCUStartLogger(string logFileName,
			Int32 outLevel,
			Int32 expire,
			Int32 fileSizeMax,
			Int32 lineNoMax,
			bool logMode,
			Int32 queueSizeMax,
			Int32 retryMax);

		/// <summary>
		/// 指定データ送信通知コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">OnMcuSend呼び出し時に通知される識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuSendHandler(IntPtr channel, IntPtr caller, Int32 status, Int32 errorcode);

		/// <summary>
		/// MCUコネクション識別用通知コールバック（要求／応答）
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="descriptor">接続プロトコル</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuCreateConnectionHandler(IntPtr connection,
														IntPtr caller,
														Int32 status,
														uint descriptor,
												        Int32 errorcode);

		/// <summary>
		/// MCUコネクション切断通知コールバック
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuCloseConnectionHandler(IntPtr connection,
													  IntPtr caller,
													  Int32 status,
													  Int32 errorcode);

		/// <summary>
		/// 再接続状態通知コールバック関数
		/// </summary>
		/// <param name="connection">接続ハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuReconnectStatusHandler(IntPtr connection,
														IntPtr caller,
													    Int32 status,
													    Int32 errorcode);

		/// <summary>
		/// 送信可能通知
		/// </summary>
		/// <param name="caller">コールバック識別用ポインタ</param>
		private delegate void OnMcuSendReadyHandler(IntPtr caller);

		/// <summary>
		/// データ受信応答コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="userID">送信元ユーザーID</param>
		/// <param name="dataSize">受信データのサイズ</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuReceiveHandler(IntPtr channel,
                                                  IntPtr caller,
		                                          string userID,
		                                          uint dataSize,
		                                          Int32 errorcode);

		/// <summary>
		/// MCUリスン通知コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">errorcode(エラー詳細)</param>
		private delegate void OnMcuListenHandler(IntPtr channel,
											   IntPtr caller,
										       Int32 status,
										       Int32 errorcode);

		/// <summary>
		/// MCUログイン通知コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuLoginHandler(IntPtr channel,
											  IntPtr caller,
										      Int32 status,
										      Int32 errorcode);

		/// <summary>
		/// MCUログイン要求通知コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">VCID</param>
		/// <param name="onetimePasswd">ワンタイムパスワード</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuLoginRequestHandler(IntPtr channel,
												     IntPtr caller,
													 string userID,
													 string circuitID,
												     string onetimePasswd,
												     Int32 errorcode);

		/// <summary>
		/// MCUログアウト通知コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuLogoutHandler(IntPtr channel,
											   IntPtr caller,
											   Int32 status,
											   Int32 errorcode);

		/// <summary>
		/// MCUログアウト要求通知コールバック
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <param name="caller">コールバック識別用ポインタ</param>
		/// <param name="userID">ログイン要求ユーザID</param>
		/// <param name="circuitID">VCID</param>
		/// <param name="status">状態</param>
		/// <param name="errorcode">エラーコード(エラー詳細)</param>
		private delegate void OnMcuLogoutNotificationHandler(IntPtr channel,
														   IntPtr caller,
													       string userID,
													       string circuitID,
												           Int32 status,
												           Int32 errorcode);

		/// <summary>
		/// 通信ライブラリの初期化
		/// </summary>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUInitialize")]
		private static extern Int32 MCUInitialize();

		/// <summary>
		/// 通信ライブラリの終了
		/// </summary>
		/// <returns>結果</returns>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUFinalize")]
		private static extern Int32 MCUFinalize();

		/// <summary>
		/// 指定したチャンネルで受信しているデータを呼出側で指定された配列に格納する
		/// </summary>
		/// <param name="buffer">格納用配列</param>
		/// <param name="bufferSize">データ受信応答時に指定されたサイズ</param>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>格納したデータのサイズ</returns>
		[DllImport("RTCTransportWrapper.dll", CharSet=CharSet.Ansi, EntryPoint="MCUReceiveEx")]
		private static extern UInt32 MCUReceiveEx(
			byte[] buffer,
			uint bufferSize,
			IntPtr channel);

		/// <summary>
		/// Declared here, but no method in this class calls it.
		/// </summary>
		[DllImport("RTCTransportWrapper.dll", EntryPoint="MCUToExpectFree")]
		private static extern Int32 MCUToExpectFree(IntPtr buffer);

        /// <summary>
        /// 直近のエラー詳細を取得
        /// </summary>
        /// <returns>エラー詳細(0で直近エラー無し)</returns>
        [DllImport("RTCTransportWrapper.dll", EntryPoint = "MCUGetLastError")]
        private static extern Int32 MCUGetLastError();

        #endregion RTCTransportWrapper
    }
}
