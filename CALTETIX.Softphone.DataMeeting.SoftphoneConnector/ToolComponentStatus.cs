/*
 * Records whether one tool component is visible, inheriting ToolComponentId for its constants. The
 * ID defaults to TOOL_COMPONENT_ID_MAIN_FLAME, so a status that was never set refers to
 * MAIN_FLAME.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class ToolComponentStatus : ToolComponentId
    {
        private uint    toolComponentId = TOOL_COMPONENT_ID_MAIN_FLAME; // mandatory
        private bool    visible;                                        // mandatory

        public uint ToolComponentId
        {
            get { return toolComponentId; }
            set { toolComponentId = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

    }
}
