/*
 * Holds a serializable reference to one page: a GId, a document ID and a page number. The default
 * constructor chains to empty strings and page 0. The copy constructor copies all three fields,
 * and ToString formats them in brackets.
 */
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
    public class PageInfo : SerializableData
    {
        public string GId = string.Empty;
        public string DocId = string.Empty;
        public int PageNum;
        public PageInfo() : this(string.Empty, string.Empty, 0) { }
        public PageInfo(string gId, string docId, int pageNum)
        {
            this.GId = gId;
            this.DocId = docId;
            this.PageNum = pageNum;
        }
        public PageInfo(PageInfo pageInfo)
        {
            this.GId = pageInfo.GId;
            this.DocId = pageInfo.DocId;
            this.PageNum = pageInfo.PageNum;
        }

        public override string ToString()
        {
            return string.Format("GID[{0}] DocID[{1}] PageNum[{2}]", GId, DocId, PageNum);
        }
    }
}
