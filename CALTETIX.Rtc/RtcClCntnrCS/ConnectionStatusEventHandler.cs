using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Rtc.RtcFoundationNet;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    /// <remarks>Information pass StatusCode = 0x00000 NORMAL IF No problem</remarks>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ConnectionStatusEventHandler(object sender, ConnectionStatusReportEventArgs e);
}
