/*
 * Wraps a phone-keyed-by-string dictionary of VideoInfo entries as the UserListUpdateNotify
 * command. The binder admits it because Dictionary, string and VideoInfo are all accepted.
 */
using System;
using System.Collections.Generic;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    [Serializable]
    public class VideoUserListUpdateNotifyCommand:BaseCommand<VideoUserListUpdateNotifyCommand>
    {
        private Dictionary<string, VideoInfo> _infoList;
        private CommandID _commandID = CommandID.UserListUpdateNotify;
        private VideoUserListUpdateNotifyCommand(){ }


        public CommandID CommandID
        {
            get { return _commandID; }
        }

        public Dictionary<string, VideoInfo> InfoList
        {
            get { return _infoList; }
        }

        public VideoUserListUpdateNotifyCommand(Dictionary<string, VideoInfo> infoList)
        {
            // Keeps the caller's dictionary reference, so changes the caller makes before
            // Serialize appear in the bytes.
            _infoList = infoList;
        }
    }
}
