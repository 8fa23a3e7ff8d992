/*
 * Sends and receives chat text over the RtcApSdkClient transport and passes incoming messages to
 * subscribers through the OutputChat event. SendChat and ChatCatchUp build a ChatInfoData or
 * CatchupInfo, serialize it into a ChatMessage and hand the bytes to the base Send with a
 * ChatMessageType command ID. The base class calls the overridden Receive, which reads a
 * length-prefixed string from the bytes and passes it to InterpretChat. InterpretChat deserializes
 * the string and raises OutputChat, marking whether the data answers a catch-up request. Each
 * public or overridden operation catches and logs its own exceptions rather than throwing them.
 */
using System;
using System.IO;
using System.Reflection;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
    /// <summary>
    /// チャット受信の出力イベント引数
    /// </summary>
    public class OutputChatEventArgs : EventArgs
    {
        /// <summary>
        /// 保持しているチャットデータの配列
        /// </summary>
        private ChatInfo[] _chatData;
        /// <summary>
        /// チャットデータ
        /// </summary>
        public ChatInfo[] ChatData
        {
            get
            {
                // Returns the array reference given to the constructor, so every handler of one
                // event sees the same array instance.
                return _chatData;
            }
        }

        /// <summary>
        /// キャッチアップ中かどうか
        /// true：キャッチアップ中
        /// false：定期的なチャット受信
        /// </summary>
        private bool _isCatchuped;
        /// <summary>
        /// キャッチアップ中かどうか
        /// true：キャッチアップ中
        /// false：定期的なチャット受信
        /// </summary>
        public bool IsCatchuped
        {
            get
            {
                return _isCatchuped;
            }
        }

        /// <summary>
        /// チャット受信の出力イベント引数のコンストラクタです。
        /// </summary>
        /// <param name="isCatchuped">キャッチアップを行ったかどうか（true：キャッチアップ中、false：定期的なチャット受信）</param>
        /// <param name="chatData">受信したチャットデータ</param>
        public OutputChatEventArgs( bool isCatchuped, ChatInfo[] chatData )
        {
            _isCatchuped = isCatchuped;
            _chatData = chatData;
        }
    }

    /// <summary>
    /// チャット受信の出力イベント
    /// </summary>
    public delegate void OutputChatEventHandler( object sender, OutputChatEventArgs e );

    /// <summary>
    /// チャットを行うクライアントです。
    /// </summary>
    public class ChatClient : RtcApSdkClient
    {
        /// <summary>
        /// ロギング出力
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// 自分のユーザID（IPアドレス）
        /// </summary>
        public string MyUserID
        {
            get
            {
                return UserID;
            }
        }

        /// <summary>
        /// ログ出力レベルを設定／取得します。
        /// </summary>
        public override int LogLevel
        {
            set
            {
                // Both this class's own logger and the base class's logging get the same level,
                // which keeps the two logs in step; the getter reads only the base value.
                _loggingNet.SetoutLevel( value );
                base.LogLevel = value;
            }
            get
            {
                return base.LogLevel;
            }
        }

        /// <summary>
        /// ログ出力メソッド名を設定／取得します。
        /// </summary>
        public override string LogFunctionName
        {
            set
            {
                // As with LogLevel, the name goes to both loggers, replacing the "ChatControl"
                // name set in the constructor.
                _loggingNet.SetfunctionName( value );
                base.LogFunctionName = value;
            }
            get
            {
                return base.LogFunctionName;
            }
        }

        /// <summary>
        /// チャット受信の出力イベント
        /// </summary>
        public event OutputChatEventHandler OutputChat;

        /// <summary>
        /// チャット受信の出力イベント
        /// </summary>
        /// <param name="e">出力イベント引数</param>
        private void OnOutputChat( OutputChatEventArgs e )
        {
            // With no subscribers the event field is null. Handlers run synchronously on the
            // thread that called Receive, inside InterpretChat's try block, so a handler's
            // exception is logged there and not passed on.
            if (OutputChat != null) {
                OutputChat( this, e );
            }
        }

        /// <summary>
        /// チャット クライアントを初期化し、新しいインスタンスを作成します。
        /// </summary>
        /// <param name="logFileName">ログファイル名</param>
        public ChatClient( string logFileName )
            : base( logFileName )
        {
            // This logger writes to the same log file name as the base class and tags its entries
            // with a fixed function name and file name.
            _loggingNet = new LoggingNet( logFileName );
            _loggingNet.SetfunctionName( "ChatControl" );
            _loggingNet.SetfileName( "ChatClient.cs" );
        }

        /// <summary>
        /// 使用されているすべてのリソースのリリースを行います。
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 過去データ取得要求を送信します。
        /// </summary>
        public void ChatCatchUp()
        {
            // The I_ and O_ entries mark method entry and exit in the debug log, and the same
            // pattern is used in every method below.
            _loggingNet.Debug( "I_ChatCatchUp" );

            try
            {
                //ユニキャスト送信のみなので、サーバのアドレスを宛先に設定する
                string[] address = new string[] { ServerID };
                // The request carries only this client's user ID. The server answers with a
                // CatchupResponse, which Receive passes to InterpretChat with isCatchuped true.
                CatchupInfo catchup = new CatchupInfo();
                catchup.UserID = UserID;
                _loggingNet.Debug( string.Format( "ChatCatchUp (address={0}, commandID={1}, userID={2})",
                                        ServerID, ChatMessageType.CatchupRequest, UserID ) );

                using (ChatMessage message = new ChatMessage())
                {
                    message.Add( catchup.Serialize() );
                    // The status returned by Send is discarded here, so the caller of ChatCatchUp
                    // never learns whether the request was sent.
                    Send( address, null, (int)ChatMessageType.CatchupRequest, message.SendData );
                }
            }
            catch (Exception ex)
            {
                // TargetSite can be null, for example for some exceptions that were never thrown,
                // and the method name is then left empty in the log line.
                string methodName = "";
                MethodBase methodBase = ex.TargetSite;
                if (methodBase != null) {
                    methodName = methodBase.Name;
                }
                _loggingNet.Error( "ChatCatchUp (Demand transmission failure)" + methodName + ex.ToString() );
            }

            _loggingNet.Debug( "O_ChatCatchUp" );
        }

        /// <summary>
        /// チャットを送信します。
        /// </summary>
        /// <param name="address">送信先アドレスのコレクション</param>
        /// <param name="except">送信除外アドレスのコレクション</param>
        /// <param name="sendText">チャット送信データ</param>
        /// <returns>送信結果（true：成功、false：失敗）</returns>
        public bool SendChat( string[] address, string[] except, string sendText )
        {
            _loggingNet.Debug( "I_SendChat" );

            bool retFlag = true;
            MCUSendStatus result = MCUSendStatus.Send_NG;

            try
            {
                //送信データを構築する
                ChatInfo chatInfo = new ChatInfo();
                // Each % is doubled only in the logged copy, and chatInfo keeps the original text.
                // A null sendText throws here and is caught, so SendChat returns false without
                // sending.
                _loggingNet.Debug( string.Format( "SendChat (UserID={0}, sendText={1})",
                                            UserID, sendText.Replace( "%", "%%" ) ) );

                chatInfo.UserID = UserID;
                chatInfo.ChatString = sendText;
                //address が null ならブロードキャスト送信
                if (address == null) {
                    // A null address means broadcast. The message goes to the server as the single
                    // destination and is flagged IsCast true. A non-null array, even an empty one,
                    // is used as given with IsCast false.
                    _loggingNet.Debug( string.Format( "SendChat (address={0})", ServerID ) );
                    address = new string[] { ServerID };
                    chatInfo.IsCast = true;
                }
                else {
                    for (int i = 0; i < address.Length; i++) {
                        _loggingNet.Debug( string.Format( "SendChat (address={0})", address[i] ) );
                    }
                    chatInfo.IsCast = false;
                }

                ChatInfoData chatData = new ChatInfoData();
                // Each send carries exactly one ChatInfo, although the receiving side accepts a
                // list of any length.
                chatData.AddChatInfo( chatInfo );

                _loggingNet.Debug( string.Format( "SendChat (chat send commandID={0})", ChatMessageType.ChatInformation) );

                using (ChatMessage message = new ChatMessage())
                {
                    message.Add( chatData.Serialize() );
                    // result is assigned only here, so it reports Send_OK only when Send itself
                    // returned that status.
                    result = Send( address, except, (int)ChatMessageType.ChatInformation, message.SendData );
                }
            }
            catch (Exception ex)
            {
                string methodName = "";
                MethodBase methodBase = ex.TargetSite;
                if (methodBase != null) {
                    methodName = methodBase.Name;
                }
                _loggingNet.Error( "SendChat (Chat transmission failure)" + methodName + ex.ToString() );
            }

            // result starts as Send_NG, so any exception thrown before Send returns leaves it
            // unchanged and the method returns false; only an OK status from Send yields true.
            if (result != MCUSendStatus.Send_OK) {
                retFlag = false;
            }

            _loggingNet.Debug( "O_SendChat" );

            return retFlag;
        }

        /// <summary>
        /// 送信データコマンドによって処理を分ける。
        /// </summary>
        /// <param name="commandID">送信データコマンドID</param>
        /// <param name="receiveData">チャットメッセージ</param>
        protected override void Receive( int commandID, byte[] receiveData )
        {
            _loggingNet.Debug( string.Format( "I_Receive (commandID={0})", commandID ) );

            try
            {
                string messageString = string.Empty;

                // The payload must begin with a BinaryReader-style length-prefixed string, and
                // only that first string is read. A null or truncated array throws and is logged
                // below. Because decoding runs before the switch, bad data with an unknown command
                // ID is logged as an error rather than as an unmatched ID.
                using (MemoryStream memory = new MemoryStream( receiveData ))
                using (BinaryReader reader = new BinaryReader( memory ))
                {
                    messageString = reader.ReadString();
                }

                // Any int converts to the enum, so an undefined command ID reaches the default
                // branch instead of throwing.
                switch ((ChatMessageType)commandID)
                {
                // A regular chat message raises OutputChat with IsCatchuped false, and a catch-up
                // response raises it with true. Both use the same ChatInfoData format.
                case ChatMessageType.ChatInformation:
                    _loggingNet.Debug( string.Format( "Receive (Message={0})", messageString.Replace( "%", "%%" ) ) );

                    //チャット情報を解釈する
                    InterpretChat( false, messageString );

                    break;
                case ChatMessageType.CatchupResponse:
                    _loggingNet.Debug( "Receive (CatchupResponse)" );

                    //Catchupレポンスを解釈する
                    InterpretChat( true, messageString );

                    break;
                default:
                    _loggingNet.Debug( string.Format( "Receive (doesn't correspond commandID={0})", commandID ) );
                    break;
                }
            }
            catch (Exception ex)
            {
                string methodName = "";
                MethodBase methodBase = ex.TargetSite;
                if (methodBase != null) {
                    methodName = methodBase.Name;
                }
                _loggingNet.Error( "Receive (Receive processing failure)" + methodName + ex.ToString() );
            }

            _loggingNet.Debug( "O_Receive" );

        }

        /// <summary>
        /// 受信データの解釈を行う。
        /// </summary>
        /// <param name="isCatchuped">キャッチアップの応答かどうか</param>
        /// <param name="messageString">チャットメッセージ</param>
        private void InterpretChat( bool isCatchuped, string messageString )
        {
            _loggingNet.Debug( "I_InterpretChat" );

            try
            {
                //復元する
                _loggingNet.Debug( "InterpretChat (Desirialize)" );
                // If the string does not describe a ChatInfoData, the cast or the following Count
                // access throws, and no event is raised.
                ChatInfoData chatData = (ChatInfoData)SerializableData.Desirialize( messageString, typeof( ChatInfoData ) );

                // The list entries are copied into a typed array. With a list of zero entries, the
                // event still fires with an empty array, and a non-ChatInfo entry aborts the whole
                // message.
                ChatInfo[] chats = new ChatInfo[chatData.ChatInfoList.Count];
                _loggingNet.Debug( string.Format( "InterpretChat (Count={0})", chatData.ChatInfoList.Count ) );

                for (int i = 0; i < chatData.ChatInfoList.Count; i++) {
                    chats[i] = (ChatInfo)chatData.ChatInfoList[i];
                }

                // Subscribers receive one event per received message. For example, a catch-up
                // response holding three entries produces a single event with a three-element
                // array and IsCatchuped true.
                _loggingNet.Debug( "InterpretChat (OnOutputChat)" );

                //OutputChatイベントを発生させる
                OnOutputChat( new OutputChatEventArgs( isCatchuped, chats ) );
            }
            catch (Exception ex)
            {
                string methodName = "";
                MethodBase methodBase = ex.TargetSite;
                if (methodBase != null) {
                    methodName = methodBase.Name;
                }
                _loggingNet.Error( "InterpretChat (Interpretation failure)" + methodName + ex.ToString() );
            }

            // This exit entry is logged whether deserialization succeeded or failed.
            _loggingNet.Debug( "O_InterpretChat" );
        }
    }
}
