namespace CALTETIX.Softphone.DataMeeting.Common
{
    /// <summary>
    /// 選択、フォーカスの優先度
    /// </summary>
    public enum PrimaryStatus
    {
        /// <summary>
        /// 選択が優先
        /// </summary>
        Selected,
        /// <summary>
        /// フォーカスが優先
        /// </summary>
        Focused
    }
}
