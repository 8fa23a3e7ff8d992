using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// FCUserList
    /// </summary>
    /// <param name="tblStatus"></param>
    public delegate void FCUserListEvent(GenericTable tblStatus);
}
