using System.IO;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
    /// <summary>
    /// One save request: target path, the document to save and its cache entries, which start as an
    /// empty array.
    /// </summary>
    public class SaveDocumentInfo
    {
        public string FileName = string.Empty;
        public DocumentInfo SaveDocInfo;
        public CacheInfo[] CacheList = new CacheInfo[0];
        public override string ToString()
        {
            // Shows the absolute form of the target path, or nothing while no path is set.
            if (string.IsNullOrEmpty(FileName))
            {
                return string.Empty;
            }
            FileInfo fileInfo = new FileInfo(FileName);
            return fileInfo.FullName;
        }
    }

}
