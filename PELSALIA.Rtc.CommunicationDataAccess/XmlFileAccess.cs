/// <summary>
/// サーバ間通信ミドルウェアXML制御ライブラリソースファイル
/// </summary>
/// <remarks>
/// サーバ間通信ミドルウェアXML制御ライブラリソースファイル
/// </remarks>
/// <version>1.0.0</version>
/// <date>2007/7/9</date>
using System;
using System.Text;
using System.Xml;
using PELSALIA.Rtc.GenericTableCS;

namespace PELSALIA.Rtc.CommunicationDataAccess
{
	/// <summary>
	/// XMLファイルアクセスクラス
	/// </summary>
	/// <remarks>
	/// <para>サーバ間通信ミドルウェアXMLファイルアクセスライブラリソースファイル</para>
	/// </remarks>
	public class XmlFileAccess : IDataAccess
	{
		/// <summary>
		/// モジュールコード(XMLファイルアクセス部)定義部
		/// </summary>
		/// <remarks>
		/// モジュールコード(XMLファイルアクセス部)定義部
		/// </remarks>
		public const int MODULE_CODE_XML_FILE_ACCESS = 0xF181;
		/// <summary>
		/// XMLConfigファイルの情報取得
		/// </summary>
		/// <remarks>
		/// XMLConfigファイルのテーブル名定義部
		/// </remarks>
		private const string XMLINFO_TABLE_NAME = "XMLConfig";
		/// <summary>
		/// XMLConfigファイルのフォルダパス名
		/// </summary>
		/// <remarks>
		/// XMLConfigファイルのフォルダパス名定義部
		/// </remarks>
		private const string DIR_FIELD_NAME = "Dir";
		/// <summary>
		/// XMLConfigファイル名
		/// </summary>
		/// <remarks>
		/// XMLConfigファイル名定義部
		/// </remarks>
		private const string COMMUNICATION_DATA_ACCESS_DLL_CONFIG = "communicationdataaccess.dll.config";
		/// <summary>
		/// 「\」
		/// </summary>
		/// <remarks>
		/// 「\」定義部
		/// </remarks>
		private const string CONNECT_YEN = @"\";
		/// <summary>
		/// 「_」
		/// </summary>
		/// <remarks>
		/// 「_」定義部
		/// </remarks>
		private const string CONNECT_UNDERSCORE = "_";
		/// <summary>
		/// ファイル検索文字列指定ワイルドカード「*」
		/// </summary>
		/// <remarks>
		/// 「*」定義部
		/// </remarks>
		private const string CONNECT_WILDCARD = "*";
		/// <summary>
		/// 拡張子xml定義部
		/// </summary>
		/// <remarks>
		/// 拡張子xml定義部
		/// </remarks>
		private const string EXTENSION_XML = ".xml";
		/// <summary>
		/// ELEMENT名定義部
		/// </summary>
		/// <remarks>
		/// ELEMENT名定義部
		/// </remarks>
		private const string TAG_COMMUNICATIONINFO_COMMUNICATION = "Communication";
		/// <summary>
		/// XMLのバージョン定義部
		/// </summary>
		/// <remarks>
		/// XMLのバージョン定義部
		/// </remarks>
		private const string XML_VERSION = "1.0";
		/// <summary>
		/// XMLのエンコード定義部
		/// </summary>
		/// <remarks>
		/// XMLのエンコード定義部
		/// </remarks>
		private const string XML_ENCODING = "Shift_JIS";
		/// <summary>
		/// 通信系のステータスの初期値定義部
		/// </summary>
		/// <remarks>
		/// 通信系のステータスの初期値定義部
		/// </remarks>
		private const string INITIAL_COMMUNICATION_STATUS = "1";
		/// <summary>
		/// エラー系のステータスの初期値定義部
		/// </summary>
		/// <remarks>
		/// エラー系のステータスの初期値定義部
		/// </remarks>
		private const string INITIAL_ERROR_STATUS = "0";

		/// <summary>
		/// フォルダパスの定義
		/// </summary>
		private string folderPath;

		/// <summary>
		///  フォルダパス変更の為の公開プロパティ
		/// </summary>
		public string FolderPath
		{
			get 
			{
				return folderPath;
			}
			// Every path in this class is built by plain string concatenation onto this value, so
			// the setter keeps a trailing backslash: C:\data becomes C:\data\, and C:\data\ is
			// left as it is.
			set
			{
				folderPath = value;

				// The value must not be null, because LastIndexOf is called on it. An empty string
				// gives LastIndexOf -1 and Length-1 -1, which compare equal, so it stays empty and
				// the built names become relative to the current directory.
				if (folderPath.LastIndexOf(CONNECT_YEN) != folderPath.Length-1)
				{
					folderPath += CONNECT_YEN;
				}
			}
		}
		/// <summary>
		/// XMLConfigファイル名定義部
		/// </summary>
		private string XMLConfig;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <remarks>
		/// <para>コンストラクタを生成します。</para>
		/// </remarks>
		public XmlFileAccess()
		{}
		/// <summary>
		/// 初期化関数
		/// </summary>
		/// <remarks>
		/// <para>XMLファイルと接続して初期化を行います。</para>
		/// </remarks>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>初期化成功 (0)</description></item>
		/// <item><description>エラー：XMLコンフィグファイル情報取得エラー (14 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// </list>
		public int Initialize()
		{
			try
			{
				// The config file name is joined onto the application base directory and read
				// through ReadXML. The first Dir value of the XMLConfig table then becomes the
				// folder through the FolderPath setter, which adds the trailing backslash.
				System.Text.StringBuilder pathSearch = new System.Text.StringBuilder();
				pathSearch.Append(System.AppDomain.CurrentDomain.BaseDirectory);
				pathSearch.Append(CONNECT_YEN);
				pathSearch.Append(COMMUNICATION_DATA_ACCESS_DLL_CONFIG);
				XMLConfig = pathSearch.ToString();

				ReadXML xmlConfigInfo = new ReadXML(XMLConfig,false); //XMLファイルを配列を返すタイプのクラス
				string[] field = { DIR_FIELD_NAME };
				// Every exception in the block lands in the same config-not-found code. This
				// covers a missing config file, a table without Dir, and an empty result array
				// where index 0 fails.
				string[] dirValues = xmlConfigInfo.GetXMLMultiData(XMLINFO_TABLE_NAME, field); //取得したXMLファイルをバッファに入れる
				FolderPath = dirValues[0];
			}
			catch(Exception ex)
			{
				// ここは何の例外が出るか分からないのでシステム例外で対応。
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_NOT_FOUND_CONFIG,CommunicationDataAccess.ERROR_DETAIL_INITIALIZE);
			}
			// Until an Initialize overload or the FolderPath setter has run, folderPath is null.
			// Directory.Exists checks then fail, and the concatenated paths carry no folder at
			// all.
			return 0;
		}

		/// <summary>
		/// XMLファイルを指定しての初期化関数
		/// </summary>
		/// <remarks>
		/// <para>任意のXMLファイルと接続して初期化を行います。</para>
		/// </remarks>
		/// <param name="xmlFilePath">XMLフォルダ名</param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>初期化成功 (0)</description></item>
		/// </list>
		public int Initialize(string xmlFilePath)
		{
			// The config-based Initialize runs first, but the folder is then overwritten with the
			// argument. A config read failure is therefore not reported, as the folder in use
			// comes from the caller.
			Initialize();

			// The argument goes through the setter, so it gains a trailing backslash and must not
			// be null. The method returns 0 whatever the config read gave.
			FolderPath = xmlFilePath;

			return 0;
		}

		/// <summary>
		/// ファイル名の一部として使用できる値か判定する
		/// </summary>
		/// <param name="value">判定する値</param>
		/// <returns>使用可能な場合true</returns>
		private static bool IsFileNamePart(string value)
		{
			// Null counts as usable here, so callers that need a value test for null themselves. A
			// value containing a backslash, such as a\b, fails because the separator is among the
			// invalid file-name characters on Windows. A plain ID such as A01 passes.
			return value == null || value.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
		}

		/// <summary>
		/// テーブル名/GenericTable指定による読出し関数
		/// </summary>
		/// <remarks>
		/// <para>XMLファイルから、テーブル名とGenericTableで指定したレコードを読み出します。</para>
		/// </remarks>
		/// <param name="tableName">読み出し対象テーブル名</param>
		/// <param name="gt">フィルタ条件GenericTable</param>
		/// <returns>リザルトセットのGenericTable</returns>
		public GenericTable Read(string tableName , GenericTable gt)
		{
			// Each branch replaces this empty table. An unknown table name returns it as
			// constructed, with no error status set here.
			GenericTable retGt = new GenericTable();
			
			switch (tableName)
			{
				case "CommunicationInfo":
					// With no fields in the filter, the call asks for the list of all session IDs,
					// which is recovered from the file names in the folder rather than from file
					// content.
					if (gt.GetFieldCount() == 0)
					{
						retGt = GetCommunicationMasterIDList(gt);
					}
					else if (CommunicationDataAccess.AVAILABLE_COMMUNICATION_LIST.Equals(gt.GetFieldName()))
					{
						// A filter whose field-name list equals AVAILABLE_COMMUNICATION_LIST asks
						// for the sessions that one user takes part in, whatever their status.
						retGt = GetAvailableCommunicationList(gt);
					}
					else
					{
						// Any other field layout is matched inside GetCommunicationMaster. It
						// accepts the CommunicationID layout or the UserID plus
						// CommunicationStatus layout and flags anything else with a parameter
						// error.
						retGt = GetCommunicationMaster(gt);
					}
					break;
				case "Participant":
					// Participants and module assignments are both read from the same
					// CommunicationInfo_<ID>.xml file that holds the session record.
					retGt = GetParticipant(gt);
					break;
				case "CommunicationSLAP":
					retGt = GetCommunicationSLAP(gt);
					break;
				case "SLAPMaster":
					// SLAPMaster.xml is one catalogue file for all modules. An empty filter reads
					// every SLAP entry; otherwise only entries whose SLAPID equals the requested
					// one are returned.
					if (gt.GetFieldCount() == 0)
					{
						retGt = GetSLAPMasterALL(gt);
					}
					else
					{
						retGt = GetSLAPMaster(gt);
					}
					break;
				default:
					break;
			}
			return retGt;
		}

