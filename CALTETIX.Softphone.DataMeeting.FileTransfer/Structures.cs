namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    /// <summary>
    /// 受信側状態
    /// </summary>
    public enum FTClientRecvState
    {
        Nothing = 0,
        Waiting = 1,
    }

    /// <summary>
    /// 送信側状態
    /// </summary>
    public enum FTClientSendState
    {
        Nothing = 0,
        Waiting = 1,
        Sending = 2,
    }

    /// <summary>
    /// 復元ファイル情報
    /// 前提条件 ... ファイルを連結して一つのものとして使用可能
    /// </summary>
    public struct FTRestoreModule
    {
        /// <summary>
        /// 復元ファイルのビルダ
        /// </summary>
        public FileBuilder Builder;
        /// <summary>
        /// 分割された分のファイルのファイルID
        /// </summary>
        public int FileID;
    }
}
