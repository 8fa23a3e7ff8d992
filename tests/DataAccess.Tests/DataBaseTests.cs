/*
 * Integration tests for CommunicationDataAccess on the database back end. Each test empties the
 * meeting tables with raw SQL, using the connection read from communicationdataaccess.dll.config,
 * and initializes a fresh access object. Tests build meetings through Meeting and then check the
 * statuses, lists and deletions that come back. They expect 0 from a successful update or
 * GetStatus and a non-zero value on failure. The Database collection keeps these tests from
 * running alongside each other, because they share the tables and the config file, which one test
 * rewrites.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using CALTETIX.Softphone.DataMeeting.Common;
using PELSALIA.Rtc.CommunicationDataAccess;
using PELSALIA.Rtc.GenericTableCS;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// The database, the settings file naming it and the SQL Server stand-in, used by one test at a
    /// time, apart from the XML tests.
    /// </summary>
    [CollectionDefinition("Database", DisableParallelization = true)]
    public class DatabaseCollection
    {
    }

    /// <summary>
    /// CommunicationDataAccess on the database back end: PostgreSQL (set up by .ci/postgres.sh)
    /// through the SQL Server stand-in, with the meeting tables emptied before and after each test.
    /// </summary>
    [Collection("Database")]
    public class DataBaseTests : IDisposable
    {
        /// <summary>
        /// EmptyMeetingTables reads its connection settings from this file, and
        /// ADeadDatabaseGivesErrorsNotSuccess rewrites it for a single Initialize call.
        /// </summary>
        private static readonly string CONFIG = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "communicationdataaccess.dll.config");

        /// <summary>
        /// xUnit creates a new instance of the class for every test, so each test gets its own
        /// access object, initialized in the constructor.
        /// </summary>
        private readonly CommunicationDataAccess access = new CommunicationDataAccess();

        public DataBaseTests()
        {
            // Emptying before the test means it never sees rows left by an earlier failed run;
            // Dispose empties the tables again afterwards.
            EmptyMeetingTables();
            Assert.Equal(0, access.Initialize(CommunicationDataAccess.STRAGE_TYPE_DB));
        }

        public void Dispose()
        {
            EmptyMeetingTables();
        }

        private static void EmptyMeetingTables()
        {
            // db holds Server, Database, UserID, Password and Provider, in that order. Provider is
            // the invariant name that DbProviderFactories looks up.
            string[] db = new ReadXML(CONFIG, false).GetXMLMultiData("MSSQLServer", new[] { "Server", "Database", "UserID", "Password", "Provider" });
            using (DbConnection conn = DbProviderFactories.GetFactory(db[4]).CreateConnection())
            {
                conn.ConnectionString = "Server=" + db[0] + ";Database=" + db[1] + ";UID=" + db[2] + ";PWD=" + db[3];
                conn.Open();
                DbCommand empty = conn.CreateCommand();
                // SLAPMaster is not among these tables, so the catalogue test has to remove its
                // own 9001 entry itself.
                empty.CommandText = "DELETE FROM CommunicationInfo DELETE FROM Participant DELETE FROM CommunicationSLAP DELETE FROM UsersRights DELETE FROM OperationRights";
                empty.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gives one field's values over all rows, sorted, so that assertions do not depend on the
        /// order in which the store returns rows.
        /// </summary>
        private static string[] Column(GenericTable table, string field)
        {
            return Enumerable.Range(0, table.GetRecordCount()).Select(r => table.GetRecordValue(r, field)).OrderBy(v => v).ToArray();
        }

        /// <summary>
        /// Creates the meeting with start 20250107100000, the given end and fifth argument "1",
        /// plus participants user1/Alice and user2/Bob. The end is XmlStore.FUTURE or
        /// XmlStore.PAST, which steers the end-time status rules one way or the other.
        /// </summary>
        private void Meeting(string id, string end)
        {
            Assert.Equal(0, access.UpdateCommunicationMaster(id, "Meeting " + id, "20250107100000", end, "1"));
            Assert.Equal(0, access.UpdateParticipant(id, "user1", "Alice"));
            Assert.Equal(0, access.UpdateParticipant(id, "user2", "Bob"));
        }

        [Fact]
        public void MeetingsAreCreatedUpdatedAndListed()
        {
            Meeting("M1", XmlStore.FUTURE);
            Meeting("M2", XmlStore.FUTURE);
            // Dates given as yyyy/MM/dd HH:mm:ss are stored in the 14-digit form: 2025/01/07
            // 12:30:15 comes back as 20250107123015.
            Assert.Equal(0, access.UpdateCommunicationMaster("M1", "Renamed", "2025/01/07 10:00:00", "2025/01/07 12:30:15", "2"));
            // Renaming leaves the two trailing fields, "1" and "0", as they were.
            Assert.Equal(new[] { "M1", "Renamed", "20250107100000", "20250107123015", "2", "1", "0" }, access.GetCommunicationMaster("M1").GetRecordValue(0));
            Assert.Equal(new[] { "M1", "M2" }, Column(access.GetCommunicationList(), "CommunicationID"));
        }

        [Fact]
        public void ChangingTheEndReopensOrEndsAMeetingButNotOneInStatus5()
        {
            Meeting("M1", XmlStore.PAST);
            Assert.Equal(0, access.EndCommunication("M1"));
            Assert.Equal(6, access.GetCommunicationStatus("M1"));
            // A meeting ended with a past end has status 6. Moving its end into the future reopens
            // it as 7, and moving the end back gives 6 again.
            Assert.Equal(0, access.UpdateCommunicationMaster("M1", "Meeting M1", "20250107100000", XmlStore.FUTURE, "1"));
            Assert.Equal(7, access.GetCommunicationStatus("M1"));
            Assert.Equal(0, access.UpdateCommunicationMaster("M1", "Meeting M1", "20250107100000", XmlStore.PAST, "1"));
            Assert.Equal(6, access.GetCommunicationStatus("M1"));

            // Once the status is 5, UpdateCommunicationMaster must refuse the change and keep the
            // old name.
            Assert.Equal(0, access.UpdateCommunicationStatus("M1", "5"));
            Assert.NotEqual(0, access.UpdateCommunicationMaster("M1", "Renamed", "20250107100000", XmlStore.FUTURE, "1"));
            Assert.Equal("Meeting M1", access.GetCommunicationMaster("M1").GetRecordValue(0, "CommunicationName"));
        }

        [Fact]
        public void StoresStatusAndErrorStatus()
        {
            Meeting("M1", XmlStore.FUTURE);
            Assert.Equal(1, access.GetCommunicationStatus("M1"));
            Assert.Equal(0, access.UpdateCommunicationStatus("M1", "3"));
            Assert.Equal(0, access.UpdateErrorStatus("M1", "4"));
            Assert.Equal(3, access.GetCommunicationStatus("M1"));
            Assert.Equal(4, access.GetErrorStatus("M1"));
            // An unknown meeting ID must give an error rather than a silent success.
            Assert.NotEqual(0, access.UpdateCommunicationStatus("None", "3"));
        }

        [Fact]
        public void ListsTheMeetingsOfAParticipantByStatus()
        {
            Meeting("M1", XmlStore.FUTURE);
            Meeting("M2", XmlStore.FUTURE);
            Meeting("M3", XmlStore.FUTURE);
            Assert.Equal(0, access.UpdateCommunicationMaster("M4", "Other", "20250107100000", XmlStore.FUTURE, "1"));
            Assert.Equal(0, access.UpdateCommunicationStatus("M2", "2"));
            Assert.Equal(0, access.UpdateCommunicationStatus("M3", "6"));

            // An empty status selects every meeting user2 takes part in, whatever its status. M4
            // has no participants and so never appears.
            Assert.Equal(new[] { "M1", "M2", "M3" }, Column(access.GetCommunicationMaster("user2", ""), "CommunicationID"));
            Assert.Equal(new[] { "M2" }, Column(access.GetCommunicationMaster("user2", "2"), "CommunicationID"));
            GenericTable available = access.GetAvailableCommunicationList("user1");
            // M3, at status 6, must be missing from the available list, while statuses 1 and 2
            // stay. The values here are read by column index 0.
            Assert.Equal(new[] { "M1", "M2" }, Enumerable.Range(0, available.GetRecordCount()).Select(r => available.GetRecordValue(r, 0)).OrderBy(v => v));
        }

        [Fact]
        public void EndCommunicationEndsOrCutsShortByTheEndTime()
        {
            // Over ends in the past and Early in the future, so ending them gives 6 and 7, the
            // same numbers as in the reopen test.
            Meeting("Over", XmlStore.PAST);
            Meeting("Early", XmlStore.FUTURE);
            Assert.Equal(0, access.EndCommunication("Over"));
            Assert.Equal(0, access.EndCommunication("Early"));
            Assert.Equal(6, access.GetCommunicationStatus("Over"));
            Assert.Equal(7, access.GetCommunicationStatus("Early"));
            Assert.NotEqual(0, access.EndCommunication("None"));
        }

        [Fact]
        public void InitializeCommunicationStatusMarksOnlyRunningMeetings()
        {
            Meeting("New", XmlStore.FUTURE);
            Meeting("Running", XmlStore.FUTURE);
            Meeting("Ended", XmlStore.FUTURE);
            Assert.Equal(0, access.UpdateCommunicationStatus("Running", "2"));
            Assert.Equal(0, access.UpdateCommunicationStatus("Ended", "6"));
            // Only a meeting at status 2 is rewritten, to 7; statuses 1 and 6 stay as they are.
            Assert.Equal(0, access.InitializeCommunicationStatus());
            Assert.Equal(1, access.GetCommunicationStatus("New"));
            Assert.Equal(7, access.GetCommunicationStatus("Running"));
            Assert.Equal(6, access.GetCommunicationStatus("Ended"));
        }

        [Fact]
        public void DefinitionReadsIntoRtcTable()
        {
            Meeting("M1", XmlStore.FUTURE);
            // Adds InnerSLAPID 1 with SLAPID 1001, so the definition holds exactly one application
            // entry.
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "1", "1001", "1", "2"));
            GenericTable definition = access.GetCommunicationInfoXML("M1");
            Assert.Equal(0, definition.GetStatus());

            // The single cell holds an RtcTable XML document. Its Items mix meeting info,
            // participants and applications, which OfType separates.
            RtcTable table = (RtcTable)SerializableData.Desirialize(definition.GetRecordValue(0, 0), typeof(RtcTable));
            RtcTableCommunicationInfo info = table.Items.OfType<RtcTableCommunicationInfo>().Single();
            Assert.Equal(new[] { "M1", "20250107100000", XmlStore.FUTURE }, new[] { info.CommunicationID, info.StartDateTime, info.EndDateTime });
            Assert.Equal(new[] { "user1", "user2" }, table.Items.OfType<RtcTableParticipant>().Select(p => p.UserID).OrderBy(v => v));
            Assert.Equal("1001", table.Items.OfType<RtcTableCommunicationSLAP>().Single().SLAPID);
        }

        [Fact]
        public void DeleteCommunicationMasterRemovesTheMeetingAndItsParts()
        {
            Meeting("M1", XmlStore.FUTURE);
            Meeting("M2", XmlStore.FUTURE);
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "1", "1001", "1", "2"));
            Assert.Equal(0, access.UpdateUsersRights("M1", "user1", "1"));
            Assert.Equal(0, access.UpdateOperationRights("M1", "2", "1"));
            // Deleting the meeting must also remove its participants, applications, user rights
            // and operation rights while M2 survives. A second delete finds nothing and must fail.
            Assert.Equal(0, access.DeleteCommunicationMaster("M1"));
            Assert.Equal(new[] { "M2" }, Column(access.GetCommunicationList(), "CommunicationID"));
            Assert.Equal(0, access.GetParticipant("M1").GetRecordCount());
            Assert.Equal(0, access.GetCommunicationSLAP("M1", "").GetRecordCount());
            Assert.Equal(0, access.GetUsersRights("M1", "user1").GetRecordCount());
            Assert.Equal(0, access.GetOperationRights("M1").GetRecordCount());
            Assert.NotEqual(0, access.DeleteCommunicationMaster("M1"));
        }

        [Fact]
        public void ParticipantsAndApplicationsAreAddedUpdatedAndDeleted()
        {
            Meeting("M1", XmlStore.FUTURE);
            // Updating an existing participant renames it rather than adding a row. Deleting the
            // same participant twice fails the second time.
            Assert.Equal(0, access.UpdateParticipant("M1", "user2", "Robert"));
            Assert.Equal(new[] { "Alice", "Robert" }, Column(access.GetParticipant("M1"), "UserName"));
            Assert.Equal(0, access.DeleteParticipant("M1", "user1"));
            Assert.NotEqual(0, access.DeleteParticipant("M1", "user1"));
            Assert.Equal(new[] { "user2" }, Column(access.GetParticipant("M1"), "UserID"));

            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "1", "1001", "1", "2"));
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "2", "1002", "1", "3"));
            // Repeating InnerSLAPID 2 overwrites its row, so only 1003, "0", "4" remain for it.
            Assert.Equal(0, access.UpdateCommunicationSLAP("M1", "2", "1003", "0", "4"));
            Assert.Equal(new[] { "M1", "2", "1003", "0", "4" }, access.GetCommunicationSLAP("M1", "2").GetRecordValue(0));
            Assert.Equal(0, access.DeleteCommunicationSLAP("M1", "1"));
            Assert.Equal(new[] { "2" }, Column(access.GetCommunicationSLAP("M1", ""), "InnerSLAPID"));
        }

        [Fact]
        public void AWriteOrDeleteWithABlankKeyTouchesNoOtherRow()
        {
            Meeting("M1", XmlStore.FUTURE);
            // Writes and deletes go straight to DataBaseAccess with blank key fields. Both must
            // fail, and Alice and Bob must survive, so a blank key matches no row.
            DataBaseAccess db = new DataBaseAccess();
            Assert.Equal(0, db.Initialize());
            GenericTable blankUser = new GenericTable(CommunicationDataAccess.PARTICIPANT_FIELD_UPDATE);
            blankUser.AppendRecord(new[] { "M1", "", "Nobody" });
            Assert.NotEqual(0, db.Write(CommunicationDataAccess.PARTICIPANT, blankUser));
            GenericTable blankKeys = new GenericTable(CommunicationDataAccess.FIELD_COMMUNICATIONID_USERID);
            blankKeys.AppendRecord(new[] { "", "" });
            Assert.NotEqual(0, db.Delete(CommunicationDataAccess.PARTICIPANT, blankKeys));
            Assert.Equal(new[] { "Alice", "Bob" }, Column(access.GetParticipant("M1"), "UserName"));
        }

        [Fact]
        public void SelectReadsDecimalBigintAndBitColumns()
        {
            MSSqlDB sql = new MSSqlDB();
            Assert.Equal(0, sql.Initalize());
            // Only the first two columns are compared: decimal 1.5 must read back as "1.5" and
            // bigint 2 as "2". The bit column only has to be read without GetStatus turning
            // non-zero.
            GenericTable row = sql.Select("SELECT CAST(1.5 AS decimal(3,1)), CAST(2 AS bigint), CAST(1 AS bit)");
            Assert.Equal(0, row.GetStatus());
            Assert.Equal(new[] { "1.5", "2" }, row.GetRecordValue(0).Take(2));
        }

        [Fact]
        public void RightsAreAddedUpdatedAndDeleted()
        {
            Meeting("M1", XmlStore.FUTURE);
            Assert.Equal(0, access.UpdateUsersRights("M1", "user1", "1"));
            // The second call replaces user1's right with 3 instead of adding a row.
            Assert.Equal(0, access.UpdateUsersRights("M1", "user1", "3"));
            Assert.Equal(new[] { "M1", "user1", "3" }, access.GetUsersRights("M1", "user1").GetRecordValue(0));
            // Here an empty user ID deletes the rights of every user in M1.
            Assert.Equal(0, access.DeleteUsersRights("M1", ""));
            Assert.Equal(0, access.GetUsersRights("M1", "user1").GetRecordCount());

            Assert.Equal(0, access.UpdateOperationRights("M1", "2", "1"));
            Assert.Equal(0, access.UpdateOperationRights("M1", "4", ""));
            // The empty value given for operation 4 must come back as an empty string.
            Assert.Equal(new[] { "M1", "4", "" }, access.GetOperationRights("M1").GetRecordValue(0));
            Assert.Equal(0, access.DeleteOperationRights("M1"));
            Assert.Equal(0, access.GetOperationRights("M1").GetRecordCount());
        }

        [Fact]
        public void TheCatalogueHoldsTheShippedEntriesAndTakesNewOnes()
        {
            // Clears any 9001 entry left by an earlier run, since EmptyMeetingTables leaves the
            // catalogue alone. The result is not checked because the entry may not exist.
            access.DeleteSLAPMaster("9001");
            // Entries 1001 to 1003 come with the database setup and must remain.
            Assert.Equal(new[] { "1001", "1002", "1003" }, Column(access.GetSLAPMaster(), "SLAPID"));
            Assert.Equal("FileTransfer", access.GetSLAPMaster("1002").GetRecordValue(0, "SLAPName"));

            Assert.Equal(0, access.UpdateSLAPMaster("9001", "Whiteboard", "0", "", "Whiteboard"));
            Assert.Equal(0, access.UpdateSLAPMaster("9001", "Board", "1", "", "Whiteboard"));
            Assert.Equal(new[] { "9001", "Board", "1", "", "Whiteboard" }, access.GetSLAPMaster("9001").GetRecordValue(0));
            Assert.Equal(0, access.DeleteSLAPMaster("9001"));
            Assert.Equal(0, access.GetSLAPMaster("9001").GetRecordCount());
        }

        [Fact]
        public void ADeadDatabaseGivesErrorsNotSuccess()
        {
            Meeting("M1", XmlStore.FUTURE);
            string shipped = File.ReadAllText(CONFIG);
            // Adding Port 1 to the connection settings makes the database unreachable for the
            // access object. Initialize still reports 0, so the failure only shows once the
            // database is used.
            File.WriteAllText(CONFIG, shipped.Replace("</Password>", "</Password><Port>1</Port>"));
            try
            {
                Assert.Equal(0, access.Initialize(CommunicationDataAccess.STRAGE_TYPE_DB));
            }
            finally
            {
                // The file is restored in finally, so that Dispose's EmptyMeetingTables and later
                // tests read the working settings.
                File.WriteAllText(CONFIG, shipped);
            }
            Assert.NotEqual(0, access.GetCommunicationList().GetStatus());
            Assert.NotEqual(0, access.GetCommunicationInfoXML("M1").GetStatus());
            // Status reads report failure as a negative number rather than through a status field.
            Assert.True(access.GetCommunicationStatus("M1") < 0);
            Assert.NotEqual(0, access.UpdateParticipant("M1", "user3", "Carol"));
            Assert.NotEqual(0, access.DeleteCommunicationMaster("M1"));
        }
    }
}
