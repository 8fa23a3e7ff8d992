/*
 * Gives each test a CommunicationDataAccess on the XML back end in its own new temporary folder,
 * seeded with the SLAPMaster.xml catalogue. Meeting then adds a meeting with a fixed start and two
 * known participants, which other tests rely on.
 */
using System;
using System.IO;
using PELSALIA.Rtc.CommunicationDataAccess;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// CommunicationDataAccess on the XML back end, in a fresh folder holding the shipped catalogue.
    /// </summary>
    internal static class XmlStore
    {
        /// <summary>
        /// Meeting always starts at 10:00 on 2025/01/07. PAST ends one hour later, so it passes the
        /// start-before-end check and is already over, while FUTURE is not.
        /// </summary>
        public const string FUTURE = "20991231235959";
        public const string PAST = "20250107110000";

        public static CommunicationDataAccess Open(out string folder)
        {
            // A random name under the temp path keeps every call's store apart.
            folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // SLAPMaster.xml must sit in the test binary folder, or the copy throws before
            // Initialize runs.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SLAPMaster.xml"), Path.Combine(folder, "SLAPMaster.xml"));
            CommunicationDataAccess access = new CommunicationDataAccess();
            Assert.Equal(0, access.Initialize(CommunicationDataAccess.STRAGE_TYPE_XML, folder));
            return access;
        }

        public static CommunicationDataAccess Open()
        {
            string folder;
            return Open(out folder);
        }

        /// <summary>Creates meeting id, ending at end (yyyyMMddHHmmss), with two participants.</summary>
        public static void Meeting(CommunicationDataAccess access, string id, string end)
        {
            // The fixed start must stay before any end passed in. user1 "Alice" and user2 "Bob"
            // are the names other tests assert on.
            Assert.Equal(0, access.UpdateCommunicationMaster(id, "Meeting " + id, "20250107100000", end, "1"));
            Assert.Equal(0, access.UpdateParticipant(id, "user1", "Alice"));
            Assert.Equal(0, access.UpdateParticipant(id, "user2", "Bob"));
        }
    }
}
