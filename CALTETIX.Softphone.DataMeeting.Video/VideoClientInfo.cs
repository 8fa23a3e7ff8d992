using System;
using System.Windows.Forms;
using System.Net;
using CALTETIX.Rtc.Softphone.Video;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// Per-user record shared by VideoClient, sender and receiver. Appended is true only between a
    /// successful AddSender plus AddReceiver and the matching DeleteSender plus DeleteReceiver.
    /// </summary>
    class VideoClientInfo
    {
        /// <summary>
        /// IPAddress
        /// </summary>
        private IPAddress _ipAddress;
        /// <summary>
        /// IPAddress
        /// </summary>
        public IPAddress IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        /// <summary>
        /// コントロール
        /// </summary>
        private Control _control;
        /// <summary>
        /// コントロール
        /// </summary>
        public Control Control
        {
            get { return _control; }
            set { _control = value; }
        }

        /// <summary>
        /// ビデオ情報
        /// </summary>
        private VideoInfo _videoInfo;
        /// <summary>
        /// ビデオ情報
        /// </summary>
        public VideoInfo VideoInfo
        {
            get { return _videoInfo; }
            set { _videoInfo = value; }
        }

        /// <summary>
        /// MySSRC
        /// </summary>
        /// <seealso cref="Appended"/>
        /// <seealso cref="VideoClient.AddUser"/>
        private uint _mySSRC = UInt32.MaxValue;
        /// <summary>
        /// MySSRC
        /// </summary>
        public uint MySSRC
        {
            get { return _mySSRC; }
            set { _mySSRC = value; }
        }

        /// <summary>
        /// Appended
        /// </summary>
        /// <seealso cref="MySSRC"/>
        /// <seealso cref="VideoClient.AddUser"/>
        private bool _Appended;
        /// <summary>
        /// Appended
        /// </summary>
        public bool Appended
        {
            get { return _Appended; }
            set { _Appended = value; }
        }

        /// <summary>
        /// This function returns whether all the fields are valid or not
        /// </summary>
        /// <returns>true/false</returns>
        public bool IsValidate()
        {
            // UInt32.MaxValue marks MySSRC as unset, so an entry is valid only once a real SSRC is
            // assigned. An SSRC equal to that value would always read as invalid.
            if (   (null != _ipAddress)
                && (null != _videoInfo)
                && (null != _control)
                && (MySSRC != UInt32.MaxValue)
               )
            {
                return true;

            }
            return false;
        }
    }
}
