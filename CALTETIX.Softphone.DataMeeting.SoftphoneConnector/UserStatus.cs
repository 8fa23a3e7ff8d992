/*
 * Holds a participant's call state and data-meeting flags. SpeekingStatus starts at
 * SPEEKING_STATUS_STOP, so a new status reads as stopped until it is set. The three booleans start
 * false.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class UserStatus : SerializableData
    {
        // Define the value of SpeekingStatus
        public const int SPEEKING_STATUS_CALL = 1;
        public const int SPEEKING_STATUS_STOP = 2;
        public const int SPEEKING_STATUS_HOLD = 3;

        /// <summary>
        /// Only 1 to 3 are defined; the property accepts any other int without a check.
        /// </summary>
        private int     speekingStatus = SPEEKING_STATUS_STOP;      // mandatory
        private bool    enableDataMeeting;                          // mandatory
        private bool    usingDataMeeting;                           // mandatory
        private bool    isMeetingMaster;                            // mandatory

        public bool EnableDataMeeting
        {
            get { return enableDataMeeting; }
            set { enableDataMeeting = value; }
        }

        public bool UsingDataMeeting
        {
            get { return usingDataMeeting; }
            set { usingDataMeeting = value; }
        }

        public int SpeekingStatus
        {
            get { return speekingStatus; }
            set { speekingStatus = value; }
        }

        public bool IsMeetingMaster
        {
            get { return isMeetingMaster; }
            set { isMeetingMaster = value; }
        }

    }
}
