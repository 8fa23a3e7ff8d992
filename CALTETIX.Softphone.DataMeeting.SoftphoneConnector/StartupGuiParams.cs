/*
 * Bundles the settings sent with a BEGINGUI message: NIC IP address, help file, and the trace-log,
 * language and network sections. SoftphoneConnector reads only TraceLogInfo and null-checks both
 * this object and that section, so a BEGINGUI message without them skips logger setup instead of
 * failing.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class StartupGuiParams : SerializableData
    {
        private string              nicIpAddress;                       // mandatory
        private string              helpFile;                           // mandatory
        /// <summary>
        /// Its TraceLogFolder goes to Path.Combine, which throws ArgumentNullException if the
        /// folder is null.
        /// </summary>
        private TraceLogInformation traceLogInfo;                       // mandatory
        private LanguageInformation languageInfo;                       // mandatory
        private NetworkInformation  networkInfo;                       // mandatory

        public string NicIpAddress
        {
            get { return nicIpAddress; }
            set { nicIpAddress = value; }
        }

        public string HelpFile
        {
            get { return helpFile; }
            set { helpFile = value; }
        }

        public TraceLogInformation TraceLogInfo
        {
            get { return traceLogInfo; }
            set { traceLogInfo = value; }
        }

        public LanguageInformation LanguageInfo
        {
            get { return languageInfo; }
            set { languageInfo = value; }
        }

        public NetworkInformation NetworkInfo
        {
            get { return networkInfo; }
            set { networkInfo = value; }
        }

    }
}
