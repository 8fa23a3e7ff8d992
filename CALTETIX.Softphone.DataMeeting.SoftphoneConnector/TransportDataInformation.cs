/*
 * Identifies one data transfer by its tool component, a transfer ID and the sending user. It
 * inherits ToolComponentId for its constants.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class TransportDataInformation : ToolComponentId
    {
        
        /// <summary>
        /// Defaults to TOOL_COMPONENT_ID_MAIN_FLAME, the same as ToolComponentStatus, until a
        /// caller sets a specific tool.
        /// </summary>
        private uint                toolCompornentId = TOOL_COMPONENT_ID_MAIN_FLAME;
        private uint                transportId;                  // mandatory
        private string              sendUserId;                   // mandatory

        public uint ToolComponentId
        {
            get { return toolCompornentId; }
            set { toolCompornentId = value; }
        }

        public uint TransportId
        {
            get { return transportId; }
            set { transportId = value; }
        }

        public string SendUserId
        {
            get { return sendUserId; }
            set { sendUserId = value; }
        }

    }
}
