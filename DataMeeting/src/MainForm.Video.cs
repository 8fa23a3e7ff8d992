/*
 * Holds the video side of MainForm. InitializeVideo builds a hidden row of tiles holding the own
 * preview. CreateVideo runs when CREATEMEETING's ToolList has the video bit: it builds a
 * VideoClient from the network settings kept by BEGINGUI, registers it with the container, shows
 * the row and begins the preview. OperateGui adds, updates or removes member tiles, tracked in
 * videoMembers, and answers OPERATEGUIENDED. EndVideo, called on logout, disposes the client and
 * the member tiles but keeps the preview. All of this runs on the window's thread, because
 * requests and container reports reach MainForm through BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Softphone.DataMeeting.SoftphoneConnector;
using CALTETIX.Softphone.DataMeeting.Video;

namespace CALTETIX.Softphone.DataMeeting
{
    /// <summary>
    /// The video part of the window: the own preview and one picture per member that OPERATEGUI
    /// adds, over the VideoClient.
    /// </summary>
    public partial class MainForm
    {
        /// <summary>
        /// Null until CreateVideo and again after EndVideo; the other methods use null to mean
        /// video is off.
        /// </summary>
        private VideoClient videoClient;
        private FlowLayoutPanel videoPanel = new FlowLayoutPanel();
        private Panel videoPreview;

        /// <summary>
        /// The members' pictures by TelephoneNumber.
        /// </summary>
        private Dictionary<string, Panel> videoMembers = new Dictionary<string, Panel>();

        /// <summary>
        /// Adds the video area with the own preview; it shows once a meeting with video is created.
        /// </summary>
        private void InitializeVideo()
        {
            // The panel lays the tiles out left to right in one row of fixed height.
            videoPanel.Dock = DockStyle.Top;
            videoPanel.Height = 172;
            // Hidden until CreateVideo shows it, so a meeting without video never shows the area.
            videoPanel.Visible = false;
            // The preview is the first tile and is never in videoMembers, so EndVideo leaves it in
            // place for the next meeting.
            videoPreview = AddVideoPicture("Preview");
            Controls.Add(videoPanel);
        }

        /// <summary>
        /// When ToolList names video: the VideoClient, set from BEGINGUI's network settings,
        /// registered with the container and begun with the preview.
        /// </summary>
        private void CreateVideo(SphoneSendData data, string logFileName)
        {
            // ToolList is a bit set; any other tool bits are ignored here.
            if ((data.ToolList & ToolComponentId.TOOL_COMPONENT_ID_VIDEO) == 0)
            {
                return;
            }
            videoClient = new VideoClient(logFileName);
            videoClient.LogLevel = LogUtil.GuiLogLevel;
            videoClient.VideoControl = this;
            // Captured while on the window's thread, since CreateMeeting runs from HandleRequest
            // through BeginInvoke.
            videoClient.MainContext = SynchronizationContext.Current;

            // startupGuiParams is non-null here because CreateMeeting refuses to run without it;
            // missing network settings fall back to a default NetworkInformation.
            NetworkInformation network = startupGuiParams.NetworkInfo ?? new NetworkInformation();
            VideoClientWrapper settings = new VideoClientWrapper(videoClient);
            settings.Tos = (byte)network.VideoTos;
            settings.SourcePort = new UshortRange((ushort)network.VideoSendPortMin, (ushort)network.VideoSendPortMax);
            settings.ListenPortMin = (ushort)network.VideoRecvPortMin;
            settings.ListenPortMax = (ushort)network.VideoRecvPortMax;
            if (!string.IsNullOrEmpty(startupGuiParams.NicIpAddress))
            {
                settings.SenderNetworkDevice = IPAddress.Parse(startupGuiParams.NicIpAddress);
            }

            // The client is registered under the VideoSlapID app setting before Begin starts it.
            container.AddClientAp(ConfigurationManager.AppSettings["VideoSlapID"], videoClient);
            videoPanel.Visible = true;
            videoClient.Begin(Handle, videoPreview);
        }

        /// <summary>
        /// OPERATEGUI: adds or updates the listed members' pictures, or removes them (every
        /// member's when the list is empty).
        /// </summary>
        private void OperateGui(SphoneSendData data)
        {
            OperateGuiInformation operate = data.OperateGuiInfo;
            // This also answers NG when the meeting has no video or the video has already ended.
            if (videoClient == null || operate == null)
            {
                Answer(GuiCallbackData.MESSAGE_TYPE_OPERATEGUIENDED, data, GuiCallbackData.RESULT_NG);
                return;
            }
            int result = GuiCallbackData.RESULT_OK;
            switch (operate.OperateType)
            {
            case OperateGuiInformation.OPERATE_ID_VIDEO_USER_ADD:
            case OperateGuiInformation.OPERATE_ID_VIDEO_USER_UPDATE:
                // A null list is treated as empty, so an add or update with no users is answered
                // OK.
                foreach (TelephoneUserInformation user in operate.UserList ?? new TelephoneUserInformation[0])
                {
                    // userId is set by BEGINMEETING; a member with that number gets no tile.
                    if (user.TelephoneNumber == userId)
                    {
                        // The own picture is the preview
                        continue;
                    }
                    Panel picture;
                    // A null number is looked up as the empty string, since Dictionary throws on a
                    // null key. For an update of a known member, the existing panel is passed to
                    // AddUser again.
                    bool added = !videoMembers.TryGetValue(user.TelephoneNumber ?? string.Empty, out picture);
                    if (added)
                    {
                        picture = AddVideoPicture(user.TelephoneNumber);
                    }
                    // The tile exists before AddUser because AddUser takes the panel. The entry is
                    // recorded only after AddUser succeeds, so a rejected new member leaves
                    // neither a tile nor an entry.
                    try
                    {
                        videoClient.AddUser(user.TelephoneNumber, user.IpAddress, picture);
                        if (added)
                        {
                            videoMembers.Add(user.TelephoneNumber, picture);
                        }
                    }
                    catch (ArgumentException)
                    {
                        if (added)
                        {
                            RemoveVideoPicture(picture);
                        }
                        // One rejected member makes the whole answer NG, but the remaining members
                        // are still processed.
                        result = GuiCallbackData.RESULT_NG;
                    }
                }
                break;
            case OperateGuiInformation.OPERATE_ID_VIDEO_USER_DELETE:
                // The keys are copied into a list because the loop below removes entries from
                // videoMembers.
                List<string> users = new List<string>(videoMembers.Keys);
                if (operate.UserList != null && operate.UserList.Length > 0)
                {
                    users.Clear();
                    foreach (TelephoneUserInformation user in operate.UserList)
                    {
                        users.Add(user.TelephoneNumber);
                    }
                }
                foreach (string user in users)
                {
                    Panel picture;
                    // Numbers without a tile are skipped and do not make the answer NG.
                    if (videoMembers.TryGetValue(user ?? string.Empty, out picture))
                    {
                        videoClient.DeleteUser(user);
                        videoMembers.Remove(user);
                        RemoveVideoPicture(picture);
                    }
                }
                break;
            default:
                result = GuiCallbackData.RESULT_NG;
                break;
            }
            // The answer echoes OperateId and the request's OperateGuiInfo back to the softphone.
            GuiCallbackData answer = NewAnswer(GuiCallbackData.MESSAGE_TYPE_OPERATEGUIENDED, data, result);
            answer.OperateGuiId = data.OperateId;
            answer.OperateGuiInfo = operate;
            connector.SendCallbackData(answer);
        }

        /// <summary>
        /// Ends the video when the meeting ends and removes the members' pictures.
        /// </summary>
        private void EndVideo()
        {
            if (videoClient == null)
            {
                return;
            }
            // After this the field is null, so a second EndVideo does nothing, and OperateGui
            // answers NG.
            videoClient.End();
            videoClient.Dispose();
            videoClient = null;
            // Only controls change inside the loop, so enumerating Values is allowed; the
            // dictionary is cleared afterwards.
            foreach (Panel picture in videoMembers.Values)
            {
                RemoveVideoPicture(picture);
            }
            videoMembers.Clear();
        }

        /// <summary>
        /// A picture with its caption in the video area.
        /// </summary>
        private Panel AddVideoPicture(string caption)
        {
            Panel picture = new Panel();
            picture.Dock = DockStyle.Fill;
            picture.BackColor = Color.Black;
            Label label = new Label();
            label.Dock = DockStyle.Bottom;
            label.Height = 16;
            label.Text = caption;
            label.TextAlign = ContentAlignment.MiddleCenter;
            Panel tile = new Panel();
            // One row of these tiles fits within the video panel's 172-pixel height.
            tile.Size = new Size(176, 160);
            tile.Controls.Add(picture);
            tile.Controls.Add(label);
            videoPanel.Controls.Add(tile);
            // The inner picture panel is returned rather than the tile; RemoveVideoPicture reaches
            // the tile through Parent.
            return picture;
        }

        private void RemoveVideoPicture(Panel picture)
        {
            // Removing and disposing the tile also disposes its picture panel and caption label.
            videoPanel.Controls.Remove(picture.Parent);
            picture.Parent.Dispose();
        }
    }
}
