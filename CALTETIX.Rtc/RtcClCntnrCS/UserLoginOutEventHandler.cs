/*
 * Declares the handler type used to report user login and logout.
 */
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Rtc.RtcFoundationNet;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    public delegate void UserLoginOutEventHandler(object sender, UserLoginOutReportEventArgs e);
}
