/*
 * Holds one initialization request that arrives as GenericTable text and exposes its fields.
 * SetData must succeed before any getter is used: it restores the table from the text and rejects
 * text that yields no records. Every getter reads a named field of record 0 only, so further
 * records are ignored. String getters return the stored text as is, and numeric getters convert it
 * with Convert.ToUInt32. Dispose drops the table, after which every method throws
 * NullReferenceException.
 */
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcApSdk
{
    /// <summary>SVからSLAPKernelへの初期化要求の情報を格納する親クラスです。</summary>
    public class SvInitialData : System.IDisposable
    {
        /// <summary>
        /// Field names the getters look up in record 0 of the restored table.
        /// </summary>
        public const string FLD_SVSLAPINITDATARSP_MCUADDR = "MCUADDR";
        public const string FLD_SVSLAPINITDATARSP_MCUPORT = "MCUPort";
        public const string FLD_SVSLAPINITDATARSP_MEETINGID = "MEETINGID";
        public const string FLD_SVSLAPINITDATARSP_SERVERID = "ServerID";
        public const string FLD_SVSLAPINITDATARSP_MEDIA = "Media";
        public const string FLD_SVSLAPINITDATARSP_CHANNELID = "ChannelID";
        public const string FLD_SVSLAPINITDATARSP_PROXY = "Proxy";
        public const string FLD_SVSLAPINITDATARSP_PROTOCOL = "Protocol";
        public const string FLD_SVSLAPINITDATARSP_TIMEOUT = "Timeout";

        /// <summary>
        /// Filled by SetData; the getters assume SetData returned 0 first.
        /// </summary>
        private GenericTable _genericTable;

        /// <summary>コンストラクタです。</summary>
        public SvInitialData()
        {
            _genericTable = new GenericTable();
        }
        /// <summary>Disposeメソッドです。</summary>
        public void Dispose()
        {
            // Only the reference is dropped; any later SetData or getter call throws
            // NullReferenceException.
            _genericTable = null;
        }
        /// <summary><para>メッセージから初期化要求情報をセットします。</para></summary>
        /// <param name="genericTableString">SL受信メッセージ（テキスト）</param>
        /// <returns>0: 成功　-1: 失敗</returns>
        public int SetData(string genericTableString)
        {
            // A nonzero result from Restore is returned unchanged; only a successful restore is
            // checked further.
            int ret = _genericTable.Restore(genericTableString);
            if (0 == ret)
            {
                // レコードが1つも入っていない場合 → -1
                if (0 == _genericTable.GetRecordCount())
                {
                    // Text that parses but holds no records is treated as failure, because every
                    // getter reads record 0.
                    ret = -1;
                }
            }
            return ret;
        }
        /// <summary><para>MCUアドレスを取得します。</para></summary>
        /// <returns>MCUアドレス</returns>
        public string GetMcuAddress()
        {
            // Reads record 0 only, so with several records only the first one counts.
            return _genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_MCUADDR);
        }
        /// <summary><para>MCUポート番号を取得します。</para></summary>
        /// <returns>MCUポート番号</returns>
        public uint GetMcuPort()
        {
            // Convert.ToUInt32 throws FormatException for non-numeric text and OverflowException
            // outside 0 to 4294967295, for example "-1"; a null string converts to 0.
            return System.Convert.ToUInt32(_genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_MCUPORT));
        }
        /// <summary><para>会議IDを取得します。</para></summary>
        /// <returns>会議ID</returns>
        public string GetMeetingID()
        {
            return _genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_MEETINGID);
        }
        /// <summary><para>自場所IDを取得します。</para></summary>
        /// <returns>自場所ID</returns>
        public string GetMyID()
        {
            return _genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_SERVERID);
        }
        /// <summary><para>メディア情報を取得します。</para></summary>
        /// <returns>メディア情報</returns>
        public string GetMedia()
        {
            return _genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_MEDIA);
        }
        /// <summary><para>チャンネルIDを取得します。</para></summary>
        /// <returns>チャンネルID</returns>
        public uint GetChannelID()
        {
            // Converted the same way as GetMcuPort, with the same exceptions for non-numeric or
            // out-of-range text.
            return System.Convert.ToUInt32(_genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_CHANNELID));
        }
        /// <summary><para>MCUのProxy情報を取得します。</para></summary>
        /// <returns>Proxy情報</returns>
        public string GetMCUProxy()
        {
            return _genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_PROXY);
        }
        /// <summary><para>MCUの提供しているプロトコル情報を取得します。	</para></summary>
        /// <returns>MCUの提供しているプロトコル情報</returns>
        public uint GetMcuProtocol()
        {
            // Converted like GetMcuPort, so the protocol value must be a non-negative whole
            // number.
            return System.Convert.ToUInt32(_genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_PROTOCOL));
        }
        /// <summary><para>MCUのタイムアウト情報を取得します。	</para></summary>
        /// <returns>タイムアウト情報</returns>
        public uint GetMcuTimeout()
        {
            // Converted like GetMcuPort; a null value gives a timeout of 0.
            return System.Convert.ToUInt32(_genericTable.GetRecordValue(0, FLD_SVSLAPINITDATARSP_TIMEOUT));
        }
    }
}
