/*
 * Holds the two string-table names the GUI receives inside StartupGuiParams; both are plain
 * settable strings with no defaults or checks, so either stays null unless the sender fills it.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class LanguageInformation : SerializableData
    {
        private string selectedStringTable;         // mandatory
        private string defaultStringTable;          // mandatory

        public string SelectedStringTable
        {
            get { return selectedStringTable; }
            set { selectedStringTable = value; }
        }

        public string DefaultStringTable
        {
            get { return defaultStringTable; }
            set { defaultStringTable = value; }
        }
    }
}
