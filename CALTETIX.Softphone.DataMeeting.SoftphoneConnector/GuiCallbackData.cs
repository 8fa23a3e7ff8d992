using System;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    /// <summary>
    /// A status reply to the phone client, sent by SendCallbackData. Most message types end a
    /// matching MethodType command and echo its CommandId.
    /// </summary>
    public class GuiCallbackData : SerializableData
    {
        // Define the value of MessageType
        public const int MESSAGE_TYPE_BEGINGUIENDED = 1;
        public const int MESSAGE_TYPE_CREATEMEETINGENDED = 2;
        public const int MESSAGE_TYPE_PREPARESENDFILEENDED = 3;
        public const int MESSAGE_TYPE_SENDFILEBEGUN = 4;
        public const int MESSAGE_TYPE_SENDFILEENDED = 5;
        public const int MESSAGE_TYPE_SENDFILECANCELED = 6;
        public const int MESSAGE_TYPE_RECEIVEFILEBEGUN = 7;
        public const int MESSAGE_TYPE_RECEIVEFILEENDED = 8;
        public const int MESSAGE_TYPE_RECEIVEFILECANCELED = 9;
        public const int MESSAGE_TYPE_TRANSPORTDATABEGUN = 10;
        public const int MESSAGE_TYPE_TRANSPORTDATAENDED = 11;
        public const int MESSAGE_TYPE_BEGINMEETINGENDED = 12;
        public const int MESSAGE_TYPE_CHANGEGUISTATUSENDED = 13;
        public const int MESSAGE_TYPE_ADDUSERENDED = 14;
        public const int MESSAGE_TYPE_DELETEUSERENDED = 15;
        public const int MESSAGE_TYPE_OPERATEGUIENDED = 16;
        public const int MESSAGE_TYPE_ENDMEETINGENDED = 17;
        public const int MESSAGE_TYPE_ENDMEETINGBEGUN = 18;
        public const int MESSAGE_TYPE_ENDGUIENDED = 19;
        public const int MESSAGE_TYPE_USERLOGINED = 20;
        public const int MESSAGE_TYPE_USERLOGOUTED = 21;
        public const int MESSAGE_TYPE_EXITMEETINGBEGUN = 22;
        public const int MESSAGE_TYPE_EXITMEETINGENDED = 23;
        public const int MESSAGE_TYPE_EXITMEETINGREQUESTED = 24;
        public const int MESSAGE_TYPE_SAVEDATAENDED = 25;
        public const int MESSAGE_TYPE_UPDATEUSERLISTREQUESTED = 26;
        public const int MESSAGE_TYPE_ABNORMALMEETINGSTATUS = 27;
        public const int MESSAGE_TYPE_ALLBISIBLETOOLCOMPONENTTENDED = 28;
        public const int MESSAGE_TYPE_GETUSERLIST = 29;
        
        // Define the value of Result
        public const int RESULT_OK = 0;
        public const int RESULT_NG = 1;
        public const int RESULT_IGNORE = 2;

        /// <summary>
        /// The comments beside each field list the MessageType values that use it; the other fields
        /// keep their defaults but are still serialized.
        /// </summary>
        private int                            messageType;                                 // mandatory
        private int                            result;                                      // mandatory
        private int                            errorCode;                                   // mandatory
        private string                         gid;                                         // (optional) in case MessageType = MESSAGE_TYPE_BEGINGUIENDED or MESSAGE_TYPE_CREATEMEETINGENDED or MESSAGE_TYPE_PREPARESENDFILEENDED or MESSAGE_TYPE_SENDFILEBEGUN or MESSAGE_TYPE_SENDFILEENDED or MESSAGE_TYPE_SENDFILECANCELED or MESSAGE_TYPE_RECEIVEFILEBEGUN or MESSAGE_TYPE_RECEIVEFILEENDED or MESSAGE_TYPE_RECEIVEFILECANCELED or MESSAGE_TYPE_TRANSPORTDATABEGUN or MESSAGE_TYPE_TRANSPORTDATAENDED or MESSAGE_TYPE_BEGINMEETINGENDED or MESSAGE_TYPE_CHANGEGUISTATUSENDED or MESSAGE_TYPE_ADDUSERENDED or MESSAGE_TYPE_DELETEUSERENDED or MESSAGE_TYPE_OPERATEGUIENDED or MESSAGE_TYPE_ENDMEETINGENDED or MESSAGE_TYPE_EXITMEETINGREQUESTED or MESSAGE_TYPE_EXITMEETINGENDED or MESSAGE_TYPE_SAVEDATAENDED or MESSAGE_TYPE_GETUSERLIST
        private int                            groupCommunicationModulePortNumber;          // (optional) in case MessageType = MESSAGE_TYPE_CREATEMEETINGENDED
        /// <summary>
        /// When this list is set, SendCallbackData leaves the reply out of the trace log.
        /// </summary>
        private OneTimePassword[]              otpList;                                     // (optional) in case MessageType = MESSAGE_TYPE_CREATEMEETINGENDED or MESSAGE_TYPE_ADDUSERENDED
        private string[]                       fileList;                                    // (optional) in case MessageType = MESSAGE_TYPE_PREPARESENDFILEENDED or MESSAGE_TYPE_SENDFILEBEGUN or MESSAGE_TYPE_SENDFILECANCELED or MESSAGE_TYPE_RECEIVEFILEBEGUN or MESSAGE_TYPE_RECEIVEFILECANCELED or MESSAGE_TYPE_RECEIVEFILEENDED
        private ToolComponentStatus[]          toolComponentStatusList;                     // (optional) in case MessageType = MESSAGE_TYPE_CHANGEGUISTATUSENDED or MESSAGE_TYPE_ABNORMALMEETINGSTATUS or MESSAGE_TYPE_ALLBISIBLETOOLCOMPONENTTENDED
        private TelephoneUserInformation[]     userList;                                    // (optional) in case MessageType = MESSAGE_TYPE_CREATEMEETINGENDED or MESSAGE_TYPE_ADDUSERENDED or MESSAGE_TYPE_DELETEUSERENDED or MESSAGE_TYPE_OPERATEGUIENDED or MESSAGE_TYPE_EXITMEETINGREQUESTED or MESSAGE_TYPE_GETUSERLIST
        private int                            operateGuiId;                                // (optional) in case MessageType = MESSAGE_TYPE_OPERATEGUIENDED
        private OperateGuiInformation          operateGuiInformation;                       // (optional) in case MessageType = MESSAGE_TYPE_OPERATEGUIENDED
        private string                         userId;                                      // (optional) in case MessageType = MESSAGE_TYPE_USERLOGINED or MESSAGE_TYPE_USERLOGOUTED
        /// <summary>
        /// The constant name MESSAGE_TYPE_EXIMEETINGENDED in this comment matches no defined
        /// constant; it stands as written.
        /// </summary>
        private int                            commandId;                                   // (optional) in case MessageType = MESSAGE_TYPE_BEGINGUIENDED or MESSAGE_TYPE_CREATEMEETINGENDED or MESSAGE_TYPE_PREPARESENDFILEENDED or MESSAGE_TYPE_SENDFILEBEGUN or MESSAGE_TYPE_SENDFILEENDED or MESSAGE_TYPE_SENDFILECANCELED or MESSAGE_TYPE_RECEIVEFILEBEGUN or MESSAGE_TYPE_RECEIVEFILEENDED or MESSAGE_TYPE_RECEIVEFILECANCELED or MESSAGE_TYPE_TRANSPORTDATABEGUN or MESSAGE_TYPE_TRANSPORTDATAENDED or MESSAGE_TYPE_BEGINMEETINGENDED or MESSAGE_TYPE_CHANGEGUISTATUSENDED or MESSAGE_TYPE_ADDUSERENDED or MESSAGE_TYPE_DELETEUSERENDED or MESSAGE_TYPE_OPERATEGUIENDED or MESSAGE_TYPE_ENDMEETINGENDED or MESSAGE_TYPE_EXIMEETINGENDED or MESSAGE_TYPE_EXITMEETINGREQUESTED or MESSAGE_TYPE_SAVEDATAENDED or MESSAGE_TYPE_GETUSERLIST      
        /// <summary>
        /// Defaults to the main frame, so a reply with no tool set means the whole window.
        /// </summary>
        private uint                           toolComponentType = ToolComponentId.TOOL_COMPONENT_ID_MAIN_FLAME;           // (optional) in case MessageType = MESSAGE_TYPE_SENDFILEBEGUN or MESSAGE_TYPE_SENDFILEENDED or MESSAGE_TYPE_SENDFILECANCELED or MESSAGE_TYPE_RECEIVEFILEBEGUN or MESSAGE_TYPE_RECEIVEFILECANCELED or MESSAGE_TYPE_RECEIVEFILEENDED or MESSAGE_TYPE_TRANSPORTDATABEGUN or MESSAGE_TYPE_TRANSPORTDATAENDED
        private int                            abnormalyStatus;                             // (optional) in case MessageType = MESSAGE_TYPE_ABNORMALMEETINGSTATUS
        private DateTime                       time;                                        // (optional) in case MessageType = MESSAGE_TYPE_ABNORMALMEETINGSTATUS
        private int                            cancelType;                                  // (optional) in case MessageType = MESSAGE_TYPE_EXITMEETINGREQUESTED
        private TransportDataInformation       transportDataInfo;                           // (optional) in case MessageType = MESSAGE_TYPE_TRANSPORTDATABEGUN or MESSAGE_TYPE_TRANSPORTDATAENDED
        private bool                           hasSavingData;                               // (optional) in case MessageType = MESSAGE_TYPE_SAVEDATAENDED
        private int                            dataMeetingGuiProcessId;                     // (optional) in case MessageType = MESSAGE_TYPE_SAVEDATAENDED
        /// <summary>
        /// The only field marked mandatory for a specific MessageType.
        /// </summary>
        private string[]                       transportPartnerUserIdList;                  // mandatory in case MessageType = MESSAGE_TYPE_TRANSPORTDATABEGUN
        
        public int MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public string Gid
        {
            get { return gid; }
            set { gid = value; }
        }

        public int GroupCommunicationModulePortNumber
        {
            get { return groupCommunicationModulePortNumber; }
            set { groupCommunicationModulePortNumber = value; }
        }

        public OneTimePassword[] OtpList
        {
            get { return otpList; }
            set { otpList = value; }
        }

        public string[] FileList
        {
            get { return fileList; }
            set { fileList = value; }
        }

        public ToolComponentStatus[] ToolComponentStatusList
        {
            get { return toolComponentStatusList; }
            set { toolComponentStatusList = value; }
        }

        public TelephoneUserInformation[] UserList
        {
            get { return userList; }
            set { userList = value; }
        }

        public int OperateGuiId
        {
            get { return operateGuiId; }
            set { operateGuiId = value; }
        }

        public OperateGuiInformation OperateGuiInfo
        {
            get { return operateGuiInformation; }
            set { operateGuiInformation = value; }
        }

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public int CommandId
        {
            get { return commandId; }
            set { commandId = value; }
        }

        public uint ToolComponentType
        {
            get { return toolComponentType; }
            set { toolComponentType = value; }
        }

        public int AbnormalyStatus
        {
            get { return abnormalyStatus; }
            set { abnormalyStatus = value; }
        }

        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }

        public int CancelType
        {
            get { return cancelType; }
            set { cancelType = value; }
        }

        public TransportDataInformation TransportDataInfo
        {
            get { return transportDataInfo; }
            set { transportDataInfo = value; }
        }

        public bool HasSavingData
        {
            get { return hasSavingData; }
            set { hasSavingData = value; }
        }

        public int DataMeetingGuiProcessId
        {
            get { return dataMeetingGuiProcessId; }
            set { dataMeetingGuiProcessId = value; }
        }

        public string[] TransportPartnerUserIdList
        {
            get { return transportPartnerUserIdList; }
            set { transportPartnerUserIdList = value; }
        }
    }
}
