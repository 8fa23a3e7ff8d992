using System;
using System.Collections.Generic;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// The video server AP, counterpart of VideoClient: keeps each member's listen port, gives each
    /// member an SSRC and sends every member the whole list whenever it changes; tells the others
    /// when a member logs out.
    /// </summary>
    public class VideoServer : RtcApSdkServer
    {
        /// <summary>
        /// ロギング出力
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// Members that told their listen port, by user ID
        /// </summary>
        private Dictionary<string, VideoInfo> _infoList = new Dictionary<string, VideoInfo>();

        /// <summary>
        /// The next SSRC to give
        /// </summary>
        private uint _nextSSRC = 1;

        public VideoServer(string logFileName)
            : base(logFileName)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("VideoServer");
            _loggingNet.SetfileName("VideoServer.cs");
            UserLogout += new ServerUserLogoutEventHandler(VideoServer_UserLogout);
        }

        /// <summary>
        /// A member's listen port: kept with the member's SSRC, then the list goes to every member.
        /// </summary>
        protected override void Receive(int commandID, byte[] receiveData)
        {
            try
            {
                switch ((CommandID)commandID)
                {
                case CommandID.ClientListenPortNotify:
                    VideoClientListenPortNotifyCommand command = VideoClientListenPortNotifyCommand.DeSerialize(receiveData);
                    VideoInfo videoInfo;
                    if (!_infoList.TryGetValue(command.PhoneNo, out videoInfo))
                    {
                        videoInfo = new VideoInfo();
                        videoInfo.PhoneNo = command.PhoneNo;
                        videoInfo.SSRC = _nextSSRC++;
                        _infoList.Add(command.PhoneNo, videoInfo);
                    }
                    videoInfo.Port = command.ListenPort;
                    _loggingNet.Information(string.Format("listen port [{0}] SSRC [{1}] of [{2}]", videoInfo.Port, videoInfo.SSRC, videoInfo.PhoneNo));

                    VideoUserListUpdateNotifyCommand update = new VideoUserListUpdateNotifyCommand(_infoList);
                    Send(new List<string>(_infoList.Keys).ToArray(), null, (int)update.CommandID, update.Serialize());
                    break;
                default:
                    _loggingNet.Debug(string.Format("Receive (doesn't correspond commandID={0})", commandID));
                    break;
                }
            }
            catch (Exception ex)
            {
                _loggingNet.Error("Receive (Receive processing failure)" + ex.ToString());
            }
        }

        /// <summary>
        /// A member left: the others are told.
        /// </summary>
        private void VideoServer_UserLogout(object sender, ServerUserInfoEventArgs e)
        {
            _infoList.Remove(e.UserID);
            if (0 == _infoList.Count)
            {
                return;
            }
            VideoUserLogoutNotifyCommand command = new VideoUserLogoutNotifyCommand(e.UserID);
            Send(new List<string>(_infoList.Keys).ToArray(), null, (int)command.CommandID, command.Serialize());
        }

        /// <summary>
        /// GMからのアプリ固有電文はありません。
        /// </summary>
        protected override void GMReceive(int commandID, byte[] receiveData)
        {
        }
    }
}
