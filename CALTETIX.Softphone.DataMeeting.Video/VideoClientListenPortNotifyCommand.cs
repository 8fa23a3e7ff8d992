/*
 * Builds the command that reports the port a video client listens on, together with its phone
 * number, and tags it ClientListenPortNotify. Its fields are set only by the constructor and are
 * read through getters.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    [Serializable]
    public class VideoClientListenPortNotifyCommand : BaseCommand<VideoClientListenPortNotifyCommand>
    {
        private CommandID _commandID = CommandID.ClientListenPortNotify;
        private uint _listenPort;
        private string _phoneNo;        
        private VideoClientListenPortNotifyCommand(){}

        public CommandID CommandID
        {
            get { return _commandID; }
        }
        public uint ListenPort
        {
            get { return _listenPort; }
        }
        public string PhoneNo
        {
            get { return _phoneNo; }
        }

        public VideoClientListenPortNotifyCommand(string phoneNo, uint ListenPort)
        {
            _phoneNo = phoneNo;
            _listenPort = ListenPort;
        }
    }
    /// <summary>
    /// Identifies which of the three command kinds an object is; each command class fixes its own
    /// value in a field initializer.
    /// </summary>
    [Serializable]
    public enum CommandID
    {
        ClientListenPortNotify = 0,
        UserListUpdateNotify = 1,
        UserLogoutNotify = 2
    }
}
