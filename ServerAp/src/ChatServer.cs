/*
 * Relays the meeting's chat and keeps a history that late joiners can fetch. The constructor hooks
 * UserLogin and UserLogout so that _members always names the users who are logged in. Receive
 * decodes each message body as one string and branches on commandID. A chat message stores its
 * cast entries in _history and goes unchanged to every member. A catch-up request gets the
 * serialized _history back. All of this state lives only in this object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
    /// <summary>
    /// チャットサーバです。ChatClientの相手として、キャストされたチャットを履歴に残して全員に送信し、
    /// キャッチアップ要求に履歴を返します。
    /// </summary>
    public class ChatServer : RtcApSdkServer
    {
        /// <summary>
        /// ロギング出力
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// キャストされたチャットの履歴
        /// </summary>
        private ChatInfoData _history = new ChatInfoData();

        /// <summary>
        /// 会議のメンバー（UserLogin / UserLogoutで更新）
        /// </summary>
        private List<string> _members = new List<string>();

        public ChatServer(string logFileName)
            : base(logFileName)
        {
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("ChatServer");
            _loggingNet.SetfileName("ChatServer.cs");
            // The same ID logging in twice is listed twice, and List.Remove drops only the first
            // match, so such a user stays listed until a second logout.
            UserLogin += delegate(object sender, ServerUserInfoEventArgs e) { _members.Add(e.UserID); };
            UserLogout += delegate(object sender, ServerUserInfoEventArgs e) { _members.Remove(e.UserID); };
        }

        /// <summary>
        /// チャットとキャッチアップ要求を処理します。
        /// </summary>
        protected override void Receive(int commandID, byte[] receiveData)
        {
            try
            {
                string messageString;
                using (MemoryStream memory = new MemoryStream(receiveData))
                using (BinaryReader reader = new BinaryReader(memory))
                {
                    // Both handled kinds carry one length-prefixed string as
                    // BinaryReader.ReadString reads it; any bytes after that string are ignored.
                    messageString = reader.ReadString();
                }

                switch ((ChatMessageType)commandID)
                {
                case ChatMessageType.ChatInformation:
                    ChatInfoData chatData = (ChatInfoData)SerializableData.Desirialize(messageString, typeof(ChatInfoData));
                    // Only cast entries enter the history, yet the whole message reaches everyone.
                    // With three entries of which one is cast, the history grows by one while all
                    // three are forwarded.
                    foreach (ChatInfo chatInfo in chatData.ChatInfoList)
                    {
                        if (chatInfo.IsCast)
                        {
                            _history.AddChatInfo(chatInfo);
                        }
                    }
                    // Sends the received bytes as they came, to a snapshot of the member list
                    // taken now.
                    Send(_members.ToArray(), null, commandID, receiveData);
                    break;
                case ChatMessageType.CatchupRequest:
                    CatchupInfo catchup = (CatchupInfo)SerializableData.Desirialize(messageString, typeof(CatchupInfo));
                    using (ChatMessage message = new ChatMessage())
                    {
                        // The whole history goes out as one string. It is sent only to the UserID
                        // named inside the request.
                        message.Add(_history.Serialize());
                        Send(new string[] { catchup.UserID }, null, (int)ChatMessageType.CatchupResponse, message.SendData);
                    }
                    break;
                default:
                    _loggingNet.Debug(string.Format("Receive (doesn't correspond commandID={0})", commandID));
                    break;
                }
            }
            catch (Exception ex)
            {
                // Bad or short data and failed sends all end here, and the message is dropped.
                // Entries already added to _history stay there.
                _loggingNet.Error("Receive (Receive processing failure)" + ex.ToString());
            }
        }

        /// <summary>
        /// GMからのアプリ固有電文はありません。
        /// </summary>
        protected override void GMReceive(int commandID, byte[] receiveData)
        {
        }
    }
}
