/*
 * Joins a server-connected RtcApSdkClient to one VideoSender and one VideoReceiver, passing
 * device, network and quality settings to them and adding or removing each peer on both at once.
 * Peers come from the host through AddUser and DeleteUser, or from UserListUpdateNotify and
 * UserLogoutNotify messages, which Receive posts to the UI thread of VideoControl. Both paths meet
 * in the VideoClientInfo dictionary, where the Appended flag marks entries already registered with
 * sender and receiver. The receiver's listen port is reported to the server by Boot or Begin,
 * whichever runs after the other has already happened.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using CALTETIX.Rtc.Softphone.Picture;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Rtc.Softphone.Video;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    public class VideoClient : RtcApSdkClient, IVideoClientSettings
    {

        #region property
        /// <summary>
        /// ビデオ表示コントロール
        /// </summary>
        private Control _videoControl;
        /// <summary>
        /// ビデオ表示コントロール
        /// </summary>
        public Control VideoControl
        {
            get { return _videoControl; }
            set
            {
                // The receiver is created in the constructor, so after construction every value is
                // also set on it. The stored copy is the control that Receive calls BeginInvoke
                // on, so it must be set before the server sends user list or logout notifications.
                if (null != _videoReceiver)
                {
                    _videoReceiver.VideoControl = value;
                }
                _videoControl = value;
            }
        }

        /// <summary>
        /// メインスレッドの同期コンテキスト
        /// </summary>
        private System.Threading.SynchronizationContext _mainContext;
        /// <summary>
        /// メインスレッドの同期コンテキスト
        /// </summary>
        public System.Threading.SynchronizationContext MainContext
        {
            get { return _mainContext; }
            set
            {
                // The context is set on the receiver in the same way; this class never reads its
                // own stored copy.
                if (null != _videoReceiver)
                {
                    _videoReceiver.MainContext = value;
                }
                _mainContext = value;
            }
        }

        #endregion

        #region ビデオ送信品質

        /// <summary>
        /// ビデオ送信品質定義
        /// </summary>
        public enum VideoQuality
        {
            /// <summary>
            /// ビデオ送信High品質
            /// </summary>
            High = 3,
            /// <summary>
            /// ビデオ送信Normal品質
            /// </summary>
            Normal = 2,
            /// <summary>
            /// ビデオ送信Low品質
            /// </summary>
            Low = 1,
        }

        /// <summary>
        /// ビデオ送信品質
        /// </summary>
        public VideoQuality VideoQualityValue
        {
            // Quality is kept only in the sender; this client stores no copy of its own.
            get { return _videoSender.Quality; }
            set { _videoSender.Quality = value; }
        }
        #endregion

        #region VideoClientInfo Dictionary

        /// <summary>
        /// ビデオクライアント情報ディクショナリー
        /// </summary>
        private VideoClientInfoDictionary _videoClientInfoDictionary
            = new VideoClientInfoDictionary();

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logFileName"></param>
        public VideoClient(string logFileName)
            : base(logFileName)
        {

            // The client logs through its own GUI log instance named DataMeeting. logFileName is
            // used only by the base class.
            _loggingNet = LogUtil.CreateGuiLogInstance("DataMeeting");
           
            _loggingNet.SetfunctionName("VideoControl");
            _loggingNet.SetfileName("VideoClient.cs");
            // The base class gets the same function name, so its log lines carry the same label as
            // this client's.
            base.LogFunctionName = "VideoControl";
            
            //Boodイベントハンドラに登録する
            this.Boot += new ClientBootEventHandler(VideoClient_Boot);

            //AV専用ロギング、イベント通知ハンドラの設定など
            _videoSender = new VideoSender();

            // The handler below reconfigures the receiver, which is created on the next line. From
            // then on both objects exist, which is why the property setters above can pass values
            // to them.
            _videoSender.SenderNotifyEvent
                += new VideoSender.SenderNotify(_videoSender_SenderNotifyEvent);

            _videoReceiver = new VideoReceiver();

        }

        #region Event Handled

        private void VideoClient_Boot(object sender, EventArgs e)
        {
            _loggingNet.Debug("I_VideoClient_Boot");
            
            // Boot records the login. If Begin has not run yet, no notice is sent here, and Begin
            // sends it later.
            _isLogin = true;
            if (_isBegin && _isLogin)
            {
                // The notice carries this user's ID and the receiver's ListenPort cast to uint.
                // This is a single port, not the ListenPortRange that is configured through the
                // ListenPort property.
                VideoClientListenPortNotifyCommand command =
                    new VideoClientListenPortNotifyCommand(UserID, (uint)_videoReceiver.ListenPort);

                // The notice goes only to ServerID. A status other than Send_OK is logged and not
                // retried.
                MCUSendStatus status = Send(new string[] { ServerID },
                    null, (int)command.CommandID, command.Serialize());
                if (MCUSendStatus.Send_OK != status)
                {
                    _loggingNet.Debug(string.Format("McuSend Fatal ErrorCode:[{0}]", status));
                }
            }
            _loggingNet.Debug("O_VideoClient_Boot");
        }

        private void _videoSender_SenderNotifyEvent(object sender, VideoSender.SenderNotifyEventArgs type)
        {
            _loggingNet.Debug("I__videoSender_SenderNotifyEvent");
            // Only a SendError notification changes anything: the receiver's RenderType is set to
            // 2, as the log line records. Other notification types are only logged.
            if (VideoSender.NotifyType.SendError == type.Type)
            {
                _loggingNet.Debug("change receiver RenderType = VR");
                _videoReceiver.RenderType = 2;
            }
            _loggingNet.Debug("O__videoSender_SenderNotifyEvent");
        }

        #endregion

        #region PUBLIC PROPERTY
        /// <summary>
        /// ToS値
        /// </summary>
        public byte Tos
        {
            // 呼び出し元へ設定値を返却する
            get { return _videoSender.Tos; }
            // 設定値を格納する
            set { _videoSender.Tos = value; }
        }

        /// <summary>
        /// キャプチャー名。
        /// 
        ///     CaptureDeviceNameを明示的に指定した場合は、
        ///     AV Middleware取得デバイス一覧（GetAvailableWebCams）内の、
        ///     CaptureDeviceNameと一致するデバイス名を持つデバイスの
        ///     キャプチャー名を使用する。指定がない場合はシステム定義順で
        ///     始めに見つかったデバイスを使用する。
        /// 
        /// </summary>
        public Guid CaptureDeviceGuid
        {
            get { return _videoSender.CaptureDeviceGuid; }
            set { _videoSender.CaptureDeviceGuid = value; }
        }

        /// <summary>
        /// キャプチャーデバイス名。
        /// 
        ///     CaptureDeviceNameを明示的に指定した場合は、
        ///     AV Middleware取得デバイス一覧（GetAvailableWebCams）内の、
        ///     CaptureDeviceNameと一致するデバイス名を持つデバイスの
        ///     キャプチャー名を使用する。指定がない場合はシステム定義順で
        ///     始めに見つかったデバイスを使用する。
        /// 
        /// </summary>
        public string CaptureDeviceName
        {
            get { return _videoSender.CaptureDeviceName; }
            set { _videoSender.CaptureDeviceName = value; }
        }

        /// <summary>
        /// 送信用ネットワークIPアドレス。
        /// 未指定の場合は任意のIPアドレス
        /// </summary>
        public IPAddress SenderNetworkDevice
        {
            get { return _videoSender.SenderNetworkDevice; }
            set { _videoSender.SenderNetworkDevice = value; }
        }

        /// <summary>
        /// 送信元ポート番号。
        /// </summary>
        public UshortRange SourcePort
        {
            get { return _videoSender.SourcePort; }
            set { _videoSender.SourcePort = value; }
        }

        /// <summary>
        /// リスンポート番号。
        /// </summary>
        public UshortRange ListenPort
        {
            // This sets the receiver's port range. The port reported to the server comes from the
            // receiver's ListenPort instead.
            get { return _videoReceiver.ListenPortRange; }
            set { _videoReceiver.ListenPortRange = value; }
        }

        #endregion

        /// <summary>
        /// 動作終了（動作中のみ呼び出し可能）
        /// （<see cref="RtcApSdkClient"/>を参照）
        /// </summary>
        public override void Dispose()
        {
            //ビデオ送受信クラスも同じタイミングで破棄
            _videoSender.Dispose();
            // The sender and receiver are disposed before the base client, in the same order End
            // uses: sender first, then receiver.
            _videoReceiver.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// 受信データの処理
        ///（<see cref="RtcApSdkClient"/>を参照）
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="receiveData"></param>
        protected override void Receive(int commandID, byte[] receiveData) 
        {
            _loggingNet.Information("VideoClient Receive_I");
            // commandID is cast to CommandID. Only the user list update and logout notifications
            // are handled; any other command is logged and dropped.
            switch ((CommandID)commandID)
            {
                case CommandID.UserListUpdateNotify:
                    {
                        _loggingNet.Information(string.Format(@"receive Message:{0}", ((CommandID)commandID).ToString()));

                        // The work is posted to VideoControl's UI thread with BeginInvoke and runs
                        // after Receive has returned. The captured receiveData is deserialized
                        // there, so this path changes the dictionary, sender and receiver only on
                        // that thread.
                        _videoControl.BeginInvoke(new MethodInvoker(() =>
                        {
                            VideoUserListUpdateNotifyCommand command =
                                VideoUserListUpdateNotifyCommand.DeSerialize(receiveData);
                            // InfoList is keyed by user ID. If it is null, there are no
                            // participants and the whole update is dropped.
                            Dictionary<string, VideoInfo> userInfoList = command.InfoList;

                            // 参加ユーザーなし
                            if (null == userInfoList)
                            {
                                _loggingNet.Warning("nothing userlist");
                                // This returns only from the posted delegate; Receive itself has
                                // already finished.
                                return;
                            }

                            // 自SSRCの更新
                            if (userInfoList.ContainsKey(this.UserID))
                            {
                                // When the list contains this user, the dictionary's MySSRC is
                                // updated before any peer is processed.
                                _videoClientInfoDictionary.MySSRC = userInfoList[this.UserID].SSRC;
                                _loggingNet.Information(string.Format("mySSRC : [{0}]", userInfoList[this.UserID].SSRC));
                            }

                            // Every entry, including this user's own, goes to SetVideoInfo with
                            // only its VideoInfo. The IP address and control are passed as null
                            // here; only AddUser supplies them.
                            foreach (VideoInfo videoInfo in userInfoList.Values)
                            {
                                // 更新対象であればVideoInfoを更新
                                VideoClientInfo videoClientInfo
                                    = _videoClientInfoDictionary.SetVideoInfo
                                    (videoInfo.PhoneNo, null, null, videoInfo);

                                // 初回のパラメータセット処理
                                if ((null != videoClientInfo) && (false == videoClientInfo.Appended))
                                {
                                    try
                                    {
                                        // If either call throws ArgumentException, the entry keeps
                                        // Appended false and the loop moves on to the next user.
                                        _videoSender.AddSender(videoClientInfo.VideoInfo.PhoneNo, videoClientInfo);
                                        _videoReceiver.AddReceiver(videoClientInfo.VideoInfo.PhoneNo, videoClientInfo);
                                    }
                                    // AddSender、AddReceiverでArgumentExceptionが発生した場合
                                    catch (ArgumentException ex)
                                    {
                                        _loggingNet.Debug(String.Format("add error Exception:{0} ", ex.ToString()));

                                        // 継続
                                        continue;
                                    }
                                    // The flag is set only after both registrations return, so
                                    // later list updates and AddUser skip this entry instead of
                                    // adding it again.
                                    videoClientInfo.Appended = true;
                                }
                            }
                        }));


                    }

                    break;
                case CommandID.UserLogoutNotify:
                   {
                       _loggingNet.Information(string.Format(@"receive Message:{0}", ((CommandID)commandID).ToString()));

                       _videoControl.BeginInvoke(new MethodInvoker(() =>
                       {
                           VideoUserLogoutNotifyCommand command =
                               VideoUserLogoutNotifyCommand.DeSerialize(receiveData);

                           // 対象のVideoInfoを削除
                           if (_videoClientInfoDictionary.ContainsKey(command.UserID))
                           {
                               // The entry is found by the user ID in the message, but sender and
                               // receiver are cleared by the PhoneNo stored in its VideoInfo. The
                               // entry then stays in the dictionary with VideoInfo set to null,
                               // unlike in DeleteUser, which removes it.
                               VideoClientInfo videoClientInfo = _videoClientInfoDictionary[command.UserID];
                               // 「Append済み」の場合はVideoSender、VideoReceiverの情報削除
                               if (true == videoClientInfo.Appended)
                               {
                                   // Only appended entries were registered with sender and
                                   // receiver, so only those are removed there. Appended is reset
                                   // so the guards in the list-update handler and in AddUser treat
                                   // the entry as unregistered again.
                                   _videoSender.DeleteSender(videoClientInfo.VideoInfo.PhoneNo);
                                   _videoReceiver.DeleteReceiver(videoClientInfo.VideoInfo.PhoneNo);
                                   videoClientInfo.Appended = false;
                               }

                               // VideoInfo情報をクリア

                               videoClientInfo.VideoInfo = null;

                           }
                       }));
                   }
                    break;
                default:
                    _loggingNet.Debug(string.Format("unknown command receive commandID:[{0}]", commandID));
                    break;
            }
            _loggingNet.Information("VideoClient Receive_O");
        }
        /// <summary>
        /// ユーザーを追加する（動作中のみ呼び出し可能）
        /// 他のメソッド利用前に読み出しが必要
        /// </summary>
        /// <param name="phoneNo">電話番号</param>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="control">表示ボックス</param>
        public void AddUser(string phoneNo, string ipAddress, Control control)
        {
            // A null or empty phone number or address, or a null control, raises ArgumentException
            // naming the parameter. The address string is passed on to SetVideoInfo without being
            // parsed here.
            _loggingNet.Information(String.Format("VideoClient_AddUser_I PhoneNo:[{0}] IPAddress:[{1}]", phoneNo, ipAddress));
            if (string.IsNullOrEmpty(phoneNo))
            {
                throw new ArgumentException("phoneNo");
            }
            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentException("ipAddress");
            }
            if (null == control)
            {
                throw new ArgumentException("control");
            }

            // BeginしていなくてもVideoInfoはセットする。
            VideoClientInfo videoClientInfo = _videoClientInfoDictionary.SetVideoInfo(phoneNo, ipAddress, control, null);

            // videoInfoがnullでなければVideoSenderに登録する。
            if ((null != videoClientInfo) && (false == videoClientInfo.Appended))
            {
                // Registration happens only when the dictionary returns an entry that is not yet
                // Appended. The list-update handler uses the same check, so whichever path finds
                // the entry first registers it, and the flag stops the other from doing it again.
                try
                {
                    _videoSender.AddSender(videoClientInfo.VideoInfo.PhoneNo, videoClientInfo);
                    _videoReceiver.AddReceiver(videoClientInfo.VideoInfo.PhoneNo, videoClientInfo);
                }
                // AddSender、AddReceiverでArgumentExceptionが発生した場合
                catch (ArgumentException ex)
                {
                    _loggingNet.Debug(String.Format("AddUser Faild Exception:[{0}]", ex.ToString()));
                    // On failure the method returns without the exit log line and leaves Appended
                    // false.
                    return;
                }
                videoClientInfo.Appended = true;
            }
            _loggingNet.Information("VideoClient_AddUser_O");
        }

        /// <summary>
        /// ユーザーを削除する（動作中のみ呼び出し可能）
        /// </summary>
        /// <param name="phoneNo"></param>
        public void DeleteUser(string phoneNo)
        {
            _loggingNet.Information(String.Format("VideoClient_DeleteUser_I PhoneNo:[{0}]", phoneNo));

            if (string.IsNullOrEmpty(phoneNo))
            {
                throw new ArgumentException("phoneNo");
            }

            // Unknown users return quietly. An unappended entry is only dropped from the
            // dictionary, so a later list update does not add it.
            if (false == _videoClientInfoDictionary.ContainsKey(phoneNo))
            {
                // An unknown number is only logged; it is not treated as an error.
                _loggingNet.Debug(String.Format("The PhoneNo is not registered phoneNo:[{0}]", phoneNo));
                return;
            }

            // Appended decides how much cleanup is needed.
            VideoClientInfo videoClientInfo = _videoClientInfoDictionary[phoneNo];
            // Append済みでなければディクショナリから削除するのみ
            if (false == videoClientInfo.Appended)
            {
                _loggingNet.Debug(String.Format("The PhoneNo is not Appended phoneNo:[{0}]", phoneNo));
                // An unappended entry was never registered with sender or receiver, so removing it
                // from the dictionary is enough. This path also returns before the exit log line.
                _videoClientInfoDictionary.Remove(phoneNo);
                return;
            }

            // An appended user is removed from the sender and then the receiver, the flag is
            // cleared, and the entry is dropped from the dictionary completely.
            _videoSender.DeleteSender(phoneNo);
            _videoReceiver.DeleteReceiver(phoneNo);
            videoClientInfo.Appended = false;

            // ディクショナリから削除
            _videoClientInfoDictionary.Remove(phoneNo);


            _loggingNet.Information("VideoClient_DeleteUser_O");
        }

        /// <summary>
        /// 動作開始（動作中のみ呼び出し可能）
        /// </summary>
        public void Begin(IntPtr mainWndHandle, Control senderViewControl)
        {
            _loggingNet.Information("VideoClient_Begin_I");

            // A zero window handle or a missing preview control raises ArgumentException before
            // anything is changed.
            if (IntPtr.Zero == mainWndHandle)
            {
                throw new ArgumentException("mainWndHandle");
            }
            if (null == senderViewControl)
            {
                throw new ArgumentException("senderViewControl");
            }


            // Both sides get the main window handle before either Begin is called.
            _videoSender.MainWndHandle = mainWndHandle;
            _videoReceiver.MainWndHandle = mainWndHandle;

            // Sender and receiver start independently. A VideoSenderException or
            // VideoReceiverException is logged and the other side still starts; any other
            // exception type propagates.
            try
            {
                // 送信処理は上記のパラメータが揃い次第開始処理を行い
                _videoSender.Begin(senderViewControl);
            }
            catch (VideoSenderException ex)
            {
                // Begin失敗時はログを記録し、次の処理を行う
                _loggingNet.Error(String.Format("Sender Begin Faild. Exception:[{0}]", ex.ToString()));
            }

            try
            {
                // 受信処理は受信ポートが揃い次第開始処理を行い
                _videoReceiver.Begin();
            }
            catch (VideoReceiverException ex)
            {
                // Begin失敗時はログを記録し、次の処理を行う
                _loggingNet.Error(String.Format("Receiver Begin Faild. Exception:[{0}]", ex.ToString()));
            }

            // _isBegin becomes true even if both starts failed, so the port notice below is still
            // sent when Boot has already run.
            _isBegin = true;
            // boot済で有る
            if (_isBegin && _isLogin)
            {
                // This mirrors the Boot handler. If Begin runs after Boot, the notice is sent
                // here; if Begin runs before Boot, the handler sends it. Calling Begin again after
                // login sends the notice again.
                VideoClientListenPortNotifyCommand command =
                    new VideoClientListenPortNotifyCommand(UserID, (uint)_videoReceiver.ListenPort);

                MCUSendStatus status = Send(new string[] { ServerID },
                    null, (int)command.CommandID, command.Serialize());
                if (MCUSendStatus.Send_OK != status)
                {
                    _loggingNet.Debug(string.Format("McuSend Fatal ErrorCode:[{0}]", status));
                }
            }

            _loggingNet.Information("VideoClient_Begin_O");
        }


        /// <summary>
        /// 動作終了（動作中のみ呼び出し可能）
        /// </summary>
        public void End()
        {
            _loggingNet.Information("VideoClient_End_I");
            // This stops the sender, then the receiver. _isBegin, _isLogin and the peer dictionary
            // are left unchanged.
            _videoSender.End();
            _videoReceiver.End();
            
            _loggingNet.Information("VideoClient_End_O");
        }

        /// <summary>
        /// 配信を開始する（動作中のみ呼び出し可能）
        /// </summary>
        public void StartSend()
        {
            _loggingNet.Information("VideoClient_StartSend_I");
            // This starts all registered senders at once; this class offers no way to start a
            // single peer.
            _videoSender.StartAll();
            _loggingNet.Information("VideoClient_StartSend_O");
        }


        /// <summary>
        /// 配信を停止する（動作中のみ呼び出し可能
        /// </summary>
        public void StopSend()
        {
            _loggingNet.Information("VideoClient_StopSend_I");
            // This stops all senders, the counterpart of StartSend.
            _videoSender.StopAll();
            _loggingNet.Information("VideoClient_StopSend_O");
        }

        /// <summary>
        /// 受信を開始する（動作中のみ呼び出し可能   
        /// </summary>
        public void StartReceive()
        {
            _loggingNet.Information("VideoClient_StartReceive_I");
            // This starts receiving from all registered peers at once.
            _videoReceiver.StartAll();
            _loggingNet.Information("VideoClient_StartReceive_O");
        }

        /// <summary>
        /// 受信を停止する（動作中のみ呼び出し可能）
        /// </summary>
        public void StopReceive()
        {
            _loggingNet.Information("VideoClient_StopReceive_I");
            // This stops all receivers, the counterpart of StartReceive.
            _videoReceiver.StopAll();
            _loggingNet.Information("VideoClient_StopReceive_O");
        }

        #region private method & fields

        /// <summary>
        /// ビデオ送信クラス
        /// </summary>
        private VideoSender _videoSender;

        /// <summary>
        /// ビデオ受信クラス
        /// </summary>
        private VideoReceiver _videoReceiver;

        /// <summary>
        /// ロギング
        /// </summary>
        private LoggingNet _loggingNet;

        /// <summary>
        /// ログイン済みフラグ
        /// </summary>
        private bool _isLogin;

        /// <summary>
        /// Begin済みフラグ
        /// </summary>
        private bool _isBegin;

        #endregion

    }
}
