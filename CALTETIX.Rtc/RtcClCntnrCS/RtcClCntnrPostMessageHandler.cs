/*
 * Declares a delegate signature for messages posted to the client container.
 */
using System;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    public delegate void RtcClCntnrPostMessageHandler(uint message, Object wParam, int lParam);
}
