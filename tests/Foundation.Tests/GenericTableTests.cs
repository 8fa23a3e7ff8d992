/*
 * Checks that a GenericTable survives the ToString and Restore round trip with its field names,
 * row count and an empty value. It also checks the lookups that return -1 or null when a value or
 * field is not found.
 */
using PELSALIA.Rtc.GenericTableCS;
using Xunit;

namespace Foundation.Tests
{
    public class GenericTableTests
    {
        [Fact]
        public void TextFormRoundTripsAndLooksUpByName()
        {
            GenericTable table = new GenericTable(new string[] { "UserID", "Name" });
            table.AppendRecord(new string[] { "1001", "Alice" });
            // The empty name must survive the round trip as an empty string.
            table.AppendRecord(new string[] { "1002", "" });

            GenericTable copy = new GenericTable();
            Assert.Equal(0, copy.Restore(table.ToString()));

            Assert.Equal(new string[] { "UserID", "Name" }, copy.GetFieldName());
            Assert.Equal(2, copy.GetRecordCount());
            Assert.Equal("Alice", copy.GetRecordValue(0, "Name"));
            Assert.Equal("", copy.GetRecordValue(1, "Name"));
            // GetRecordPosition returns the row index of a matching value, found by field name or
            // by index. A value or field that is not found gives -1, and an unknown field also
            // gives null from GetRecordValue.
            Assert.Equal(1, copy.GetRecordPosition("UserID", "1002"));
            Assert.Equal(-1, copy.GetRecordPosition("UserID", "9999"));
            Assert.Equal(-1, copy.GetRecordPosition(0, "9999"));
            Assert.Equal(-1, copy.GetRecordPosition("Missing", "1001"));
            Assert.Null(copy.GetRecordValue(0, "Missing"));
        }
    }
}
