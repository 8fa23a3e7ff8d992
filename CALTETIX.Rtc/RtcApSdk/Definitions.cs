using System;

namespace CALTETIX.Rtc.RtcApSdk
{
    /// <summary>
    /// MCU送信Status
    /// </summary>
    public enum MCUSendStatus
    {
        /// <summary>
        /// 正常に送信ができた場合
        /// </summary>
        Send_OK = 0,   // Normal

        /// <summary>
        /// 無効な条件のため送信に失敗した場合
        /// </summary>
        Send_NG = 1,   // Abnormal

        /// <summary>
        /// 送信キューに指定したユーザないし端末の送信データが存在し、送信ができなかった場合
        /// </summary>
        Send_Busy = 2  // Send busy
    };

    /// <summary>
    /// MCU送信Mode
    /// </summary>
    public enum MCUSendMode
    {
        /// <summary>
        /// 正常送信
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 保存しない。(FileAP Only)
        /// </summary>
        NoFileSave = 1    // nofilesave
    };


    /// <summary>
    /// ログイン・ログアウトイベント契機
    /// </summary>
    public enum LauncherEvents
    {
        /// <summary>
        /// ログイン
        /// </summary>
        RtcLoginOK = 1,

        /// <summary>
        /// ネットワーク切断（ログアウト）
        /// </summary>
        RtcLogout = 2,

        /// <summary>
        /// ログイン拒否
        /// </summary>
        RtcLoginBusy = 3,

        /// <summary>
        /// 通信回線に障害が発生しネットワーク切断となった
        /// </summary>
        RtcConnectFailed = 4,

        /// <summary>
        /// ログイン失敗（ネットワーク切断） (マニュアルだと「１８番：Login fault (Network disconnection)」と表記)
        /// </summary>
        RtcLoginFailed = 5,

        /// <summary>
        /// 終了(マニュアルだと「２９番：Force Exit」と表記。NECコード上では２９番に設定していない)
        /// </summary>
        RtcAbort = 6,

        /// <summary>
        /// SL回線プロトコルかつ、FCがIPアドレス複数指定のケース。
        /// MCUへの回線接続直前で通知するイベント
        /// </summary>
        RtcReconnectStart = 7,

        /// <summary>
        /// SL回線プロトコルかつ、FCがIPアドレス複数指定のケース。
        /// MCUへの回線接続成功で通知するイベント
        /// </summary>
        RtcRecconectConnected = 8,

        /// <summary>
        /// SL回線プロトコルかつ、FCがIPアドレス複数指定のケース。
        /// MCU回線接続未成功で通知するイベント
        /// </summary>
        RtcRecconectFailed = 9,

        /// <summary>
        /// SL回線プロトコルかつ、MCUからの回線切断指示受領。ログイン確保済みで終了処理とする場合。最終的にRtcLogoutを通知する。
        /// </summary>
        RtcLogoutRequest = 10
    }

    /// <summary>
    /// Client AP Boot delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ClientBootEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// Client AP receive delegate
    /// </summary>
    /// <param name="commandID"></param>
    /// <param name="receiveData"></param>
    public delegate void ClientReceiveHandler(int commandID, byte[] receiveData);

    /// <summary>
    /// Client AP Send Ready delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ClientSendReadyEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// Client AP Error delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ClientErrorEventHandler(object sender, ClientErrorEventArgs e);

    /// <summary>
    /// Server AP Boot delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ServerBootEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// Server AP terminate delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ServerTerminateEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// Server AP receive delegate
    /// </summary>
    /// <param name="commandID"></param>
    /// <param name="receiveData"></param>
    public delegate void ServerReceiveHandler(int commandID, byte[] receiveData);

    /// <summary>
    /// Server AP Send Ready delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ServerSendReadyEventHandler(Object sender, EventArgs e);

    /// <summary>
    /// Server AP Error delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ServerErrorEventHandler(object sender, ServerErrorEventArgs e);

    /// <summary>
    /// Server AP User Login Delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ServerUserLoginEventHandler(object sender, ServerUserInfoEventArgs e);

    /// <summary>
    /// Server AP User Logout Delegate
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ServerUserLogoutEventHandler(object sender, ServerUserInfoEventArgs e);
}

namespace CALTETIX.Rtc.RtcApSdk.Command
{
    /// <summary>
    /// コマンドインタフェースです。
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// コマンドを開始する
        /// </summary>
        void Start();

        /// <summary>
        /// コマンドをキャンセルする
        /// </summary>
        void Cancel();

        /// <summary>
        /// Third member of ICommand after Start and Cancel; every implementer must provide it.
        /// </summary>
        void Check();

    }
}
