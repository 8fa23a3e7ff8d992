/*
 * Holds flag values naming GUI tools. Each single tool uses its own bit, so values can be
 * OR-combined, for example VIDEO | CHAT = 6. MAIN_FLAME sets all 32 bits.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class ToolComponentId : SerializableData
    {
        // Tools in Main
        public const uint TOOL_COMPONENT_ID_OPERATER            = 1;
        public const uint TOOL_COMPONENT_ID_VIDEO               = 2;
        public const uint TOOL_COMPONENT_ID_CHAT                = 4;
        public const uint TOOL_COMPONENT_ID_FILE_TRANSFER       = 8;
        public const uint TOOL_COMPONENT_ID_WHITEBOARD          = 16;
        public const uint TOOL_COMPONENT_ID_MAIN_FLAME          = 0xFFFFFFFF;
    }
}
