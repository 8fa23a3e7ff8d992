/*
 * Declares the MCU callbacks: the same eight connection, reconnect, send, receive, login and
 * logout signatures as ClientCallbackInterface, repeated rather than inherited, plus three more
 * for listening, incoming login requests and logout notifications. Because the shared signatures
 * match exactly, one class implementing both interfaces can satisfy each shared member with a
 * single public method.
 */
using System;

namespace CALTETIX.Rtc.RtcFoundationNet {

    /// <summary>
    /// Only the login request and logout notification callbacks carry the user and circuit as
    /// strings beside the channel handle; the login request also passes a one-time password.
    /// </summary>
    public interface McuCallbackInterface {

        // コネクションが確立したときに呼び出されます
        void OnMcuCreateConnection(IntPtr connection, int status, uint descriptor, int errorcode);

        // コネクションが閉じたときに呼び出されます
        void OnMcuCloseConnection(IntPtr connection, int status, int errorcode);

        // 一時切断した際のリトライ状態通知のときに呼ばれます
        void OnMcuReconnectStatus(IntPtr connection, int status, int errorcode);

        // データを受信したときに呼ばれます
        void OnMcuReceive(string userID, byte[] buffer, uint size, int errorcode);

        // データを送信したときに呼ばれます
        void OnMcuSend(IntPtr channel, int status, int errorcode);

        // 送信キュー格納可能数になったときに呼ばれます
        void OnMcuSendReady();

        // ログイン成功した時に呼ばれます
        void OnMcuLogin(IntPtr channel, int status, int errorcode);

        // ログアウト成功した時に呼ばれます
        void OnMcuLogout(IntPtr channel, int status, int errorcode);

        // Listen成功した時に呼ばれます
        void OnMcuListen(IntPtr channel, int status, int errorcode);

        // ログイン要求を受け取った時に呼ばれます
        void OnMcuLoginRequest(IntPtr channel, string userID, string circuitID, string onetimePasswd, int errorcode);

        // ログアウト通知を受け取った時に呼ばれます
        void OnMcuLogoutNotification(IntPtr channel, string userID, string circuitID, int status, int errorcode);
    }
}
