/*
 * Keeps a table of strings in memory: one header row of field names, held as the only element of
 * m_FieldName, and records held as string arrays in m_DataTable. Cells are read and written by row
 * and column index, or by field name, which is first looked up in the header to get its column
 * index. ToString writes the header and every record as text in which each count and length is a
 * 10-digit uppercase hex number, and Restore parses that text back into the table. A separate
 * status integer can be set and read, but the table methods never use it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace PELSALIA.Rtc.GenericTableCS
{
	public class GenericTable
	{
		#region private member variables
		/// <summary>
		/// Holds at most one element, the string[] of field names; methods that read index 0 need
		/// it set first by the array constructor or SetFieldName.
		/// </summary>
		private ArrayList m_FieldName;
		/// <summary>
		/// Each element is one record as a string[]; records can differ in length because AddValue
		/// and SetRecordValue grow rows one at a time.
		/// </summary>
		private ArrayList m_DataTable;
		private int status;
		#endregion

		#region public methods

		// constructor
		public GenericTable()
		{
			status = 0;
			this.m_FieldName = new ArrayList();
			this.m_DataTable = new ArrayList(); 
		}

		// constructor
		public GenericTable(string[] fieldName)
		{
			this.m_FieldName = new ArrayList();
			this.m_DataTable = new ArrayList(); 
			// The whole array is stored as one element, so the header is always read back as
			// m_FieldName[0].
			this.m_FieldName.Add(fieldName);
		}

		// status information
		public int GetStatus()
		{
			return status;
		}

		public void SetStatus(int stat)
		{
			status = stat;
		}

		public void ClearStatus()
		{
			status = 0;
		}

		// Value handling function
		public void AddValue(int row, string val)
		{
			// Appends val to the end of an existing row by copying it into an array one cell
			// longer, then putting that array in the row's place; e.g. ["a","b"] becomes
			// ["a","b",val].
			if (row < m_DataTable.Count)
			{
				string[] temp = (string[])m_DataTable[row];
				int sz = temp.Length;
				string[] t = new string[sz+1];
				temp.CopyTo(t, 0);
				t.SetValue(val, sz);
				m_DataTable.RemoveAt(row);
				m_DataTable.Insert(row, t);
			}
			else
			{ // if no entry in row
				// Insert needs row to equal Count here; a larger row makes ArrayList.Insert throw
				// ArgumentOutOfRangeException.
				string[] t = new string[1];
				t.SetValue(val, 0);
				m_DataTable.Insert(row, t);
			}
		}

		// Field handling function
		public void AddField(int row, string field)
		{
			// The row argument is not read; the field is appended to the single header array,
			// which must already exist.
			string[] temp = (string[])m_FieldName[0];
			int sz = temp.Length;
			string[] t = new string[sz+1];
			temp.CopyTo(t, 0);
			t.SetValue(field, sz);
			m_FieldName.RemoveAt(0);
			m_FieldName.Insert(0, t);
		}

		// append new record
		public void AppendRecord(string[] record)
		{
			this.m_DataTable.Add(record);
		}

		public int GetRecordCount()
		{
			return this.m_DataTable.Count;
		}

		public int GetFieldCount()
		{
			string[] temp;
			int size = 0;

			// Returns 0 when no header has been set, where GetFieldName would throw instead.
			if (this.m_FieldName.Count > 0)
			{
				temp = (string[])m_FieldName[0];
				size = temp.GetLength(0);
			}

			return size;
		}

		public string[] GetFieldName()
		{
			return (string[])m_FieldName[0];
		}

		public void SetFieldName(string[] fieldName)
		{
			m_FieldName.Clear();
			this.m_FieldName.Add(fieldName);
		}

		public string GetFieldName(int col)
		{
			string[] temp = (string[])m_FieldName[0];
			return temp[col];
		}

		public int GetRecordPosition(int col, string val)
		{
			int size = m_DataTable.Count;
			for(int row=0; row<size; row++)
			{
				// A null cell in the searched column throws NullReferenceException, unlike the
				// name-based overload, which skips null cells.
				string[] temp = (string[])m_DataTable[row];
				if (temp[col].Equals(val))
				{
					return row;
				}
			}

			// When no row matches this returns -1.
			return -1;
		}

        public int GetRecordPosition(string colName, string val)
        {
            string[] temp = (string[])m_FieldName[0];
            int size = temp.GetLength(0);
            int col = -1;

            // The loop does not stop at a match, so if field names repeat, the last matching
            // column is used.
            for (int i = 0; i < size; i++)
            {
                if (temp[i].Equals(colName))
                {
                    col = i;
                }
            }

            if (col == -1)
            {
                return -1;
            }

            size = m_DataTable.Count;
            for (int row = 0; row < size; row++)
            {
                string[] temp2 = (string[])m_DataTable[row];
                // Null cells are skipped, so rows that SetRecordValue filled only in places can
                // still be searched.
                if (temp2[col] != null && temp2[col].Equals(val))
                {
                    return row;
                }
            }

            return -1;
        }

		public string[][] GetRecordValue()
		{
			int size = m_DataTable.Count;
			string[][] temp = new string[size][];
			for (int i = 0; i < size; i++)
			{
				temp[i] = new string[size];
				// The outer array is new, but the inner arrays are the stored records, so changing
				// them changes the table.
				temp[i] = (string[])m_DataTable[i];
			}

			return temp;
		}

		public string[] GetRecordValue(int row)
		{
			return (string[])m_DataTable[row];
		}

		public string GetRecordValue(int row, int col)
		{
			string[] temp = (string[])m_DataTable[row];
			return temp[col];
		}

		public string GetRecordValue(int row, string colName)
		{
			string[] temp = (string[])m_FieldName[0];
			int size = temp.GetLength(0);
			int col = -1;
			for (int i=0; i<size; i++)
			{
				if (temp[i].Equals(colName))
				{
					col = i;
				}
			}

			if (col == -1)
			{
				return null;
			}

			string[] temp2 = (string[])m_DataTable[row];
			return temp2[col];
		}

		public void SetRecordValue(string val, int row, int col)
		{
			// On an empty table a one-cell row is created so that row 0 exists; any other missing
			// row index throws.
			if (m_DataTable.Count == 0)
			{
				string[] rw = new string[1];
				m_DataTable.Add(rw);
			}

			string[] temp = (string[])m_DataTable[row];
			// Grows the row to exactly col+1 cells and leaves the gap cells null; e.g. a row of
			// length 2 with col 4 becomes length 5, with indexes 2 and 3 null.
			if (temp.Length <= col)
			{
				string[] t = new string[col+1];
				temp.CopyTo(t, 0);
				t.SetValue(val, col);
				m_DataTable.RemoveAt(row);
				m_DataTable.Insert(row, t);
			}
			else
			{
				temp.SetValue(val, col);
				m_DataTable.RemoveAt(row);
				m_DataTable.Insert(row, temp);
			}
		}

		public void SetRecordValue(string val, int row, string colName)
		{
			string[] temp = (string[])m_FieldName[0];
			int size = temp.GetLength(0);
			int col = -1;
			for (int i=0; i<size; i++)
			{
				if (temp[i].Equals(colName))
				{
					col = i;
				}
			}

			// An unknown column name leaves the table unchanged.
			if (col == -1)
			{
				return ;
			}


			if (m_DataTable.Count == 0)
			{
				string[] rw = new string[1];
				m_DataTable.Add(rw);
			}

			string[] temp2 = (string[])m_DataTable[row];
			if (temp2.Length <= col)
			{
				string[] t = new string[col+1];
				temp2.CopyTo(t, 0);
				t.SetValue(val, col);
				m_DataTable.RemoveAt(row);
				m_DataTable.Insert(row, t);
			}
			else
			{
				temp2.SetValue(val, col);
				m_DataTable.RemoveAt(row);
				m_DataTable.Insert(row, temp2);
			}
		}

		public void DropTable()
		{
			this.m_DataTable.Clear();
		}

		public void DeleteRecord(int row)
		{
			this.m_DataTable.RemoveAt(row);
		}

        /// <summary>
        /// Example: fields ["id"] and one record ["7"] give "0000000003" + "0000000001" +
        /// "0000000002id" + "00000000017". Every record needs at least as many non-null cells as
        /// there are fields, and cells past the field count are not written.
        /// </summary>
        public override string ToString()
        {
            int count = 0;
            StringBuilder strTbl = new StringBuilder();
            int maxRow = GetRecordCount();
            int maxCol = GetFieldCount();

            // calculate the number of fields + (number of records * number of fields)
            strTbl.Append(String.Format("{0:X10}",maxCol));
            count++;
            for (int i=0; i<maxCol; i++)
            {
                string strFld = GetFieldName(i);
                strTbl.Append(String.Format("{0:X10}", strFld.Length));
                strTbl.Append(strFld);
                count++;
            }
            for (int i=0; i<maxRow; i++)
            {
                for (int j=0; j<maxCol; j++)
                {
                    string strVal = GetRecordValue(i, j);
                    strTbl.Append(String.Format("{0:X10}", strVal.Length));
                    strTbl.Append(strVal);
                    count++;
                }
            }

            // The total is known only after the body is built, so it is put in front of the body
            // at the end.
            string strResult = String.Format("{0:X10}", count);
            strResult += strTbl.ToString();

            return strResult;
        }

        /// <summary>
        /// Null or empty input returns 0 and leaves the table as it is; any other input drops all
        /// records before parsing, so a FormatException part way leaves the new field names and
        /// only the records read so far.
        /// </summary>
        public int Restore(string strTbl)
        {
            if (strTbl == null || strTbl == "")
            {
                return 0;
            }

            int stride = 10;
            string strMetric;
            int currStr = 0;
            // currStr counts the elements read so far, the field count included, and is compared
            // with the stored total to know when to stop reading records.
            int currPos = 0;

            StringBuilder strTable = new StringBuilder(strTbl);

            // remove the records in the table
            DropTable();

/*
  calculate the number of fields + (number of records * number of fields)
*/
            // number of elements to process
            strMetric = strTable.ToString(currPos, stride);
            currPos += stride;
            int strElements = Int32.Parse(strMetric, NumberStyles.HexNumber);

            // number of fields
            strMetric = strTable.ToString(currPos, stride);
            currStr++;
            currPos += stride;
            int maxCol = Int32.Parse(strMetric, NumberStyles.HexNumber);
            // Each field needs at least a 10-character length prefix, so a field count larger than
            // the remaining characters divided by 10 cannot fit.
            if (maxCol < 0 || maxCol > (strTable.Length - currPos) / stride)
            {
                throw new FormatException("Invalid number of fields.");
            }

            // field names
            string[] strFldName;
            strFldName = new string[maxCol];
            for (int i=0; i<maxCol; i++)
            {
                strMetric = strTable.ToString(currPos, stride);
                currPos += stride;
                int strLength = Int32.Parse(strMetric, NumberStyles.HexNumber);
                // Checking the length first keeps the substring inside the text, so bad input
                // raises FormatException instead of ArgumentOutOfRangeException.
                if (strLength < 0 || strLength > strTable.Length - currPos)
                {
                    throw new FormatException("Invalid field length.");
                }
                
                strMetric = strTable.ToString(currPos, strLength);
                currStr++;
                currPos += strLength;
                strFldName[i] = strMetric;
            }
            this.SetFieldName(strFldName);

            // records
            while (maxCol > 0 && currStr < strElements)
            {
                string[] strRecord;
                strRecord = new string[maxCol];

                for (int i=0; i<maxCol; i++)
                {
                    strMetric = strTable.ToString(currPos, stride);
                    currPos += stride;
                    int strLength = Int32.Parse(strMetric, NumberStyles.HexNumber);
                    if (strLength < 0 || strLength > strTable.Length - currPos)
                    {
                        throw new FormatException("Invalid value length.");
                    }

                    strMetric = strTable.ToString(currPos, strLength);
                    currStr++;
                    currPos += strLength;
                    strRecord[i] = strMetric;
                }
                this.AppendRecord(strRecord);
            }

            return 0;
        }
		#endregion
	}
}
