using System;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// Error codes shared by the RTC modules. A code is negative: 0xF0000000 | module &lt;&lt; 12 |
    /// area &lt;&lt; 8 | detail, with an optional sub area in bits 24-27 (the MCU's send-queue-full code
    /// 0xF016211F is module 0x162, area 1, detail 0x1F).
    /// </summary>
    public class RtcError
    {
        public static int MakeErrorCode(int module, int area, int detail)
        {
            return unchecked((int)(0xF0000000u | ((uint)(module & 0xFFF) << 12) | ((uint)(area & 0xF) << 8) | (uint)(detail & 0xFF)));
        }

        public static int MakeErrorCode(int module, int area, int subArea, int detail)
        {
            return MakeErrorCode(module, area, detail) | ((subArea & 0xF) << 24);
        }

        public static bool IsSucceeded(int code)
        {
            return code >= RtcErrorCode.RTC_OK;
        }

        public static bool IsFailure(int code)
        {
            return code < RtcErrorCode.RTC_OK;
        }
    }

    /// <summary>
    /// Result codes.
    /// </summary>
    public class RtcErrorCode
    {
        public const int RTC_OK = 0;
    }
}
