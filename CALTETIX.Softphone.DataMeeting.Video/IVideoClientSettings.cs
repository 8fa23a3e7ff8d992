using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
	/// <summary>
	/// Video client configure.
	/// </summary>
	public interface IVideoClientSettings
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
		/// Capture device name.
		/// </summary>
		string CaptureDeviceName { get; set; }
		/// <summary>
		/// Sender network device. e.g. IP address assingned to a physical network device
		/// </summary>
		System.Net.IPAddress SenderNetworkDevice { get; set; }
		/// <summary>
		/// Sender outbound port range.
		/// </summary>
		UshortRange SourcePort { get; set; }
		/// <summary>
		/// Receiver listen port.
		/// </summary>
		UshortRange ListenPort { get; set; }
	}
}
