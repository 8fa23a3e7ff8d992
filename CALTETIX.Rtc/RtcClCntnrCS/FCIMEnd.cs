namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// FCInstantMessageEnd
    /// </summary>
    /// <param name="bySend"></param>
    public delegate void FCIMEnd(byte[] bySend);
}
