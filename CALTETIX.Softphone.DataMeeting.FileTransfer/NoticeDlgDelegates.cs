namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
	/// <summary>
	/// 受信通知ダイアログのパラメータ
	/// </summary>
	public struct RecvNoticeDlgParam
	{
		/// <summary>
		/// ファイル転送情報
		/// </summary>
		public FileTransferInfo TransInfo;

		/// <summary>
		/// 送信者名
		/// </summary>
		public string SenderName;

		/// <summary>
		/// 成功したファイル群
		/// </summary>
		public string[] SuccessFiles;

		/// <summary>
		/// 失敗したファイル群
		/// </summary>
		public string[] FailureFiles;

		/// <summary>
		/// デフォルト保存場所
		/// </summary>
		public string DefSaveFolder;
	}
	
	/// <summary>
	/// 受信通知ダイアログの結果
	/// </summary>
	public struct RecvNoticeDlgResult
	{
		/// <summary>
		/// ファイル転送情報
		/// </summary>
		public FileTransferInfo TransInfo;

		/// <summary>
		/// 保存するか
		/// </summary>
		public bool SaveFileFlag;

		/// <summary>
		/// 保存後に開くか
		/// </summary>
		public bool OpenSavedFlag;

		/// <summary>
		/// 保存場所
		/// </summary>
		public string SaveFolderPath;

		/// <summary>
		/// 保存ファイル名群
		/// </summary>
		public string[] SaveFileNames;

		/// <summary>
		/// 受信OKファイル群
		/// </summary>
		public string[] RecvFileNames;

		/// <summary>
		/// 受信失敗ファイル群
		/// </summary>
		public string[] RecvFailureFileNames;
	}
}
