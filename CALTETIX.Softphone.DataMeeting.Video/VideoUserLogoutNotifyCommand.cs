/*
 * Carries the ID of a user who logged out, tagged UserLogoutNotify.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    [Serializable]
    public class VideoUserLogoutNotifyCommand : BaseCommand<VideoUserLogoutNotifyCommand>
    {
        private CommandID _commandID = CommandID.UserLogoutNotify;
        private string _userID = string.Empty;
        private VideoUserLogoutNotifyCommand() { }


        public CommandID CommandID
        {
            get { return _commandID; }
        }

        public string UserID
        {
            get { return _userID; }
        }

        public VideoUserLogoutNotifyCommand(string userID)
        {
            // This overwrites the initializer's value, so passing null leaves UserID null.
            _userID = userID;
        }
    }
}
