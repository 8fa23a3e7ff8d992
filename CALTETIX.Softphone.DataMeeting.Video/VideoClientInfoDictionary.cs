using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Meeting.Tests")]

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// The members' VideoClientInfo by phone number, and this user's SSRC. An entry collects its
    /// IP address and control (from AddUser) and its video info (from the server's user list) in
    /// any order.
    /// </summary>
    internal class VideoClientInfoDictionary : SessionList<VideoClientInfo>
    {
        /// <summary>
        /// This user's SSRC; UInt32.MaxValue until the server gives one.
        /// </summary>
        private uint _mySSRC = UInt32.MaxValue;
        /// <summary>
        /// This user's SSRC
        /// </summary>
        public uint MySSRC
        {
            get { return _mySSRC; }
            set { _mySSRC = value; }
        }

        /// <summary>
        /// Gets or makes the member's entry, sets the arguments that are not null and this user's
        /// SSRC into it, and returns it when it is valid: IP address, control, video info with
        /// port and SSRC, and this user's SSRC; otherwise null.
        /// </summary>
        public VideoClientInfo SetVideoInfo(string phoneNo, string ipAddress, Control control, VideoInfo videoInfo)
        {
            VideoClientInfo videoClientInfo;
            if (!TryGetValue(phoneNo, out videoClientInfo))
            {
                videoClientInfo = new VideoClientInfo();
                Add(phoneNo, videoClientInfo);
            }
            if (null != ipAddress)
            {
                videoClientInfo.IpAddress = IPAddress.Parse(ipAddress);
            }
            if (null != control)
            {
                videoClientInfo.Control = control;
            }
            if (null != videoInfo)
            {
                videoClientInfo.VideoInfo = videoInfo;
            }
            videoClientInfo.MySSRC = _mySSRC;

            if (videoClientInfo.IsValidate() && videoClientInfo.VideoInfo.IsValidate())
            {
                return videoClientInfo;
            }
            return null;
        }
    }
}
