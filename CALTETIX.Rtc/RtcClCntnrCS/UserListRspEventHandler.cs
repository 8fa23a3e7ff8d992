/*
 * Declares the handler type used to report user list responses.
 */
using CALTETIX.Rtc.RtcClCntnrCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    public delegate void UserListRspEventHandler(object sender, UserListRspReportEventArgs e);
}
