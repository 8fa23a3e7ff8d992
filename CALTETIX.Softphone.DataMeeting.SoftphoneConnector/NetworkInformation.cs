/*
 * Holds the video port ranges, a video TOS value and a group-communication port range passed to
 * the GUI within StartupGuiParams. Each value is an unsigned int stored exactly as given.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class NetworkInformation : SerializableData
    {
        /// <summary>
        /// Each Min/Max pair bounds a port range; nothing here orders or range-checks the two ends,
        /// so a consumer must cope with Min greater than Max.
        /// </summary>
        private uint videoRecvPortMin;       // mandatory
        private uint videoRecvPortMax;       // mandatory
        private uint videoSendPortMin;       // mandatory
        private uint videoSendPortMax;       // mandatory
        /// <summary>
        /// Passed through unchanged; nothing here limits it to a byte-sized value.
        /// </summary>
        private uint videoTos;               // mandatory
        /// <summary>
        /// Backs GroupCommunicationPortMin; unlike the video fields it has no mandatory mark and
        /// starts at 0 on construction.
        /// </summary>
        private uint gourpCommunicationPortMin;
        private uint groupCommunicationPortMax;

        public uint VideoRecvPortMin
        {
            get { return videoRecvPortMin; }
            set { videoRecvPortMin = value; }
        }

        public uint VideoRecvPortMax
        {
            get { return videoRecvPortMax; }
            set { videoRecvPortMax = value; }
        }

        public uint VideoSendPortMin
        {
            get { return videoSendPortMin; }
            set { videoSendPortMin = value; }
        }

        public uint VideoSendPortMax
        {
            get { return videoSendPortMax; }
            set { videoSendPortMax = value; }
        }

        public uint VideoTos
        {
            get { return videoTos; }
            set { videoTos = value; }
        }

        public uint GroupCommunicationPortMin
        {
            get { return gourpCommunicationPortMin; }
            set { gourpCommunicationPortMin = value; }
        }

        public uint GroupCommunicationPortMax
        {
            get { return groupCommunicationPortMax; }
            set { groupCommunicationPortMax = value; }
        }
    }
}
