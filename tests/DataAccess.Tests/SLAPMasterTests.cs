/*
 * Tests the application catalogue kept in SLAPMaster.xml inside the store folder. It covers
 * reading the shipped entries, adding and updating entries with writes that reach the file,
 * creating the file on the first update after it is removed, and deleting every entry that shares
 * an ID.
 */
using System.IO;
using System.Linq;
using PELSALIA.Rtc.CommunicationDataAccess;
using PELSALIA.Rtc.GenericTableCS;
using Xunit;

namespace DataAccess.Tests
{
    /// <summary>
    /// The application catalogue (SLAPMaster.xml in the XML folder) on the XML back end.
    /// </summary>
    public class SLAPMasterTests
    {
        [Fact]
        public void ShippedCatalogueHoldsChatFileTransferAndVideo()
        {
            // The catalogue copied by XmlStore.Open lists three entries in ID order, and lookup by
            // ID returns that entry's row.
            CommunicationDataAccess access = XmlStore.Open();
            GenericTable all = access.GetSLAPMaster();
            Assert.Equal(new[] { "1001", "1002", "1003" }, all.GetRecordValue().Select(r => r[0]));
            Assert.Equal("FileTransfer", access.GetSLAPMaster("1002").GetRecordValue(0, "SLAPName"));
        }

        [Fact]
        public void EntriesAreAddedAndUpdatedInTheFolder()
        {
            string folder;
            CommunicationDataAccess access = XmlStore.Open(out folder);
            // A new ID is added and an existing ID is updated in place. Both reach SLAPMaster.xml
            // on disk, and the five values come back in the order given.
            Assert.Equal(0, access.UpdateSLAPMaster("1004", "Whiteboard", "0", "", "Whiteboard"));
            Assert.Equal(0, access.UpdateSLAPMaster("1001", "Talk", "1", "", "Chat"));
            Assert.Equal(new[] { "1004", "Whiteboard", "0", "", "Whiteboard" }, access.GetSLAPMaster("1004").GetRecordValue(0));
            Assert.Equal("Talk", access.GetSLAPMaster("1001").GetRecordValue(0, "SLAPName"));
            Assert.Contains("Whiteboard", File.ReadAllText(Path.Combine(folder, "SLAPMaster.xml")));
        }

        [Fact]
        public void AFirstEntryCreatesTheCatalogue()
        {
            string folder;
            CommunicationDataAccess access = XmlStore.Open(out folder);
            // With the file gone, a read fails with a nonzero status, but the first update creates
            // the file holding only its one entry.
            File.Delete(Path.Combine(folder, "SLAPMaster.xml"));
            Assert.NotEqual(0, access.GetSLAPMaster().GetStatus());
            Assert.Equal(0, access.UpdateSLAPMaster("1001", "Chat", "1", "", "Chat"));
            Assert.Equal(1, access.GetSLAPMaster().GetRecordCount());
        }

        [Fact]
        public void DeleteRemovesEveryEntryOfTheID()
        {
            string folder;
            CommunicationDataAccess access = XmlStore.Open(out folder);
            // The file is written by hand so that ID 1001 appears twice. Delete must remove both
            // copies and keep 1002.
            string twice = "<SLAPMaster><SLAP><SLAPID>1001</SLAPID></SLAP><SLAP><SLAPID>1001</SLAPID></SLAP><SLAP><SLAPID>1002</SLAPID></SLAP></SLAPMaster>";
            File.WriteAllText(Path.Combine(folder, "SLAPMaster.xml"), twice);
            Assert.Equal(0, access.DeleteSLAPMaster("1001"));
            Assert.Equal(0, access.GetSLAPMaster("1001").GetRecordCount());
            Assert.Contains("<SLAPID>1002</SLAPID>", File.ReadAllText(Path.Combine(folder, "SLAPMaster.xml")));
        }
    }
}
