namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// FCInstantMessageStart
    /// </summary>
    public delegate void FCIMStart();
}
