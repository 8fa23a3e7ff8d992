/*
 * Keeps the application list together with a per-record ServerBootState column so a startup
 * sequence can pick the next application to start. Restore adopts a list and marks every record
 * "0". GetInitialBootAPID returns the first SLAPID whose SLAPType is "0", ServerBootState "0" and
 * ClientBoot "1", or an empty string. SetServerBootStatus writes a state for one SLAPID, so
 * marking it "1" makes the next search skip it.
 */
using System;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
    internal class APInformation
    {
        GenericTable m_tblAPInformaition = new GenericTable();

        public APInformation()
        {
        }

        /// <summary>APLi‚Æ‚µ‚Äì»‚´‚Ìî•ñ‚ğŠÇ—‚·‚éƒNƒ‰ƒX</summary>
        /// <param name="tableList">APList</param>
        /// <returns>int</returns>
        public int Restore(GenericTable tableList)
        {
            // The caller's table object is kept and changed, not copied, so the caller also sees
            // the states written below.
            m_tblAPInformaition = tableList;

            for (int nRecordCount = 0; nRecordCount < m_tblAPInformaition.GetRecordCount(); nRecordCount++)
            {
                // Every record starts at "0", so each eligible application can be returned once by
                // GetInitialBootAPID.
                m_tblAPInformaition.SetRecordValue("0", nRecordCount, "ServerBootState");
            }

            return 0;
        }

        /// <summary>‹N“®‚·‚éAP‚ÌIDî•ñ‚ğæ“¾‚·‚éŠÖ”</summary>
        /// <returns>string</returns>
        public string GetInitialBootAPID()
        {
            string strApId = String.Empty;

            for (int nRecordCount = 0; nRecordCount < m_tblAPInformaition.GetRecordCount(); nRecordCount++)
            {
                strApId = m_tblAPInformaition.GetRecordValue(nRecordCount, "SLAPID");
                string strClientBoot = m_tblAPInformaition.GetRecordValue(nRecordCount, "ClientBoot");
                string strServerBootState = m_tblAPInformaition.GetRecordValue(nRecordCount, "ServerBootState");
                string strSlapType = m_tblAPInformaition.GetRecordValue(nRecordCount, "SLAPType");
                if (strSlapType == "0" && strServerBootState == "0" && strClientBoot == "1")    // SLCancellation–¢‹N“®‚ÉŒ‹‚¹‚é
                {
                    break;
                }
                else
                {
                    // Cleared on a mismatch so that, when no record qualifies, the result is empty
                    // rather than the last record's SLAPID.
                    strApId = String.Empty;
                }
            }
            return strApId;
        }

        public void SetServerBootStatus(string sApid, string sStatus)
        {
            // The row is found by its SLAPID, and the status written there is what
            // GetInitialBootAPID compares with "0".
            int nRow = m_tblAPInformaition.GetRecordPosition("SLAPID", sApid);
            m_tblAPInformaition.SetRecordValue(sStatus, nRow, "ServerBootState");
            return;
        }
    }
}
