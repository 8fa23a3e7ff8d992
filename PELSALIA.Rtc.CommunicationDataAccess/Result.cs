namespace PELSALIA.Rtc.CommunicationDataAccess
{
    /// <summary>
    /// MSSqlDB の処理結果です。
    /// </summary>
    public enum Result
    {
        /// <summary>原因不明のエラー</summary>
        ERR_UNKNOWN = -1
    }
}
