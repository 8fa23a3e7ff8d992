namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// FCUserStateChanged
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="slapid"></param>
    /// <param name="IsAttend"></param>
    public delegate void FCUserStateChangedEvent(string userID, string slapid, bool IsAttend);
}
