/*
 * Callback signatures for file transfer events sent to the softphone side.
 */
using CALTETIX.Softphone.DataMeeting.FileTransfer;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
	/// <summary>
	/// Send events carry a transfer ID and the recipient addresses. Member-send and receive events
	/// carry the sender's address and the transfer ID. Completion events also carry file paths or
	/// file names.
	/// </summary>
	public delegate void FileTransferToSphone_SendStart(long transID, string[] address);
	public delegate void FileTransferToSphone_SendCompleted(long transID, string[] address, string[] filePath);
	public delegate void FileTransferToSphone_SendCanceled(long transID, string[] address);
	public delegate void FileTransferToSphone_MemberSendStart(string senderAddr, long transID);
	public delegate void FileTransferToSphone_MemberSendEnd(string senderAddr, long transID);
	public delegate void FileTransferToSphone_ReceiveStart(string senderAddr, long transID);
	public delegate void FileTransferToSphone_ReceiveCompleted(string senderAddr, long transID, string[] fileName);
	public delegate void FileTransferToSphone_ReceiveCanceled(string senderAddr, long transID);
	/// <summary>
	/// Passes the receive-notice dialog's save choices on as a RecvNoticeDlgResult.
	/// </summary>
	public delegate void RecvNoticeDlg_SaveReceivedFiles(RecvNoticeDlgResult result);

}
