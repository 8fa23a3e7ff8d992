/*
 * Describes one GUI operation on video users. OperateType picks add, update or delete, and
 * UserList carries the affected users for add or update.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class OperateGuiInformation : SerializableData
    {
        /// <summary>
        /// The three IDs are 1 to 3; operateType starts at 0, which matches none of them, until it
        /// is set.
        /// </summary>
        public const int OPERATE_ID_VIDEO_USER_ADD = 1;
        public const int OPERATE_ID_VIDEO_USER_UPDATE = 2;
        public const int OPERATE_ID_VIDEO_USER_DELETE = 3;

        private int                         operateType;         // mandatory
        private TelephoneUserInformation[]  userList;            // (optional) in case OperateType = OPERATE_ID_VIDEO_USER_ADD or OPERATE_ID_VIDEO_USER_UPDATE

        public int OperateType
        {
            get { return operateType; }
            set { operateType = value; }
        }

        public TelephoneUserInformation[] UserList
        {
            get { return userList; }
            set { userList = value; }
        }
    }
}
