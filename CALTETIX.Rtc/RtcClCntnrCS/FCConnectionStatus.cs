using System;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <summary>
    /// FCConnectionStatus
    /// </summary>
    /// <param name="ConnectionStatus"></param>
    /// <param name="Details"></param>
    public delegate void FCConnectionStatus(UInt64 ConnectionStatus, UInt64 Details);
}