		/// <summary>
		/// XMLデータ提供処理
		/// </summary>
		/// <remarks>
		/// <para>XMLファイルからテーブル名で指定したレコードを読み出し、
		/// XMLデータで返却します。</para>
		/// </remarks>
		/// <param name="tableName">XMLファイルから読み出すテーブル名</param>
		/// <param name="gTable">GenericTable</param>
		/// <returns>XML形式データを含んだGenericTable</returns>
		/// <list type="bullet">
		/// <item>CommunicationInfo  :小運用テーブル</item>
		/// <item>Participant        :小運用参加機</item>
		/// <item>CommunicationSLAP  :小運用SLAP</item>
		/// <item>SLAPMaster         :SLAPマスタ</item>
		/// </list>
		public GenericTable ReadXML(string tableName , GenericTable gTable)
		{
			// The definition is the meeting file's RtcTable document, as the DB back end builds
			// it, in one value. Other table names return an empty table.
			GenericTable resultGTable = new GenericTable(new string[] { CommunicationDataAccess.FIELD_COMMUNICATIONMASTER_FILEDATA });
			// tableName must not be null, since Equals is called on it. Every name other than
			// CommunicationInfo returns the one-column table with no record and no status.
			if (!tableName.Equals("CommunicationInfo"))
			{
				return resultGTable;
			}
			// Only the first record's CommunicationID is used. For example, ID A01 with folder
			// C:\data\ reads C:\data\CommunicationInfo_A01.xml.
			string communicationID = gTable.GetRecordValue(0, "CommunicationID");
			if (!IsFileNamePart(communicationID))
			{
				// An ID with characters invalid in file names gets the same file error detail 107
				// as a missing or unparsable file. Callers cannot tell these causes apart by the
				// code.
				resultGTable.SetStatus(CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,107));
				return resultGTable;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				// Load throws both for a missing file and for malformed XML, and both land in the
				// catch below.
				xmlDoc.Load(FolderPath + "CommunicationInfo" + CONNECT_UNDERSCORE + communicationID + EXTENSION_XML);
			}
			catch (Exception ex)
			{
				resultGTable.SetStatus(CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,107));
				return resultGTable;
			}
			// OuterXml of the root element leaves out the XML declaration, so the single value
			// starts at the root tag and keeps every child of it.
			resultGTable.AppendRecord(new string[] { xmlDoc.DocumentElement.OuterXml });
			return resultGTable;
		}

		/// <summary>
		/// テーブルの更新処理
		/// </summary>
		/// <remarks>
		/// <para>XMLファイルに存在するテーブルの更新を行います。</para>
		/// </remarks>
		/// <param name="tableName">更新対象テーブル名</param>
		/// <param name="gt">GenericTable</param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>更新成功 (0)</description></item>
		/// <item><description>エラー：更新内容不正エラー (5 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：XMLファイル書き込みエラー (1 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// </list>
		public int Write(string tableName , GenericTable gt)
		{
			// Each branch returns 0 on success, or a code that MakeErrorCode builds from this
			// module code, a category and a detail number.
			int status = 0;

			switch (tableName)
			{
				case "CommunicationInfo":
					// The requests of InitializeCommunicationStatus and EndCommunication are told
					// apart by their first field name, as in the DB back end.
					if (CommunicationDataAccess.INITIALIZE_COMMUNICATION_STATUS[0].Equals(gt.GetFieldName(0)))
					{
						// This request ignores the record content. It rewrites the status of every
						// session file in the folder whose status is not 1, 6 or 7.
						status = InitializeCommunicationStatusXML();
					}
					else if (CommunicationDataAccess.END_COMMUNICATION[0].Equals(gt.GetFieldName(0)))
					{
						// Only the CommunicationID of the first record is passed on. The new
						// status is derived from the EndDateTime stored in the session file, not
						// from the request.
						status = EndCommunicationXML(gt.GetRecordValue(0, "CommunicationID"));
					}
					else
					{
						// Anything else is a session record write. That method itself picks a
						// status-only update or a full update, depending on which status fields
						// are present.
						status = WriteCommunicationMasterXML(gt);
					}
					break;
				
				case "Participant":
					// Adds a participant or renames an existing one inside the session file, and
					// creates the file when it is missing.
					status = WriteParticipantXML(gt);
					break;
				
				case "CommunicationSLAP":
					// Adds or updates one module assignment, matched by InnerSLAPID, inside the
					// session file, and creates the file when it is missing.
					status = WriteCommunicationSLAPXML(gt);
					break;
				
				case "SLAPMaster":
					// Adds or updates one catalogue entry in SLAPMaster.xml, matched by SLAPID,
					// and creates the catalogue when it is missing.
					status = WriteSLAPMasterXML(gt);
					break;

				default:
					// Unknown table names are rejected here with parameter error detail 1, while
					// Read and Create let them pass with no effect.
					status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS, CommunicationDataAccess.TYPE_PARAMETER_ERROR, 1);
					break;
			}

			return status;
		}

		/// <summary>
		/// テーブルの削除処理
		/// </summary>
		/// <remarks>
		/// <para>XMLファイルに存在するテーブルの削除を行います。</para>
		/// </remarks>
		/// <param name="tableName">削除対象テーブル名</param>
		/// <param name="gt">GenericTable</param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>削除成功 (0)</description></item>
		/// <item><description>エラー：ファイルアクセス権エラー (1 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：パス不正エラー (2 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：パスが長すぎるエラー (3 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：I/Oエラー (4 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：操作不正エラー (5 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// </list>
		public int Delete(string tableName , GenericTable gt)
		{
			int status = 0;

			// The folder check runs before the table switch. Every table, SLAPMaster included,
			// fails with system error detail 2 when the folder is missing.
			if (!System.IO.Directory.Exists(FolderPath))
			{
				status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,2);
				return status;
			}
			string searchWord = "";
			System.Text.StringBuilder strSearch = null;

			switch(tableName)
			{
				case "CommunicationInfo":
				{
					// The first value of the first record is taken as the session ID, whatever its
					// field name.
					if (!IsFileNamePart(gt.GetRecordValue(0, 0)))
					{
						return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,4);
					}
					// Deleting a session removes its whole file, and with it the participants and
					// module assignments stored in it. Only the path is built here; the delete
					// itself happens after the switch.
					strSearch = new System.Text.StringBuilder();
					strSearch.Append(FolderPath);
					strSearch.Append(tableName);
					strSearch.Append(CONNECT_UNDERSCORE);
					strSearch.Append(gt.GetRecordValue(0, 0));
					strSearch.Append(EXTENSION_XML);
					searchWord = strSearch.ToString();
				}
				break;
				case "Participant":
				{
					// searchWord stays empty on this branch. The status from DeleteParticipantXML
					// is returned without any file being removed.
					status = DeleteParticipantXML(gt);
				}
				break;
				// Module assignments are removed from inside the session file.
				case "CommunicationSLAP":
				{
					if (!IsFileNamePart(gt.GetRecordValue(0, 0)))
					{
						return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,4);
					}
					strSearch = new System.Text.StringBuilder();
					strSearch.Append(FolderPath);
					strSearch.Append("CommunicationInfo");
					strSearch.Append(CONNECT_UNDERSCORE);
					strSearch.Append(gt.GetRecordValue(0, 0));
					strSearch.Append(EXTENSION_XML);
					// A null InnerSLAPID removes every CommunicationSLAP in the file, and a
					// missing session file counts as success with 0.
					status = DeleteCommunicationSLAPXML(strSearch.ToString(), gt.GetRecordValue(0, "InnerSLAPID"));
				}
				break;
				case "SLAPMaster":
				{
					// Returns at once, so the file-delete step below never sees the catalogue
					// file; entries are removed from inside it instead.
					status = SLAPMasterDelete(tableName,gt); 
					return status;
				}
				default:
					// Unknown table names fall through with status 0 and an empty searchWord, so
					// nothing is touched.
					break;
			}

			// A session file that does not exist is treated as already deleted and yields 0.
			if(searchWord.Length > 0 && System.IO.File.Exists(searchWord))
			{
				try
				{
					System.IO.File.Delete(searchWord);
				}
				catch (System.UnauthorizedAccessException ex)
				{
					status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,3);
				}
				catch (System.ArgumentException ex)
				{
					status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,4);
				} 
				catch (System.IO.PathTooLongException ex)
				{
					// The catch order matters: PathTooLongException derives from IOException and
					// must come before it, or the later clause would be unreachable and rejected.
					status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,5);
				} 
				catch (System.IO.IOException ex)
				{
					status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,6);
				}
				catch (System.NotSupportedException ex)
				{
					status = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,7);
				}
			}
			return status;
		}

		/// <summary>
		/// ファイル作成処理
		/// </summary>
		/// <remarks>
		/// <para>登録したテーブルがSLAPの場合、上書き。</para>
		/// </remarks>
		/// <param name="tableName">対象テーブル名</param>
		/// <param name="gt">データを含んだGenericTable</param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>ファイル作成成功 (0)</description></item>
		/// <item><description>エラー：入力XML文法エラー (1 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：入力XML文法エラー (2 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// </list>
		public int Create(string tableName , GenericTable gt)
		{
			// Unknown table names leave status 0 and create nothing.
			int status = 0;

			switch (tableName)
			{
				case "CommunicationInfo":
					// All three session tables produce the same CommunicationInfo_<ID>.xml file.
					// It comes from the fileData value when the record supplies one, or from the
					// default layout otherwise.
					status = XmlCreate(tableName, gt);
					break;
				case "Participant":
					status = XmlCreate(tableName, gt);
					break;
				case "CommunicationSLAP":
					status = XmlCreate(tableName, gt);
					break;
				case "SLAPMaster":
					// SLAPMasterCreate writes a new catalogue holding only this entry and replaces
					// any existing SLAPMaster.xml. WriteSLAPMasterXML therefore calls Create only
					// when the file is missing.
					status = SLAPMasterCreate(tableName , gt);
					break;
			}
			return status;
		}

		/// <summary>
		/// データ削除処理
		/// </summary>
		/// <remarks>
		/// <para>treeview選択処理</para>
		/// </remarks>
		/// <param name="tableName">削除対象テーブル名</param>
		/// <param name="gt">GenericTable</param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>エラー：ファイルアクセス権エラー (1 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：パス不正エラー (2 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：パスが長すぎるエラー (3 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：I/Oエラー (4 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// <item><description>エラー：操作不正エラー (5 + MODULE_CODE_XML_FILE_ACCESS)</description></item>
		/// </list>
		public int Erase(string tableName , GenericTable gt)
		{
			// Shares every rule, branch and error code of Delete, including the folder check that
			// runs first.
			return Delete(tableName , gt);
		}

		/// <summary>
		/// lblのため、トランザクションデータからQueryを実行し、指定のカラムのみ返す
		/// </summary>
		/// <param name="table">接続テーブル名、フィールド名</param>
		/// <returns>トランザクションデータからの "CommunicationID" カラムのLIST</returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (errCommunicationMasterRead)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterRead)</description></item>
		/// </list>
		private GenericTable GetCommunicationMasterIDList(GenericTable table)
		{
			// The table argument is never read, which lets InitializeCommunicationStatusXML pass
			// null.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.FIELD_COMMUNICATIONID);

			if (!System.IO.Directory.Exists(FolderPath))
			{
				// A missing folder yields an empty list carrying system error detail 64 as its
				// status.
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,64);
				gTable.SetStatus(ret);
				return gTable;
			}
			
			System.Text.StringBuilder strSearch = new System.Text.StringBuilder();
			strSearch.Append("CommunicationInfo");
			strSearch.Append(CONNECT_UNDERSCORE);
			strSearch.Append(CONNECT_WILDCARD);
			strSearch.Append(EXTENSION_XML);

			// File names have the form CommunicationInfo_<ID>.xml, so the ID list is recovered by
			// stripping the prefix and the extension from the file name.
			string[] searchStr = System.IO.Directory.GetFiles(FolderPath, strSearch.ToString());

			System.Text.StringBuilder deleteStr  = new System.Text.StringBuilder();
			deleteStr.Append("CommunicationInfo");
			deleteStr.Append(CONNECT_UNDERSCORE);

			for (int i = 0;i < searchStr.Length;i ++)
			{
				// Example: C:\data\CommunicationInfo_A01.xml gives the file name
				// CommunicationInfo_A01.xml, then A01 once the prefix and .xml are replaced with
				// nothing. Replace removes every occurrence, not only the leading prefix and the
				// trailing extension.
				searchStr[i] = System.IO.Path.GetFileName(searchStr[i]).Replace(deleteStr.ToString(), "");
				searchStr[i] = searchStr[i].Replace(EXTENSION_XML, "");
				// Records follow the order in which Directory.GetFiles returns the names, and that
				// order is not promised to be sorted.
				gTable.AppendRecord(new string []{searchStr[i]});
			}
			return gTable;
		}

		/// <summary>
		/// lblのため、トランザクションデータからQueryを実行し、指定のカラムのみ返す
		/// </summary>
		/// <param name="table">接続テーブル名</param>
		/// <returns>トランザクションデータからの "ブラウザカラム" カラムのLIST</returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterRead)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemMissing)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// </list>
		private GenericTable GetCommunicationMaster(GenericTable table)
		{
			// The filter's field-name list picks the lookup. The CommunicationID layout reads one
			// session file, and the UserID plus CommunicationStatus layout scans every session
			// file for that user. Any other layout yields an empty table with parameter error
			// detail 8.
			string[] item = table.GetFieldName();
			GenericTable gTable;
			if ( CommunicationDataAccess.FIELD_COMMUNICATIONID.Equals(item) )
			{
				// In both lookups only the first record of the filter is read.
				string searchCommunicationID = table.GetRecordValue(0, "CommunicationID");
				gTable = GetCommunicationMaster(searchCommunicationID);
			}
			else if ( CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_USERID_STATUS.Equals(item) )
			{
				string searchUserID = table.GetRecordValue(0, "UserID");
				string searchCommunicationStatus = table.GetRecordValue(0, "CommunicationStatus");
				gTable = GetCommunicationMaster(searchUserID, searchCommunicationStatus);
			}
			else
			{
				gTable = new GenericTable(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET);
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,8);
				gTable.SetStatus(ret);
			}
			
			return gTable;
		}
		
		/// <summary>
		/// [取得] CommunicationID
		/// </summary>
		/// <remarks>
		/// <para>トランザクションデータから一致したレコードを返す。</para>
		///</remarks>
		/// <param name="searchCommunicationID">予定表ID</param>
		/// <returns>OK：データあり / NG：エラー</returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterRead)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParserBLT)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError4)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// </list>
		private GenericTable GetCommunicationMaster(string searchCommunicationID)
		{
			// The result always has the COMMUNICATIONMASTER_FIELD_GET layout and at most one
			// record. Errors are reported only through its status.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET);

			// Unlike IsFileNamePart alone, null and empty IDs are rejected here too, with
			// parameter error detail 9.
			if (searchCommunicationID == null || searchCommunicationID.Equals(string.Empty) || !IsFileNamePart(searchCommunicationID))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,9);
				gTable.SetStatus(ret);
				return gTable;
			}

			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(FolderPath);
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(searchCommunicationID);
			strBuil.Append(EXTENSION_XML);
			XmlDocument xdoc = new XmlDocument();
			
			try
			{
				// A missing file throws FileNotFoundException or DirectoryNotFoundException, which
				// fall to the general catch and give system error detail 11. Malformed XML gives
				// other error detail 10.
				xdoc.Load(strBuil.ToString());
			}
			catch (XmlException ex)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,10);
				gTable.SetStatus(ret);
				return gTable;
			}
			catch (Exception ex)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,11);
				gTable.SetStatus(ret);
				return gTable;
			}
			
			// GetCommunicationMasterRecord returns either an error status or exactly one record.
			// Only the first record is copied, and a record-level error is passed up as this
			// table's status.
			GenericTable buffGTable = GetCommunicationMasterRecord(xdoc);
			if (buffGTable.GetStatus() != 0)
			{
				gTable.SetStatus(buffGTable.GetStatus());
			}
			else if (buffGTable.GetRecordCount() != 0)
			{
				gTable.AppendRecord(buffGTable.GetRecordValue(0));
			}
			return gTable;
		}

		/// <summary>
		/// [取得] UserID, CommunicationStatus
		/// </summary>
		/// <remarks>
		/// <para>Dir内のトランザクションデータから一致したレコードを返す。</para>
		///</remarks>
		/// <param name="searchUserID">使用機ID</param>
		/// <param name="searchCommunicationStatus">通信系ステータス</param>
		/// <returns>OK：データあり / NG：エラー</returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterRead)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemMissing)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// </list>
		private GenericTable GetCommunicationMaster(string searchUserID, string searchCommunicationStatus)
		{
			GenericTable gTable = new GenericTable(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET);
			
			// An empty or null user ID is rejected with detail 12 before the folder is scanned.
			if (searchUserID == null || searchUserID.Equals(string.Empty))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,12);
				gTable.SetStatus(ret);
				return gTable;
			}
		
			// Uses the field directly; it holds the same value as the FolderPath property.
			if (!System.IO.Directory.Exists(folderPath))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,13);
				gTable.SetStatus(ret);
				return gTable;
			}
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(CONNECT_WILDCARD);
			strBuil.Append(EXTENSION_XML);
			
			// Every session file in the folder is loaded, so the cost of one call grows with the
			// number of sessions stored.
			string[] searchStr = System.IO.Directory.GetFiles(folderPath  , strBuil.ToString());

			foreach (string fileName in searchStr)
			{
				XmlDocument xdoc = new XmlDocument();
				try
				{
					// A single unreadable file ends the whole scan. The status is set, and records
					// already appended for earlier files stay in the returned table.
					xdoc.Load(fileName);
				}
				catch (XmlException ex)
				{
					int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,14);
					gTable.SetStatus(ret);
					return gTable;
				}
				catch (Exception ex)
				{
					int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,15);
					gTable.SetStatus(ret);
					return gTable;
				}
				// Files without a CommunicationInfo element or a CommunicationID come back with a
				// non-zero status. They are skipped without affecting the result status.
				GenericTable buffGTable = GetCommunicationMasterRecord(xdoc);

				if (buffGTable.GetRecordCount() != 0 && buffGTable.GetStatus() == 0)
				{
					XmlElement communicationMaster = xdoc.DocumentElement;
					bool participantFlag = false;
					// GetElementsByTagName searches all descendants, so Participant elements
					// anywhere below the root count. Within each one, the first UserID decides the
					// match.
					XmlNodeList participantNodes = communicationMaster.GetElementsByTagName("Participant");
					if(participantNodes != null)
					{
						foreach(XmlNode participantNode in participantNodes)
						{
							XmlElement participantElement = (XmlElement)participantNode;

							string userID = participantElement.GetElementsByTagName("UserID")[0].InnerText;
							if (userID.Equals(searchUserID))
							{
								participantFlag = true;
								break;
							}
						}
					}
					
					if (participantFlag)
					{
						// An empty status filter returns every session the user takes part in.
						if (searchCommunicationStatus.Equals(string.Empty))
						{
							gTable.AppendRecord(buffGTable.GetRecordValue(0));
						}
						else
						{
							string communicationStatus = buffGTable.GetRecordValue(0,"CommunicationStatus");
							// Otherwise the stored status must equal the filter or be empty.
							// Example: filter 2 keeps sessions stored as 2 or with an empty
							// status, and drops one stored as 1.
							if (communicationStatus.Equals(searchCommunicationStatus) || communicationStatus.Equals(string.Empty))
							{
								gTable.AppendRecord(buffGTable.GetRecordValue(0));
							}
						}
					}
				}
			}
			return gTable;
		}

		/// <summary>
		/// 小運用テーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>小運用テーブルからレコードを読み込む</para>
		/// </remarks>
		/// <param name="xmlDoc"></param>
		/// <returns></returns>
		public GenericTable GetCommunicationMasterRecord(XmlDocument xmlDoc)
		{
			// Shared by the single-ID lookup and the user scan. It returns either a status with no
			// records or exactly one record.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_GET);
			XmlElement communicationMaster = xmlDoc.DocumentElement;

			// The search covers only descendants of the root, so a root element that is itself
			// named CommunicationInfo is not found and gives other error detail 16.
			if (communicationMaster.GetElementsByTagName("CommunicationInfo").Count == 0)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,16);
				gTable.SetStatus(ret);
				return gTable;
			}
			XmlNode communicationMasterNode = communicationMaster.GetElementsByTagName("CommunicationInfo")[0];
			// Only CommunicationID is mandatory and fails with other error detail 99. Every other
			// child that is missing is read as an empty string.
			if (communicationMasterNode["CommunicationID"] == null)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,99);
				gTable.SetStatus(ret);
				return gTable;
			}

			string searchCommuncationID     = communicationMasterNode["CommunicationID"].InnerText;
			string searchCommunicationName  = "";
			if (communicationMasterNode["CommunicationName"] != null)
			{
				searchCommunicationName = communicationMasterNode["CommunicationName"].InnerText;
			}

			string searchStartDateTime		= "";
			if (communicationMasterNode["StartDateTime"] != null)
			{
				searchStartDateTime = communicationMasterNode["StartDateTime"].InnerText;
			}
			string searchEndDateTime	    = "";
			if (communicationMasterNode["EndDateTime"] != null)
			{
				searchEndDateTime = communicationMasterNode["EndDateTime"].InnerText;
			}

			string searchUserListDeliveryWay = "";
			if (communicationMasterNode["UserListDeliveryWay"] != null)
			{
				searchUserListDeliveryWay = communicationMasterNode["UserListDeliveryWay"].InnerText;
			}
			
			string searchCommunicationStatus = "";
			if (communicationMasterNode["CommunicationStatus"] != null)
			{
				searchCommunicationStatus = communicationMasterNode["CommunicationStatus"].InnerText;
			}
			string searchErrorStatus        = "";
			if (communicationMasterNode["ErrorStatus"] != null)
			{
				searchErrorStatus = communicationMasterNode["ErrorStatus"].InnerText;
			}

			// Values are appended by position in the order ID, name, start, end, delivery way,
			// communication status, error status. The COMMUNICATIONMASTER_FIELD_GET layout must
			// list its fields in the same order.
			gTable.AppendRecord(new string [] { searchCommuncationID 
												  ,searchCommunicationName
												  ,searchStartDateTime
												  ,searchEndDateTime
												  ,searchUserListDeliveryWay
												  ,searchCommunicationStatus
												  ,searchErrorStatus});
			return gTable;
		}

		/// <summary>
		/// 有効な小運用テーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>有効な小運用テーブルからレコードを読み込む</para>
		/// </remarks>
		/// <param name="xmlDoc"></param>
		/// <returns></returns>
		public GenericTable GetAvailableCommunicationList(XmlDocument xmlDoc)
		{
			// Same extraction as GetCommunicationMasterRecord, but with four fields and details 17
			// and 98, for the AVAILABLE_COMMUNICATION_LIST_FIELD layout.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.AVAILABLE_COMMUNICATION_LIST_FIELD);
			XmlElement communicationMaster = xmlDoc.DocumentElement;

			if (communicationMaster.GetElementsByTagName("CommunicationInfo").Count == 0)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,17);
				gTable.SetStatus(ret);
				return gTable;
			}
			XmlNode communicationMasterNode = communicationMaster.GetElementsByTagName("CommunicationInfo")[0];
			if (communicationMasterNode["CommunicationID"] == null)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,98);
				gTable.SetStatus(ret);
				return gTable;
			}

			string searchCommuncationID     = communicationMasterNode["CommunicationID"].InnerText;
			string searchCommunicationName  = "";
			if (communicationMasterNode["CommunicationName"] != null)
			{
				searchCommunicationName = communicationMasterNode["CommunicationName"].InnerText;
			}
			string searchStartDateTime		= "";
			if (communicationMasterNode["StartDateTime"] != null)
			{
				searchStartDateTime = communicationMasterNode["StartDateTime"].InnerText;
			}
			string searchEndDateTime	    = "";
			if (communicationMasterNode["EndDateTime"] != null)
			{
				searchEndDateTime = communicationMasterNode["EndDateTime"].InnerText;
			}
			// Order: ID, name, start, end. The status fields are left out of this view.
			gTable.AppendRecord(new string [] { searchCommuncationID
												  ,searchCommunicationName 
												  ,searchStartDateTime
												  ,searchEndDateTime});
			return gTable;
		}

		/// <summary>
		/// 参加機テーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>参加機テーブルからレコードを読み込む</para>
		/// </remarks>
		/// <param name="gt"></param>
		/// <returns></returns>
		private GenericTable GetParticipant(GenericTable gt)
		{
			// Returns one record per Participant in the session file, or an empty table with a
			// status when the ID, the file or the XML fails.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.PARTICIPANT_FIELD_UPDATE);

			// The returned records repeat the requested ID in the first column rather than reading
			// it from the file.
			string communicationID = gt.GetRecordValue(0,"CommunicationID");
			if (!IsFileNamePart(communicationID))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,65);
				gTable.SetStatus(ret);
				return gTable;
			}
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(FolderPath);
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(communicationID);
			strBuil.Append(EXTENSION_XML);
			// A missing file gives the same file error detail 65 as an invalid ID. An unknown
			// session is therefore reported as an error, not as an empty list.
			if(!System.IO.File.Exists(strBuil.ToString()))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,65);
				gTable.SetStatus(ret);
				return gTable;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(strBuil.ToString());
			}
			catch (XmlException ex)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,18);
				gTable.SetStatus(ret);
				return gTable;
			}
			catch (Exception ex)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,19);
				gTable.SetStatus(ret);
				return gTable;
			}
			XmlElement communicationMaster = xmlDoc.DocumentElement;
			// Each Participant yields one record of ID, first UserID and first UserName, in
			// document order.
			XmlNodeList participantNodeList = communicationMaster.GetElementsByTagName("Participant");

			if(participantNodeList != null)
			{
				foreach(XmlNode participantNode in participantNodeList)
				{
					XmlElement participantElement = (XmlElement)participantNode;
					string userID = "";
					if(participantElement.GetElementsByTagName("UserID") != null )
					{
						userID = participantElement.GetElementsByTagName("UserID")[0].InnerText;
					}
					string userName = "";
					if(participantElement.GetElementsByTagName("UserName") != null)
					{
						userName = participantElement.GetElementsByTagName("UserName")[0].InnerText;
					}
					gTable.AppendRecord(new string[] { communicationID
														 ,userID
														 ,userName});
				}
			}
			return gTable;
		}

		/// <summary>
		/// 小運用SLAPテーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>小運用SLAPテーブルからレコードを読み込む</para>
		/// </remarks>
		/// <param name="gt"></param>
		/// <returns></returns>
		private GenericTable GetCommunicationSLAP(GenericTable gt)
		{
			// Returns one record per module assignment in the session file, with the same error
			// pattern as GetParticipant but details 66, 20 and 21.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.COMMUNICATION_SLAP_FIELD_UPDATE);

			string communicatioID = gt.GetRecordValue(0,"CommunicationID");
			if (!IsFileNamePart(communicatioID))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,66);
				gTable.SetStatus(ret);
				return gTable;
			}
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(FolderPath);
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(communicatioID);
			strBuil.Append(EXTENSION_XML);
			// A missing file and an invalid ID share file error detail 66.
			if(!System.IO.File.Exists(strBuil.ToString()))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,66);
				gTable.SetStatus(ret);
				return gTable;
			}

			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(strBuil.ToString());
			}
			catch (XmlException ex)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,20);
				gTable.SetStatus(ret);
				return gTable;
			}
			catch (Exception ex)
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,21);
				gTable.SetStatus(ret);
				return gTable;
			}
			XmlElement communicationMaster = xmlDoc.DocumentElement;
			// One record per CommunicationSLAP element: ID, InnerSLAPID, SLAPID, BootFlag and
			// ChannelID, each taken from the first matching descendant.
			XmlNodeList communicatioSLAPNodeList = communicationMaster.GetElementsByTagName("CommunicationSLAP");

			if(communicatioSLAPNodeList != null)
			{
				foreach(XmlNode communicatioSLAPNode in communicatioSLAPNodeList)
				{
					XmlElement communicatioSLAPElement = (XmlElement)communicatioSLAPNode;
					string innerSLAPID = "";
					if(communicatioSLAPElement.GetElementsByTagName("InnerSLAPID") != null)
					{
						innerSLAPID = communicatioSLAPElement.GetElementsByTagName("InnerSLAPID")[0].InnerText;
					}
					string SLAPID = "";
					if(communicatioSLAPElement.GetElementsByTagName("SLAPID") != null)
					{
						SLAPID = communicatioSLAPElement.GetElementsByTagName("SLAPID")[0].InnerText;
					}
					string bootFlag = "";
					if(communicatioSLAPElement.GetElementsByTagName("BootFlag") != null)
					{
						bootFlag = communicatioSLAPElement.GetElementsByTagName("BootFlag")[0].InnerText;
					}
					string channelID = "";
					if(communicatioSLAPElement.GetElementsByTagName("ChannelID") != null)
					{
						channelID = communicatioSLAPElement.GetElementsByTagName("ChannelID")[0].InnerText;
					}
					gTable.AppendRecord(new string[] { communicatioID
														 ,innerSLAPID
														 ,SLAPID
														 ,bootFlag
														 ,channelID});
				}
			}
			return gTable;
		}

		/// <summary>
		/// SLAPマスタテーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>SLAPマスタテーブルからレコードを読み込む</para>
		/// </remarks>
		/// <param name="gt"></param>
		/// <returns></returns>
		private GenericTable GetSLAPMaster(GenericTable gt)
		{
			GenericTable gTable = new GenericTable(CommunicationDataAccess.SLAP_MASTER_FIELD_UPDATE);

			// The requested SLAPID is compared with the first SLAPID inside each SLAP entry.
			string slapID = gt.GetRecordValue(0, "SLAPID");
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(FolderPath);
			// The catalogue has a single fixed file name, so no request value goes into the path
			// and no file-name check is needed.
			strBuil.Append("SLAPMaster");
			strBuil.Append(EXTENSION_XML);
			if(!System.IO.File.Exists(strBuil.ToString()))
			{
				int ret= CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,69);
				gTable.SetStatus(ret);
				return gTable;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// A catalogue that cannot be read is reported like a missing one.
			try
			{
				xmlDoc.Load(strBuil.ToString());
			}
			catch (Exception ex)
			{
				gTable.SetStatus(CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,69));
				return gTable;
			}
			XmlElement sLAPMaster = xmlDoc.DocumentElement;

			gTable.SetFieldName(CommunicationDataAccess.SLAP_MASTER_FIELD_UPDATE);
			XmlNodeList sLAPMasterNodeList = sLAPMaster.GetElementsByTagName("SLAP");

			if(sLAPMasterNodeList != null)
			{
				// The loop does not stop at the first match, so duplicate SLAPID entries all come
				// back.
				foreach(XmlNode sLAPMasterNode in sLAPMasterNodeList)
				{
					XmlElement sLAPMasterElement = (XmlElement)sLAPMasterNode;
					string bufSlapID = sLAPMasterElement.GetElementsByTagName("SLAPID")[0].InnerText;
					if(slapID.Equals(bufSlapID))
					{
						string sLAPID = "";
						if(sLAPMasterElement.GetElementsByTagName("SLAPID") != null)
						{
							sLAPID = sLAPMasterElement.GetElementsByTagName("SLAPID")[0].InnerText;
						}					
						string sLAPName = "";
						if(sLAPMasterElement.GetElementsByTagName("SLAPName") != null)
						{
							sLAPName = sLAPMasterElement.GetElementsByTagName("SLAPName")[0].InnerText;
						}
						string sLAPFlag = "";
						if(sLAPMasterElement.GetElementsByTagName("SLAPFlag") != null)
						{
							sLAPFlag = sLAPMasterElement.GetElementsByTagName("SLAPFlag")[0].InnerText;
						}
						string cLSID = "";
						if(sLAPMasterElement.GetElementsByTagName("CLSID") != null)
						{
							cLSID = sLAPMasterElement.GetElementsByTagName("CLSID")[0].InnerText;
						}					
						string objectName = "";
						if(sLAPMasterElement.GetElementsByTagName("ObjectName") != null)
						{
							objectName = sLAPMasterElement.GetElementsByTagName("ObjectName")[0].InnerText;
						}
						// Order: SLAPID, SLAPName, SLAPFlag, CLSID, ObjectName, the same as
						// GetSLAPMasterALL.
						gTable.AppendRecord(new string[] { sLAPID
														 ,sLAPName
														 ,sLAPFlag
														 ,cLSID
														 ,objectName});
					}
				}
			}
			return gTable;
		}

		/// <summary>
		/// SLAPマスタテーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>SLAPマスタテーブルから全レコードを読み込む</para>
		/// </remarks>
		/// <param name="gt"></param>
		/// <returns></returns>
		private GenericTable GetSLAPMasterALL(GenericTable gt)
		{
			// The filter table is not read; every SLAP entry is returned in document order. A
			// missing or unreadable catalogue gives file error detail 92 either way.
			GenericTable gTable = new GenericTable(CommunicationDataAccess.SLAP_MASTER_FIELD_UPDATE);
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(FolderPath);
			strBuil.Append("SLAPMaster");
			strBuil.Append(EXTENSION_XML);
			if(!System.IO.File.Exists(strBuil.ToString()))
			{
				int ret= CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,92);
				gTable.SetStatus(ret);
				return gTable;
			}

			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(strBuil.ToString());
			}
			catch (Exception ex)
			{
				gTable.SetStatus(CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,92));
				return gTable;
			}
			XmlElement sLAPMaster = xmlDoc.DocumentElement;

			gTable.SetFieldName(CommunicationDataAccess.SLAP_MASTER_FIELD_UPDATE);
			XmlNodeList sLAPMasterNodeList = sLAPMaster.GetElementsByTagName("SLAP");

			if(sLAPMasterNodeList != null)
			{
				foreach(XmlNode sLAPMasterNode in sLAPMasterNodeList)
				{
					XmlElement sLAPMasterElement = (XmlElement)sLAPMasterNode;
					string sLAPID = "";
					if(sLAPMasterElement.GetElementsByTagName("SLAPID") != null)
					{
						sLAPID = sLAPMasterElement.GetElementsByTagName("SLAPID")[0].InnerText;
					}
					string sLAPName = "";
					if(sLAPMasterElement.GetElementsByTagName("SLAPName") != null)
					{
						sLAPName = sLAPMasterElement.GetElementsByTagName("SLAPName")[0].InnerText;
					}
					string sLAPFlag = "";
					if(sLAPMasterElement.GetElementsByTagName("SLAPFlag") != null)
					{
						sLAPFlag = sLAPMasterElement.GetElementsByTagName("SLAPFlag")[0].InnerText;
					}
					string cLSID = "";
					if(sLAPMasterElement.GetElementsByTagName("CLSID") != null)
					{
						cLSID = sLAPMasterElement.GetElementsByTagName("CLSID")[0].InnerText;
					}					
					string objectName = "";
					if(sLAPMasterElement.GetElementsByTagName("ObjectName") != null)
					{
						objectName = sLAPMasterElement.GetElementsByTagName("ObjectName")[0].InnerText;
					}
					gTable.AppendRecord(new string[] { sLAPID
														 ,sLAPName
														 ,sLAPFlag
														 ,cLSID
														 ,objectName});
				}
			}
			return gTable;
		}

		/// <summary>
		/// 有効な小運用テーブルからレコードを読み込む
		/// </summary>
		/// <remarks>
		/// <para>指定した使用機IDが参加している小運用テーブルのレコードを返す。</para>
		///</remarks>
		/// <param name="gt">Key Words(返却データ取得時に使用する条件)</param>
		/// <returns>一致したレコード</returns>
		private GenericTable GetAvailableCommunicationList(GenericTable gt)
		{
			GenericTable gTable = new GenericTable(CommunicationDataAccess.AVAILABLE_COMMUNICATION_LIST_FIELD);

			// The user ID is read from the field named by the first entry of
			// AVAILABLE_COMMUNICATION_LIST, the same list Read compared the field names against.
			string searchUserID		= gt.GetRecordValue(0, CommunicationDataAccess.AVAILABLE_COMMUNICATION_LIST[0]);
			if (searchUserID == null || searchUserID.Equals(string.Empty))
			{
				int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,93);
				gTable.SetStatus(ret);
				return gTable;
			}
		
			if (!System.IO.Directory.Exists(folderPath))
			{				
				int ret= CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,94);
				gTable.SetStatus(ret);
				return gTable;
			}
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(CONNECT_WILDCARD);
			strBuil.Append(EXTENSION_XML);
			
			// Scans every session file as the user and status lookup does. Load failures end the
			// scan with details 95 and 96, and earlier records stay in the table.
			string[] searchStr = System.IO.Directory.GetFiles(folderPath  , strBuil.ToString());

			foreach (string fileName in searchStr)
			{
				XmlDocument xdoc = new XmlDocument();
				try
				{
					xdoc.Load(fileName);
				}
				catch (XmlException ex)
				{
					int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,95);
					gTable.SetStatus(ret);
					return gTable;
				}
				catch (Exception ex)
				{
					int ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,96);
					gTable.SetStatus(ret);
					return gTable;
				}
				GenericTable buffGTable = GetAvailableCommunicationList(xdoc);

				if (buffGTable.GetRecordCount() != 0 && buffGTable.GetStatus() == 0)
				{
					XmlElement communicationMaster = xdoc.DocumentElement;
					bool participantFlag = false;
					XmlNodeList participantNodes = communicationMaster.GetElementsByTagName("Participant");
					if(participantNodes != null)
					{
						foreach(XmlNode participantNode in participantNodes)
						{
							XmlElement participantElement = (XmlElement)participantNode;

							string userID = participantElement.GetElementsByTagName("UserID")[0].InnerText;
							if (userID.Equals(searchUserID))
							{
								participantFlag = true;
								break;
							}
						}
					}
					
					// Only membership matters here; the session's status is not checked.
					if (participantFlag)
					{
						gTable.AppendRecord(buffGTable.GetRecordValue(0));
					}
				}
			}
			return gTable;
		}

		/// <summary>
		/// 小運用テーブルのデータ更新を行う
		/// </summary>
		/// <remarks>
		/// <para>Dir内のトランザクションデータから一致したレコードを更新する。</para>
		/// <para>XML文書が存在しない場合は、新規作成する。</para>
		///</remarks>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterWrite1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterInValidData)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser2)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int WriteCommunicationMasterXML(GenericTable record)
		{			
			int ret = 0;
			// Every field is read by name from the first record. A field absent from the record's
			// layout comes back null, and that null is what the routing below tests.
			string searchCommunicationID    = record.GetRecordValue(0, "CommunicationID");
			string communicationName        = record.GetRecordValue(0, "CommunicationName");
			string startDateTime       	    = record.GetRecordValue(0, "StartDateTime");
			string endDateTime              = record.GetRecordValue(0, "EndDateTime"); 
			string userListDeliveryWay      = record.GetRecordValue(0, "UserListDeliveryWay");
			string communicationStatus      = record.GetRecordValue(0, "CommunicationStatus");
			string errorStatus              = record.GetRecordValue(0, "ErrorStatus");
			
			// A status field turns the call into a status-only update. A non-null
			// CommunicationStatus wins over ErrorStatus, and the other fields of the record are
			// then ignored.
			if (communicationStatus != null)
			{
				ret = WriteCommunicationStatus(record);
				return ret;
			}
			// A full update always writes CommunicationStatus 1 and ErrorStatus 0, so saving the
			// session details resets both statuses in the file.
			communicationStatus = INITIAL_COMMUNICATION_STATUS;

			if (errorStatus != null)
			{
				ret = WriteErrorStatus(record);
				return ret;
			}
			errorStatus = INITIAL_ERROR_STATUS;

			// These checks come after the status routing, so a status-only update skips the name
			// and delivery-way checks.
			if (searchCommunicationID == null || searchCommunicationID.Equals(string.Empty) || !IsFileNamePart(searchCommunicationID))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,22);
			}
			if (communicationName == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,23);
			}
			if (userListDeliveryWay == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,24);
			}

			System.Text.StringBuilder xmlfilename = new System.Text.StringBuilder();
			xmlfilename.Append(folderPath);
			xmlfilename.Append("CommunicationInfo");
			xmlfilename.Append(CONNECT_UNDERSCORE);
			xmlfilename.Append(searchCommunicationID);
			xmlfilename.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			if (!System.IO.File.Exists(xmlfilename.ToString()))
			{
				// A missing file is created from the record through XmlCreate, which also writes
				// the initial statuses. The update steps below are not run.
				ret = Create("CommunicationInfo", record);
				return ret;
			}
			else
			{	
				try
				{
					// XmlException gives other error 25 and anything else system error 26; in both
					// cases the file is left untouched.
					xmlDoc.Load(xmlfilename.ToString());
					
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,25);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,26);
				}
			}
			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;

			// The indexer of an XmlNodeList returns null past its end, so an absent element gives
			// null here rather than an exception.
			XmlNode communicationMaster = xmlBuildDoc.GetElementsByTagName("CommunicationInfo")[0];
			if (communicationMaster == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,70);
			}
			// The first CommunicationID anywhere in the document must equal the requested ID. A
			// file whose content names another session is rejected with detail 71.
			XmlNode communicationID = xmlBuildDoc.GetElementsByTagName("CommunicationID")[0];
			if (communicationID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,97);
			}
			if (!searchCommunicationID.Equals(communicationID.InnerText))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,71);
			}

			// Missing children are appended at the end of CommunicationInfo, so that all six can
			// be assigned below without null checks.
			if (communicationMaster["CommunicationName"] == null)
			{
				XmlElement xe = xmlDoc.CreateElement("CommunicationName");
				communicationMaster.AppendChild(xe);
			}
			if (communicationMaster["StartDateTime"] == null)
			{
				XmlElement xe = xmlDoc.CreateElement("StartDateTime");
				communicationMaster.AppendChild(xe);
			}
			if (communicationMaster["EndDateTime"] == null)
			{
				XmlElement xe = xmlDoc.CreateElement("EndDateTime");
				communicationMaster.AppendChild(xe);
			}
			if (communicationMaster["UserListDeliveryWay"] == null)
			{
				XmlElement xe = xmlDoc.CreateElement("UserListDeliveryWay");
				communicationMaster.AppendChild(xe);
			}
			if (communicationMaster["CommunicationStatus"] == null)
			{
				XmlElement xe = xmlDoc.CreateElement("CommunicationStatus");
				communicationMaster.AppendChild(xe);
			}
			if (communicationMaster["ErrorStatus"] == null)
			{
				XmlElement xe = xmlDoc.CreateElement("ErrorStatus");
				communicationMaster.AppendChild(xe);
			}
			communicationMaster["CommunicationName"].InnerText = communicationName;
			communicationMaster["StartDateTime"].InnerText = startDateTime;
			communicationMaster["EndDateTime"].InnerText = endDateTime;
			communicationMaster["UserListDeliveryWay"].InnerText = userListDeliveryWay;
			communicationMaster["CommunicationStatus"].InnerText = communicationStatus;
			communicationMaster["ErrorStatus"].InnerText = errorStatus;
			
			try
			{
				// Save rewrites the whole file in place with the changed element values.
				xmlDoc.Save(xmlfilename.ToString());
			}
			catch (XmlException ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,27);
			}
			catch (Exception ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,28);
			}
			return ret;
		}

		/// <summary>
		///  参加機テーブルのデータ更新を行う
		/// </summary>
		/// <remarks>
		/// <para>参加機テーブルのデータ更新を行う</para>
		/// <para>Dir内のトランザクションデータから一致したレコードを返す。</para>
		/// <para>一致したレコードがない場合は、既存XML文書にElementを追加する。</para>
		/// <para>一致するレコードがなく、XML文書が存在しない場合は、レイアウト追加する。</para>
		///</remarks>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterWrite1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterInvalidData)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser4)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int WriteParticipantXML(GenericTable record)
		{
			int ret = 0;

			string communicationID     = record.GetRecordValue(0, "CommunicationID");
			string userID              = record.GetRecordValue(0, "UserID");
			string userName            = record.GetRecordValue(0, "UserName");

			if (communicationID == null || communicationID.Equals(string.Empty) || !IsFileNamePart(communicationID))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,29);
			}
			// UserName may be null; only CommunicationID and UserID are required.
			if (userID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,30);
			}

			System.Text.StringBuilder xmlfilename = new System.Text.StringBuilder();
			xmlfilename.Append(folderPath);
			xmlfilename.Append("CommunicationInfo");
			xmlfilename.Append(CONNECT_UNDERSCORE);
			xmlfilename.Append(communicationID);
			xmlfilename.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			if (!System.IO.File.Exists(xmlfilename.ToString()))
			{
				// With no session file, XmlCreate builds one whose single Participant carries this
				// UserID and UserName. Its CommunicationSLAP is dropped because such a record has
				// no InnerSLAPID field.
				ret = Create("CommunicationInfo", record);
				return ret;
			}
			else
			{	
				try
				{
					// XmlException gives other error 31 and anything else system error 32, with
					// the file unchanged.
					xmlDoc.Load(xmlfilename.ToString());
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,31);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,32);
				}
			}
			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;
			bool existParticipant = false;
			XmlNodeList participantNodeList = xmlBuildDoc.GetElementsByTagName("Participant");
			if(participantNodeList != null)
			{
				foreach(XmlNode participantNode in participantNodeList)
				{
					XmlElement participantElement = (XmlElement)participantNode;
					// Matching uses the first UserID inside each Participant, and the first
					// matching participant wins.
					if (participantElement.GetElementsByTagName("UserID") != null && userID.Equals(participantElement.GetElementsByTagName("UserID")[0].InnerText))
					{
						// An entry without UserName gets one added, so the rename cannot fail on a
						// missing element.
						if (participantElement.GetElementsByTagName("UserName").Count == 0)
						{
							XmlElement xe = xmlDoc.CreateElement("UserName");
							participantElement.AppendChild(xe);
						}
						participantElement.GetElementsByTagName("UserName")[0].InnerText = userName;
						existParticipant = true;
						break;
					}
				}
			}
			if (!existParticipant)
			{
				// A new participant is appended as a direct child of the root. This matches the
				// layout XmlCreate writes and the removal in DeleteParticipantXML.
				XmlElement xe0 = xmlDoc.CreateElement("Participant");

				XmlElement xe1 = xmlDoc.CreateElement("UserID");
				xe1.InnerText = userID;
				
				XmlElement xe2 = xmlDoc.CreateElement("UserName");
				xe2.InnerText = userName;
				
				xe0.AppendChild(xe1);
				xe0.AppendChild(xe2);

				xmlBuildDoc.AppendChild(xe0);
			}

			try
			{
				// Failures here leave the file as it was: 33 for XmlException, 34 for any other
				// exception.
				xmlDoc.Save(xmlfilename.ToString());
			}
			catch (XmlException ex)
			{	
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,33);
			}
			catch (Exception ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,34);
			}
			return ret;
		}

		/// <summary>
		/// 小運用SLAPテーブルのデータ更新を行う
		/// </summary>
		/// <remarks>
		/// <para>小運用SLAPテーブルのデータ更新を行う</para>
		/// <para>Dir内のトランザクションデータから一致したレコードを返す。</para>
		/// <para>一致したレコードがない場合は、既存XML文書にElementを追加する。</para>
		/// <para>一致するレコードがなく、XML文書が存在しない場合は、レイアウト追加する。</para>
		///</remarks>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterWrite1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterInvalidData)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser4)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int WriteCommunicationSLAPXML(GenericTable record)
		{
			int ret = 0;

			string communicationID     = record.GetRecordValue(0, "CommunicationID");
			string innerSLAPID         = record.GetRecordValue(0, "InnerSLAPID");
			string SLAPID              = record.GetRecordValue(0, "SLAPID");
			string bootFlag            = record.GetRecordValue(0, "BootFlag");
			string channelID           = record.GetRecordValue(0, "ChannelID");

			// Every field of the assignment must be present. Each missing one has its own
			// parameter error detail, 36 to 39.
			if (communicationID == null || communicationID.Equals(string.Empty) || !IsFileNamePart(communicationID))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,35);
			}
			if (innerSLAPID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,36);
			}
			if (SLAPID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,37);
			}
			if (bootFlag == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,38);
			}
			if (channelID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,39);
			}

			System.Text.StringBuilder xmlfilename =new System.Text.StringBuilder();
			xmlfilename.Append(folderPath);
			xmlfilename.Append("CommunicationInfo");
			xmlfilename.Append(CONNECT_UNDERSCORE);
			xmlfilename.Append(communicationID);
			xmlfilename.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			if (!System.IO.File.Exists(xmlfilename.ToString()))
			{
				// A missing file is created through XmlCreate, with this assignment as its one
				// CommunicationSLAP.
				ret = Create("CommunicationInfo", record);
				return ret;
			}
			else
			{	
				try
				{
					// XmlException gives other error 40 and anything else system error 41.
					xmlDoc.Load(xmlfilename.ToString());
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,40);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,41);
				}
			}
			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;

			// Module assignments are matched by InnerSLAPID inside CommunicationSLAP elements.
			XmlNodeList slapNodeList = xmlBuildDoc.GetElementsByTagName("CommunicationSLAP");
			
			XmlElement slapElement = null;
			if(slapNodeList != null)
			{
				foreach(XmlNode slapNode in slapNodeList)
				{
					XmlElement slapNodes = (XmlElement)slapNode;
					if (slapNodes.GetElementsByTagName("InnerSLAPID") != null && innerSLAPID.Equals(slapNodes.GetElementsByTagName("InnerSLAPID")[0].InnerText))
					{
						slapElement = slapNodes;
						break;
					}
				}
			}
			// An unmatched InnerSLAPID adds a new CommunicationSLAP element under the root. Each
			// child is then created on demand and overwritten, so update and insert share one path.
			if (slapElement == null)
			{
				slapElement = xmlDoc.CreateElement("CommunicationSLAP");
				xmlBuildDoc.AppendChild(slapElement);
			}
			// On a freshly created element each Count is 0, so the four children are added in the
			// order InnerSLAPID, SLAPID, BootFlag, ChannelID.
			if (slapElement.GetElementsByTagName("InnerSLAPID").Count == 0)
			{
				XmlElement xe = xmlDoc.CreateElement("InnerSLAPID");
				slapElement.AppendChild(xe);
			}
			slapElement.GetElementsByTagName("InnerSLAPID")[0].InnerText = innerSLAPID;
			if (slapElement.GetElementsByTagName("SLAPID").Count == 0)
			{
				XmlElement xe = xmlDoc.CreateElement("SLAPID");
				slapElement.AppendChild(xe);
			}
			slapElement.GetElementsByTagName("SLAPID")[0].InnerText = SLAPID;
			if (slapElement.GetElementsByTagName("BootFlag").Count == 0)
			{
				XmlElement xe = xmlDoc.CreateElement("BootFlag");
				slapElement.AppendChild(xe);
			}
			slapElement.GetElementsByTagName("BootFlag")[0].InnerText = bootFlag;
			if (slapElement.GetElementsByTagName("ChannelID").Count == 0)
			{
				XmlElement xe = xmlDoc.CreateElement("ChannelID");
				slapElement.AppendChild(xe);
			}
			slapElement.GetElementsByTagName("ChannelID")[0].InnerText = channelID;

			try
			{
				xmlDoc.Save(xmlfilename.ToString());
			}
			catch (XmlException ex)
			{	
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,42);
			}
			catch (Exception ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,43);
			}
			return ret;
		}

		/// <summary>
		/// SLAPマスタテーブルのデータ更新を行う
		/// </summary>
		/// <remarks>
		/// <para>SLAPマスタテーブルのデータ更新を行う</para>
		/// <para>Dir内のトランザクションデータから一致したレコードを返す。</para>
		/// <para>一致したレコードがない場合は、既存XML文書にElementを追加する。</para>
		/// <para>一致するレコードがなく、XML文書が存在しない場合は、レイアウト追加する。</para>
		///</remarks>
		/// <param name="record"></param>
		/// <returns></returns>
		private int WriteSLAPMasterXML(GenericTable record)
		{
			int ret = 0;

			string sLAPID               = record.GetRecordValue(0, "SLAPID");
			string sLAPName             = record.GetRecordValue(0, "SLAPName");
			string sLAPFlag             = record.GetRecordValue(0, "SLAPFlag");
			string cLSID                = record.GetRecordValue(0, "CLSID"); 
			string objectName           = record.GetRecordValue(0, "ObjectName");
			// SLAPID, SLAPName, SLAPFlag and ObjectName are required, with details 72 to 75; CLSID
			// is not checked.
			if (sLAPID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,72);
			}
			if (sLAPName == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,73);
			}
			if (sLAPFlag == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,74);
			}
			if (objectName == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,75);
			}

			System.Text.StringBuilder xmlfilename = new System.Text.StringBuilder();
			xmlfilename.Append(FolderPath);
			xmlfilename.Append("SLAPMaster");
			xmlfilename.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			if (!System.IO.File.Exists(xmlfilename.ToString()))
			{
				// With no catalogue file, SLAPMasterCreate writes one holding only this entry.
				ret = Create("SLAPMaster", record);
				return ret;
			}
			else
			{	
				try
				{
					// XmlException gives other error 76 and anything else system error 77.
					xmlDoc.Load(xmlfilename.ToString());
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,76);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,77);
				}
			}
			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;

			XmlNodeList sLAPNodeList = xmlBuildDoc.GetElementsByTagName("SLAP");
			XmlElement sLAPElement = null;
			if(sLAPNodeList != null)
			{
				foreach(XmlNode sLAPNode in sLAPNodeList)
				{
					XmlElement sLAPNodes = (XmlElement)sLAPNode;
					// The first SLAP whose first SLAPID matches is the one updated; later
					// duplicates are left alone.
					if (sLAPID.Equals(sLAPNodes.GetElementsByTagName("SLAPID")[0].InnerText))
					{
						sLAPElement = sLAPNodes;
						break;
					}
				}
			}
			
			// A new SLAP gets all five children in catalogue order, with CLSID empty. The shared
			// assignments below then fill four of them.
			if (sLAPElement == null)
			{
				sLAPElement = xmlDoc.CreateElement("SLAP");

				XmlElement xe1 = xmlDoc.CreateElement("SLAPID");
				xe1.InnerText = sLAPID;
				XmlElement xe2 = xmlDoc.CreateElement("SLAPName");
				xe2.InnerText = sLAPName;
				XmlElement xe3 = xmlDoc.CreateElement("SLAPFlag");
				xe3.InnerText = sLAPFlag;
				XmlElement xe4 = xmlDoc.CreateElement("CLSID");
				XmlElement xe5 = xmlDoc.CreateElement("ObjectName");
				
				sLAPElement.AppendChild(xe1);
				sLAPElement.AppendChild(xe2);
				sLAPElement.AppendChild(xe3);
				sLAPElement.AppendChild(xe4);
				sLAPElement.AppendChild(xe5);
				
				xmlBuildDoc.AppendChild(sLAPElement);
			}
			// The CLSID of an existing entry keeps its stored value, since only these four
			// children are overwritten.
			sLAPElement.GetElementsByTagName("SLAPID")[0].InnerText = sLAPID;
			sLAPElement.GetElementsByTagName("SLAPName")[0].InnerText = sLAPName;
			sLAPElement.GetElementsByTagName("SLAPFlag")[0].InnerText = sLAPFlag;
			sLAPElement.GetElementsByTagName("ObjectName")[0].InnerText = objectName;

			try
			{
				xmlDoc.Save(xmlfilename.ToString());
			}
			catch (XmlException ex)
			{
				// Save failures use file error 56 for XmlException and other error 57 for the
				// rest. The code is returned through ret.
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,56);
			}
			catch (Exception ex)
			{
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,57);
			}
			return ret;
		}

		/// <summary>
		/// トランザクション情報の通信系ステータス更新
		/// </summary>
		/// <remarks>
		/// <para>WriteCommunicationMasterXMLの代替え</para>
		/// <para>トランザクション情報の通信系ステータスの更新のみ行う。</para>
		/// <para>引数として、通信系ステータスの更新値が渡される。</para>
		///</remarks>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterWrite1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterInvalidData)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser2)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int WriteCommunicationStatus(GenericTable record)
		{
			// Updates only CommunicationStatus and never creates the file. It is the shared status
			// writer for WriteCommunicationMasterXML, InitializeCommunicationStatusXML and
			// EndCommunicationXML.
			int ret = 0;
			string searchCommunicationID    = record.GetRecordValue(0, "CommunicationID");
			string communicationStatus      = record.GetRecordValue(0, "CommunicationStatus");
			if (!IsFileNamePart(searchCommunicationID))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,78);
			}
			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(folderPath);
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(searchCommunicationID);
			strBuil.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			// A missing file and an invalid ID share file error detail 78.
			if (!System.IO.File.Exists(strBuil.ToString()))
			{
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,78);
				return ret;
			}
			else
			{	
				try
				{
					// XmlException gives other error 79 and anything else system error 80.
					xmlDoc.Load(strBuil.ToString());
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,79);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,80);
				}
			}

			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;
			XmlNode communicationMaster = xmlBuildDoc.GetElementsByTagName("CommunicationInfo")[0];

			// A file without a CommunicationStatus element is rejected with detail 81, rather than
			// having the element added as the full update does.
			if (communicationMaster["CommunicationStatus"] == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,81);
			}
			communicationMaster["CommunicationStatus"].InnerText = communicationStatus;

			try
			{
				xmlDoc.Save(strBuil.ToString());
			}
			catch (XmlException ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,82);
			}
			catch (Exception ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,83);
			}
			return ret;
		}

		/// <summary>
		/// トランザクション情報のエラー系ステータス更新
		/// </summary>
		/// <remarks>
		/// <para>WriteCommunicationMasterXMLの代替え</para>
		/// <para>トランザクション情報のエラー系ステータスの更新のみ行う。</para>
		/// <para>引数として、エラー系ステータスの更新値が渡される。</para>
		///</remarks>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterWrite1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterInvalidData)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError1)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser2)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int WriteErrorStatus(GenericTable record)
		{
			// Mirror of WriteCommunicationStatus for ErrorStatus, with details 84 to 89. It leaves
			// every other element as it is.
			int ret = 0;
			string searchCommunicationID    = record.GetRecordValue(0, "CommunicationID");
			string errorStatus              = record.GetRecordValue(0, "ErrorStatus");
			if (!IsFileNamePart(searchCommunicationID))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,84);
			}

			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(folderPath);
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(searchCommunicationID);
			strBuil.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			if (!System.IO.File.Exists(strBuil.ToString()))
			{
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,84);
				return ret;
			}
			else
			{	
				try
				{
					xmlDoc.Load(strBuil.ToString());
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,85);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,86);
				}
			}

			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;
			XmlNode communicationMaster = xmlBuildDoc.GetElementsByTagName("CommunicationInfo")[0];

			// A missing ErrorStatus element gives detail 87, and nothing is written.
			if (communicationMaster["ErrorStatus"] == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,87);
			}
			communicationMaster["ErrorStatus"].InnerText = errorStatus;

			try
			{
				xmlDoc.Save(strBuil.ToString());
			}
			catch (XmlException ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,88);
			}
			catch (Exception ex)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,89);
			}

			return ret;
		}

		/// <summary>
		/// 通信系ステータスの初期化
		/// </summary>
		/// <remarks>
		/// <para>通信系ステータスが 1、6、7 以外の会議を 7 にする。</para>
		///</remarks>
		/// <returns>更新成功 (0)</returns>
		private int InitializeCommunicationStatusXML()
		{
			// The IDs come from file names, so a session whose file exists is visited even when
			// its content cannot be read.
			GenericTable idList = GetCommunicationMasterIDList(null);
			for (int i = 0; i < idList.GetRecordCount(); i++)
			{
				GenericTable master = GetCommunicationMaster(idList.GetRecordValue(i, 0));
				// A session whose record cannot be read counts as status 1 and is left unchanged.
				string communicationStatus = master.GetRecordCount() > 0 ? master.GetRecordValue(0, "CommunicationStatus") : "1";
				// Statuses 1, 6 and 7 are kept, and any other value is set to 7. Example: sessions
				// stored as 3, 6 and 1 end as 7, 6 and 1.
				if (communicationStatus.Equals("1") || communicationStatus.Equals("6") || communicationStatus.Equals("7"))
				{
					continue;
				}
				GenericTable record = new GenericTable(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_STATUS);
				// The two values are positional. They land in CommunicationID and
				// CommunicationStatus only if that layout lists those fields in this order.
				record.AppendRecord(new string[] { idList.GetRecordValue(i, 0), "7" });
				int ret = WriteCommunicationStatus(record);
				if (ret != 0)
				{
					// The first failed write stops the loop. Sessions updated before it keep their
					// new status.
					return ret;
				}
			}
			// When every write succeeds, the result is the list's own status, for example system
			// error detail 64 when the folder is missing and the loop ran zero times.
			return idList.GetStatus();
		}

		/// <summary>
		/// 会議終了
		/// </summary>
		/// <remarks>
		/// <para>終了時刻を過ぎていれば通信系ステータスを 6、過ぎていなければ 7 にする。</para>
		///</remarks>
		/// <param name="communicationID">回線ID</param>
		/// <returns>更新成功 (0)</returns>
		private int EndCommunicationXML(string communicationID)
		{
			// An invalid ID, a missing or unreadable file and a record without CommunicationID all
			// come back as this lookup's status, and nothing is written.
			GenericTable master = GetCommunicationMaster(communicationID);
			if (master.GetStatus() != 0)
			{
				return master.GetStatus();
			}
			DateTime endDateTime;
			// EndDateTime is parsed with the current culture. An empty or unparsable value gives
			// parameter error detail 108 and no write.
			if (!DateTime.TryParse(master.GetRecordValue(0, "EndDateTime"), out endDateTime))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,108);
			}
			GenericTable record = new GenericTable(CommunicationDataAccess.COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_STATUS);
			// Compared with the local DateTime.Now: an end time at or before now gives 6, and a
			// later one gives 7. Example: a session ending in one hour is set to 7.
			record.AppendRecord(new string[] { communicationID, DateTime.Now >= endDateTime ? "6" : "7" });
			return WriteCommunicationStatus(record);
		}

		/// <summary>
		/// SLAPマスタテーブルからレコードを削除
		/// </summary>
		/// <remarks>
		/// <para>SLAPマスタテーブルのXMLファイルを取得し、</para>
		/// <para>条件であるSLAPIDのレコードを削除する。</para>
		///</remarks>
		/// <param name="table"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError1)</description></item>
		/// </list>
		private int SLAPMasterDelete(string table ,GenericTable gTable)
		{
			int ret = 0;
			int cnt = 0;

			try	
			{
				XmlDocument xmlDoc = new XmlDocument();
				System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
				strBuil.Append(FolderPath);
				strBuil.Append(table);
				strBuil.Append(EXTENSION_XML);
				// A missing file gives FileNotFoundException and file error 58; malformed XML
				// gives file error 59.
				xmlDoc.Load(strBuil.ToString());
				XmlElement root = xmlDoc.DocumentElement;

				// Walks the direct children of the root by sibling links.
				XmlNode targetRoot = root.FirstChild;
				
				while (targetRoot != null)
				{
					// Each child is expected to be a SLAP element with a SLAPID child. A node
					// without one throws, and the general catch turns that into detail 60.
					XmlElement slapIDElement = targetRoot["SLAPID"];
					string slapid = slapIDElement.InnerText;
					if ( slapid.Equals(gTable.GetRecordValue(0, "SLAPID")))
					{
						XmlNode removeNode = targetRoot;
						// The next sibling is taken before RemoveChild, because a removed node no
						// longer links to its old siblings.
						targetRoot = targetRoot.NextSibling;
						root.RemoveChild(removeNode);
						System.Text.StringBuilder strBuil1 = new System.Text.StringBuilder();
						strBuil1.Append(FolderPath);
						strBuil1.Append(table);
						strBuil1.Append(EXTENSION_XML);
						// The file is saved after each removal and the walk continues, so every
						// entry with that SLAPID is removed. A SLAPID that matches nothing returns
						// 0.
						xmlDoc.Save(strBuil1.ToString());
						cnt ++;
					}
					else
					{
						targetRoot = targetRoot.NextSibling;
					}
				}
			}
			catch (System.IO.FileNotFoundException)
			{
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,58);
				return ret;
			}
			catch (System.Xml.XmlException)
			{
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,59);
				return ret;
			}
			catch (Exception ex)
			{
				// Other failures, including a failed save, give other error detail 60. Removals
				// saved before the failure stay on disk.
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,60);
			}
			return ret;
		}

		/// <summary>
		/// データ削除処理
		/// </summary>
		/// <remarks>
		/// <para>CommunicationIDを参照し、</para>
		/// <para>Participantテーブルで一致するUserIDを削除する。</para>
		///</remarks>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterItemEmpty)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterDelete)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError2)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterparticipant)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError3)</description></item>
		/// </list>
		private int DeleteParticipantXML(GenericTable record)
		{
			int ret = 0;
			string communicationID     = record.GetRecordValue(0, "CommunicationID");
			string userID              = record.GetRecordValue(0, "UserID");

			// Both keys are required, with parameter error details 100 and 101.
			if (communicationID == null || communicationID.Equals(string.Empty) || !IsFileNamePart(communicationID))
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,100);
			}
			if (userID == null)
			{
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_PARAMETER_ERROR,101);
			}

			System.Text.StringBuilder strBuil = new System.Text.StringBuilder();
			strBuil.Append(folderPath);
			strBuil.Append("CommunicationInfo");
			strBuil.Append(CONNECT_UNDERSCORE);
			strBuil.Append(communicationID);
			strBuil.Append(EXTENSION_XML);
			XmlDocument xmlDoc = new XmlDocument();
			// With no session file there is no participant to delete, and 0 is returned as for
			// the other deletes.
			if (!System.IO.File.Exists(strBuil.ToString()))
			{
				return ret;
			}
			else
			{	
				try
				{
					xmlDoc.Load(strBuil.ToString());
				}
				catch (XmlException ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,102);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,103);
				}
			}
			XmlElement xmlBuildDoc = xmlDoc.DocumentElement;
			bool existParticipant = false;
			XmlNodeList participantNodeList = xmlBuildDoc.GetElementsByTagName("Participant");
			if(participantNodeList != null)
			{
				foreach(XmlNode participantNode in participantNodeList)
				{
					XmlElement participantElement = (XmlElement)participantNode;
					// Matching uses the first UserID inside each Participant. Only the first
					// matching participant is removed.
					if (participantElement.GetElementsByTagName("UserID") != null && userID.Equals(participantElement.GetElementsByTagName("UserID")[0].InnerText))
					{
						// RemoveChild on the root works only for a Participant that is a direct
						// child of the root, which is where XmlCreate and WriteParticipantXML
						// place it. The loop breaks right away because the list from
						// GetElementsByTagName changes when a node is removed.
						xmlBuildDoc.RemoveChild(participantNode);
						existParticipant = true;
						break;
					}
				}
			}

			// The file is saved only when something was removed. An unknown user ID returns 0 and
			// leaves the file unchanged.
			if (existParticipant)
			{
				try
				{
					xmlDoc.Save(strBuil.ToString());
				}
				catch (XmlException ex)
				{	
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_OTHER_ERROR,104);
				}
				catch (Exception ex)
				{
					return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_SYSTEM_ERROR,105);
				}
			}
			return ret;
		}


		/// <summary>
		/// 小運用SLAPテーブルからレコードを削除
		/// </summary>
		/// <remarks>
		/// <para>会議ファイルから内部SLAPIDが一致するCommunicationSLAPを削除する。</para>
		/// <para>内部SLAPIDが指定されない場合は全て削除する。ファイルがなければ何もしない。</para>
		///</remarks>
		/// <param name="fileName">会議ファイル名</param>
		/// <param name="innerSLAPID">内部SLAPID</param>
		/// <returns>削除成功 (0)</returns>
		private int DeleteCommunicationSLAPXML(string fileName, string innerSLAPID)
		{
			// A missing session file counts as nothing to delete and returns 0.
			if (!System.IO.File.Exists(fileName))
			{
				return 0;
			}
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(fileName);
				// SelectNodes with a bare name takes only direct children of the root and returns
				// a fixed list, unlike GetElementsByTagName.
				XmlNodeList slapNodeList = xmlDoc.DocumentElement.SelectNodes("CommunicationSLAP");
				// Walking from the end keeps the remaining indexes valid while nodes are removed.
				// Example: assignments with InnerSLAPID 1, 2, 1 and a request for 1 remove the
				// third, then the first, leaving 2.
				for (int i = slapNodeList.Count - 1; i >= 0; i--)
				{
					if (innerSLAPID == null || innerSLAPID.Equals(slapNodeList[i]["InnerSLAPID"].InnerText))
					{
						xmlDoc.DocumentElement.RemoveChild(slapNodeList[i]);
					}
				}
				// The file is saved even when nothing matched.
				xmlDoc.Save(fileName);
			}
			catch (Exception ex)
			{
				// Any failure gives file error detail 106. This includes a CommunicationSLAP
				// without InnerSLAPID when an ID is given.
				return CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,106);
			}
			return 0;
		}

		/// <summary>
		/// ファイル作成
		/// </summary>
		/// <remarks>
		/// <para>操作対象のXMLファイルが存在しない場合に、XMLファイルを新規作成する。</para>
		/// <para>引数としてテーブル名と各テーブルのデータを受け取る。</para>
		///</remarks>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser2)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int XmlCreate(string tableName , GenericTable gTable)
		{
			int ret = 0;
	
			// Failures in this method use file error detail 61 before and in the fileData branch,
			// and 62 in the default layout branch.
			if (!System.IO.Directory.Exists(FolderPath))
			{
				ret= CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,61);
				return ret;
			}
			
			// Checks the first value of the first record, which the fileData branch uses as the
			// session ID in the file name.
			if (!IsFileNamePart(gTable.GetRecordValue(0, 0)))
			{
				ret= CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,61);
				return ret;
			}
			
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
			// A fileData value carries a whole document, which is stored as it is instead of the
			// default layout.
			string resultStr = gTable.GetRecordValue(0, "fileData");
	
			if (resultStr != null)
			{
				try
				{
					// With no resolver, LoadXml does not fetch external DTDs or entities named in
					// the supplied text.
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(resultStr);
				
					System.Text.StringBuilder xmlfilename1 = new System.Text.StringBuilder();
					xmlfilename1.Append(FolderPath);
					xmlfilename1.Append("CommunicationInfo");
					xmlfilename1.Append(CONNECT_UNDERSCORE);
					xmlfilename1.Append(gTable.GetRecordValue(0, 0));
					xmlfilename1.Append(EXTENSION_XML);
					// The supplied document is saved unchanged, overwriting any file of that name.
					xmlDoc.Save(xmlfilename1.ToString());
				}
				catch (XmlException ex)
				{
					ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,61);
					return ret;
				}
				catch (Exception ex)
				{
					ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,61);
					return ret;
				}
			}
			else
			{
				try
				{
					// The declaration names Shift_JIS, which Save then uses as the file's
					// encoding.
					xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration(XML_VERSION, XML_ENCODING, null));
				
					// The default layout holds one CommunicationInfo under the RtcTable root, and one
					// Participant and one CommunicationSLAP when the record carries them. Other
					// fields missing from the record become empty text.
					System.Xml.XmlElement root = xmlDoc.CreateElement("RtcTable");
					xmlDoc.AppendChild(root);
				
					// CommunicationInfo gets seven children in the order ID, name, start, end,
					// delivery way, communication status, error status. This is the order
					// GetCommunicationMasterRecord reads them back in.
					System.Xml.XmlElement element1 = xmlDoc.CreateElement("CommunicationInfo");
					root.AppendChild(element1);

					System.Xml.XmlElement element2 = xmlDoc.CreateElement("CommunicationID");
					element1.AppendChild(element2);
					System.Xml.XmlText el2Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "CommunicationID"));
					element2.AppendChild(el2Text);	
				
					System.Xml.XmlElement element3 = xmlDoc.CreateElement("CommunicationName");
					element1.AppendChild(element3);
					System.Xml.XmlText el3Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "CommunicationName"));
					element3.AppendChild(el3Text);	
				
					System.Xml.XmlElement element4 = xmlDoc.CreateElement("StartDateTime");
					element1.AppendChild(element4);
					System.Xml.XmlText el4Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "StartDateTime"));
					element4.AppendChild(el4Text);	
				
					System.Xml.XmlElement element5 = xmlDoc.CreateElement("EndDateTime");
					element1.AppendChild(element5);
					System.Xml.XmlText el5Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "EndDateTime"));
					element5.AppendChild(el5Text);	
				
					System.Xml.XmlElement element6 = xmlDoc.CreateElement("UserListDeliveryWay");
					element1.AppendChild(element6);
					System.Xml.XmlText el6Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "UserListDeliveryWay"));
					element6.AppendChild(el6Text);	
				
					System.Xml.XmlElement element7 = xmlDoc.CreateElement("CommunicationStatus");
					element1.AppendChild(element7);
					// New sessions always start with communication status 1 and error status 0,
					// whatever the record carries.
					System.Xml.XmlText el7Text = xmlDoc.CreateTextNode(INITIAL_COMMUNICATION_STATUS);
					element7.AppendChild(el7Text);	
					
					System.Xml.XmlElement element8 = xmlDoc.CreateElement("ErrorStatus");
					element1.AppendChild(element8);
					System.Xml.XmlText el8Text = xmlDoc.CreateTextNode(INITIAL_ERROR_STATUS);
					element8.AppendChild(el8Text);	
				
					// Participant and CommunicationSLAP sit directly under the root, where the
					// update and delete methods look for them.
					System.Xml.XmlElement element9 = xmlDoc.CreateElement("Participant");
					root.AppendChild(element9);

					System.Xml.XmlElement element10 = xmlDoc.CreateElement("UserID");
					element9.AppendChild(element10);
					System.Xml.XmlText el10Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "UserID"));
					element10.AppendChild(el10Text);	
				
					System.Xml.XmlElement element11 = xmlDoc.CreateElement("UserName");
					element9.AppendChild(element11);
					System.Xml.XmlText el11Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "UserName"));
					element11.AppendChild(el11Text);	
				
					System.Xml.XmlElement element12 = xmlDoc.CreateElement("CommunicationSLAP");
					root.AppendChild(element12);
				
					System.Xml.XmlElement element13 = xmlDoc.CreateElement("InnerSLAPID");
					element12.AppendChild(element13);
					System.Xml.XmlText el13Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "InnerSLAPID"));
					element13.AppendChild(el13Text);	
				
					System.Xml.XmlElement element14 = xmlDoc.CreateElement("SLAPID");
					element12.AppendChild(element14);
					System.Xml.XmlText el14Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "SLAPID"));
					element14.AppendChild(el14Text);	
				
					System.Xml.XmlElement element15 = xmlDoc.CreateElement("BootFlag");
					element12.AppendChild(element15);
					System.Xml.XmlText el15Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "BootFlag"));
					element15.AppendChild(el15Text);	
				
					System.Xml.XmlElement element16 = xmlDoc.CreateElement("ChannelID");
					element12.AppendChild(element16);
					System.Xml.XmlText el16Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "ChannelID"));
					element16.AppendChild(el16Text);	
					// Participant and CommunicationSLAP are built first and removed afterwards
					// when their key field is null. A plain session record therefore yields a file
					// with CommunicationInfo alone.
					if (gTable.GetRecordValue(0, "UserID") == null)
					{
						root.RemoveChild(element9);
					}
					if (gTable.GetRecordValue(0, "InnerSLAPID") == null)
					{
						root.RemoveChild(element12);
					}

					System.Text.StringBuilder xmlfilename = new System.Text.StringBuilder();
					xmlfilename.Append(FolderPath);
					// The three session tables share the file CommunicationInfo_<ID>.xml, whichever
					// of them is named.
					xmlfilename.Append("CommunicationInfo");
					xmlfilename.Append(CONNECT_UNDERSCORE);
					xmlfilename.Append(gTable.GetRecordValue(0, "CommunicationID"));
					xmlfilename.Append(EXTENSION_XML);
					xmlDoc.Save(xmlfilename.ToString());
				}
				catch (XmlException ex)
				{
					ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,62);
					return ret;
				}
				catch (Exception ex)
				{
					ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,62);
					return ret;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// SLAPマスタのレイアウト作成
		/// </summary>
		/// <remarks>
		/// <para>操作対象のXMLファイルが存在しない場合に、XMLファイルを新規作成する。</para>
		/// <para>引数としてテーブル名と各テーブルのデータを受け取る。</para>
		///</remarks>
		/// <param name="tableName"></param>
		/// <param name="gTable"></param>
		/// <returns></returns>
		/// <list type="bullet">
		/// <item><description>登録成功 (0)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser2)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterError)</description></item>
		/// <item><description>登録失敗 (errCommunicationMasterParser3)</description></item>
		/// </list>
		private int SLAPMasterCreate(string tableName, GenericTable gTable)
		{
			int ret = 0;
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

			try
			{
				
				// Builds a fresh document, so any existing SLAPMaster.xml is replaced by one
				// holding only this entry.
				xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration(XML_VERSION, XML_ENCODING, null));
			
				System.Xml.XmlElement root = xmlDoc.CreateElement("SLAPMaster");
				xmlDoc.AppendChild(root);
							
				System.Xml.XmlElement element1 = xmlDoc.CreateElement("SLAP");
				root.AppendChild(element1);
				
				System.Xml.XmlElement element2 = xmlDoc.CreateElement("SLAPID");
				element1.AppendChild(element2);
				System.Xml.XmlText el2Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "SLAPID"));
				element2.AppendChild(el2Text);	

				System.Xml.XmlElement element3 = xmlDoc.CreateElement("SLAPName");
				element1.AppendChild(element3);
				System.Xml.XmlText el3Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "SLAPName"));
				element3.AppendChild(el3Text);	

				System.Xml.XmlElement element4 = xmlDoc.CreateElement("SLAPFlag");
				element1.AppendChild(element4);
				System.Xml.XmlText el4Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "SLAPFlag"));
				element4.AppendChild(el4Text);	
			
				// CLSID is created empty; the record's CLSID value is not written.
				System.Xml.XmlElement element5 = xmlDoc.CreateElement("CLSID");
				element1.AppendChild(element5);

				System.Xml.XmlElement element6 = xmlDoc.CreateElement("ObjectName");
				element1.AppendChild(element6);
				System.Xml.XmlText el6Text = xmlDoc.CreateTextNode(gTable.GetRecordValue(0, "ObjectName"));
				element6.AppendChild(el6Text);	
			
				System.Text.StringBuilder xmlfilename = new System.Text.StringBuilder();
				xmlfilename.Append(FolderPath);
				// Create passes SLAPMaster as tableName, so the file written is SLAPMaster.xml in
				// the folder.
				xmlfilename.Append(tableName);
				xmlfilename.Append(EXTENSION_XML);
				xmlDoc.Save(xmlfilename.ToString());
			}
			catch (XmlException ex)
			{
				// Only XmlException is caught, giving file error detail 91. I/O and other failures
				// propagate to the caller of Create.
				ret = CommunicationDataAccess.MakeErrorCode(MODULE_CODE_XML_FILE_ACCESS,CommunicationDataAccess.TYPE_FILE_ERROR,91);
				return ret;
			}
			return ret;
		}
	}



}
