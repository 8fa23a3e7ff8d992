using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Softphone.DataMeeting.FileTransfer;
using CALTETIX.Softphone.DataMeeting.SoftphoneConnector;

namespace CALTETIX.Softphone.DataMeeting
{
    /// <summary>
    /// The file transfer part of the window: sends the files the softphone names to the selected
    /// members (or every member) over the FileTransferClient, asks before receiving and saves what
    /// arrives into the folder the user accepts.
    /// </summary>
    public partial class MainForm
    {
        private FileTransferClient fileTransferClient;
        private Label fileTransferStatus = new Label();

        /// <summary>
        /// The files of PREPARESENDFILE.
        /// </summary>
        private string[] preparedFiles;

        /// <summary>
        /// The transfer being sent: its ID, its SENDFILE request, files and members, and the
        /// STOPSENDFILE request that stops it.
        /// </summary>
        private long sendTransID;
        private SphoneSendData sendRequest;
        private SphoneSendData stopRequest;
        private string[] sendingFiles;
        private string[] sendTargets;

        /// <summary>
        /// Adds the file transfer status line; it shows once a meeting with file transfer is created.
        /// </summary>
        private void InitializeFileTransfer()
        {
            fileTransferStatus.Dock = DockStyle.Bottom;
            fileTransferStatus.Height = 20;
            fileTransferStatus.Visible = false;
            Controls.Add(fileTransferStatus);
        }

        /// <summary>
        /// When ToolList names file transfer: the FileTransferClient, set from the settings and the
        /// meeting, registered with the container; it accepts transfers once booted.
        /// </summary>
        private void CreateFileTransfer(SphoneSendData data, string logFileName)
        {
            if ((data.ToolList & ToolComponentId.TOOL_COMPONENT_ID_FILE_TRANSFER) == 0)
            {
                return;
            }
            FTClientInfo info = new FTClientInfo();
            info.TempFolderPath = Path.Combine(Path.GetTempPath(), ConfigurationManager.AppSettings["FileTransferTempFolder"]);
            info.TempFileExt = ConfigurationManager.AppSettings["FileTransferTempFileExt"];
            info.PacketDataSize = int.Parse(ConfigurationManager.AppSettings["FileTransferPacketSize"]);
            Directory.CreateDirectory(info.TempFolderPath);

            fileTransferClient = new FileTransferClient(data.UserId, info, logFileName);
            fileTransferClient.LogLevel = LogUtil.GuiLogLevel;
            fileTransferClient.Control = this;
            foreach (TelephoneUserInformation member in members)
            {
                if (member.Status != null && member.Status.IsMeetingMaster)
                {
                    fileTransferClient.MasterAddress = member.TelephoneNumber;
                }
            }
            fileTransferClient.ToControlSendStart += delegate(FileTransferInfo transInfo, string[] address) { SendFileBegun(transInfo.TransID, address); };
            fileTransferClient.ToControlSendCompleted += delegate(FileTransferInfo transInfo) { SendFileEnded(transInfo.TransID, sendTargets, sendingFiles); };
            fileTransferClient.ToControlSendCanceled += delegate(FileTransferInfo transInfo) { SendFileCanceled(transInfo == null ? 0 : transInfo.TransID, sendTargets); };
            fileTransferClient.ToControlReceiveRequested += FileReceiveRequested;
            fileTransferClient.ToControlReceiveStart += delegate(FileTransferInfo transInfo) { ReceiveFileBegun(transInfo.UserID, transInfo.TransID); };
            fileTransferClient.ToControlReceiveCompleted += FileReceiveCompleted;
            fileTransferClient.ToControlReceiveCanceled += delegate(FileTransferInfo transInfo) { ReceiveFileCanceled(transInfo.UserID, transInfo.TransID); };
            fileTransferClient.Boot += delegate { BeginInvoke(new MethodInvoker(delegate { fileTransferClient.StartAccept(); })); };
            container.AddClientAp(ConfigurationManager.AppSettings["FileTransferSlapID"], fileTransferClient);
            fileTransferStatus.Visible = true;
        }

