using System.Runtime.InteropServices;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    /// <summary>
    /// Signature of SoftphoneDataReceived; receives the deserialized command.
    /// </summary>
    public delegate void SoftphoneDataReceivedEvent(SphoneSendData ssd);

    /// <summary>
    /// Matches the native read callback; the string arrives from native code as a UTF-16 pointer.
    /// </summary>
    public delegate void CallBackDelegate([MarshalAs(UnmanagedType.LPWStr)] string xml);
    
    // GUI Input Parameter
    public class SphoneSendData : SerializableData
    {
        /// <summary>
        /// Values of MethodType; only METHOD_TYPE_BEGINGUI gets special handling in
        /// SoftphoneConnector, and all other types pass straight to subscribers.
        /// </summary>
        public const int METHOD_TYPE_BEGINGUI = 1;
        public const int METHOD_TYPE_CREATEMEETING = 2;
        public const int METHOD_TYPE_PREPARESENDFILE = 3;
        public const int METHOD_TYPE_SENDFILE = 4;
        public const int METHOD_TYPE_STOPSENDFILE = 5;
        public const int METHOD_TYPE_BEGINMEETING = 6;
        public const int METHOD_TYPE_CHANGEGUISTATUS = 7;
        public const int METHOD_TYPE_ADDUSER = 8;
        public const int METHOD_TYPE_DELETEUSER = 9;
        public const int METHOD_TYPE_OPERATEGUI = 10;
        public const int METHOD_TYPE_GETUSERLIST = 11;
        public const int METHOD_TYPE_ENDMEETING = 12;
        public const int METHOD_TYPE_ENDGUI = 13;
        public const int METHOD_TYPE_EXITMEETING = 14;
        public const int METHOD_TYPE_CANCELSAVEDATA = 15;

        /// <summary>
        /// The comments beside each field say which MethodType values use it; unused fields keep
        /// their default values.
        /// </summary>
        private int                         methodType;                 // mandatory
        private string                      gid;                        // (optional) in case MethodType = METHOD_TYPE_CREATEMEETING or METHOD_TYPE_PREPARESENDFILE or METHOD_TYPE_SENDFILE or METHOD_TYPE_STOPSENDFILE or METHOD_TYPE_BEGINMEETING or METHOD_TYPE_ADDUSER or METHOD_TYPE_DELETEUSER or METHOD_TYPE_OPERATEGUI or METHOD_TYPE_ENDMEETING or METHOD_TYPE_EXITMEETING or METHOD_TYPE_CANCELSAVEDATA
        private string                      userId;                     // (optional) in case MethodType = METHOD_TYPE_BEGINGUI or METHOD_TYPE_CREATEMEETING or METHOD_TYPE_CHANGEGUISTATUS or METHOD_TYPE_ADDUSER or METHOD_TYPE_DELETEUSER or METHOD_TYPE_OPERATEGUI or METHOD_TYPE_GETUSERLIST or METHOD_TYPE_ENDGUI or METHOD_TYPE_CANCELSAVEDATA
        private uint                        softphoneProcessId;         // (optional) in case MethodType = METHOD_TYPE_ENDGUI or METHOD_TYPE_EXITMEETING
        /// <summary>
        /// Read by SoftphoneConnector only when MethodType is METHOD_TYPE_BEGINGUI; a null value
        /// skips logger setup.
        /// </summary>
        private StartupGuiParams            startupGuiParams;           // (optional) in case MethodType = METHOD_TYPE_BEGINGUI
        /// <summary>
        /// A bit set of ToolComponentId values, for example 2 | 4 = 6 for video and chat.
        /// </summary>
        private uint                        toolList;                   // (optional) in case MethodType = METHOD_TYPE_CREATEMEETING
        private TelephoneUserInformation[]  userList;                   // (optional) in case MethodType = METHOD_TYPE_CREATEMEETING or METHOD_TYPE_GETUSERLIST
        private int                         xCoordinate;                // (optional) in case MethodType = METHOD_TYPE_CREATEMEETING or METHOD_TYPE_ENDGUI or METHOD_TYPE_EXITMEETING
        private int                         yCoordinate;                // (optional) in case MethodType = METHOD_TYPE_CREATEMEETING or METHOD_TYPE_ENDGUI or METHOD_TYPE_EXITMEETING
        private bool                        isDisplayPreparingDialog;   // (optional) in case MethodType = METHOD_TYPE_CREATEMEETING or METHOD_TYPE_PREPARESENDFILE or METHOD_TYPE_BEGINMEETING
        private string                      fileName;                   // (optional) in case MethodType = METHOD_TYPE_SENDFILE or METHOD_TYPE_STOPSENDFILE
        private string[]                    fileList;                   // (optional) in case MethodType = METHOD_TYPE_PREPARESENDFILE
        /// <summary>
        /// No MethodType condition is given for commandId, ipAddress or portNumber.
        /// </summary>
        private int                         commandId;
        private string                      ipAddress;
        /// <summary>
        /// Its serialized element name contains "OneTimePassword", which keeps messages carrying it
        /// out of the trace log.
        /// </summary>
        private OneTimePassword             userOneTimePassword;        // (optional) in case MethodType = METHOD_TYPE_BEGINMEETING
        private int                         portNumber;
        /// <summary>
        /// The only field marked mandatory for a specific MethodType.
        /// </summary>
        private ToolComponentStatus[]       toolComponentStatusList;    // mandatory in case MethodType = METHOD_TYPE_CHANGEGUISTATUS
        private int                         operateId;                  // (optional) in case MethodType = METHOD_TYPE_OPERATEGUI
        private OperateGuiInformation       operateGuiInfo;             // (optional) in case MethodType = METHOD_TYPE_OPERATEGUI

        public int MethodType
        {
            get { return methodType; }
            set { methodType = value; }
        }

        public string Gid
        {
            get { return gid; }
            set { gid = value; }
        }

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public uint SoftphoneProcessId
        {
            get { return softphoneProcessId; }
            set { softphoneProcessId = value; }
        }

        public StartupGuiParams StartupGuiParams
        {
            get { return startupGuiParams; }
            set { startupGuiParams = value; }
        }

        public uint ToolList
        {
            get { return toolList; }
            set { toolList = value; }
        }

        public TelephoneUserInformation[] UserList
        {
            get { return userList; }
            set { userList = value; }
        }

        public int XCoordinate
        {
            get { return xCoordinate; }
            set { xCoordinate = value; }
        }

        public int YCoordinate
        {
            get { return yCoordinate; }
            set { yCoordinate = value; }
        }

        public bool IsDisplayPreparingDialog
        {
            get { return isDisplayPreparingDialog; }
            set { isDisplayPreparingDialog = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string[] FileList
        {
            get { return fileList; }
            set { fileList = value; }
        }

        public int CommandId
        {
            get { return commandId; }
            set { commandId = value; }
        }

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        public OneTimePassword UserOneTimePassword
        {
            get { return userOneTimePassword; }
            set { userOneTimePassword = value; }
        }

        public ToolComponentStatus[] ToolComponentStatusList
        {
            get { return toolComponentStatusList; }
            set { toolComponentStatusList = value; }
        }

        public int OperateId
        {
            get { return operateId; }
            set { operateId = value; }
        }

        public OperateGuiInformation OperateGuiInfo
        {
            get { return operateGuiInfo; }
            set { operateGuiInfo = value; }
        }
    }
}
