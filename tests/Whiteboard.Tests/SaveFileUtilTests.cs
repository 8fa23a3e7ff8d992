using System;
using System.Windows.Forms;
using CALTETIX.Softphone.DataMeeting.Whiteboard;
using Xunit;

namespace Whiteboard.Tests
{
    [Collection("Message file")]
    public class SaveFileUtilTests
    {
        private static SaveFileDialog Offer(string attribute, DocumentType type, string baseDocument)
        {
            MessageUtilTests.ReadShippedMessages();
            DocumentInfo docInfo = new DocumentInfo("g1", "d1", "minutes", attribute, 2, "u1", baseDocument);
            docInfo.Type = type;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = "/tmp";
            SaveFileUtil.SetSaveFileFilter(docInfo, ref dialog);
            return dialog;
        }

        [Theory]
        [InlineData("whiteboard", DocumentType.Unknown, "", "minutes.ppt", "PowerPoint Presentation(*.ppt)|*.ppt||")]
        [InlineData("share", DocumentType.PowerPoint, @"C:\docs\plan.pptx", "minutes.pptx", "PowerPoint Presentation(*.pptx)|*.pptx||")]
        [InlineData("share", DocumentType.Word, @"C:\docs\report.doc", "minutes.doc", "Word Document(*.doc)|*.doc||")]
        public void OffersNameAndFilterOfTheDocumentType(string attribute, DocumentType type, string baseDocument, string fileName, string filter)
        {
            SaveFileDialog dialog = Offer(attribute, type, baseDocument);
            Assert.Equal(fileName, dialog.FileName);
            Assert.Equal(filter, dialog.Filter);
            Assert.Equal(fileName.Substring(fileName.IndexOf('.') + 1), dialog.DefaultExt);
        }

        [Fact]
        public void OtherDocumentTypesCannotBeSaved()
        {
            Assert.Throws<InvalidOperationException>(() => Offer("share", DocumentType.PDF, "a.pdf"));
        }
    }
}
