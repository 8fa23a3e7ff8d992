/*
 * Declares the callbacks a client implements to learn of connection, reconnect, send, receive,
 * login and logout events, plus a send-mode enum. Connections and channels arrive as raw IntPtr
 * handles; status and errorcode are plain ints left uninterpreted here.
 */
using System;

namespace CALTETIX.Rtc.RtcFoundationNet {

    public interface ClientCallbackInterface {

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
    }

    /// <summary>
    /// Normal is 0, and NoFileSave takes 1 under C# enum numbering because it has no explicit
    /// value.
    /// </summary>
    public enum MCUSendMode {
        Normal = 0,
        NoFileSave
    }
}
