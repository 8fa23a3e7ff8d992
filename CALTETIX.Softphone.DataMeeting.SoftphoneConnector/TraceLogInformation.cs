/*
 * Carries trace-log settings from the softphone. IsSaveTraceLog starts at SAVE_TRACE_LOG, and the
 * field comments tie the other values to it. SoftphoneConnector configures its logger from
 * TraceLogFolder, GuiLogLevel, MaxLengthLogFile and MaxCountLargeLogFile. It never reads
 * IsSaveTraceLog, so the logger is set up whenever this object is present.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class TraceLogInformation : SerializableData
    {
        /// <summary>
        /// Only 0 and 1 are defined; the uint property accepts any other value without a check.
        /// </summary>
        public const uint DONT_SAVE_TRACE_LOG = 0;
        public const uint SAVE_TRACE_LOG = 1;

        // mandatory
        private uint    isSaveTraceLog      = SAVE_TRACE_LOG;
        private int     guiLogLevel;                            // in case IsSaveTraceLog = SAVE_TRACE_LOG
        private int     containerLogLevel;                      // in case IsSaveTraceLog = SAVE_TRACE_LOG
        /// <summary>
        /// Passed to the logger's SetfileSizeMax.
        /// </summary>
        private int     maxLengthLogFile;                       // in case IsSaveTraceLog = SAVE_TRACE_LOG
        private int     maxCountSmallLogFile;                   // in case IsSaveTraceLog = SAVE_TRACE_LOG
        private int     maxCountMediumLogFile;                  // in case IsSaveTraceLog = SAVE_TRACE_LOG
        /// <summary>
        /// Passed to the logger's SetfileCountMax.
        /// </summary>
        private int     maxCountLargeLogFile;                   // in case IsSaveTraceLog = SAVE_TRACE_LOG
        /// <summary>
        /// Joined with SoftphoneConnector.logFilename by Path.Combine; for example, folder
        /// "C:\Logs" and "IF_GUI" give "C:\Logs\IF_GUI".
        /// </summary>
        private string  traceLogFolder;                         // in case IsSaveTraceLog = SAVE_TRACE_LOG

        public uint IsSaveTraceLog
        {
            get { return isSaveTraceLog; }
            set { isSaveTraceLog = value; }
        }

        public int GuiLogLevel
        {
            get { return guiLogLevel; }
            set { guiLogLevel = value; }
        }

        public int ContainerLogLevel
        {
            get { return containerLogLevel; }
            set { containerLogLevel = value; }
        }

        public int MaxLengthLogFile
        {
            get { return maxLengthLogFile; }
            set { maxLengthLogFile = value; }
        }

        public int MaxCountSmallLogFile
        {
            get { return maxCountSmallLogFile; }
            set { maxCountSmallLogFile = value; }
        }

        public int MaxCountMediumLogFile
        {
            get { return maxCountMediumLogFile; }
            set { maxCountMediumLogFile = value; }
        }

        public int MaxCountLargeLogFile
        {
            get { return maxCountLargeLogFile; }
            set { maxCountLargeLogFile = value; }
        }

        public string TraceLogFolder
        {
            get { return traceLogFolder; }
            set { traceLogFolder = value; }
        }

    }
}
