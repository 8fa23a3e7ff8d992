/*
 * Declares the callback signatures the file transfer client uses for its send and receive steps,
 * and the enum naming a FileBuilder's current job. A FileBuilder's job is None until
 * OpenDivideFile or OpenRestoreFile sets Divide or Restore, and CloseFile or a failed open sets it
 * back to None.
 */
namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    public delegate void FileTransferClient_SendReady();
    public delegate void FileTransferClient_SendBusy();
    public delegate void FileTransferClient_SendStart(FileTransferInfo transInfo, string[] userID);
    public delegate void FileTransferClient_Sending();
    public delegate void FileTransferClient_SendCompleted(FileTransferInfo transInfo);
    public delegate void FileTransferClient_SendCanceled(FileTransferInfo transInfo);

    public delegate bool FileTransferClient_ReceiveRequested(FileTransferInfo transInfo);    // 受信要求が届いた (戻り値、true=受け取る、false=受け取らない)
    public delegate void FileTransferClient_ReceiveStart(FileTransferInfo transInfo);          // 受信開始
    public delegate void FileTransferClient_Receiving();                        // 受信中
    public delegate void FileTransferClient_ReceiveCompleted(FileTransferInfo transInfo);      // 受信完了
    public delegate void FileTransferClient_ReceiveCanceled(FileTransferInfo transInfo);      // 受信中断

    /// <summary>
    /// The sender is identified by an address string and the transfer by a long transaction ID.
    /// </summary>
    public delegate void FileTransferClient_MemberSendStart(string senderAddr, long transID);
    public delegate void FileTransferClient_MemberSendEnd(string senderAddr, long transID);

    /// <summary>
    /// ファイルビルダー作業名
    /// </summary>
    public enum FileBuilderWork
    {
        None=0,     // 何もしていない状態
        Divide=1,      // 分割しています
        Restore=2,     // 分割データを元に戻しています
    }
}
