/*
 * Holds one user's video endpoint: phone number, port and SSRC. Each value starts at a sentinel
 * (null or uint.MaxValue) until it is set.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    [Serializable]
    public class VideoInfo
    {
        private uint _port = uint.MaxValue;
        private uint _ssrc = uint.MaxValue;
        private string _phoneNo = null;
        public VideoInfo()
        { }


        public uint SSRC
        {
            get { return _ssrc; }
            set { _ssrc = value; }
        }
        public uint Port
        {
            get { return _port; }
            set { _port = value; }
        }
        public string PhoneNo
        {
            get { return _phoneNo; }
            set { _phoneNo = value; }
        }
        
        /// <summary>
        /// True only when all three values have moved off their sentinels; for example, with Port
        /// 5000 and PhoneNo set but SSRC untouched, it returns false. A real port or SSRC equal to
        /// uint.MaxValue also reads as unset.
        /// </summary>
        public bool IsValidate()
        {
            if (_phoneNo != null && _port != uint.MaxValue && _ssrc != uint.MaxValue)
            {
                return true;
            }
            return false;
        }       
    }
}
