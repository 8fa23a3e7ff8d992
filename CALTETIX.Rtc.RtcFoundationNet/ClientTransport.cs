using System;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// ClientTransportクラス
    /// 呼/受け側トランスポートライブラリ
    /// </summary>
    public class ClientTransport : TransportBase
    {
        /// <summary>
        /// 解放クラスインタフェース
        /// </summary>
        private ClientCallbackInterface _interface;

        /// <summary>
        /// ロギングクラス
        /// </summary>
        private LoggingNet _loggingNet;
		/// <summary>
		/// LogLevelプロパティ
		/// </summary>
		public override int LogLevel{
			// Sets both this class's logger and the base class's logger, so both log at the same
			// level.
			set{
				_loggingNet.SetoutLevel(value);
				base.LogLevel = value;
			}
		}

		/// <summary>
		/// LogFunctionNameプロパティ
		/// </summary>
		public override string LogFunctionName{
			// Kept in step with the base class, like LogLevel.
			set{
				_loggingNet.SetfunctionName(value);
				base.LogFunctionName = value;
			}
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ClientTransport(ClientCallbackInterface instance, string logFileName)
			: this(
				instance,
				logFileName,
				MCUSendMode.Normal)
		{
		}

        /// <summary>
        /// コンストラクタ（送信モード指定）
        /// </summary>
        public ClientTransport(ClientCallbackInterface instance, 
			string logFileName, 
			MCUSendMode mcuSendMode) : base(logFileName, mcuSendMode)
        {
            // Stored before base-class callbacks can forward notifications to this instance.
            _interface = instance;
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcFoundationNet");
            _loggingNet.SetfileName("ClientTransport.cs");
        }

        /// <summary>
        /// 解放処理
        /// </summary>
        /// <remarks>
        /// 終了処理を行い、インスタンスで使用した全てのリソースを解放
        /// </remarks>
        /// <returns>なし</returns>
        public override void Dispose()
        {
            // All resources are held by the base class, so this only delegates to it.
            base.Dispose();
        }

		/// <summary>
		/// 通信ライブラリにログインを要求する(非同期)
		/// </summary>
		/// <param name="userID">ユーザーID</param>
		/// <param name="onetimePasswd">ワンタイムパスワード</param>
		/// <param name="serverID">対地サーバーID</param>
		/// <param name="groupID">対地グループ番号</param>
		/// <param name="channelID">対地チャンネル番号</param>
		/// <param name="media">メディア情報</param>
		/// <param name="connection">接続ハンドル</param>
        /// <param name="timeout">ログインタイムアウト時間(ミリ秒)</param>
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
            // Asynchronous: the returned handle only means the request started. The login result
            // comes later through OnMcuLogin.
            return _mcuWrapper.McuLogin(userID, 
				onetimePasswd,
                serverID,
                groupID,
                channelID,
                media, 
                connection,
                timeout);
        }

		/// <summary>
		/// 通信ライブラリからログアウトする(非同期)
		/// </summary>
		/// <param name="channel">チャンネルハンドル</param>
		/// <returns>0:正常、負:エラー</returns>
        public int McuLogout(IntPtr channel)
        {
            // Asynchronous: the outcome arrives through OnMcuLogout.
            return _mcuWrapper.McuLogout(channel);
        }

        /// <summary>
        /// MCUコネクション（要求／応答）通知
        /// </summary>
        /// <param name="connection">接続ハンドル</param>
        /// <param name="status">状態</param>
        /// <param name="descriptor">接続プロトコル</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public override void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode)
        {
            _interface.OnMcuCreateConnection(connection, status, descriptor, errorcode);
        }


        /// <summary>
        /// MCUコネクション切断通知
        /// </summary>
        /// <param name="connection">接続ハンドル</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public override void OnMcuCloseConnection(IntPtr connection, int status, int errorcode)
        {
            _interface.OnMcuCloseConnection(connection, status, errorcode);
        }

        /// <summary>
        /// 再接続状態通知
        /// </summary>
        /// <param name="connection">接続ハンドル</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public override void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode)
        {
            _interface.OnMcuReconnectStatus(connection, status, errorcode);
        }

        /// <summary>
        /// MCUデータ受信応答
        /// </summary>
		/// <param name="userID">送信元ユーザーID</param>
        /// <param name="buffer">受信データバッファ</param>
        /// <param name="size">受信データのサイズ</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
		public override void OnMcuReceive(string userID, byte[] buffer, uint size, int errorcode)
        {
			_interface.OnMcuReceive(userID, buffer, size, errorcode);
        }

        /// <summary>
        /// MCUデータ送信応答
        /// </summary>
        /// <param name="channel">チャンネルハンドル</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
        public override void OnMcuSend(IntPtr channel, int status, int errorcode)
        {
            _interface.OnMcuSend(channel, status, errorcode);
        }

        /// <summary>
        /// 送信可能通知
        /// </summary>
        /// <returns>なし</returns>
        public override void OnMcuSendReady()
        {
            // The base class handles send-ready first, so its state is updated before client code
            // runs.
            base.OnMcuSendReady();
            _interface.OnMcuSendReady();
        }

        /// <summary>
        /// MCUログイン通知
        /// </summary>
        /// <param name="channel">チャンネルハンドル</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
		public override void OnMcuLogin(IntPtr channel, int status, int errorcode)
        {
            _interface.OnMcuLogin(channel, status, errorcode);
        }

        /// <summary>
        /// MCUログアウト通知
        /// </summary>
        /// <param name="channel">チャンネルハンドル</param>
        /// <param name="status">状態</param>
        /// <param name="errorcode">エラーコード(エラー詳細)</param>
        /// <returns>なし</returns>
		public override void OnMcuLogout(IntPtr channel, int status, int errorcode)
        {
            _interface.OnMcuLogout(channel, status, errorcode);
        }

		#region mcu系
		/// <summary>
		/// 通信ライブラリにログインする
		/// </summary>
		/// <param name="descriptor">接続プロトコル</param>
		/// <param name="userID">ユーザID</param>
		/// <param name="onetimepasswd">ワンタイムパスワード</param>
		/// <param name="serverID">サーバID</param>
		/// <param name="groupID">グループ番号</param>
		/// <param name="channelID">チャンネル番号</param>
		/// <param name="media">メディア</param>
		/// <param name="timeout">タイムアウト値（ミリ秒）</param>
		/// <returns>0正常/負常</returns>
		public int McuWrappedLogin(uint descriptor,
			string userID,
			string onetimepasswd, 
			string serverID, 
			string groupID, 
			uint channelID, 
			string media, 
			uint timeout)
		{
            // Blocks until both the connection and login notifications arrive, and returns the
            // login status from the wrapper.
            return _mcuWrapper.Login(descriptor, 
				userID, 
				onetimepasswd,
                serverID,
                groupID,
                channelID,
                media,
                timeout);
		}

		/// <summary>
		/// 通信ライブラリからログアウトする
		/// </summary>
        /// <param name="timeout">ログアウトタイムアウト時間(ミリ秒)</param>
		/// <returns>0:正常、負:エラー</returns>
		public int McuWrappedLogout(uint timeout)
		{
			// Blocks for the logout notification when logout was requested. The result is that of
			// closing the connection.
			return _mcuWrapper.Logout(timeout);
		}

		#endregion mcu系
	}
}
