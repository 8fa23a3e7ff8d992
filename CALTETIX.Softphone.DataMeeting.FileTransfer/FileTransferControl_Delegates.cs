/*
 * Declares two callback signatures: one takes the user's receive-notice choice, the other an array
 * of saved files.
 */
namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    /// <summary>
    /// 受信通知ダイアログにて、ユーザが指定した処理が
    /// FileTransferControlによって実施されたタイミングで実行したいメソッドを
    /// 通知するためのデリゲート。
    /// </summary>
    /// <param name="result">受信通知選択結果列挙型の値</param>
    public delegate void RecvNoticeDlg_ThrowReceivedFiles(RecvNoticeDlgResult result);

    /// <summary>
    /// Invoked with the saved files list as strings; returns nothing.
    /// </summary>
    public delegate void RecvSavedDlg_OpenSavedFiles(string[] savedFilesList);
}
