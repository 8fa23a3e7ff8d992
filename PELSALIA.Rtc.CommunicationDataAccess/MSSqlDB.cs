using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Data.SqlClient;
using PELSALIA.Rtc.GenericTableCS;

namespace PELSALIA.Rtc.CommunicationDataAccess
{
    public class MSSqlDB
    {
        #region Constants
        private const string DBINFO_TABLE_NAME = "MSSQLServer";

        private const string SERVER_FIELD_NAME = "Server";

        private const string DATABASE_FIELD_NAME = "Database";

        private const string USERID_FIELD_NAME = "UserID";

        private const string PASSWORD_FIELD_NAME = "Password";      

        private const string PROVIDER_FIELD_NAME = "Provider";

        private const string PORT_FIELD_NAME = "Port";

        #endregion Constants

        #region Class Fields

        string m_strDbConectInfo;

        /// <summary>
        /// The ADO.NET provider named in the settings file (SQL Server when none is named)
        /// </summary>
        DbProviderFactory m_factory = SqlClientFactory.Instance;

        #endregion Class Fields

        #region Private Fields

        private string MSSQL_DB_SERVER_CONFIG;
        #endregion Private Fields
        #region Public Methods

        public MSSqlDB()
        {
        }

        /// <summary>
        /// Returns 0 on success, or ERR_UNKNOWN if the settings file cannot be read or names a
        /// provider that is not registered; Select and
        /// Exec rely on the connection string built here.
        /// </summary>
        public int Initalize()
        {
            int nRet = 0;

            // The settings file is looked up in the application's base directory, not next to this
            // assembly. The base directory may come without a trailing separator (as in a test
            // runner's application domain).
            MSSQL_DB_SERVER_CONFIG = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, @"communicationdataaccess.dll.config");
            string[] strDbConectInfo = null;

            try
            {                
                ReadXML xmlCh = new ReadXML(MSSQL_DB_SERVER_CONFIG, false);
                string[] tableFileld = { SERVER_FIELD_NAME, DATABASE_FIELD_NAME, USERID_FIELD_NAME, PASSWORD_FIELD_NAME };
                strDbConectInfo = xmlCh.GetXMLMultiData(DBINFO_TABLE_NAME, tableFileld);
                string provider = ReadOptionalSetting(xmlCh, PROVIDER_FIELD_NAME);
                string port = ReadOptionalSetting(xmlCh, PORT_FIELD_NAME);
                if (provider != null)
                {
                    m_factory = DbProviderFactories.GetFactory(provider);
                }

                // The four values are used in the same order as tableFileld: server, database,
                // user ID, password. A port goes after the server name, as SQL Server takes it.
                m_strDbConectInfo = "Server=" + strDbConectInfo[0] + (port == null ? "" : "," + port) + ";Database=" + strDbConectInfo[1] + ";UID=" + strDbConectInfo[2] + ";PWD=" + strDbConectInfo[3];
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                nRet = (int)Result.ERR_UNKNOWN;
            }

            return nRet;
        }

        /// <summary>
        /// Runs a SELECT query and returns the result as a GenericTable.
        /// </summary>
        /// <param name="selectStr"></param>
        public GenericTable Select(string selectStr)
        {
            GenericTable _retTable = new GenericTable();
            DbConnection conn = m_factory.CreateConnection();
            conn.ConnectionString = m_strDbConectInfo;
            DbCommand sqlComandSelect = conn.CreateCommand();
            sqlComandSelect.CommandText = selectStr;

            try
            {
                conn.Open();
                DbDataReader dr = sqlComandSelect.ExecuteReader();
                try
                {
                    int index = 0;
                    while (dr.Read())
                    {
                        string[] recordRow = new string[dr.FieldCount];
                        // The row is appended before its cells are filled, so index must match the
                        // position of this row in the table; index starts at zero and increases
                        // once per row read.
                        _retTable.AppendRecord(recordRow);

                        for (int i = 0; i < dr.FieldCount; ++i)
                        {
                            if (dr.IsDBNull(i))
                            {
                                // A database NULL is stored as an empty string, so callers cannot
                                // tell NULL apart from an empty text value.
                                _retTable.SetRecordValue("", index, i);
                            }
                            else
                            {
                                switch (dr.GetFieldType(i).ToString())
                                {
                                    case "System.DateTime":
                                        string strDatetime;
                                        strDatetime = dr.GetDateTime(i).ToString("yyyyMMddHHmmss");
                                        _retTable.SetRecordValue(strDatetime, index, i);
                                        break;
                                    case "System.Int32":
                                        _retTable.SetRecordValue(dr.GetInt32(i).ToString(), index, i);
                                        break;
                                    default:
                                        // Any other column type (text, decimal, bigint, bit, float,
                                        // guid, ...) is stored as its value's text.
                                        _retTable.SetRecordValue(Convert.ToString(dr.GetValue(i), CultureInfo.InvariantCulture), index, i);
                                        break;
                                }
                            }
                        }
                        index++;
                    }
                }
                finally
                {
                    // Closing the reader here ensures it is released even when reading a row throws.
                    dr.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                // On failure the table is still returned, holding any rows already read, with only
                // its status set.
                _retTable.SetStatus((int)Result.ERR_UNKNOWN);
            }
            finally
            {
                // The connection is released whether opening, running or reading fails.
                conn.Close();
            }

            return _retTable;
        }

        
        public int Exec(string execStr)
        {

            int nRet = 0;
            DbConnection conn = m_factory.CreateConnection();
            conn.ConnectionString = m_strDbConectInfo;
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = execStr;
            try
            {
                conn.Open();
                try
                {
                    nRet = cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Connection.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                // Any failure, including connection errors, returns -1, so callers cannot tell it
                // apart from a command that reports -1 affected rows.
                return (int)Result.ERR_UNKNOWN;
            }

            return nRet;
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns the value of a setting that the settings file may leave out, or null.
        /// </summary>
        private static string ReadOptionalSetting(ReadXML xmlCh, string fieldName)
        {
            try
            {
                return xmlCh.GetXMLData(DBINFO_TABLE_NAME, fieldName);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
        #endregion Private Methods
    }
}
