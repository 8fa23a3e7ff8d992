/*
 * Exercises the meeting-level jobs on the XML back end: create and update, date checks, status and
 * error status, filtering by participant and status, ending a meeting, and resetting running
 * meetings. It also covers the round trip of a meeting's XML definition through RtcTable and back.
 * Each test opens its own fresh folder via XmlStore, so tests do not share stored meetings.
 */
using System.Linq;
using CALTETIX.Softphone.DataMeeting.Common;
using PELSALIA.Rtc.CommunicationDataAccess;
using PELSALIA.Rtc.GenericTableCS;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// The meeting (CommunicationInfo) jobs on the XML back end.
    /// </summary>
    public class MeetingTests
    {
        [Fact]
        public void CreatesUpdatesAndListsMeetingsByID()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            // Updating an existing ID overwrites it. Dates in "yyyy/MM/dd HH:mm:ss" form are
            // accepted as well as the yyyyMMddHHmmss form used elsewhere.
            Assert.Equal(0, access.UpdateCommunicationMaster("M1", "Renamed", "2025/01/07 10:00:00", "2025/01/07 12:00:00", "2"));
            GenericTable meeting = access.GetCommunicationMaster("M1");
            // The five supplied values come back as given, followed by "1" and "0", which this
            // call did not supply.
            Assert.Equal(new[] { "M1", "Renamed", "2025/01/07 10:00:00", "2025/01/07 12:00:00", "2", "1", "0" }, meeting.GetRecordValue(0));
            // The first column of the list is the meeting ID, and a single meeting gives a single
            // row.
            Assert.Equal(new[] { "M1" }, access.GetCommunicationList().GetRecordValue().Select(r => r[0]));
        }

        [Fact]
        public void StartMustBeBeforeEnd()
        {
            CommunicationDataAccess access = XmlStore.Open();
            // A start of 11:00 after an end of 10:00 on the same day is rejected, and nothing is
            // stored.
            Assert.NotEqual(0, access.UpdateCommunicationMaster("M1", "Meeting", "20250107110000", "20250107100000", "1"));
            Assert.Equal(0, access.GetCommunicationList().GetRecordCount());
        }

        [Fact]
        public void ABlankShortOrFalseDateIsAParameterError()
        {
            CommunicationDataAccess access = XmlStore.Open();
            int expected = CommunicationDataAccess.MakeErrorCode(CommunicationDataAccess.MODULE_CODE, CommunicationDataAccess.TYPE_PARAMETER_ERROR, CommunicationDataAccess.ERROR_DETAIL_COMMUNICATION_MASTER);
            // Three bad inputs give the same parameter error with the meeting-table detail: a
            // blank start, an end of only six characters, and month 13 in an otherwise well-formed
            // start. None of them stores a meeting.
            Assert.Equal(expected, access.UpdateCommunicationMaster("M1", "Meeting", "", XmlStore.FUTURE, "1"));
            Assert.Equal(expected, access.UpdateCommunicationMaster("M1", "Meeting", "20250107100000", "202501", "1"));
            Assert.Equal(expected, access.UpdateCommunicationMaster("M1", "Meeting", "20251307100000", XmlStore.FUTURE, "1"));
            Assert.Equal(0, access.GetCommunicationList().GetRecordCount());
        }

        [Fact]
        public void StoresStatusAndErrorStatus()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            // A newly created meeting reports status 1.
            Assert.Equal(1, access.GetCommunicationStatus("M1"));
            Assert.Equal(0, access.UpdateCommunicationStatus("M1", "3"));
            Assert.Equal(0, access.UpdateErrorStatus("M1", "4"));
            // Status and error status are stored separately: setting one leaves the other as set.
            Assert.Equal(3, access.GetCommunicationStatus("M1"));
            Assert.Equal(4, access.GetErrorStatus("M1"));
        }

        [Fact]
        public void ListsTheMeetingsOfAParticipantByStatus()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            XmlStore.Meeting(access, "M2", XmlStore.FUTURE);
            // M3 is created without participants, so user2 belongs only to M1 and M2.
            Assert.Equal(0, access.UpdateCommunicationMaster("M3", "Other", "20250107100000", XmlStore.FUTURE, "1"));
            Assert.Equal(0, access.UpdateCommunicationStatus("M2", "2"));

            // An empty status filter returns every meeting of the user. The IDs are sorted before
            // comparing because row order is not pinned.
            GenericTable all = access.GetCommunicationMaster("user2", "");
            Assert.Equal(new[] { "M1", "M2" }, all.GetRecordValue().Select(r => r[0]).OrderBy(id => id));
            // Status filter "2" keeps only M2, which was set to status 2 above.
            GenericTable running = access.GetCommunicationMaster("user2", "2");
            Assert.Equal("M2", running.GetRecordValue(0, "CommunicationID"));
            Assert.Equal(1, running.GetRecordCount());
            // user1 is in M1 and M2 only, which gives two available meetings.
            Assert.Equal(2, access.GetAvailableCommunicationList("user1").GetRecordCount());
        }

        [Fact]
        public void EndCommunicationEndsOrCutsShortByTheEndTime()
        {
            CommunicationDataAccess access = XmlStore.Open();
            // PAST ends at 11:00 on the start day, so that meeting is already over and becomes 6.
            // FUTURE ends in 2099, so that meeting is cut short and becomes 7.
            XmlStore.Meeting(access, "Over", XmlStore.PAST);
            XmlStore.Meeting(access, "Early", XmlStore.FUTURE);
            Assert.Equal(0, access.EndCommunication("Over"));
            Assert.Equal(0, access.EndCommunication("Early"));
            Assert.Equal(6, access.GetCommunicationStatus("Over"));
            Assert.Equal(7, access.GetCommunicationStatus("Early"));
        }

        [Fact]
        public void InitializeCommunicationStatusMarksOnlyRunningMeetings()
        {
            CommunicationDataAccess access = XmlStore.Open();
            // Only a meeting in status 2 is changed, to 7; status 1 and status 6 stay as they
            // were.
            XmlStore.Meeting(access, "New", XmlStore.FUTURE);
            XmlStore.Meeting(access, "Running", XmlStore.FUTURE);
            XmlStore.Meeting(access, "Ended", XmlStore.FUTURE);
            Assert.Equal(0, access.UpdateCommunicationStatus("Running", "2"));
            Assert.Equal(0, access.UpdateCommunicationStatus("Ended", "6"));
            Assert.Equal(0, access.InitializeCommunicationStatus());
            Assert.Equal(1, access.GetCommunicationStatus("New"));
            Assert.Equal(7, access.GetCommunicationStatus("Running"));
            Assert.Equal(6, access.GetCommunicationStatus("Ended"));
        }

        [Fact]
        public void DefinitionReadsIntoRtcTableAndRestoresTheMeeting()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "1", "1001", "1", "2"));
            // The definition text is in row 0 under FIELD_COMMUNICATIONMASTER_FILEDATA.
            string definition = access.GetCommunicationInfoXML("M1").GetRecordValue(0, CommunicationDataAccess.FIELD_COMMUNICATIONMASTER_FILEDATA);

            // The definition deserializes to an RtcTable whose Items mix types: one meeting entry,
            // the participants in the order added, and one application.
            RtcTable table = (RtcTable)SerializableData.Desirialize(definition, typeof(RtcTable));
            Assert.Equal("M1", table.Items.OfType<RtcTableCommunicationInfo>().Single().CommunicationID);
            Assert.Equal(new[] { "user1", "user2" }, table.Items.OfType<RtcTableParticipant>().Select(p => p.UserID));
            Assert.Equal("1001", table.Items.OfType<RtcTableCommunicationSLAP>().Single().SLAPID);

            // Deleting the configuration removes the meeting from the list. Recreating it from the
            // same text brings back both participants.
            Assert.Equal(0, access.DeleteCommunicationConfigInfo("M1"));
            Assert.Equal(0, access.GetCommunicationList().GetRecordCount());
            Assert.Equal(0, access.CreateCommunicationConfigInfo("M1", definition));
            Assert.Equal(2, access.GetParticipant("M1").GetRecordCount());
        }

        [Fact]
        public void DeleteCommunicationMasterRemovesTheMeeting()
        {
            CommunicationDataAccess access = XmlStore.Open();
            XmlStore.Meeting(access, "M1", XmlStore.FUTURE);
            XmlStore.Meeting(access, "M2", XmlStore.FUTURE);
            // Only the named meeting is removed; M2 stays listed.
            Assert.Equal(0, access.DeleteCommunicationMaster("M1"));
            Assert.Equal(new[] { "M2" }, access.GetCommunicationList().GetRecordValue().Select(r => r[0]));
        }
    }
}
