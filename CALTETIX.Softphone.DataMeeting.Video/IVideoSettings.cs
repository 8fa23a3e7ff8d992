using System;
using System.Net;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// Video settings as the GUI gives them: the listening ports as two numbers.
    /// </summary>
    public interface IVideoSettings
    {
        /// <summary>
        /// ToS field.
        /// </summary>
        byte Tos { get; set; }
        /// <summary>
        /// Capture device GUID
        /// </summary>
        Guid CaptureDeviceGuid { get; set; }
        /// <summary>
        /// Sender network device.
        /// </summary>
        IPAddress SenderNetworkDevice { get; set; }
        /// <summary>
        /// Sender outbound port range.
        /// </summary>
        UshortRange SourcePort { get; set; }
        /// <summary>
        /// Highest receiver listen port.
        /// </summary>
        ushort ListenPortMax { get; set; }
        /// <summary>
        /// Lowest receiver listen port.
        /// </summary>
        ushort ListenPortMin { get; set; }
    }
}
