/*
 * Turns table-level read, write and delete requests, each given as a GenericTable, into SQL text
 * and runs it through one MSSqlDB instance. Initialize must be called before any other database
 * method, because only Initialize creates m_sqlDB. Read, ReadXML and Write choose a query from the
 * table name and, for some tables, from the first field name of the argument. The private
 * make*String helpers build SELECT, INSERT, UPDATE and DELETE text from the argument's field names
 * and record 0. getSkipCount and getPrimaryKey tell those helpers how many leading fields form
 * each table's key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using PELSALIA.Rtc.GenericTableCS;

namespace PELSALIA.Rtc.CommunicationDataAccess
{
	/// <summary>
	/// DataBaseAccess の概要の説明です。
	/// </summary>
	public class DataBaseAccess : IDataAccess
	{
		/***********************************************************************************
		 * 定　数
		 * *********************************************************************************/
		// CommunicationMaster
		public const int PK_SKIP_COUNT_COMMUNICATION_MASTER = 1;
		// ParticipantMaster
		public const int PK_SKIP_COUNT_PARTICIPANT = 2;
		// CommunicationSLAP
		public const int PK_SKIP_COUNT_COMMUNICATION_SLAP = 2;
		// SLAPMaster
		public const int PK_SKIP_COUNT_SLAP_MASTER = 1;
		// UsersRights
		public const int PK_SKIP_COUNT_USERS_RIGHTS = 2;
		// OperationRights
		public const int PK_SKIP_COUNT_OPERATION_RIGHTS = 1;
		// "終了" と言う文字列
		private const string MEETING_END_CODE = "6";

		/***************************************************************
		 * 変　数
		 * *************************************************************/
		// CommunicationMaster テーブルからカラム全部取得
		public static string[] COMMUNICATIONMASTER_FIELD_ALL_GET;
		// DB操作クラス
		private MSSqlDB m_sqlDB;

		/***************************************************************
		 * メソッド（パブリック）
		 * *************************************************************/

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DataBaseAccess()
		{
			// The array is static but is assigned in the constructor, so it is null until the
			// first DataBaseAccess is created and is replaced by every later one. ReadXML labels
			// its one-cell result with these eleven names, which cover columns from both the
			// master table and the SLAP table.
			COMMUNICATIONMASTER_FIELD_ALL_GET = new string[]
			{"CommunicationID",
				"CommunicationName",
				 "StartDateTime",
				 "EndDateTime",
				 "UserListDeliveryWay",
				 "CommunicationStatus",
				 "ErrorStatus",
				 "InnerSLAPID",
				 "SLAPID",
				 "BootFlag",
				 "ChannelID"
			};
		}

		/// <summary>
		/// 初期処理
		/// </summary>
		/// <returns></returns>
		public int Initialize()
		{
			// Every call builds a new MSSqlDB, replacing any earlier instance. A result of 0 from
			// its Initalize is returned unchanged.
			m_sqlDB = new MSSqlDB();
			int ret = m_sqlDB.Initalize();
			// Any nonzero result is replaced by a code built from the business-logic trouble code,
			// the InitializeFailed type and the initialize detail, so callers only ever see 0 or
			// that combined code.
			if (ret != 0)
			{
				ret = CommunicationDataAccess.MakeErrorCode((int)CommunicationDataAccess.errorCode.Trouble_at_BussinessLogic,(int)CommunicationDataAccess.errorType.InitializeFailed,CommunicationDataAccess.ERROR_DETAIL_INITIALIZE);
			}
			return ret;
		}

		/// <summary>
		/// 初期処理(設定ファイルのパスにより、処理を行う)
		/// </summary>
		/// <param name="xmlFilePath"></param>
		/// <returns></returns>
		public int Initialize(string xmlFilePath)
		{
			// The path argument is not used; both overloads do the same setup.
			return Initialize();
		}

		/// <summary>
		/// テーブルのデータ(DB, XML未知)を読む
		/// テーブル名と構造体(APIの引数)を比較し、条件文を編集して、SELECTする
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		public GenericTable Read(string tableName, GenericTable gTable)
		{
			// retTable starts empty, so a tableName that matches no case falls to default and
			// comes back as an empty table.
			GenericTable retTable = new GenericTable();
			string strSQL;

			switch(tableName)
			{
				// When gTable has no fields, makeSelectString adds no WHERE and every row is read.
				// Otherwise the first field name decides the query. A CommunicationID first field
				// filters on the filled-in values. The first name of AVAILABLE_COMMUNICATION_LIST
				// uses the join that leaves out ended communications. Any other first field is
				// treated as a user ID lookup.
				case CommunicationDataAccess.RTC_MAIN_MASTER_INFO:
					// 戻り値のテーブル構造体にフィールド名を設定
					retTable.SetFieldName(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET);

					// 引数のフィールド数が0の場合は一括取得処理を実行する
					if (gTable.GetFieldCount() == 0)
					{
						// 中間テーブル構築
						strSQL = makeSelectString(tableName,　
							CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET, gTable);
						// テーブルから取得
						retTable = m_sqlDB.Select(strSQL);
					}
					else
					{
						// DB or XML 処理をどちらかを決める(判断はフィールド名の一致で行う）
						// DBのみの場合COMMUNICAITONIDを検索項目で設定する
						if (CommunicationDataAccess.FIELD_COMMUNICATIONID[0].Equals(gTable.GetFieldName(0)))
						{
							// 中間テーブル構築
							strSQL = makeSelectString(tableName,　
								CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET, gTable);
							// テーブルから取得
							retTable = m_sqlDB.Select(strSQL);
						}
						// DBのみの場合CommunicationID,Statusを検索項目で設定してコールされる
						else if (CommunicationDataAccess.AVAILABLE_COMMUNICATION_LIST[0].Equals(gTable.GetFieldName(0)))
						{
							// 通信に参加可能な通信情報を取得する
							retTable = getAvailableCommunicationInfo(gTable);
						}
						else
						{
							// UserIDから通信情報を取得する
							retTable = getCommunicationInfoFromUserID(gTable);
						}
					}
					// The field names are set again because each branch above replaces retTable
					// with a table from m_sqlDB.Select or a helper, which drops the names set at
					// the start of the case.
					retTable.SetFieldName(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET);
					break;

				// This case and the ones below follow one pattern. They select the table's column
				// list, filtered by every non-empty value in gTable's record 0, then label the
				// result with the same list.
				case CommunicationDataAccess.RTC_SLAP_INFO:
					// 中間テーブル構築
					strSQL = makeSelectString(tableName,　
						CommunicationDataAccess.COMMUNICATION_SLAP_FIELD_UPDATE, gTable);
					// テーブルから取得
					retTable = m_sqlDB.Select(strSQL);
					// 戻り値のテーブル構造体にフィールド名を設定
					retTable.SetFieldName(CommunicationDataAccess.COMMUNICATION_SLAP_FIELD_UPDATE);
					break;

				case CommunicationDataAccess.RTC_USER_OPERATION_RIGHTS_INFO:
					// 中間テーブル構築
					strSQL = makeSelectString(tableName,　
						CommunicationDataAccess.OPERATION_RIGHTS_FIELD_UPDATE, gTable);
					// テーブルから取得
					retTable = m_sqlDB.Select(strSQL);
					// 戻り値のテーブル構造体にフィールド名を設定
					retTable.SetFieldName(CommunicationDataAccess.OPERATION_RIGHTS_FIELD_UPDATE);
					break;

				case CommunicationDataAccess.RTC_USER_INFO:
					// 中間テーブル構築
					strSQL = makeSelectString(tableName,　
						CommunicationDataAccess.PARTICIPANT_FIELD_UPDATE, gTable);
					// テーブルから取得
					retTable = m_sqlDB.Select(strSQL);
					// 戻り値のテーブル構造体にフィールド名を設定
					retTable.SetFieldName(CommunicationDataAccess.PARTICIPANT_FIELD_UPDATE);
					break;

				case CommunicationDataAccess.RTC_SLAP_MASTER_INFO:
					// 中間テーブル構築
					strSQL = makeSelectString(tableName,　
						CommunicationDataAccess.SLAP_MASTER_FIELD_UPDATE, gTable);
					// テーブルから取得
					retTable = m_sqlDB.Select(strSQL);
					// 戻り値のテーブル構造体にフィールド名を設定
					retTable.SetFieldName(CommunicationDataAccess.SLAP_MASTER_FIELD_UPDATE);
					break;

				case CommunicationDataAccess.RTC_USER_RIGHTS_INFO:
					// 中間テーブル構築
					strSQL = makeSelectString(tableName,　
						CommunicationDataAccess.USERS_RIGHTS_FIELD_UPDATE, gTable);
					// テーブルから取得
					retTable = m_sqlDB.Select(strSQL);
					// 戻り値のテーブル構造体にフィールド名を設定
					retTable.SetFieldName(CommunicationDataAccess.USERS_RIGHTS_FIELD_UPDATE);
					break;

				// An unknown table name returns the empty table created at the start.
				default:
					break;

			}
			return retTable;
		}

		/// <summary>
		/// XMLでテーブルから取得
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		public GenericTable ReadXML(string tableName, GenericTable gTable)
		{
			//引数格納用StringBuilder登録
			StringBuilder sbCommunicationID = new StringBuilder(escapeSqlValue(gTable.GetRecordValue(0, "CommunicationID")));
			//構築用StringBuilder登録
			StringBuilder sbSqlStr = new StringBuilder("<RtcTable>");
			//リターン用GenericTable定義
			GenericTable retTable = new GenericTable();
			//SQL文格納用StringBuilder登録
			StringBuilder sbSqlParam;
			//一時格納用テーブル
			GenericTable communicationTableTemp;
			GenericTable slapTableTemp;
			GenericTable userTableTemp;

			// 引数のテーブル名に該当する処理に分岐する。
			switch(tableName)
			{
				// Three FOR XML AUTO, ELEMENTS queries run for one CommunicationID: one for the
				// master row, one for its SLAP rows and one for its participants. The first cell
				// of each result is taken as that query's XML fragment, and the fragments are
				// joined inside a single RtcTable element.
				case CommunicationDataAccess.RTC_MAIN_MASTER_INFO:
					//XML用SQL文作成///////////////////////////////////////////////////////////////////
					sbSqlParam = new StringBuilder
						("SELECT CommunicationID,CommunicationName,");
					// CONVERT style 111 gives yyyy/mm/dd and style 108 gives hh:mi:ss. Removing
					// the slashes and colons and joining the two parts gives a fourteen-digit
					// yyyymmddhhmiss string with no separators.
					sbSqlParam.Append
						("REPLACE(convert(varchar,[StartDateTime], 111), '/', '') + REPLACE(convert(varchar,[StartDateTime], 108), ':', '') as StartDateTime,");
					sbSqlParam.Append
						("REPLACE(convert(varchar,[EndDateTime], 111), '/', '') + REPLACE(convert(varchar,[EndDateTime], 108), ':', '') as EndDateTime,");
					sbSqlParam.Append
						("UserListDeliveryWay,CommunicationStatus,ErrorStatus ");
					sbSqlParam.Append
						("FROM CommunicationInfo WHERE CommunicationID = '");
					// sbCommunicationID already has its quotes doubled by escapeSqlValue, and it
					// is placed inside the quoted literal of each WHERE clause.
					sbSqlParam.Append
						(sbCommunicationID);
					sbSqlParam.Append
						("' ");
					sbSqlParam.Append
						("FOR XML AUTO, ELEMENTS");

					//通信情報テーブル///////////////////////////////////////////////////////////////////
					communicationTableTemp = m_sqlDB.Select(sbSqlParam.ToString());

					//XML用SQL文作成///////////////////////////////////////////////////////////////////
					sbSqlParam = new StringBuilder
						("SELECT InnerSLAPID,SLAPID,BootFlag,ChannelID ");
					sbSqlParam.Append
						("FROM CommunicationSLAP WHERE CommunicationID = '");
					sbSqlParam.Append
						(sbCommunicationID);
					sbSqlParam.Append
						("' ");
					sbSqlParam.Append
						("FOR XML AUTO, ELEMENTS");

					//SLAPテーブル///////////////////////////////////////////////////////////////////
					slapTableTemp = m_sqlDB.Select(sbSqlParam.ToString());

					//XML用SQL文作成///////////////////////////////////////////////////////////////////
					sbSqlParam = new StringBuilder
						("SELECT UserID,UserName ");
					sbSqlParam.Append
						("FROM Participant WHERE CommunicationID = '");
					sbSqlParam.Append
						(sbCommunicationID);
					sbSqlParam.Append
						("' ");
					sbSqlParam.Append
						("FOR XML AUTO, ELEMENTS");

					//ユーザーテーブル///////////////////////////////////////////////////////////////////
					userTableTemp = m_sqlDB.Select(sbSqlParam.ToString());

					// 取得失敗時はエラーステータスを返す
					if(communicationTableTemp.GetStatus() != 0 || slapTableTemp.GetStatus() != 0 || userTableTemp.GetStatus() != 0)
					{
						// If any one of the three selects reports a nonzero status, the result
						// holds only ERR_UNKNOWN and no XML, even when the other two selects
						// succeeded.
						retTable.SetStatus((int)Result.ERR_UNKNOWN);
						break;
					}

					//戻り値作成///////////////////////////////////////////////////////////////////
					if(communicationTableTemp.GetRecordCount() > 0)
						sbSqlStr.Append(communicationTableTemp.GetRecordValue(0, 0));

					// A query that returns no rows simply leaves its fragment out. For example, a
					// communication with no SLAP rows still yields an RtcTable element holding the
					// master and participant parts.
					if(slapTableTemp.GetRecordCount() > 0)
						sbSqlStr.Append(slapTableTemp.GetRecordValue(0, 0));

					if(userTableTemp.GetRecordCount() > 0)
						sbSqlStr.Append(userTableTemp.GetRecordValue(0, 0));

					// The root element is closed even when all three fragments were empty, giving
					// just the empty RtcTable pair.
					sbSqlStr.Append("</RtcTable>");

					//スキーマのセット
					retTable.SetRecordValue(sbSqlStr.ToString(), 0, 0);

					//レコードフィールド名のセット
					retTable.SetFieldName(COMMUNICATIONMASTER_FIELD_ALL_GET);

					break;

				// Only the main master table has an XML form. Every other known table returns a
				// status built from the no-data code and the FAILPARAMETER type, with detail 0.
				case CommunicationDataAccess.RTC_SLAP_INFO:
					retTable.SetStatus
						(CommunicationDataAccess.MakeErrorCode
						((int)CommunicationDataAccess.errorCode.
						NODATA_at_BussinessLogic,
						(int)CommunicationDataAccess.errorType.
						FAILPARAMETER,0));
					break;

				case CommunicationDataAccess.RTC_USER_OPERATION_RIGHTS_INFO:
					retTable.SetStatus
						(CommunicationDataAccess.MakeErrorCode
						((int)CommunicationDataAccess.errorCode.
						NODATA_at_BussinessLogic,
						(int)CommunicationDataAccess.errorType.
						FAILPARAMETER,0));
					break;

				case CommunicationDataAccess.RTC_USER_INFO:
					retTable.SetStatus
						(CommunicationDataAccess.MakeErrorCode
						((int)CommunicationDataAccess.errorCode.
						NODATA_at_BussinessLogic,
						(int)CommunicationDataAccess.errorType.
						FAILPARAMETER,0));
					break;

				case CommunicationDataAccess.RTC_SLAP_MASTER_INFO:
					retTable.SetStatus
						(CommunicationDataAccess.MakeErrorCode
						((int)CommunicationDataAccess.errorCode.
						NODATA_at_BussinessLogic,
						(int)CommunicationDataAccess.errorType.
						FAILPARAMETER,0));
					break;

				case CommunicationDataAccess.RTC_USER_RIGHTS_INFO:
					retTable.SetStatus
						(CommunicationDataAccess.MakeErrorCode
						((int)CommunicationDataAccess.errorCode.
						NODATA_at_BussinessLogic,
						(int)CommunicationDataAccess.errorType.
						FAILPARAMETER,0));
					break;

				// An unknown table name returns retTable untouched, with no record and no status
				// set here.
				default:				
					break;

			}
			return retTable;
		}

		/// <summary>
		/// DBへ登録する
		/// テーブル名と構造体(APIの引数)より条件文を編集して、UPDATEをする
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		public int Write(string tableName, GenericTable gTable)
		{
			// DBアクセスの結果を判断するのに使用
			int ret=0;

			// 引数のフィールド名を元に比較を行う。見つかった場合は処理開始
			// 通信開始
			if (gTable.GetFieldName(0).Equals
				(CommunicationDataAccess.INITIALIZE_COMMUNICATION_STATUS[0])) 
			{
				// This branch reads nothing from gTable beyond the marker field name. It sets
				// every row of tableName whose status is not '1', '6' or '7' to '7', with no ID
				// condition.
				string execSqlString = "update " + tableName + " SET CommunicationStatus = '7"
					+ "' WHERE CommunicationStatus <> '1"
					+ "' AND CommunicationStatus <> '6"
					+ "' AND CommunicationStatus <> '7"
					+ "'";
				ret = m_sqlDB.Exec(execSqlString);
				// Only a negative Exec result counts as failure here, so changing zero rows is
				// still SUCCESS. The other branches instead need a positive result.
				if (ret < 0) 
				{
					return (int)CommunicationDataAccess.executeCode.FAILREGIST;	
				}
				return (int)CommunicationDataAccess.executeCode.SUCCESS;
			}

				// 通信マスタ情報
			else if (gTable.GetFieldName(0).Equals
				(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_UPDATE[0])) 
			{
				// The ID used for the existence check comes from column 1 of record 0. The insert
				// further down reads the ID by field name instead.
				GenericTable searchTable = 
					new GenericTable(CommunicationDataAccess.FIELD_COMMUNICATIONID);
				searchTable.SetRecordValue(gTable.GetRecordValue(0,1), 0, 0);
				if (checkDataExist(tableName, searchTable) > 0)
				{
					// 共通処理：現在の終了時間を超えていれば終了、以外は超えていなければ開始
					string findStr = escapeSqlValue(gTable.GetRecordValue(0,1));
					// One transaction batch, which runs only if a row with this ID exists whose
					// status is not '5'. It first stores the new EndDateTime. It then moves status
					// '6' to '7' when that EndDateTime is still ahead of GETDATE(), and '7' to '6'
					// when it has passed. Finally it updates the name, start time and delivery
					// way. Example: an EndDateTime one hour ahead gives DATEDIFF(S, end, now) =
					// -3600, which is below 0, so '6' becomes '7'.
					string execStr = "BEGIN TRANSACTION "
						+ "IF (SELECT COUNT(*) FROM " + tableName
						+ " WHERE CommunicationID = '"
						+ findStr + "' AND CommunicationStatus <> '5"
						+ "') > 0 "
						+ " BEGIN UPDATE " + tableName
						+ " SET EndDateTime = '" + escapeSqlValue(gTable.GetRecordValue(0,"EndDateTime"))
						+ "' WHERE CommunicationID = '"
						+ findStr + "' "
						+ " UPDATE " + tableName
						+ " SET CommunicationStatus = '7"
						+ "' WHERE DATEDIFF(S,'" + escapeSqlValue(gTable.GetRecordValue(0,"EndDateTime"))
						+ "',GETDATE()) < 0 "
						+ "AND CommunicationStatus = '6"
						+ "' AND CommunicationID = '" + findStr + "' "
						+ " UPDATE " + tableName
						+ " SET CommunicationStatus = '6"
						+ "' WHERE DATEDIFF(S,'" + escapeSqlValue(gTable.GetRecordValue(0,"EndDateTime"))
						+ "',GETDATE()) >= 0 "
						+ "AND CommunicationStatus = '7"
						+ "' AND CommunicationID = '" + findStr + "' "
						+ " UPDATE " + tableName
						+ " SET CommunicationName = '" + escapeSqlValue(gTable.GetRecordValue(0,"CommunicationName")) + "'"
						+ ",StartDateTime = '" + escapeSqlValue(gTable.GetRecordValue(0,"StartDateTime")) + "'"
						+ ",UserListDeliveryWay = '" + escapeSqlValue(gTable.GetRecordValue(0,"UserListDeliveryWay")) + "'"
						+ " WHERE CommunicationID = '" + findStr + "' END COMMIT TRANSACTION";
					// SUCCESS needs Exec to report a positive value for the whole batch. A row
					// with status '5' changes nothing in the batch.
					ret = m_sqlDB.Exec(execStr);
					if (ret > 0) 
					{
						return (int)CommunicationDataAccess.executeCode.SUCCESS;	
					}
					return (int)CommunicationDataAccess.executeCode.FAILREGIST;	
				}
					// 存在チェックでヒットしなかった場合は登録する
				else
				{
					// A new master row always starts with CommunicationStatus '1' and ErrorStatus
					// '0'. Values are looked up by field name, so their column order in gTable
					// does not matter.
					string strSQl = "INSERT INTO " + tableName + " (CommunicationID,CommunicationName," +
						"StartDateTime,EndDateTime,UserListDeliveryWay,CommunicationStatus,ErrorStatus) Values ('" +
						escapeSqlValue(gTable.GetRecordValue(0,"CommunicationID")) + "','" +
						escapeSqlValue(gTable.GetRecordValue(0,"CommunicationName")) + "','" +
						escapeSqlValue(gTable.GetRecordValue(0,"StartDateTime")) + "','" +
						escapeSqlValue(gTable.GetRecordValue(0,"EndDateTime")) + "','" +
						escapeSqlValue(gTable.GetRecordValue(0,"UserListDeliveryWay")) + "','1" +
						"','0');";
					ret = m_sqlDB.Exec(strSQl);
					if (ret > 0) 
					{
						return (int)CommunicationDataAccess.executeCode.SUCCESS;	
					}
					return (int)CommunicationDataAccess.executeCode.FAILREGIST;	
				}
			}

				// ハイブリッド時の複数通信対応
				// Webから強制終了した会議を完全に終わらせる場合引数テーブルにはほぼ全フィールドが入ったテーブルが来る
				// =処理はフィールド状態からの判断となる
			else if (gTable.GetFieldName(0).Equals
				(CommunicationDataAccess.END_COMMUNICATION[0])) 
			{
				// SQL文作って渡す
                string execStr = "BEGIN TRANSACTION UPDATE " + tableName + " SET" +
					" CommunicationStatus = '7'" +
					" WHERE DATEDIFF(S,EndDateTime,GETDATE()) < 0 AND" +
					" CommunicationID = '" + escapeSqlValue(gTable.GetRecordValue(0,1)) + "'" +
					" UPDATE " + tableName +
					" SET CommunicationStatus = '6'" +
					" WHERE DATEDIFF(S,EndDateTime,GETDATE()) >= 0 AND" +
					" CommunicationID = '" + escapeSqlValue(gTable.GetRecordValue(0,1)) + "' COMMIT TRANSACTION";
				// The batch is keyed on the ID in column 1 and compares the row's own stored
				// EndDateTime, not a passed value, with GETDATE(). The two WHERE conditions are
				// opposites, so an existing row ends as '7' if its end is still ahead and as '6'
				// otherwise.
				ret = m_sqlDB.Exec(execStr);
				if (ret > 0) 
				{
					return (int)CommunicationDataAccess.executeCode.SUCCESS;	
				}
				return (int)CommunicationDataAccess.executeCode.FAILREGIST;	
			}
				// それ以外
			else
			{
				// 存在チェック
				if (checkDataExist(tableName, gTable) > 0) 
				{
					// update文作る
					string execSQLStr = makeUpdateString(tableName, gTable);
					// Generic path: the first getSkipCount(tableName) fields of gTable are the
					// key. If a row with those key values exists, all the remaining fields are
					// updated.
					ret = m_sqlDB.Exec(execSQLStr);
				}
				else
				{
					// insert 文作る
					string execSQLStr = makeInsertString(tableName, gTable);
					// When no row matches the key, every field of record 0 is inserted in the
					// order gTable lists them.
					ret = m_sqlDB.Exec(execSQLStr);
				}

				// Both statements count as success only when Exec returns a positive value.
				if (ret > 0) 
				{	
					return (int)CommunicationDataAccess.executeCode.SUCCESS;
				}
				// Update、Insert以外はErrorを返す。
				return (int)CommunicationDataAccess.executeCode.FAILREGIST;	
			}
		}

		/// <summary>
		/// DBより削除する
		/// テーブル名と構造体(APIの引数)より条件文を編集して、DELETEをする
		/// 削除実行時には必ず条件文をつける。(貫き貫通を防ぐ)
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		public int Delete(string tableName, GenericTable gTable)
		{
			// If every value in record 0 is empty, makeDeleteString returns null. Then nothing is
			// run and FAILREGIST is returned instead of deleting every row.
			int ret=0;
			// 削除のSQLを作ってfacadeへ
			string deleteTable = makeDeleteString(tableName, gTable);
			if (deleteTable == null)
			{
				return (int)CommunicationDataAccess.executeCode.FAILREGIST;
			}
			ret = m_sqlDB.Exec(deleteTable);
			// Deleting zero matching rows is also reported as FAILREGIST.
			if (ret > 0) 
			{
				return (int)CommunicationDataAccess.executeCode.SUCCESS;	
			}
			return (int)CommunicationDataAccess.executeCode.FAILREGIST;	
		}

		/// <summary>
		/// テーブル作成（XML）
		/// 現在未使用
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		public int Create(string tableName, GenericTable gTable)
		{
			// Always returns 0 and does not touch the database.
			return 0;
		}

		/// <summary>
		/// テーブル削除（XML）
		/// 現在未使用
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		public int Erase(string tableName, GenericTable gTable)
		{
			// Always returns 0 and does not touch the database.
			return 0;
		}

		/***************************************************************
		 * メソッド（プライベート）
		 * *************************************************************/

		/// <summary>
		/// SQLの文字列リテラルに埋め込む値のシングルクォートをエスケープする
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string escapeSqlValue(string value)
		{
			// A null value is returned as it is. Otherwise each single quote is doubled so the
			// value stays inside its quoted literal; for example it's becomes it''s.
			if (value == null)
			{
				return value;
			}
			return value.Replace("'", "''");
		}

		/// <summary>
		/// SQLストリング作る関数
		/// TABLE名とGenericTableより
		/// 重複チェックのSELECT文字列を作成する
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private int checkDataExist(string tableName, GenericTable gTable)
		{
			// This relies on gTable listing its key fields first, in the same order as
			// getPrimaryKey. The first skipCount values of record 0 are copied under the key
			// names, and the matching rows are counted.
			GenericTable f_gTable=new GenericTable();
			GenericTable retTable;
			int skipCount = getSkipCount(tableName);
			// フィールド名作成
			f_gTable.SetFieldName(getPrimaryKey(tableName));

			// 条件文の実情報をセットする
			for (int i = 0; i < skipCount; i++) 
			{
				// 主キー数分セット
				f_gTable.SetRecordValue(gTable.GetRecordValue(0, i), 0, i);
			}
			// SQLストリングの作成
			string checkSql = makeSelectString(tableName, f_gTable.GetFieldName(), f_gTable);
			// SQL投げる
			retTable = m_sqlDB.Select(checkSql);
			// makeSelectString drops empty values from the WHERE, so a key left entirely empty
			// matches, and counts, every row of the table.
			return retTable.GetRecordCount();
		}

		/// <summary>
		/// SQLストリング作る関数
		/// TABLE名、フィールド名、GenericTableより
		/// SELECT文字列を作成する
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="fields"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private string makeSelectString(string tableName, string[] fields, GenericTable gTable)
		{
			StringBuilder sbSqlStr = new StringBuilder("SELECT ");

			// Select用文字列作成
			foreach (string field in fields)
			{
				sbSqlStr.Append(field);
				sbSqlStr.Append(" ,");
			}
			// Each field is followed by " ,", and this turns the final comma into a space. Fields
			// A and B give "SELECT A ,B  FROM t". With no fields there is no comma to replace, and
			// the text becomes "SELECT FROM t".
			sbSqlStr.Replace(",", " ", sbSqlStr.Length - 1, 1);

			sbSqlStr.Append("FROM ");
			sbSqlStr.Append(tableName);

			int fCount = gTable.GetFieldCount();
			if ( fCount > 0 ) 
			{	
				bool hasWhere = false;
				// Where文字列作成
				for(int i=0;fCount > i;i++)
				{
					string recValue = gTable.GetRecordValue(0,i);
					// Empty values are skipped rather than matched, so they act as wildcards.
					// Fields CommunicationID and UserID holding C1 and an empty string give "
					// WHERE CommunicationID = 'C1'".
					if(!recValue.Equals(""))
					{
						if(!hasWhere)
						{
							sbSqlStr.Append(" WHERE ");
							hasWhere = true;
						}
						else
						{
							sbSqlStr.Append(" AND ");
						}
						sbSqlStr.Append(gTable.GetFieldName(i));
						sbSqlStr.Append(" = '");
						sbSqlStr.Append(escapeSqlValue(recValue));
						sbSqlStr.Append("'");
					}
				}
			}
			
			sbSqlStr.Append(";");
			return sbSqlStr.ToString();
		}

		/// <summary>
		/// SQLストリング作る関数
		/// TABLE名とGenericTableより
		/// INSERT文字列を作成する
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private string makeInsertString(string tableName, GenericTable gTable)
		{
			StringBuilder sbSqlStr = new StringBuilder("INSERT INTO ");

			sbSqlStr.Append(tableName);
			sbSqlStr.Append(" (");

			// フィールド用StrBuiler作成
			string[] fields = gTable.GetFieldName();
			foreach (string field in fields)
			{
				sbSqlStr.Append(field);
				sbSqlStr.Append(" ,");
			}
			// Same trailing-comma trim as in makeSelectString, applied to the column list.
			sbSqlStr.Replace(",", " ", sbSqlStr.Length - 1, 1);
			sbSqlStr.Append(") Values ('");

			// 値用StrBuilder作成
			string[] values = gTable.GetRecordValue(0);
			// Values are written in record order and matched to the columns by position. Unlike
			// the SELECT filter, empty strings are kept here.
			foreach (string value in values)
			{
				sbSqlStr.Append(escapeSqlValue(value));
				sbSqlStr.Append("','");
			}
			// After the loop the text ends in "','"; replacing its last two characters closes the
			// list. Values x and y become "Values ('x','y' )".
			sbSqlStr.Replace(",'", " )", sbSqlStr.Length - 2, 2);
			sbSqlStr.Append(";");
			return sbSqlStr.ToString();
		}

		/// <summary>
		/// SQLストリング作る関数
		/// TABLE名とGenericTableより
		/// UPDATE文字列を作成する
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private string makeUpdateString(string tableName, GenericTable gTable)
		{
			// Fields from index skipCount onward become SET items, and the first skipCount fields
			// become the WHERE key in order. With skipCount 2 and fields CommunicationID, UserID,
			// UserName holding C1, U1, N, the result is "UPDATE t SET UserName = 'N' WHERE
			// CommunicationID = 'C1' AND UserID = 'U1';".
			int skipCount = getSkipCount(tableName);
			StringBuilder sbSqlStr = new StringBuilder("UPDATE ");

			sbSqlStr.Append(tableName);
			sbSqlStr.Append(" SET ");

			// アップデートのフィールドに値を設定
			for (int i = skipCount; i < gTable.GetFieldCount(); i++)
			{
				// A comma goes before every SET item except the first.
				if(i != skipCount)
				{
					sbSqlStr.Append(",");
				}
				// フィールド
				sbSqlStr.Append(gTable.GetFieldName(i));
				sbSqlStr.Append(" = '");
				// 値
				sbSqlStr.Append(escapeSqlValue(gTable.GetRecordValue(0,i)));
				sbSqlStr.Append("'");
			}
			bool hasWhere = false;
			// 主キーは空文字でも条件に含める(除くと他の行まで更新される)
			for(int i=0;i<skipCount;i++)
			{
				string recValue = gTable.GetRecordValue(0,i);
				if(!hasWhere)
				{
					sbSqlStr.Append(" WHERE ");
					hasWhere = true;
				}
				else
				{
					sbSqlStr.Append(" AND ");
				}
				sbSqlStr.Append(gTable.GetFieldName(i));
				sbSqlStr.Append(" = '");
				sbSqlStr.Append(escapeSqlValue(recValue));
				sbSqlStr.Append("'");
			}
			sbSqlStr.Append(";");
			return sbSqlStr.ToString();
		}

		/// <summary>
		/// SQLストリング作る関数
		/// TABLE名とGenericTableより
		/// DELETE文字列を作成する
		/// </summary>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private string makeDeleteString(string tableName, GenericTable gTable)
		{
			StringBuilder sbSqlStr = new StringBuilder("DELETE FROM ");

			sbSqlStr.Append(tableName);
			int fCount = gTable.GetFieldCount();
			bool hasWhere = false;
			if ( fCount > 0 ) 
			{
				// Only non-empty values join the condition, the same rule as makeSelectString.
				// Fields CommunicationID and UserID holding C1 and an empty string therefore give
				// "DELETE FROM t WHERE CommunicationID = 'C1';", which removes every row with that
				// CommunicationID.
				for(int i=0;fCount > i;i++)
				{
					string recValue = gTable.GetRecordValue(0,i);
					if(!recValue.Equals(""))
					{
						if(!hasWhere)
						{
							sbSqlStr.Append(" WHERE ");
							hasWhere = true;
						}
						else
						{
							sbSqlStr.Append(" AND ");
						}
						sbSqlStr.Append(gTable.GetFieldName(i));
						sbSqlStr.Append(" = '");
						sbSqlStr.Append(escapeSqlValue(gTable.GetRecordValue(0, i)));
						sbSqlStr.Append("'");
					}
				}
			}
			// 条件文がない場合は全件削除になるため、SQLを作らない
			if(!hasWhere)
			{
				return null;
			}
			sbSqlStr.Append(";");
			return sbSqlStr.ToString();
		}

		/// <summary>
		/// 更新時、登録時に使用するTableName主キー数を判断し返却する
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		private int getSkipCount(string tableName)
		{
			// An unknown table name gives 0, so no leading field is treated as a key by
			// checkDataExist or makeUpdateString.
			int retCount = 0;
			// 主キー数を取得判断
			switch(tableName)
			{
					//Common
				case CommunicationDataAccess.RTC_MAIN_MASTER_INFO:
					retCount = PK_SKIP_COUNT_COMMUNICATION_MASTER;
					break;
				case CommunicationDataAccess.RTC_SLAP_INFO:
					retCount = PK_SKIP_COUNT_COMMUNICATION_SLAP;
					break;
				case CommunicationDataAccess.RTC_USER_OPERATION_RIGHTS_INFO:
					retCount = PK_SKIP_COUNT_OPERATION_RIGHTS;
					break;
				case CommunicationDataAccess.RTC_USER_INFO:
					retCount = PK_SKIP_COUNT_PARTICIPANT;
					break;
				case CommunicationDataAccess.RTC_SLAP_MASTER_INFO:
					retCount = PK_SKIP_COUNT_SLAP_MASTER;
					break;
				case CommunicationDataAccess.RTC_USER_RIGHTS_INFO:
					retCount = PK_SKIP_COUNT_USERS_RIGHTS;
					break;

				default:
					break;
			}

			return retCount;
		}

		/// <summary>
		/// 更新時、登録時に使用するTableName主キーのフィールド名を判断し返却する
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		private string[] getPrimaryKey(string tableName)
		{
			// An unknown table name returns this one-element array, whose only entry is null.
			string [] primaryKey = new string[1];
			// 主キー数を取得判断
			switch(tableName)
			{
					//Common
				case CommunicationDataAccess.RTC_MAIN_MASTER_INFO:
					primaryKey = CommunicationDataAccess.FIELD_COMMUNICATIONID;
					break;
				case CommunicationDataAccess.RTC_SLAP_INFO:
					primaryKey = CommunicationDataAccess.COMMUNICATION_SLAP_FIELD_GET;
					break;
				case CommunicationDataAccess.RTC_USER_OPERATION_RIGHTS_INFO:
					primaryKey = CommunicationDataAccess.FIELD_COMMUNICATIONID;
					break;
				case CommunicationDataAccess.RTC_USER_INFO:
					primaryKey = CommunicationDataAccess.FIELD_COMMUNICATIONID_USERID;
					break;
				case CommunicationDataAccess.RTC_SLAP_MASTER_INFO:
					primaryKey = CommunicationDataAccess.SLAP_MASTER_FIELD_GET;
					break;
				case CommunicationDataAccess.RTC_USER_RIGHTS_INFO:
					primaryKey = CommunicationDataAccess.FIELD_COMMUNICATIONID_USERID;
					break;

				default:
					break;
			}

			return primaryKey;
		}

		/// <summary>
		/// UserIDからそのユーザが参加する通信、ステータスがメタ以下の通信の情報を
		/// CommunicationMasterから取得し返却する。
		/// </summary>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private GenericTable getCommunicationInfoFromUserID(GenericTable gTable)
		{
			string sqlStr;
			GenericTable retTable = new GenericTable();
			GenericTable sqlTable = new GenericTable();
			GenericTable communicationIDTable = new GenericTable();
			// Two-step lookup. The user ID in column 0 of gTable selects CommunicationIDs from the
			// user table. Each of those IDs, together with the status in gTable's column 1, then
			// selects a row from the master table.
			sqlTable.SetFieldName(CommunicationDataAccess.FIELD_USERID);

			// UserIDからそのユーザが参加する通信IDをParticipantから取得
			sqlTable.SetRecordValue(gTable.GetRecordValue(0,0),0,0);
			sqlStr = makeSelectString(CommunicationDataAccess.RTC_USER_INFO, CommunicationDataAccess.FIELD_COMMUNICATIONID, sqlTable);
			communicationIDTable = m_sqlDB.Select(sqlStr);
			if(communicationIDTable.GetStatus() !=0)
			{
				// If the first select fails, an empty table carrying its status is returned.
				retTable.SetStatus(communicationIDTable.GetStatus());
				return retTable;
			}

			// 取得結果IDからCommunicationMasterより情報を取得し、返却テーブルに格納する。
			sqlTable.DropTable();
			sqlTable.SetFieldName(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_STATUS);
			GenericTable resultTable = new GenericTable();

			for(int i=0;i< communicationIDTable.GetRecordCount();i++)
			{
				// sqlTable holds one record at a time. The ID row is appended, the status from
				// gTable is put in column 1, the select runs, and DeleteRecord(0) clears the
				// record for the next ID. An empty status acts as a wildcard in makeSelectString.
				sqlTable.AppendRecord(communicationIDTable.GetRecordValue(i));
				sqlTable.SetRecordValue(gTable.GetRecordValue(0,1),0,1);

				sqlStr = makeSelectString(CommunicationDataAccess.RTC_MAIN_MASTER_INFO, CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET, sqlTable);
				resultTable = m_sqlDB.Select(sqlStr);
				// A failed select stops the loop. Rows already gathered stay in retTable, together
				// with the error status.
				if(resultTable.GetStatus() != 0)
				{
					retTable.SetStatus(resultTable.GetStatus());
					break;
				}
				// Only the first matching master row is kept for each ID.
				if(resultTable.GetRecordCount()>0)
				{
					retTable.AppendRecord(resultTable.GetRecordValue(0));
				}
				sqlTable.DeleteRecord(0);
			}
			return retTable;
		}

		/// <summary>
		/// UserIDで指定されたユーザが参加する、終了していない通信の情報を
		/// 返却する。
		/// </summary>
		/// <param name="gTable"></param>
		/// <returns></returns>
		private GenericTable getAvailableCommunicationInfo(GenericTable gTable)
		{
			GenericTable resultTable = new GenericTable();
			string userID, sqlStr;
			userID = gTable.GetRecordValue(0,0);

			// A LEFT JOIN from participant to CommunicationInfo keeps this user's rows whose
			// status is not MEETING_END_CODE. Because the WHERE tests a CommunicationInfo column,
			// participant rows with no master row have a NULL status and are dropped as well. Read
			// relabels the result with the master field names.
			sqlStr = "select participant.CommunicationID,CommunicationName,StartDateTime,EndDateTime," +
				"UserListDeliveryWay,CommunicationStatus,ErrorStatus from participant Left join CommunicationInfo on " +
				"participant.CommunicationID = CommunicationInfo.CommunicationID where userid ='"+ escapeSqlValue(userID)+
				"' AND CommunicationStatus <>'"+ MEETING_END_CODE+ "'";
			resultTable = m_sqlDB.Select(sqlStr);

			return resultTable;
		}
	}
}