        /// <summary>
        /// PREPARESENDFILE keeps the files to send, SENDFILE sends them (or the one it names) to the
        /// selected members or, with none selected, to every member, STOPSENDFILE cancels.
        /// </summary>
        private void FileTransferRequest(SphoneSendData data)
        {
            switch (data.MethodType)
            {
            case SphoneSendData.METHOD_TYPE_PREPARESENDFILE:
                bool prepared = fileTransferClient != null && data.FileList != null && data.FileList.Length > 0
                    && Array.TrueForAll(data.FileList, File.Exists);
                preparedFiles = prepared ? data.FileList : null;
                GuiCallbackData answer = NewAnswer(GuiCallbackData.MESSAGE_TYPE_PREPARESENDFILEENDED, data, prepared ? GuiCallbackData.RESULT_OK : GuiCallbackData.RESULT_NG);
                answer.FileList = data.FileList;
                connector.SendCallbackData(answer);
                break;
            case SphoneSendData.METHOD_TYPE_SENDFILE:
                string[] files = data.FileName != null ? new string[] { data.FileName } : preparedFiles;
                string[] targets = FileTransferTargets();
                long transID = 0;
                if (fileTransferClient != null && files != null && targets.Length > 0)
                {
                    transID = fileTransferClient.SendFile(targets, files);
                }
                if (transID == 0)
                {
                    GuiCallbackData failed = NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_SENDFILEENDED, data, GuiCallbackData.RESULT_NG);
                    failed.FileList = files;
                    connector.SendCallbackData(failed);
                    break;
                }
                sendTransID = transID;
                sendRequest = data;
                stopRequest = null;
                sendingFiles = files;
                sendTargets = targets;
                break;
            case SphoneSendData.METHOD_TYPE_STOPSENDFILE:
                if (sendRequest == null)
                {
                    connector.SendCallbackData(NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_SENDFILECANCELED, data, GuiCallbackData.RESULT_NG));
                    break;
                }
                stopRequest = data;
                fileTransferClient.CancelSend(sendTargets, sendTransID, false);
                break;
            }
        }

        /// <summary>
        /// The members selected in the member list or, with none selected, every member; never
        /// this user.
        /// </summary>
        private string[] FileTransferTargets()
        {
            List<string> targets = new List<string>(SelectedMembers());
            if (targets.Count == 0)
            {
                foreach (TelephoneUserInformation member in members)
                {
                    targets.Add(member.TelephoneNumber);
                }
            }
            targets.Remove(fileTransferClient == null ? null : fileTransferClient.MyAddress);
            return targets.ToArray();
        }

        /// <summary>
        /// Asks the user whether to receive the files a member sends (the handler of
        /// ToControlReceiveRequested, which must be this window's own method).
        /// </summary>
        private bool FileReceiveRequested(FileTransferInfo transInfo)
        {
            string text = string.Format("{0} sends you {1}.{2}Receive the files?", MemberName(transInfo.UserID),
                string.Join(", ", transInfo.FileName), Environment.NewLine);
            return MessageBox.Show(this, text, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// All files have come: the ones received whole are saved into the folder the user accepts
        /// and the received files are thrown away.
        /// </summary>
        private void FileReceiveCompleted(FileTransferInfo transInfo)
        {
            RecvNoticeDlgParam param = new RecvNoticeDlgParam();
            param.TransInfo = transInfo;
            param.SenderName = MemberName(transInfo.UserID);
            fileTransferClient.VerifyReceivedFiles(transInfo, out param.SuccessFiles, out param.FailureFiles);
            param.DefSaveFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            RecvNoticeDlgResult result = AskSaveFolder(param);
            result.SaveFileNames = SaveReceivedFiles(result);
            fileTransferClient.ThrowReceivedFiles(transInfo);
            ReceiveFileEnded(transInfo.UserID, transInfo.TransID, result.SaveFileNames);
        }

        /// <summary>
        /// The folder to save the received files into: the one the settings give or, without it,
        /// the one the user accepts (starting at the default).
        /// </summary>
        private RecvNoticeDlgResult AskSaveFolder(RecvNoticeDlgParam param)
        {
            RecvNoticeDlgResult result = new RecvNoticeDlgResult();
            result.TransInfo = param.TransInfo;
            result.RecvFileNames = param.SuccessFiles;
            result.RecvFailureFileNames = param.FailureFiles;
            result.SaveFolderPath = ConfigurationManager.AppSettings["FileTransferSaveFolder"];
            result.SaveFileFlag = param.SuccessFiles.Length > 0;
            if (result.SaveFileFlag && string.IsNullOrEmpty(result.SaveFolderPath))
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    dialog.Description = string.Format("Save {0} from {1} into:", string.Join(", ", param.SuccessFiles), param.SenderName);
                    dialog.SelectedPath = param.DefSaveFolder;
                    result.SaveFileFlag = dialog.ShowDialog(this) == DialogResult.OK;
                    result.SaveFolderPath = dialog.SelectedPath;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the files received whole into the folder of the result; returns the paths saved.
        /// </summary>
        private string[] SaveReceivedFiles(RecvNoticeDlgResult result)
        {
            List<string> saved = new List<string>();
            FileTransferInfo transInfo = result.TransInfo;
            if (result.SaveFileFlag && FolderAccessUtil.CanSave(result.SaveFolderPath))
            {
                for (int i = 0; i < transInfo.FileName.Length; i++)
                {
                    if (Array.IndexOf(result.RecvFileNames, transInfo.FileName[i]) >= 0)
                    {
                        string path = Path.Combine(result.SaveFolderPath, transInfo.FileName[i]);
                        File.Copy(fileTransferClient.GetTempFilePath(transInfo.TempName[i]), path, true);
                        saved.Add(path);
                    }
                }
            }
            return saved.ToArray();
        }

        private string MemberName(string telephoneNumber)
        {
            foreach (TelephoneUserInformation member in members)
            {
                if (member.TelephoneNumber == telephoneNumber && !string.IsNullOrEmpty(member.UserName))
                {
                    return member.UserName;
                }
            }
            return telephoneNumber;
        }

        #region To the softphone (FileTransferToSphone_*)

        /// <summary>
        /// FileTransferToSphone_SendStart: SENDFILEBEGUN.
        /// </summary>
        private void SendFileBegun(long transID, string[] address)
        {
            fileTransferStatus.Text = string.Format("Sending {0} to {1}", string.Join(", ", sendingFiles), string.Join(", ", address));
            GuiCallbackData answer = NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_SENDFILEBEGUN, sendRequest, GuiCallbackData.RESULT_OK);
            answer.FileList = sendingFiles;
            connector.SendCallbackData(answer);
        }

        /// <summary>
        /// FileTransferToSphone_SendCompleted: SENDFILEENDED, the answer to SENDFILE.
        /// </summary>
        private void SendFileEnded(long transID, string[] address, string[] filePath)
        {
            fileTransferStatus.Text = string.Format("Sent {0} to {1}", string.Join(", ", filePath), string.Join(", ", address));
            GuiCallbackData answer = NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_SENDFILEENDED, sendRequest, GuiCallbackData.RESULT_OK);
            answer.FileList = filePath;
            connector.SendCallbackData(answer);
            if (stopRequest != null)
            {
                // The transfer ended before STOPSENDFILE could stop it
                connector.SendCallbackData(NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_SENDFILECANCELED, stopRequest, GuiCallbackData.RESULT_NG));
            }
            sendRequest = null;
            stopRequest = null;
        }

        /// <summary>
        /// FileTransferToSphone_SendCanceled: SENDFILECANCELED, the answer to STOPSENDFILE (or to
        /// SENDFILE when the transfer could not begin).
        /// </summary>
        private void SendFileCanceled(long transID, string[] address)
        {
            fileTransferStatus.Text = string.Format("Canceled sending {0}", string.Join(", ", sendingFiles));
            GuiCallbackData answer = NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_SENDFILECANCELED, stopRequest ?? sendRequest,
                stopRequest != null ? GuiCallbackData.RESULT_OK : GuiCallbackData.RESULT_NG);
            answer.FileList = sendingFiles;
            connector.SendCallbackData(answer);
            sendRequest = null;
            stopRequest = null;
        }

        /// <summary>
        /// FileTransferToSphone_ReceiveStart: RECEIVEFILEBEGUN.
        /// </summary>
        private void ReceiveFileBegun(string senderAddr, long transID)
        {
            fileTransferStatus.Text = string.Format("Receiving from {0}", MemberName(senderAddr));
            connector.SendCallbackData(NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_RECEIVEFILEBEGUN, null, GuiCallbackData.RESULT_OK));
        }

        /// <summary>
        /// FileTransferToSphone_ReceiveCompleted: RECEIVEFILEENDED with the files saved (none when
        /// the user saved nothing).
        /// </summary>
        private void ReceiveFileEnded(string senderAddr, long transID, string[] fileName)
        {
            fileTransferStatus.Text = string.Format("Received from {0}: {1}", MemberName(senderAddr), string.Join(", ", fileName));
            GuiCallbackData answer = NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_RECEIVEFILEENDED, null,
                fileName.Length > 0 ? GuiCallbackData.RESULT_OK : GuiCallbackData.RESULT_NG);
            answer.FileList = fileName;
            connector.SendCallbackData(answer);
        }

        /// <summary>
        /// FileTransferToSphone_ReceiveCanceled: RECEIVEFILECANCELED.
        /// </summary>
        private void ReceiveFileCanceled(string senderAddr, long transID)
        {
            fileTransferStatus.Text = string.Format("{0} canceled the transfer", MemberName(senderAddr));
            connector.SendCallbackData(NewFileAnswer(GuiCallbackData.MESSAGE_TYPE_RECEIVEFILECANCELED, null, GuiCallbackData.RESULT_OK));
        }

        private GuiCallbackData NewFileAnswer(int messageType, SphoneSendData request, int result)
        {
            GuiCallbackData answer = NewAnswer(messageType, request, result);
            answer.ToolComponentType = ToolComponentId.TOOL_COMPONENT_ID_FILE_TRANSFER;
            return answer;
        }

        #endregion

        /// <summary>
        /// Ends file transfer when the meeting ends.
        /// </summary>
        private void EndFileTransfer()
        {
            if (fileTransferClient == null)
            {
                return;
            }
            fileTransferClient.EndAccept();
            fileTransferClient.Dispose();
            fileTransferClient = null;
            sendRequest = null;
            fileTransferStatus.Visible = false;
        }
    }
}
