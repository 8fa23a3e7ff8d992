/*
 * Checks how CommunicationDataAccess reports failure when it is used wrongly. A call before
 * Initialize throws, an unknown storage type returns a parameter-error code, and every job on an
 * absent meeting signals failure in its own way. An empty meeting ID is a parameter error that
 * names the meeting table as its detail.
 */
using System;
using PELSALIA.Rtc.CommunicationDataAccess;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// Calls that must fail: before Initialize, with an unknown storage type, for an unknown meeting.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void ACallBeforeInitializeThrows()
        {
            // The instance is never initialized, so this pins the failure to a thrown
            // NullReferenceException rather than a returned error code.
            Assert.Throws<NullReferenceException>(() => new CommunicationDataAccess().GetCommunicationList());
        }

        [Fact]
        public void AnUnknownStorageTypeIsAParameterError()
        {
            // Detail 0 means no table is named; both Initialize overloads, with and without a
            // folder, must return this same code for STRAGE_TYPE_DUMMY.
            int expected = CommunicationDataAccess.MakeErrorCode(CommunicationDataAccess.MODULE_CODE, CommunicationDataAccess.TYPE_PARAMETER_ERROR, 0);
            Assert.Equal(expected, new CommunicationDataAccess().Initialize(CommunicationDataAccess.STRAGE_TYPE_DUMMY, "."));
            Assert.Equal(expected, new CommunicationDataAccess().Initialize(CommunicationDataAccess.STRAGE_TYPE_DUMMY));
        }

        [Fact]
        public void AnUnknownMeetingIDFailsEveryJob()
        {
            CommunicationDataAccess access = XmlStore.Open();
            // The store is fresh and holds no meeting "None". Table-returning jobs report failure
            // through GetStatus, GetCommunicationStatus returns a negative number, and the update
            // and end jobs return a nonzero code.
            Assert.NotEqual(0, access.GetCommunicationMaster("None").GetStatus());
            Assert.True(access.GetCommunicationStatus("None") < 0);
            Assert.NotEqual(0, access.UpdateCommunicationStatus("None", "2"));
            Assert.NotEqual(0, access.GetParticipant("None").GetStatus());
            Assert.NotEqual(0, access.GetCommunicationSLAP("None", "").GetStatus());
            Assert.NotEqual(0, access.GetCommunicationInfoXML("None").GetStatus());
            Assert.NotEqual(0, access.EndCommunication("None"));
            // Listing does not fail on an empty store; it returns a table with zero rows.
            Assert.Equal(0, access.GetCommunicationList().GetRecordCount());
        }

        [Fact]
        public void AMissingMeetingIDReportsTheMeetingTable()
        {
            CommunicationDataAccess access = XmlStore.Open();
            // An empty ID is a parameter error, unlike the unknown ID above, and its detail is
            // ERROR_DETAIL_COMMUNICATION_MASTER.
            int expected = CommunicationDataAccess.MakeErrorCode(CommunicationDataAccess.MODULE_CODE, CommunicationDataAccess.TYPE_PARAMETER_ERROR, CommunicationDataAccess.ERROR_DETAIL_COMMUNICATION_MASTER);
            Assert.Equal(expected, access.EndCommunication(""));
        }
    }
}
