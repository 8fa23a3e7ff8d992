/*
 * Pairs a user ID with a one-time password string. SoftphoneConnector skips debug logging for any
 * XML whose text contains "OneTimePassword".
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class OneTimePassword : SerializableData
    {
        private string userId;                 // mandatory
        private string otp;                    // mandatory

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string Otp
        {
            get { return otp; }
            set { otp = value; }
        }

    }
}
