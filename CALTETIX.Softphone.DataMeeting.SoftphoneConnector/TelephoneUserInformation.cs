/*
 * Describes one telephone participant: a number, an optional name and IP address, and a
 * UserStatus. Arrays of it form the user lists in SphoneSendData, GuiCallbackData and
 * OperateGuiInformation.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class TelephoneUserInformation : SerializableData
    {
        private string              telephoneNumber;         // mandatory
        private string              userName;                // optional
        private string              ipAddress;               // optional
        /// <summary>
        /// Starts as null, so a reader must handle a missing Status unless the sender filled it.
        /// </summary>
        private UserStatus          status;                  // mandatory

        public string TelephoneNumber
        {
            get { return telephoneNumber; }
            set { telephoneNumber = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public UserStatus Status
        {
            get { return status; }
            set { status = value; }
        }

    }
}
