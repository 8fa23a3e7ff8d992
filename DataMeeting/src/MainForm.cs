/*
 * Runs the data-meeting window, which the softphone drives through SoftphoneConnector. Each
 * request arrives on the connector's side and is queued onto the window's thread by BeginInvoke,
 * then dispatched by HandleRequest. The expected order is BEGINGUI, then CREATEMEETING to build
 * the container and client APs, then BEGINMEETING to log in. After that come tool requests and
 * finally EXITMEETING, ENDMEETING or ENDGUI. Requests whose outcome only the container knows are
 * kept in pendingRequests. They are answered from ConnectionStatusChanged when the login or logout
 * is reported. Container and chat events are also queued onto this thread, so all state here is
 * touched from one thread only.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CALTETIX.Rtc.RtcApSdk;
using CALTETIX.Rtc.RtcClCntnrCS;
using CALTETIX.Softphone.DataMeeting.Chat;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Softphone.DataMeeting.SoftphoneConnector;

namespace CALTETIX.Softphone.DataMeeting
{
    /// <summary>
    /// The data-meeting window. Each request of the softphone is handled on this window's thread
    /// and answered with the GuiCallbackData message paired with it.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Member Variables

        private SoftphoneConnector.SoftphoneConnector connector = new SoftphoneConnector.SoftphoneConnector();
        private StartupGuiParams startupGuiParams;
        private RtcClCntnr container;
        private ChatClient chatClient;
        /// <summary>
        /// Starts empty rather than null, so a GETUSERLIST before CREATEMEETING answers an empty
        /// list.
        /// </summary>
        private TelephoneUserInformation[] members = new TelephoneUserInformation[0];
        private string userId;
        private string gid;
        /// <summary>
        /// True from RtcLoginOK until RtcLogout; LeaveMeeting and ENDGUI use it to decide whether a
        /// logout will follow.
        /// </summary>
        private bool inMeeting;

        /// <summary>
        /// Members in the meeting; the container reports a login once for each SLAP.
        /// </summary>
        private List<string> loggedIn = new List<string>();

        /// <summary>
        /// Requests answered when the meeting reports their outcome, by method type.
        /// </summary>
        private Dictionary<int, SphoneSendData> pendingRequests = new Dictionary<int, SphoneSendData>();

        private ListBox memberList = new ListBox();
        private TextBox chatLog = new TextBox();
        private TextBox chatInput = new TextBox();
        private Button sendButton = new Button();
        private Panel chatPanel = new Panel();

        #endregion

        #region Constructors

        public MainForm()
        {
            Text = "DataMeeting";
            ClientSize = new Size(640, 420);

            memberList.Dock = DockStyle.Left;
            memberList.Width = 160;
            // Several members can be selected, so SendChat can address more than one recipient.
            memberList.SelectionMode = SelectionMode.MultiExtended;

            chatLog.Dock = DockStyle.Fill;
            chatLog.Multiline = true;
            chatLog.ReadOnly = true;
            chatLog.ScrollBars = ScrollBars.Vertical;
            chatInput.Dock = DockStyle.Fill;
            sendButton.Dock = DockStyle.Right;
            sendButton.Text = "Send";
            // Enabled only once the chat client reports Boot, and disabled again on logout.
            sendButton.Enabled = false;
            sendButton.Click += delegate { SendChat(); };
            Panel inputPanel = new Panel();
            inputPanel.Dock = DockStyle.Bottom;
            inputPanel.Height = 28;
            inputPanel.Controls.Add(chatInput);
            inputPanel.Controls.Add(sendButton);
            chatPanel.Dock = DockStyle.Fill;
            chatPanel.Controls.Add(chatLog);
            chatPanel.Controls.Add(inputPanel);

            Controls.Add(chatPanel);
            Controls.Add(memberList);
            InitializeVideo();
            InitializeFileTransfer();

            // BeginInvoke queues the request and returns, so the connector is never blocked by the
            // window.
            connector.SoftphoneDataReceived += delegate(SphoneSendData data) { BeginInvoke(new SoftphoneDataReceivedEvent(HandleRequest), data); };
        }

        #endregion

        #region Softphone requests

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The connector starts only once the window handle exists, which BeginInvoke in the
            // handler above needs.
            connector.Initialize();
        }

        /// <summary>
        /// Handles one request of the softphone.
        /// </summary>
        private void HandleRequest(SphoneSendData data)
        {
            // Method types not listed are ignored and get no answer.
            switch (data.MethodType)
            {
            case SphoneSendData.METHOD_TYPE_BEGINGUI:
                BeginGui(data);
                break;
            case SphoneSendData.METHOD_TYPE_CREATEMEETING:
                CreateMeeting(data);
                break;
            case SphoneSendData.METHOD_TYPE_BEGINMEETING:
                BeginMeeting(data);
                break;
            case SphoneSendData.METHOD_TYPE_GETUSERLIST:
                GuiCallbackData list = NewAnswer(GuiCallbackData.MESSAGE_TYPE_GETUSERLIST, data, GuiCallbackData.RESULT_OK);
                // The list is the one given by CREATEMEETING, not the members currently logged in.
                list.UserList = members;
                connector.SendCallbackData(list);
                break;
            case SphoneSendData.METHOD_TYPE_CHANGEGUISTATUS:
                ChangeGuiStatus(data);
                break;
            case SphoneSendData.METHOD_TYPE_PREPARESENDFILE:
            case SphoneSendData.METHOD_TYPE_SENDFILE:
            case SphoneSendData.METHOD_TYPE_STOPSENDFILE:
                FileTransferRequest(data);
                break;
            case SphoneSendData.METHOD_TYPE_OPERATEGUI:
                OperateGui(data);
                break;
            case SphoneSendData.METHOD_TYPE_EXITMEETING:
                LeaveMeeting(data, GuiCallbackData.MESSAGE_TYPE_EXITMEETINGENDED, false);
                break;
            case SphoneSendData.METHOD_TYPE_ENDMEETING:
                LeaveMeeting(data, GuiCallbackData.MESSAGE_TYPE_ENDMEETINGENDED, true);
                break;
            case SphoneSendData.METHOD_TYPE_ENDGUI:
                // ENDGUI is answered at once, before the window actually closes.
                Answer(GuiCallbackData.MESSAGE_TYPE_ENDGUIENDED, data, GuiCallbackData.RESULT_OK);
                if (inMeeting)
                {
                    // Closes once the container reports the logout
                    pendingRequests[SphoneSendData.METHOD_TYPE_ENDGUI] = data;
                    // The window closes only when RtcLogout finds this entry; outside a meeting it
                    // closes now.
                    container.ExitMeeting();
                }
                else
                {
                    Close();
                }
                break;
            }
        }

        /// <summary>
        /// BEGINGUI: log and message settings; keeps the network settings for the meeting.
        /// </summary>
        private void BeginGui(SphoneSendData data)
        {
            // Stored even when null, so a later CREATEMEETING also answers NG.
            startupGuiParams = data.StartupGuiParams;
            if (startupGuiParams == null)
            {
                Answer(GuiCallbackData.MESSAGE_TYPE_BEGINGUIENDED, data, GuiCallbackData.RESULT_NG);
                return;
            }
            TraceLogInformation traceLogInfo = startupGuiParams.TraceLogInfo;
            if (traceLogInfo != null)
            {
                LogUtil.IsSaveTraceLog = (int)traceLogInfo.IsSaveTraceLog;
                LogUtil.MaxLengthLogFile = traceLogInfo.MaxLengthLogFile;
                LogUtil.MaxCountSmallLogFile = traceLogInfo.MaxCountSmallLogFile;
                LogUtil.MaxCountMiddleLogFile = traceLogInfo.MaxCountMediumLogFile;
                LogUtil.MaxCountLargeLogFile = traceLogInfo.MaxCountLargeLogFile;
                LogUtil.GuiLogLevel = traceLogInfo.GuiLogLevel;
                LogUtil.ContainerLogLevel = traceLogInfo.ContainerLogLevel;
                LogUtil.TraceLogFolder = traceLogInfo.TraceLogFolder;
            }
            if (startupGuiParams.LanguageInfo != null)
            {
                MessageUtil.MainMessageFileName = startupGuiParams.LanguageInfo.SelectedStringTable;
                MessageUtil.SubMessageFileName = startupGuiParams.LanguageInfo.DefaultStringTable;
                MessageUtil.ReadMessageFile();
            }
            Answer(GuiCallbackData.MESSAGE_TYPE_BEGINGUIENDED, data, GuiCallbackData.RESULT_OK);
        }

        /// <summary>
        /// CREATEMEETING: the client container and the client APs that ToolList names.
        /// </summary>
        private void CreateMeeting(SphoneSendData data)
        {
            // A second CREATEMEETING is refused while a container exists.
            if (startupGuiParams == null || container != null || data.UserList == null)
            {
                Answer(GuiCallbackData.MESSAGE_TYPE_CREATEMEETINGENDED, data, GuiCallbackData.RESULT_NG);
                return;
            }
            gid = data.Gid;
            members = data.UserList;
            // One log base name in the trace folder is shared by the container and every client
            // AP.
            string logFileName = Path.Combine(LogUtil.TraceLogFolder, "DataMeeting");
            container = new RtcClCntnr(logFileName);
            container.LogLevel = LogUtil.ContainerLogLevel;
            // The container reports on its own threads; both reports are queued onto the window's
            // thread.
            container.ConnectionStatusReport += delegate(object sender, ConnectionStatusReportEventArgs e) { BeginInvoke(new MethodInvoker(delegate { ConnectionStatusChanged(e.nStatus); })); };
            container.UserLoginOutReport += delegate(object sender, UserLoginOutReportEventArgs e) { BeginInvoke(new MethodInvoker(delegate { UserLoginOut(e.userID, e.IsAttend); })); };

            if ((data.ToolList & ToolComponentId.TOOL_COMPONENT_ID_CHAT) != 0)
            {
                chatClient = new ChatClient(logFileName);
                chatClient.LogLevel = LogUtil.GuiLogLevel;
                chatClient.Boot += delegate { BeginInvoke(new MethodInvoker(ChatBooted)); };
                chatClient.OutputChat += delegate(object sender, OutputChatEventArgs e) { BeginInvoke(new MethodInvoker(delegate { ShowChat(e); })); };
                // The chat client is registered under the ChatSlapID app setting.
                container.AddClientAp(ConfigurationManager.AppSettings["ChatSlapID"], chatClient);
            }
            CreateVideo(data, logFileName);
            CreateFileTransfer(data, logFileName);

            memberList.Items.Clear();
            foreach (TelephoneUserInformation member in members)
            {
                memberList.Items.Add(member.TelephoneNumber);
            }

            GuiCallbackData answer = NewAnswer(GuiCallbackData.MESSAGE_TYPE_CREATEMEETINGENDED, data, GuiCallbackData.RESULT_OK);
            answer.UserList = members;
            connector.SendCallbackData(answer);
        }

        /// <summary>
        /// BEGINMEETING: joins the meeting; answered once the container reports the login.
        /// </summary>
        private void BeginMeeting(SphoneSendData data)
        {
            // Needs the container from CREATEMEETING and a one-time password.
            if (container == null || data.UserOneTimePassword == null)
            {
                Answer(GuiCallbackData.MESSAGE_TYPE_BEGINMEETINGENDED, data, GuiCallbackData.RESULT_NG);
                return;
            }
            userId = data.UserId;
            Text = "DataMeeting " + userId;
            // Stored so that ConnectionStatusChanged can answer it; an earlier pending
            // BEGINMEETING is overwritten.
            pendingRequests[SphoneSendData.METHOD_TYPE_BEGINMEETING] = data;
            NetworkInformation network = startupGuiParams.NetworkInfo ?? new NetworkInformation();
            // startupGuiParams is non-null because a container exists only after CreateMeeting
            // checked it.
            container.Start(data.IpAddress, (uint)data.PortNumber, data.UserId, ConfigurationManager.AppSettings["ServerID"], gid,
                data.UserOneTimePassword.Otp, startupGuiParams.NicIpAddress, network.GroupCommunicationPortMin, network.GroupCommunicationPortMax);
        }

        /// <summary>
        /// CHANGEGUISTATUS: shows or hides the tool parts that the list names.
        /// </summary>
        private void ChangeGuiStatus(SphoneSendData data)
        {
            foreach (ToolComponentStatus status in data.ToolComponentStatusList ?? new ToolComponentStatus[0])
            {
                // ToolComponentId is tested as bits, so one status can show or hide several parts.
                // Video and file parts change only if their clients exist.
                if ((status.ToolComponentId & ToolComponentId.TOOL_COMPONENT_ID_CHAT) != 0)
                {
                    chatPanel.Visible = status.Visible;
                }
                if (videoClient != null && (status.ToolComponentId & ToolComponentId.TOOL_COMPONENT_ID_VIDEO) != 0)
                {
                    videoPanel.Visible = status.Visible;
                }
                if (fileTransferClient != null && (status.ToolComponentId & ToolComponentId.TOOL_COMPONENT_ID_FILE_TRANSFER) != 0)
                {
                    fileTransferStatus.Visible = status.Visible;
                }
            }
            GuiCallbackData answer = NewAnswer(GuiCallbackData.MESSAGE_TYPE_CHANGEGUISTATUSENDED, data, GuiCallbackData.RESULT_OK);
            // The status list is echoed as received, including null.
            answer.ToolComponentStatusList = data.ToolComponentStatusList;
            connector.SendCallbackData(answer);
        }

        /// <summary>
        /// EXITMEETING / ENDMEETING: leaves or closes the meeting; answered once logged out.
        /// </summary>
        private void LeaveMeeting(SphoneSendData data, int messageType, bool closeMeeting)
        {
            // Refused before RtcLoginOK and after RtcLogout, since no logout would follow to
            // answer it.
            if (!inMeeting)
            {
                Answer(messageType, data, GuiCallbackData.RESULT_NG);
                return;
            }
            // Keyed by MethodType, so pending EXIT and END are kept apart; RtcLogout answers END
            // first.
            pendingRequests[data.MethodType] = data;
            if (closeMeeting)
            {
                container.CloseMeeting();
            }
            else
            {
                container.ExitMeeting();
            }
        }

        #endregion

        #region Meeting reports

        /// <summary>
        /// The container's connection status (LauncherEvents).
        /// </summary>
        private void ConnectionStatusChanged(ulong status)
        {
            SphoneSendData request;
            // Status values not listed here are ignored.
            switch ((LauncherEvents)status)
            {
            case LauncherEvents.RtcLoginOK:
                // Set even with no pending BEGINMEETING, so leaving works whatever started the
                // login.
                inMeeting = true;
                if (pendingRequests.TryGetValue(SphoneSendData.METHOD_TYPE_BEGINMEETING, out request))
                {
                    pendingRequests.Remove(SphoneSendData.METHOD_TYPE_BEGINMEETING);
                    Answer(GuiCallbackData.MESSAGE_TYPE_BEGINMEETINGENDED, request, GuiCallbackData.RESULT_OK);
                }
                break;
            case LauncherEvents.RtcLogout:
                // Video and file transfer end before any answer is sent, so the softphone hears of
                // the logout only after they are torn down.
                inMeeting = false;
                sendButton.Enabled = false;
                EndVideo();
                EndFileTransfer();
                // Order of choice: ENDMEETING, then EXITMEETING, then ENDGUI (closes the window),
                // else an unrequested logout.
                if (pendingRequests.TryGetValue(SphoneSendData.METHOD_TYPE_ENDMEETING, out request))
                {
                    Answer(GuiCallbackData.MESSAGE_TYPE_ENDMEETINGENDED, request, GuiCallbackData.RESULT_OK);
                }
                else if (pendingRequests.TryGetValue(SphoneSendData.METHOD_TYPE_EXITMEETING, out request))
                {
                    Answer(GuiCallbackData.MESSAGE_TYPE_EXITMEETINGENDED, request, GuiCallbackData.RESULT_OK);
                }
                else if (pendingRequests.ContainsKey(SphoneSendData.METHOD_TYPE_ENDGUI))
                {
                    Close();
                }
                else
                {
                    // The meeting was closed by another member
                    Answer(GuiCallbackData.MESSAGE_TYPE_EXITMEETINGREQUESTED, null, GuiCallbackData.RESULT_OK);
                }
                // Everything is cleared, so no stale request, BEGINMEETING included, is answered
                // on a later logout.
                pendingRequests.Clear();
                break;
            case LauncherEvents.RtcLogoutRequest:
                // Only reported to the softphone; nothing here leaves the meeting.
                Answer(GuiCallbackData.MESSAGE_TYPE_EXITMEETINGREQUESTED, null, GuiCallbackData.RESULT_OK);
                break;
            case LauncherEvents.RtcLoginBusy:
            case LauncherEvents.RtcConnectFailed:
            case LauncherEvents.RtcLoginFailed:
            case LauncherEvents.RtcAbort:
            case LauncherEvents.RtcRecconectFailed:
                // A failure while BEGINMEETING waits answers it NG with the status as ErrorCode;
                // otherwise it is sent as an abnormal status with the time.
                if (pendingRequests.TryGetValue(SphoneSendData.METHOD_TYPE_BEGINMEETING, out request))
                {
                    pendingRequests.Remove(SphoneSendData.METHOD_TYPE_BEGINMEETING);
                    GuiCallbackData failed = NewAnswer(GuiCallbackData.MESSAGE_TYPE_BEGINMEETINGENDED, request, GuiCallbackData.RESULT_NG);
                    failed.ErrorCode = (int)status;
                    connector.SendCallbackData(failed);
                }
                else
                {
                    GuiCallbackData abnormal = NewAnswer(GuiCallbackData.MESSAGE_TYPE_ABNORMALMEETINGSTATUS, null, GuiCallbackData.RESULT_NG);
                    abnormal.AbnormalyStatus = (int)status;
                    abnormal.Time = DateTime.Now;
                    connector.SendCallbackData(abnormal);
                }
                break;
            }
        }

        /// <summary>
        /// A member came into or left the meeting.
        /// </summary>
        private void UserLoginOut(string memberId, bool isAttend)
        {
            // Skips duplicates: with chat and video both reporting user2's login, only the first
            // sends USERLOGINED, and a logout of an unknown member sends nothing.
            if (loggedIn.Contains(memberId) == isAttend)
            {
                return;
            }
            if (isAttend)
            {
                loggedIn.Add(memberId);
            }
            else
            {
                loggedIn.Remove(memberId);
            }
            GuiCallbackData answer = NewAnswer(isAttend ? GuiCallbackData.MESSAGE_TYPE_USERLOGINED : GuiCallbackData.MESSAGE_TYPE_USERLOGOUTED, null, GuiCallbackData.RESULT_OK);
            answer.UserId = memberId;
            connector.SendCallbackData(answer);
        }

        private void ChatBooted()
        {
            // Sending is allowed only now; ChatCatchUp runs once the client has booted.
            sendButton.Enabled = true;
            chatClient.ChatCatchUp();
        }

        private void ShowChat(OutputChatEventArgs e)
        {
            foreach (ChatInfo chat in e.ChatData)
            {
                // Each received chat is appended as one "user: text" line.
                chatLog.AppendText(string.Format("{0}: {1}{2}", chat.UserID, chat.ChatString, Environment.NewLine));
            }
        }

        /// <summary>
        /// Sends the typed text to the selected members or, with none selected, to everyone.
        /// </summary>
        private void SendChat()
        {
            string[] address = SelectedMembers();
            if (address.Length == 0)
            {
                // Null is passed rather than an empty array when nobody is selected.
                address = null;
            }
            if (chatClient.SendChat(address, null, chatInput.Text))
            {
                // Only addressed sends are echoed into the log here. The input is cleared only
                // when SendChat returns true, so failed text stays for another try.
                if (address != null)
                {
                    chatLog.AppendText(string.Format("{0} > {1}: {2}{3}", userId, string.Join(", ", address), chatInput.Text, Environment.NewLine));
                }
                chatInput.Clear();
            }
        }

        /// <summary>
        /// The user IDs selected in the member list.
        /// </summary>
        private string[] SelectedMembers()
        {
            // The list items are the member numbers added as strings in CreateMeeting, which is
            // why they copy into a string array.
            string[] selected = new string[memberList.SelectedItems.Count];
            memberList.SelectedItems.CopyTo(selected, 0);
            return selected;
        }

        #endregion

        #region Answers

        private GuiCallbackData NewAnswer(int messageType, SphoneSendData request, int result)
        {
            GuiCallbackData answer = new GuiCallbackData();
            answer.MessageType = messageType;
            answer.Result = result;
            answer.Gid = gid;
            // Unrequested reports pass null and leave CommandId at its default.
            if (request != null)
            {
                answer.CommandId = request.CommandId;
            }
            return answer;
        }

        private void Answer(int messageType, SphoneSendData request, int result)
        {
            connector.SendCallbackData(NewAnswer(messageType, request, result));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The connector is closed on every path that closes the window, including ENDGUI.
            connector.CloseConnection();
            base.OnFormClosed(e);
        }

        #endregion
    }
}
