/*
 * Covers the participant and application rows of a meeting on the XML back end. Participants are
 * keyed by user ID and applications by InnerSLAPID, so updating an existing key replaces that row.
 * An application can be stored without a meeting master, and XmlFileAccess writing to the same
 * folder is read back by CommunicationDataAccess.
 */
using System.Linq;
using PELSALIA.Rtc.CommunicationDataAccess;
using PELSALIA.Rtc.GenericTableCS;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// A meeting's participants and applications (CommunicationSLAP) on the XML back end.
    /// </summary>
    public class MeetingPartsTests
    {
        /// <summary>
        /// Reads one field from every record in row order, so an assertion can compare a whole
        /// column as an array.
        /// </summary>
        private static string[] Column(GenericTable table, string field)
        {
            return Enumerable.Range(0, table.GetRecordCount()).Select(r => table.GetRecordValue(r, field)).ToArray();
        }

        [Fact]
        public void ParticipantsAreAddedRenamedAndDeleted()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            // user2 already exists as "Bob" from XmlStore.Meeting, so this renames that row
            // instead of adding one, and the row order is kept.
            Assert.Equal(0, access.UpdateParticipant("M1", "user2", "Robert"));
            Assert.Equal(new[] { "Alice", "Robert" }, Column(access.GetParticipant("M1"), "UserName"));
            Assert.Equal(0, access.DeleteParticipant("M1", "user1"));
            Assert.Equal(new[] { "user2" }, Column(access.GetParticipant("M1"), "UserID"));
        }

        [Fact]
        public void ApplicationsAreAddedUpdatedAndDeletedOneByOne()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            // The third call reuses InnerSLAPID "2" and so overwrites the second row. The table
            // still has two rows, and row 1 now holds the third call's values behind the meeting
            // ID.
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "1", "1001", "1", "2"));
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "2", "1002", "1", "3"));
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "2", "1003", "0", "4"));
            GenericTable slaps = access.GetCommunicationSLAP("M1", "");
            Assert.Equal(new[] { "M1", "2", "1003", "0", "4" }, slaps.GetRecordValue(1));
            Assert.Equal(2, slaps.GetRecordCount());

            // Deletion is keyed by InnerSLAPID and leaves the meeting's two participants
            // untouched.
            Assert.Equal(0, access.DeleteCommunicationSLAP("M1", "1"));
            Assert.Equal(new[] { "2" }, Column(access.GetCommunicationSLAP("M1", ""), "InnerSLAPID"));
            Assert.Equal(2, access.GetParticipant("M1").GetRecordCount());
        }

        [Fact]
        public void AnApplicationAloneCreatesItsMeeting()
        {
            CommunicationDataAccess access = XmlStore.Open();
            // UpdateCommunicationMaster is never called, yet the application row is stored and
            // read back, and the meeting has no participants.
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "1", "1001", "1", "2"));
            Assert.Equal(new[] { "1001" }, Column(access.GetCommunicationSLAP("M1", ""), "SLAPID"));
            Assert.Equal(0, access.GetParticipant("M1").GetRecordCount());
        }

        [Fact]
        public void CreatingAParticipantCreatesItsMeeting()
        {
            string folder;
            CommunicationDataAccess access = XmlStore.Open(out folder);
            // A second accessor is pointed at the same folder. Its Create call uses the
            // PARTICIPANT table with meeting ID, user ID and name columns, and the row shows up
            // through CommunicationDataAccess, so both read and write the same files.
            XmlFileAccess xml = new XmlFileAccess();
            Assert.Equal(0, xml.Initialize(folder));
            GenericTable participant = new GenericTable(CommunicationDataAccess.PARTICIPANT_FIELD_UPDATE);
            participant.AppendRecord(new[] { "M1", "user1", "Alice" });
            Assert.Equal(0, xml.Create(CommunicationDataAccess.PARTICIPANT, participant));
            Assert.Equal(new[] { "Alice" }, Column(access.GetParticipant("M1"), "UserName"));
        }
    }
}
