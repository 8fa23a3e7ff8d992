/*
 * Routes the communication data layer's table operations to one IDataAccess backend that
 * Initialize picks: DataBaseAccess for STRAGE_TYPE_DB or XmlFileAccess for STRAGE_TYPE_XML. Each
 * keyed method packs its arguments into a one-record GenericTable whose field names come from the
 * static name arrays, and checks required values with chackNullParameter. It then hands the table,
 * with a table-name constant, to the backend's Read, ReadXML, Write, Delete, Create or Erase.
 * Initialize must run before any other instance method, because DataAccess is only assigned there.
 * Methods returning a GenericTable put a validation failure in its status. The others return an
 * int that is 0 on success or a code built by MakeErrorCode; GetCommunicationStatus and
 * GetErrorStatus use that same int for the stored value.
 */
using System;
using PELSALIA.Rtc.GenericTableCS;

namespace PELSALIA.Rtc.CommunicationDataAccess
{
	/// <summary>
	/// データアクセスクラスです。
	/// 下位にDataBaseAccessクラス、XmlFileAccessクラスのいずれかを持ち
	/// それぞれのクラスのメソッドを利用して、データの書込み、読込みを行います。
	/// </summary>
	public class CommunicationDataAccess
	{
		// 定数宣言
		/// <summary>ストレージ形式：データベース</summary>
		public const int STRAGE_TYPE_DB   = 1;
		/// <summary>ストレージ形式：XMLファイル</summary>
		public const int STRAGE_TYPE_XML  = 2;
		/// <summary>ストレージ形式：未設定</summary>
		public const int STRAGE_TYPE_DUMMY= 3;
		/// <summary>回線制御情報管理テーブル名</summary>
		public const string COMMUNICATION_MASTER = "CommunicationInfo";
		/// <summary>参加者情報管理テーブル名</summary>
		public const string PARTICIPANT = "Participant";
		/// <summary>通信回線SLAP管理テーブル名</summary>
		public const string COMMUNICATION_SLAP = "CommunicationSLAP";
		/// <summary>SLAPマスタテーブル名</summary>
		public const string SLAP_MASTER = "SLAPMaster";
		/// <summary>ユーザ権限管理テーブル名</summary>
		public const string USERS_RIGHTS = "UsersRights";
		/// <summary>機能制限管理テーブル名</summary>
		public const string OPERATION_RIGHTS = "OperationRights";
		/// <summary>抽出フォーマットマスタ</summary>
		public const string RTC_TABLE = "RtcTable";
		/// <summary>回線制御情報管理テーブル名（DB）</summary>
		public const string RTC_MAIN_MASTER_INFO = COMMUNICATION_MASTER;
		/// <summary>通信回線SLAP管理テーブル名（DB）</summary>
		public const string RTC_SLAP_INFO = COMMUNICATION_SLAP;
		/// <summary>機能制限管理テーブル名（DB）</summary>
		public const string RTC_USER_OPERATION_RIGHTS_INFO = OPERATION_RIGHTS;
		/// <summary>参加者情報管理テーブル名（DB）</summary>
		public const string RTC_USER_INFO = PARTICIPANT;
		/// <summary>SLAPマスタテーブル名（DB）</summary>
		public const string RTC_SLAP_MASTER_INFO = SLAP_MASTER;
		/// <summary>ユーザ権限管理テーブル名（DB）</summary>
		public const string RTC_USER_RIGHTS_INFO = USERS_RIGHTS;
		/// <summary>エラー発生箇所（MakeErrorCode のモジュール部）</summary>
		public enum errorCode { Trouble_at_BussinessLogic = 1, NODATA_at_BussinessLogic = 2 }
		/// <summary>エラー種別（MakeErrorCode のタイプ部）</summary>
		public enum errorType { InitializeFailed = TYPE_NOT_FOUND_CONFIG, FAILPARAMETER = TYPE_PARAMETER_ERROR }
		/// <summary>DB処理結果（正常時=0）</summary>
		public enum executeCode { SUCCESS = 0, FAILREGIST = -1 }
		/// <summary>回線制御情報管理テーブル：フィールド名 回線ID</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATIONID = "CommunicationID";
		/// <summary>回線制御情報管理テーブル：フィールド名 回線情報</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATIONID_COMMUNICATION = "Communication";
		/// <summary>回線制御情報管理テーブル：フィールド名 会議名</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONNAME = "CommunicationName";
		/// <summary>回線制御情報管理テーブル：フィールド名 会議開始時刻</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATION_STARTDATETIME = "StartDateTime";
		/// <summary>回線制御情報管理テーブル：フィールド名 会議終了時刻</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATION_ENDDATETIME = "EndDateTime";
		/// <summary>回線制御情報管理テーブル：フィールド名 ユーザ情報配信タイミング</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATION_USERLISTDELIVERYWAY = "UserListDeliveryWay";
		/// <summary>回線制御情報管理テーブル：フィールド名 会議ステータス</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONSTATUS = "CommunicationStatus";
		/// <summary>回線制御情報管理テーブル：フィールド名 エラーステータス</summary>
		public const string FIELD_COMMUNICATIONMASTER_COMMUNICATION_ERRORSTATUS = "ErrorStatus";
		/// <summary>回線制御情報管理テーブル：フィールド名 参加者情報</summary>
		public const string FIELD_COMMUNICATIONMASTER_PARTICIPANT = "Participant";
		/// <summary>回線制御情報管理テーブル：フィールド名 ユーザID</summary>
		public const string FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERID = "UserID";
		/// <summary>回線制御情報管理テーブル：フィールド名 ユーザ名</summary>
		public const string FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERNAME = "UserName";
		/// <summary>回線制御情報管理テーブル：フィールド名 通信回線SLAP情報</summary>
		public const string FIELD_COMMUNICATIONMASTER_SLAP = "SLAP";
		/// <summary>回線制御情報管理テーブル：フィールド名 内部SLAPID</summary>
		public const string FIELD_COMMUNICATIONMASTER_SLAP_INNERSLAPID = "InnerSLAPID";
		/// <summary>回線制御情報管理テーブル：フィールド名 SLAP ID</summary>
		public const string FIELD_COMMUNICATIONMASTER_SLAP_SLAPID = "SLAPID";
		/// <summary>回線制御情報管理テーブル：フィールド名 初期起動フラグ</summary>
		public const string FIELD_COMMUNICATIONMASTER_SLAP_BOOTFLAG = "BootFlag";
		/// <summary>回線制御情報管理テーブル：フィールド名 通信CH番号</summary>
		public const string FIELD_COMMUNICATIONMASTER_SLAP_CHANNELID = "ChannelID";
		/// <summary>SLAPマスタテーブル：フィールド名 SLAP情報</summary>
		public const string FIELD_SLAPMASTER_SLAP = "SLAP";
		/// <summary>SLAPマスタテーブル：フィールド名 SLAP ID</summary>
		public const string FIELD_SLAPMASTER_SLAP_SLAPID = "SLAPID";
		/// <summary>SLAPマスタテーブル：フィールド名 SLAP名</summary>
		public const string FIELD_SLAPMASTER_SLAP_SLAPNAME = "SLAPName";
		/// <summary>SLAPマスタテーブル：フィールド名 リアルタイム接続可否</summary>
		public const string FIELD_SLAPMASTER_SLAP_SLAPFLAG = "SLAPFlag";
		/// <summary>SLAPマスタテーブル：フィールド名 SLAPOCXのCLSID</summary>
		public const string FIELD_SLAPMASTER_SLAP_CLSID = "CLSID";
		/// <summary>SLAPマスタテーブル：フィールド名 オブジェクト名</summary>
		public const string FIELD_SLAPMASTER_SLAP_OBJECTNAME = "ObjectName";
		/// <summary>機能制限管理テーブル：フィールド名 会議情報</summary>
		public const string FIELD_OPERATIONRIGHTS_COMMUNICATION = "Communication";
		/// <summary>機能制限管理テーブル：フィールド名 会議ID</summary>
		public const string FIELD_OPERATIONRIGHTS_COMMUNICATION_COMMUNICATIONID = "CommunicationID";
		/// <summary>機能制限管理テーブル：フィールド名 最大同時発言数</summary>
		public const string FIELD_OPERATIONRIGHTS_COMMUNICATION_MAXSPEAKERS = "MaxSpeakers";
		/// <summary>機能制限管理テーブル：フィールド名 発言者自動割当てフラグ</summary>
		public const string FIELD_OPERATIONRIGHTS_COMMUNICATION_AUTOSPEAKERALLOCATION = "AutoSpeakerAllocation";
		/// <summary>ユーザ権限管理テーブル：フィールド名 回線情報</summary>
		public const string FIELD_USERRIGHTS_COMMUNICATION = "Communication";
		/// <summary>ユーザ権限管理テーブル：フィールド名 会議ID</summary>
		public const string FIELD_USERRIGHTS_COMMUNICATION_COMMUNICATIONID = "CommunicationID";
		/// <summary>ユーザ権限管理テーブル：フィールド名 ユーザ情報</summary>
		public const string FIELD_USERRIGHTS_COMMUNICATION_USER = "User";
		/// <summary>ユーザ権限管理テーブル：フィールド名 ユーザID</summary>
		public const string FIELD_USERRIGHTS_COMMUNICATION_USER_USERID = "UserID";
		/// <summary>ユーザ権限管理テーブル：フィールド名 権限情報</summary>
		public const string FIELD_USERRIGHTS_COMMUNICATION_USER_RIGHTS = "Rights";
		/// <summary>回線制御情報管理テーブル：フィールド名 回線定義情報</summary>
		public const string FIELD_COMMUNICATIONMASTER_FILEDATA = "fileData";
		/// <summary>モジュールコード</summary>
		public const int MODULE_CODE = 0xF180;
		/// <summary>共通エラータイプ（システム）</summary>
		public const int TYPE_SYSTEM_ERROR = 0;
		/// <summary>共通エラータイプ（ファイル）</summary>
		public const int TYPE_FILE_ERROR = 1;
		/// <summary>共通エラータイプ（メモリ）</summary>
		public const int TYPE_MEMORY_ERROR = 2;
		/// <summary>共通エラータイプ（通信）</summary>
		public const int TYPE_COMMUNICATION_ERROR = 3;
		/// <summary>共通エラータイプ（データベース）</summary>
		public const int TYPE_DB_ERROR = 4;
		/// <summary>共通エラータイプ（引数エラー）</summary>
		public const int TYPE_PARAMETER_ERROR = 5;
		/// <summary>共通エラータイプ（未設定）</summary>
		public const int TYPE_NOT_FOUND_CONFIG = 14;
		/// <summary>共通エラータイプ（その他）</summary>
		public const int TYPE_OTHER_ERROR = 15;
		/// <summary>定義ファイル読込失敗</summary>
		public const int ERROR_DETAIL_INITIALIZE = 0;
		/// <summary>回線制御情報管理テーブル読み込み失敗</summary>
		public const int ERROR_DETAIL_COMMUNICATION_MASTER = 1;
		/// <summary>参加者情報管理テーブル読み込み失敗</summary>
		public const int ERROR_DETAIL_PARTICIPANT = 2;
		/// <summary>通信回線SLAP管理テーブル読み込み失敗</summary>
		public const int ERROR_DETAIL_COMMUNICATION_SLAP = 3;
		/// <summary>SLAPマスタテーブル読み込み失敗</summary>
		public const int ERROR_DETAIL_SLAP_MASTER = 4;
		/// <summary>ユーザ権限管理テーブル読み込み失敗</summary>
		public const int ERROR_DETAIL_USERS_RIGHTS = 5;
		/// <summary>機能制限管理テーブル読み込み失敗</summary>
		public const int ERROR_DETAIL_OPERATION_RIGHTS = 6;
		/// <summary>抽出フォーマットマスタ読み込み失敗</summary>
		public const int ERROR_DETAIL_COMMUNICATION_SET = 7;
		/// <summary>パラメータ必須項目</summary>
		public const int NOT_NULL = 1;
		/// <summary>パラメータ非必須項目</summary>
		public const int NULL = 0;
		/// <summary> フィールド名(回線ID)</summary>
		public static string[] FIELD_COMMUNICATIONID = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID };
		/// <summary> フィールド名(回線ID：ユーザID)</summary>
		public static string[] FIELD_COMMUNICATIONID_USERID = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID , FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERID};
		/// <summary> フィールド名(ユーザID)</summary>
		public static string[] FIELD_USERID = { FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERID };
		/// <summary>フィールド名（ユーザID、回線会議ステータス）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_USERID_STATUS = { FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERID , FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONSTATUS };
		/// <summary>フィールド名（回線ID、会議名、開始終了時刻、配信方法、回線会議ステータス、エラー状態）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_GET = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONNAME,  FIELD_COMMUNICATIONMASTER_COMMUNICATION_STARTDATETIME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_ENDDATETIME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_USERLISTDELIVERYWAY, FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONSTATUS, FIELD_COMMUNICATIONMASTER_COMMUNICATION_ERRORSTATUS };
		/// <summary>フィールド名（テーブル名、回線ID、会議名、開始終了時刻、配信方法）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_UPDATE = { "CommunicationMasterUpdate", FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONNAME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_STARTDATETIME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_ENDDATETIME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_USERLISTDELIVERYWAY };
		/// <summary>フィールド名（回線ID、回線会議ステータス）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_STATUS = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONSTATUS };
		/// <summary>フィールド名（回線会議ステータス）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_STATUS = { FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONSTATUS };
		/// <summary>フィールド名（回線ID、エラーステータス）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_ERROR_STATUS = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_COMMUNICATION_ERRORSTATUS };
		/// <summary>フィールド名（エラーステータス）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_ERROR_STATUS = { FIELD_COMMUNICATIONMASTER_COMMUNICATION_ERRORSTATUS };
		/// <summary>フィールド名（回線ID、ユーザID、ユーザ名）</summary>
		public static string[] PARTICIPANT_FIELD_UPDATE = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERID, FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERNAME };
		/// <summary>フィールド名（回線ID、内部SLAPID）</summary>
		public static string[] COMMUNICATION_SLAP_FIELD_GET = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_SLAP_INNERSLAPID };
		/// <summary>フィールド名（回線ID、内部SLAPID、SLAPID、初期起動フラグ、チャネルID）</summary>
		public static string[] COMMUNICATION_SLAP_FIELD_UPDATE = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_SLAP_INNERSLAPID, FIELD_COMMUNICATIONMASTER_SLAP_SLAPID, FIELD_COMMUNICATIONMASTER_SLAP_BOOTFLAG,  FIELD_COMMUNICATIONMASTER_SLAP_CHANNELID};
		/// <summary>フィールド名（SLAPID）</summary>
		public static string[] SLAP_MASTER_FIELD_GET = { FIELD_COMMUNICATIONMASTER_SLAP_SLAPID };
		/// <summary>フィールド名（SLAPID、SLAP名、リアルタイム回線フラグ、SLAPOCXのCLSID、オブジェクト名）</summary>
		public static string[] SLAP_MASTER_FIELD_UPDATE = { FIELD_COMMUNICATIONMASTER_SLAP_SLAPID, FIELD_SLAPMASTER_SLAP_SLAPNAME, FIELD_SLAPMASTER_SLAP_SLAPFLAG, FIELD_SLAPMASTER_SLAP_CLSID, FIELD_SLAPMASTER_SLAP_OBJECTNAME };
		/// <summary>フィールド名（回線ID、ユーザID、権限情報）</summary>
		public static string[] USERS_RIGHTS_FIELD_UPDATE = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_PARTICIPANT_USERID, FIELD_USERRIGHTS_COMMUNICATION_USER_RIGHTS };
		/// <summary>フィールド名（回線ID、最大発言可能者数、発言者自動割り当て機能有無）</summary>
		public static string[] OPERATION_RIGHTS_FIELD_UPDATE = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_OPERATIONRIGHTS_COMMUNICATION_MAXSPEAKERS, FIELD_OPERATIONRIGHTS_COMMUNICATION_AUTOSPEAKERALLOCATION };
		/// <summary>フィールド名（会議ID、回線定義情報）</summary>
		public static string[] COMMUNICATIONMASTER_FIELD_CREATE = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_FILEDATA };
		/// <summary>フィールド名（テーブル名）</summary>
		public static string[] AVAILABLE_COMMUNICATION_LIST = { "GetAvailableCommunicationList" };
		/// <summary>フィールド名（回線ID、会議名、招集時刻）</summary>
		public static string[] AVAILABLE_COMMUNICATION_LIST_FIELD = { FIELD_COMMUNICATIONMASTER_COMMUNICATIONID, FIELD_COMMUNICATIONMASTER_COMMUNICATION_COMMUNICATIONNAME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_STARTDATETIME, FIELD_COMMUNICATIONMASTER_COMMUNICATION_ENDDATETIME};
		/// <summary>フィールド名（テーブル名）</summary>
		public static string[] INITIALIZE_COMMUNICATION_STATUS = { "InitializeCommunicationStatus" };
		/// <summary>フィールド名（テーブル名、回線ID）</summary>
		public static string[] END_COMMUNICATION = { "EndCommunication", FIELD_COMMUNICATIONMASTER_COMMUNICATIONID };
		/// <summary> DBアクセスデータクラス</summary>
		private IDataAccess DataAccess;

		/// <summary>
		/// インスタンスの生成を行います。
		/// </summary>
		public CommunicationDataAccess()
		{
		}

		// 初期化処理（定義ファイルの取得、下位クラスのセット）
		/// <summary>
		/// システム定義ファイルから共通定義情報を取得し、
		/// 下位で利用するデータファイル等を指定パスから読み込みます。
		/// </summary>
		/// <param name="type">ストレージの形式</param>
		/// <returns>エラーコード(正常時=0)</returns>
		public int Initialize(int type)
		{
			// Starts at success, but each branch below overwrites it, so the returned value always
			// comes from the backend's Initialize or from the unsupported-type code.
			int errorcode = 0;
			// Only the DB and XML constants are handled. STRAGE_TYPE_DUMMY (3), or any other
			// value, goes to the parameter error and leaves DataAccess untouched: still null on a
			// first call, or still the earlier backend if Initialize ran before.
			if(type == STRAGE_TYPE_DB)
			{
				//システム定義ファイルよりDBへの接続情報を取得し、DB用DataAccessをインスタンス化
				DataAccess = new DataBaseAccess();
				// DataAccess is replaced before this call, so the new DataBaseAccess stays in the
				// field even when its Initialize reports an error. The caller must check the
				// returned code before using the other methods.
				errorcode = DataAccess.Initialize();
			}
			else if(type == STRAGE_TYPE_XML)
			{
				//XML用DataAccessをインスタンス化
				DataAccess = new XmlFileAccess();
				// This overload calls XmlFileAccess's parameterless Initialize. The two-argument
				// overload below is the one that passes a file path.
				errorcode = DataAccess.Initialize();
			}
			else
			{
				//指定したストレージタイプでは対応していない
				errorcode = MakeErrorCode(MODULE_CODE,TYPE_PARAMETER_ERROR,0);
			}
			// For an unsupported type the value is MakeErrorCode(0xF180, 5, 0): 0xF1800000 as an
			// int is -243269632, plus 5 << 8 = 1280, gives -243268352.
			return (errorcode);
		}

		/// <summary>
		/// システム定義ファイルから共通定義情報を取得し、
		/// 下位で利用するデータファイル等を指定パスから読み込みます。
		/// </summary>
		/// <param name="type">ストレージの形式</param>
		/// <param name="xmlFilePath"> XMLファイルパス</param>
		/// <returns>エラーコード(正常時=0)</returns>
		public int Initialize(int type, string xmlFilePath)
		{
			int errorcode = 0;
			// Same dispatch as the single-argument overload. For STRAGE_TYPE_DB, xmlFilePath is
			// ignored.
			if(type == STRAGE_TYPE_DB)
			{
				//システム定義ファイルよりDBへの接続情報を取得し、DB用DataAccessをインスタンス化
				DataAccess = new DataBaseAccess();
				errorcode = DataAccess.Initialize();
			}
			else if(type == STRAGE_TYPE_XML)
			{
				//XML用DataAccessをインスタンス化
				DataAccess = new XmlFileAccess();
				// The path is handed over without an empty or null check here, so the result
				// depends entirely on XmlFileAccess.Initialize.
				errorcode = DataAccess.Initialize(xmlFilePath);
			}
			else
			{
				//指定したストレージタイプでは対応していない
				errorcode = MakeErrorCode(MODULE_CODE,TYPE_PARAMETER_ERROR,0);
			}
			return (errorcode);
		}

		// 回線制御情報管理テーブル関連メソッド

		/// <summary>
		/// 通信回線情報の初期化メソッドです。
		/// </summary>
		/// <returns>エラーコード(正常時=0)</returns>
		public int InitializeCommunicationStatus()
		{
			GenericTable tableInfo = new GenericTable();

			// No value comes from the caller, so no parameter check is made. The record is one
			// empty string matched to the single name in INITIALIZE_COMMUNICATION_STATUS.
			string[] data = {""};
			// The only field name is the text InitializeCommunicationStatus. The same single-name
			// pattern is used by AVAILABLE_COMMUNICATION_LIST and as the first entry of
			// END_COMMUNICATION.
			tableInfo.SetFieldName(INITIALIZE_COMMUNICATION_STATUS);
			tableInfo.AppendRecord(data);

			// The backend's Write result for COMMUNICATION_MASTER is returned unchanged.
			return DataAccess.Write(COMMUNICATION_MASTER, tableInfo);
		}

		/// <summary>
		/// 予約リスト取得メソッドです。
		/// </summary>
		/// <param name="userId">ユーザID</param>
		/// <returns>回線制御情報管理テーブル情報</returns>
		public GenericTable GetAvailableCommunicationList(string userId)
		{
			GenericTable inputInfo = new GenericTable();
			string[] inputData = { userId };
			int[] condition = {NOT_NULL};

			int ret = 0;
			
			// NOT_NULL (1) is passed as the detail, so an empty userId yields
			// MakeErrorCode(MODULE_CODE, TYPE_PARAMETER_ERROR, 1) = -243268351. That is the same
			// code ERROR_DETAIL_COMMUNICATION_MASTER would give.
			ret = chackNullParameter(inputData,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				// On a failed check the caller gets a fresh table with no records and the error in
				// its status, so GetStatus must be read before any record.
				inputInfo.SetStatus(ret);
				return inputInfo;
			}
			
			// One field name, GetAvailableCommunicationList, is paired with the single userId
			// value, so the filter record has one column.
			inputInfo.SetFieldName(AVAILABLE_COMMUNICATION_LIST);
			inputInfo.AppendRecord(inputData);
						
			return DataAccess.Read(COMMUNICATION_MASTER, inputInfo);
		}
		
		/// <summary>
		/// 回線制御情報管理テーブル取得メソッドです。
		/// </summary>
		/// <returns>回線制御情報管理テーブル情報</returns>
		public GenericTable GetCommunicationList()
		{
			GenericTable tableinfo = new GenericTable();
			
			// An empty table, with no field names and no record, is the filter here, unlike the
			// keyed overloads that follow.
			return DataAccess.Read(COMMUNICATION_MASTER, tableinfo);
		}
		/// <summary>
		/// 回線制御情報管理テーブル取得メソッドです。
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>回線定義情報XML</returns>
		public GenericTable GetCommunicationInfoXML(string communicationID)
		{
			GenericTable tableinfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			// An empty communicationID stops the call with the detail-1 parameter error, which is
			// carried in the returned table's status.
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				tableinfo.SetStatus(ret);
				return tableinfo;
			}
			
			// Field names are set before the record is appended, the order every method in this
			// class follows. FIELD_COMMUNICATIONID holds one name for the one value in data.
			tableinfo.SetFieldName(FIELD_COMMUNICATIONID);
			tableinfo.AppendRecord(data);
					
			// The filter is built exactly as in GetCommunicationMaster(string). The only
			// difference is that ReadXML is called instead of Read.
			return DataAccess.ReadXML(COMMUNICATION_MASTER, tableinfo);
		}

		/// <summary>
		/// 回線制御情報管理テーブル取得メソッドです。
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>回線制御情報管理テーブル情報</returns>
		public GenericTable GetCommunicationMaster(string communicationID)
		{
			GenericTable tableinfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			// Same one-value check as GetCommunicationInfoXML. A failure returns a table with that
			// status instead of reading.
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				tableinfo.SetStatus(ret);
				return tableinfo;
			}
			
			tableinfo.SetFieldName(FIELD_COMMUNICATIONID);
			tableinfo.AppendRecord(data);
					
			return DataAccess.Read(COMMUNICATION_MASTER, tableinfo);
		}

		/// <summary>
		/// 回線制御情報管理テーブル取得メソッドです。
		/// </summary>
		/// <param name="userID">ユーザID</param>
		/// <param name="communicationStatus">回線会議ステータス</param>
		/// <returns>回線制御情報管理テーブル情報</returns>
		public GenericTable GetCommunicationMaster(string userID,string communicationStatus)
		{
			GenericTable inputInfo = new GenericTable();
			string[] inputData = { userID , communicationStatus };
			// Only userID is required; communicationStatus may be empty and is still sent as the
			// second filter value. For example, ("u1", "") passes the check, while ("", "2") fails
			// with -243268351.
			int[] condition = {NOT_NULL,NULL};

			int ret = 0;
			ret = chackNullParameter(inputData,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				inputInfo.SetStatus(ret);
				return inputInfo;
			}
			
			// The order UserID, CommunicationStatus must match the order of inputData. The backend
			// pairs names and values by position.
			inputInfo.SetFieldName(COMMUNICATIONMASTER_FIELD_USERID_STATUS);
			inputInfo.AppendRecord(inputData);
						
			return DataAccess.Read(COMMUNICATION_MASTER, inputInfo);
		}
		/// <summary>
		/// 回線制御情報管理テーブル削除メソッドです。
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>エラーコード(正常時=0)</returns>
		public int DeleteCommunicationMaster(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			// The detail argument is again NOT_NULL (1), so an empty ID returns -243268351 before
			// anything is deleted.
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);

			// Dependent tables are deleted before the master row, all with the same
			// CommunicationID filter object: SLAP, operation rights, user rights, then
			// participants. The four return values are not checked, so the caller sees only the
			// result of the COMMUNICATION_MASTER delete.
			DataAccess.Delete(COMMUNICATION_SLAP, intputInfo);
			DataAccess.Delete(OPERATION_RIGHTS, intputInfo);
			DataAccess.Delete(USERS_RIGHTS, intputInfo);
			DataAccess.Delete(PARTICIPANT, intputInfo);
			return DataAccess.Delete(COMMUNICATION_MASTER, intputInfo);
		}

		/// <summary>
		/// 回線制御情報管理テーブル更新メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="meetingName">会議名</param>
		/// <param name="startDate">会議開始時刻</param>
		/// <param name="endDate">会議終了時刻</param>
		/// <param name="userListSendType">ユーザ情報配信タイミング</param>
		/// <returns>エラーコード(正常時=0)</returns>
		public int UpdateCommunicationMaster(string communicationID, string meetingName, string startDate, string endDate, string userListSendType)
		{
						
			GenericTable intputInfo = new GenericTable();

			// 開始終了時刻を、"/"区切りに変換する
			string _startDate;
			string _endDate;
			// The first attempt uses DateTime.Parse with the current culture. If it fails, the
			// value is treated as a 14-character block: chars 0-3 year, 4-5 month, 6-7 day, 8-9
			// hour, 10-11 minute, 12-13 second, rebuilt as "yyyy/MM/dd HH:mm:ss". A shorter
			// value, or one that is no real date, is a parameter error. A null string throws
			// NullReferenceException. So start and end are effectively required here even
			// though their condition entries below are NULL.
			try {
				// DateTime.Parse uses the current culture. A compact digit string such as
				// yyyyMMddHHmmss is normally rejected by it, which sends that form to the catch
				// block.
				DateTime _sDate = DateTime.Parse(startDate);
				// In a .NET custom format, '/' and ':' are replaced by the current culture's date
				// and time separators. The fallback branch below inserts them literally.
				_startDate = _sDate.ToString("yyyy/MM/dd HH:mm:ss");
			} catch {
				// Only a length under 14 is rejected here. Longer text is cut to its first 14
				// characters, and non-digit characters are left for the TryParse check below.
				if (startDate.Length < 14) {
					return MakeErrorCode(MODULE_CODE, TYPE_PARAMETER_ERROR, ERROR_DETAIL_COMMUNICATION_MASTER);
				}
				_startDate = startDate.Substring(0,4) + "/" + startDate.Substring(4,2) + "/" +
					startDate.Substring(6,2) + " " + startDate.Substring(8,2) + ":" + 
					startDate.Substring(10,2) + ":" + startDate.Substring(12,2);
			}
			// The end time goes through the same two steps. Both bad-start and bad-end cases
			// return the identical code, so the caller cannot tell which value was wrong.
			try {
				DateTime _eDate = DateTime.Parse(endDate);
				_endDate = _eDate.ToString("yyyy/MM/dd HH:mm:ss");
			} catch {
				if (endDate.Length < 14) {
					return MakeErrorCode(MODULE_CODE, TYPE_PARAMETER_ERROR, ERROR_DETAIL_COMMUNICATION_MASTER);
				}
				_endDate = endDate.Substring(0,4) + "/" + endDate.Substring(4,2) + "/" +
					endDate.Substring(6,2) + " " + endDate.Substring(8,2) + ":" + 
					endDate.Substring(10,2) + ":" + endDate.Substring(12,2);
			}
			// Re-parses the normalised text. A fallback result that is not a real date, such as
			// month 13, is a parameter error.
			DateTime SDate;
			DateTime EDate;
			// TryParse reads the normalised text with the current culture, so the rebuilt '/' and
			// ':' form must be one that culture accepts, or the update is refused.
			if (!DateTime.TryParse(_startDate, out SDate) || !DateTime.TryParse(_endDate, out EDate)) {
				return MakeErrorCode(MODULE_CODE, TYPE_PARAMETER_ERROR, ERROR_DETAIL_COMMUNICATION_MASTER);
			}

			// 開始時刻・終了時刻の大小チェック
			if (SDate >= EDate) {
				// Equal times are refused as well, so the end must be strictly after the start. A
				// start of 10:00:00 and an end of 10:00:00 on the same day fail here.
				return MakeErrorCode(MODULE_CODE, TYPE_PARAMETER_ERROR, ERROR_DETAIL_COMMUNICATION_MASTER);
			}

			// The leading empty string fills the CommunicationMasterUpdate slot of
			// COMMUNICATIONMASTER_FIELD_UPDATE, so the six values line up with the six names. The
			// normalised date text is stored, not the caller's input.
			string[] data = { "" , communicationID , meetingName , _startDate , _endDate , userListSendType };
			// Both date slots are NULL because the converted strings cannot be empty at this
			// point, so the check guards only the ID, meeting name and delivery way. It runs after
			// the date checks, so bad dates are reported before an empty ID.
			int[] condition = { NULL , NOT_NULL , NOT_NULL , NULL , NULL , NOT_NULL };
			
			int ret = 0;
			// The detail is NOT_NULL (1), so an empty required value here returns -243268351.
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(COMMUNICATIONMASTER_FIELD_UPDATE);
			intputInfo.AppendRecord(data);
			// The backend's Write result is returned as this method's code.
			return DataAccess.Write(COMMUNICATION_MASTER, intputInfo);
		}
		/// <summary>
		/// 回線制御情報管理テーブル更新メソッド(回線会議ステータス取得)
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>回線会議ステータス</returns>
		public int GetCommunicationStatus(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			// The returned int carries either the stored status or an error code. An empty ID
			// gives -243268351.
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			// The single CommunicationID filter is read from COMMUNICATION_MASTER. The result's
			// status is checked before any record is touched.
			GenericTable outputInfo = DataAccess.Read(COMMUNICATION_MASTER, intputInfo);

			// Any non-zero backend status is replaced by a DB-type error with detail 1. That value
			// is -243268352 + 1024 - 1280 + 1 = -243268607, and the backend's own code is not
			// passed on.
			if(outputInfo.GetStatus() != 0)
				return MakeErrorCode(MODULE_CODE , TYPE_DB_ERROR , ERROR_DETAIL_COMMUNICATION_MASTER);

			// Only record 0 is used. If several rows match, the rest are ignored.
			if(outputInfo.GetRecordCount() > 0)
			{
				// COMMUNICATIONMASTER_FIELD_STATUS[0] is the CommunicationStatus column name.
				string status = outputInfo.GetRecordValue(0,COMMUNICATIONMASTER_FIELD_STATUS[0]);
				// An empty stored status is returned as 0, the same value a stored "0" produces.
				if(status.Equals(""))
				{
					//回線会議ステータスが空の場合（初期状態）
					return 0;
				}
				else
				{
					// Convert.ToInt32 parses with the current culture. Text that is not a number
					// throws FormatException, which is not caught here.
					return System.Convert.ToInt32(status);
				}
			}
			else
			{
				// A missing row is reported as the DB-type error, whereas
				// UpdateCommunicationStatus reports a missing row as a parameter error.
				return MakeErrorCode(MODULE_CODE , TYPE_DB_ERROR , ERROR_DETAIL_COMMUNICATION_MASTER);
			}
		}
		
		/// <summary>
		/// 回線制御情報管理テーブル更新メソッド(回線会議ステータス)
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="status">回線会議ステータス</param>
		/// <returns>エラーコード(正常時=0)</returns>
		public int UpdateCommunicationStatus(string communicationID,string status)
		{
			//回線IDが存在するか確認を行う
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			// This read only confirms that the ID exists. Its status is not examined, so a failed
			// read that returns no records takes the not-found branch.
			GenericTable outputInfo = DataAccess.Read(COMMUNICATION_MASTER, intputInfo);
			
			if(outputInfo.GetRecordCount() > 0)
			{
				//回線IDが存在した場合は回線情報を更新する
				
				intputInfo = new GenericTable();

				// The ID is checked again together with status. An empty status is therefore
				// rejected only after the existence read has already run.
				string[] data2 = { communicationID , status };
				int[] condition2 = { NOT_NULL , NOT_NULL };
			
				ret = 0;
				ret = chackNullParameter(data2,condition2,NOT_NULL);
				//必須指定の項目に空文字がある場合のリターンを行う
				if(ret != 0)
				{
					return ret;
				}

				// Only CommunicationID and CommunicationStatus are sent. The other columns of the
				// row are not part of this record.
				intputInfo.SetFieldName(COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_STATUS);
				intputInfo.AppendRecord(data2);
				ret = DataAccess.Write(COMMUNICATION_MASTER, intputInfo);

				return ret;
			}
			else
			{
				//回線IDが存在しない場合のエラー出力を行う
				ret = MakeErrorCode(MODULE_CODE , TYPE_PARAMETER_ERROR , ERROR_DETAIL_COMMUNICATION_MASTER);
				// The detail is ERROR_DETAIL_COMMUNICATION_MASTER (1), so a missing ID and an
				// empty ID both produce -243268351.
				return ret;
			}
		}
		/// <summary>
		/// 回線制御情報管理テーブル更新メソッド(エラーステータス取得)
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>回線エラーステータス</returns>
		public int GetErrorStatus(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			// Mirrors GetCommunicationStatus step by step, but reads the ErrorStatus column. Empty
			// maps to 0, and failures come back as negative codes in the same int.
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			GenericTable outputInfo = DataAccess.Read(COMMUNICATION_MASTER, intputInfo);

			// A non-zero read status becomes -243268607, the same DB-type code
			// GetCommunicationStatus uses.
			if(outputInfo.GetStatus() != 0)
				return MakeErrorCode(MODULE_CODE , TYPE_DB_ERROR , ERROR_DETAIL_COMMUNICATION_MASTER);

			if(outputInfo.GetRecordCount() > 0)
			{
				// COMMUNICATIONMASTER_FIELD_ERROR_STATUS[0] is the ErrorStatus column name.
				string status = outputInfo.GetRecordValue(0,COMMUNICATIONMASTER_FIELD_ERROR_STATUS[0]);
				if(status.Equals(""))
				{
					//エラーステータスが空の場合（初期状態）
					return 0;
				}
				else
				{
					// Non-numeric stored text throws FormatException from Convert.ToInt32.
					return System.Convert.ToInt32(status);
				}
			}
			else
			{
				return MakeErrorCode(MODULE_CODE , TYPE_DB_ERROR , ERROR_DETAIL_COMMUNICATION_MASTER);
			}
		}
		
		/// <summary>
		/// 回線制御情報管理テーブル更新メソッド(エラーステータス)
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="status">エラーステータス</param>
		/// <returns>エラーコード(正常時=0)</returns>
		public int UpdateErrorStatus(string communicationID,string status)
		{
			//回線IDが存在するか確認を行う
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = {NOT_NULL};
			
			int ret = 0;
			ret = chackNullParameter(data,condition,NOT_NULL);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}

			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			// Same existence-check-then-write sequence as UpdateCommunicationStatus. Its read
			// status is not inspected, and no records means the parameter-error branch.
			GenericTable outputInfo = DataAccess.Read(COMMUNICATION_MASTER, intputInfo);
			
			if(outputInfo.GetRecordCount() > 0)
			{
				//回線IDが存在した場合は回線情報を更新する
				
				intputInfo = new GenericTable();

				string[] data2 = { communicationID , status };
				int[] condition2 = { NOT_NULL , NOT_NULL };
			
				ret = 0;
				ret = chackNullParameter(data2,condition2,NOT_NULL);
				//必須指定の項目に空文字がある場合のリターンを行う
				if(ret != 0)
				{
					return ret;
				}

				// Writes CommunicationID and ErrorStatus only, leaving CommunicationStatus out of
				// the record.
				intputInfo.SetFieldName(COMMUNICATIONMASTER_FIELD_COMMUNICATIONID_ERROR_STATUS);
				intputInfo.AppendRecord(data2);

				ret = DataAccess.Write(COMMUNICATION_MASTER, intputInfo);

				return ret;
			}
			else
			{
				//回線IDが存在しない場合のエラー出力を行う
				ret = MakeErrorCode(MODULE_CODE , TYPE_PARAMETER_ERROR , ERROR_DETAIL_COMMUNICATION_MASTER);
				return ret;
			}
		}
		
		// 参加者情報管理テーブル関連メソッド

		/// <summary>
		/// 参加者情報取得メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>参加者情報管理テーブル情報</returns>
		public GenericTable GetParticipant(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = { NOT_NULL };
			
			int ret = 0;
			// From here on the detail is the table's own ERROR_DETAIL constant, so an empty ID
			// gives TYPE_PARAMETER_ERROR with detail 2, which is -243268350.
			ret = chackNullParameter(data,condition,ERROR_DETAIL_PARTICIPANT);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				intputInfo.SetStatus(ret);
				return intputInfo;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			return DataAccess.Read(PARTICIPANT, intputInfo);
		}
		
		/// <summary>
		/// 参加者情報更新メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="userID">ユーザID</param>
		/// <param name="userName">ユーザ名</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int UpdateParticipant(string communicationID ,string userID ,string userName)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID ,userID ,userName};
			// userName may be empty; the communication ID and user ID are required. For example,
			// ("c1", "u1", "") passes and writes an empty name.
			int[] condition = { NOT_NULL , NOT_NULL , NULL};
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_PARTICIPANT);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			// PARTICIPANT_FIELD_UPDATE lists CommunicationID, UserID, UserName in the same order
			// as data.
			intputInfo.SetFieldName(PARTICIPANT_FIELD_UPDATE);
			intputInfo.AppendRecord(data);
			return DataAccess.Write(PARTICIPANT, intputInfo);
		}
		
		/// <summary>
		/// 参加者情報テーブル削除メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="userID">ユーザID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int DeleteParticipant(string communicationID ,string userID)
		{
			GenericTable inputInfo = new GenericTable();
			string[] data = { communicationID , userID };
			// userID is optional, so an empty userID passes the check and is sent as an empty
			// UserID value in the filter.
			int[] condition = { NOT_NULL , NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_PARTICIPANT);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			inputInfo.SetFieldName(FIELD_COMMUNICATIONID_USERID);
			inputInfo.AppendRecord(data);
			return DataAccess.Delete(PARTICIPANT, inputInfo);
		}
	
		// 通信回線SLAP管理テーブル関連メソッド

		/// <summary>
		/// 通信回線SLAP管理情報取得メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="communicationSLAPID">内部SLAP</param>
		/// <returns>通信回線SLAP管理テーブル情報</returns>
		public GenericTable GetCommunicationSLAP(string communicationID ,string communicationSLAPID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , communicationSLAPID };
			// The inner SLAP ID may be empty and is still sent as the second filter value.
			int[] condition = { NOT_NULL , NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_COMMUNICATION_SLAP);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				intputInfo.SetStatus(ret);
				return intputInfo;
			}
			// COMMUNICATION_SLAP_FIELD_GET names CommunicationID and InnerSLAPID, in that order.
			intputInfo.SetFieldName(COMMUNICATION_SLAP_FIELD_GET);
			intputInfo.AppendRecord(data);
			return DataAccess.Read(COMMUNICATION_SLAP, intputInfo);
		}
		
		/// <summary>
		/// 通信回線SLAP管理テーブル削除メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="communicationSLAPID">内部SLAP</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int DeleteCommunicationSLAP(string communicationID ,string communicationSLAPID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , communicationSLAPID };
			// Unlike GetCommunicationSLAP, both keys are required here.
			int[] condition = { NOT_NULL , NOT_NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_COMMUNICATION_SLAP);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			// The same two-name array used by GetCommunicationSLAP serves as the delete key.
			intputInfo.SetFieldName(COMMUNICATION_SLAP_FIELD_GET);
			intputInfo.AppendRecord(data);
			return DataAccess.Delete(COMMUNICATION_SLAP, intputInfo);
		}

		/// <summary> 
		/// 通信回線SLAP管理テーブル更新メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="communicationSLAPID">内部SLAP</param>
		/// <param name="SLAPID">SLAPID</param>
		/// <param name="InitialStartFlag">初期起動フラグ</param>
		/// <param name="channelID">チャネルID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int UpdateCommunicationSLAP(string communicationID ,string communicationSLAPID,string SLAPID ,string InitialStartFlag,string channelID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , communicationSLAPID ,SLAPID , InitialStartFlag , channelID };
			// All five values are required. A single empty value stops the write with detail 3,
			// which is -243268349.
			int[] condition = { NOT_NULL , NOT_NULL , NOT_NULL , NOT_NULL , NOT_NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_COMMUNICATION_SLAP);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			// COMMUNICATION_SLAP_FIELD_UPDATE lists the names in the parameter order: ID, inner
			// SLAP ID, SLAPID, BootFlag, ChannelID.
			intputInfo.SetFieldName(COMMUNICATION_SLAP_FIELD_UPDATE);
			intputInfo.AppendRecord(data);
			return DataAccess.Write(COMMUNICATION_SLAP, intputInfo);
		}

		// ユーザ権限管理テーブル関連メソッド

		/// <summary>
		/// ユーザ権限管理テーブル情報取得メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="userID">ユーザID</param>
		/// <returns>ユーザ権限管理テーブル情報</returns>
		public GenericTable GetUsersRights(string communicationID ,string userID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , userID};
			// Both IDs are required here, while DeleteUsersRights lets userID be empty. Failures
			// use detail 5, which is -243268347.
			int[] condition = { NOT_NULL , NOT_NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_USERS_RIGHTS);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				intputInfo.SetStatus(ret);
				return intputInfo;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID_USERID);
			intputInfo.AppendRecord(data);
			return DataAccess.Read(USERS_RIGHTS, intputInfo);
		}

		/// <summary>
		/// ユーザ権限管理テーブル更新メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="userID">ユーザID</param>
		/// <param name="rights">権限</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int UpdateUsersRights(string communicationID ,string userID ,string rights)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , userID , rights };
			// rights may be empty and is written as it is.
			int[] condition = { NOT_NULL , NOT_NULL , NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_USERS_RIGHTS);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(USERS_RIGHTS_FIELD_UPDATE);
			intputInfo.AppendRecord(data);
			return DataAccess.Write(USERS_RIGHTS, intputInfo);
		}

		/// <summary>
		/// ユーザ権限管理テーブル削除メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="userID">ユーザID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int DeleteUsersRights(string communicationID ,string userID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , userID };
			// An empty userID passes and is sent as an empty UserID filter value.
			int[] condition = { NOT_NULL , NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_USERS_RIGHTS);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID_USERID);
			intputInfo.AppendRecord(data);
			return DataAccess.Delete(USERS_RIGHTS, intputInfo);
		}
	
		// 機能制限管理テーブル関連メソッド

		/// <summary>
		/// 機能制限管理テーブル取得メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>機能制限管理テーブル情報</returns>
		public GenericTable GetOperationRights(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = { NOT_NULL };
			
			int ret = 0;
			// Failures carry detail 6 (-243268346) in the returned table's status.
			ret = chackNullParameter(data,condition,ERROR_DETAIL_OPERATION_RIGHTS);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				intputInfo.SetStatus(ret);
				return intputInfo;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			return DataAccess.Read(OPERATION_RIGHTS, intputInfo);
		}

		/// <summary>
		/// 機能制限管理テーブル更新メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <param name="maxSpeaker">最大発言可能者数</param>
		/// <param name="autoSpeakerAllocation">発言者自動割り当て機能有無</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int UpdateOperationRights(string communicationID ,string maxSpeaker ,string autoSpeakerAllocation)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID , maxSpeaker , autoSpeakerAllocation };
			// maxSpeaker and autoSpeakerAllocation may be empty. They are passed on as text with
			// no numeric or flag check here.
			int[] condition = { NOT_NULL , NULL , NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_OPERATION_RIGHTS);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(OPERATION_RIGHTS_FIELD_UPDATE);
			intputInfo.AppendRecord(data);

			return DataAccess.Write(OPERATION_RIGHTS, intputInfo);
		}

		/// <summary>
		/// 機能制限管理テーブル削除メソッド
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int DeleteOperationRights(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = { NOT_NULL };
			
			int ret = 0;
			// Only the ID is required. The one-field filter matches the one used by
			// GetOperationRights.
			ret = chackNullParameter(data,condition,ERROR_DETAIL_OPERATION_RIGHTS);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			intputInfo.SetFieldName(FIELD_COMMUNICATIONID);
			intputInfo.AppendRecord(data);
			return DataAccess.Delete(OPERATION_RIGHTS, intputInfo);
		}
	
		// 事業者回線定義情報管理関連メソッド

		/// <summary>
		/// 指定したフォーマットファイルの取得を行います。
		/// </summary>
		/// <param name="communicationID">会議ID</param>
		/// <param name="fileData">回線定義情報</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int CreateCommunicationConfigInfo(string communicationID, string fileData)
		{
			GenericTable inputInfo = new GenericTable();
			string[] data = { communicationID, fileData };
			// fileData may be empty; only the ID is required, and failures use detail 7
			// (-243268345).
			int[] condition = { NOT_NULL, NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_COMMUNICATION_SET);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			inputInfo.SetFieldName(COMMUNICATIONMASTER_FIELD_CREATE);
			inputInfo.AppendRecord(data);

			// Create is used here, not Write, with the names CommunicationID and fileData.
			return DataAccess.Create(COMMUNICATION_MASTER, inputInfo);
		}

		/// <summary>
		/// 指定したフォーマットファイルの削除を行います。
		/// </summary>
		/// <param name="communicationID">会議ID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int DeleteCommunicationConfigInfo(string communicationID)
		{
			GenericTable inputInfo = new GenericTable();
			string[] data = { communicationID };
			int[] condition = { NOT_NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_COMMUNICATION_SET);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}
			// No SetFieldName call is made, so Erase receives the ID as the only value of a record
			// without field names.
			inputInfo.AppendRecord(data);

			// Erase runs on OPERATION_RIGHTS and USERS_RIGHTS before COMMUNICATION_MASTER, and
			// only the last result is returned. COMMUNICATION_SLAP and PARTICIPANT are not erased
			// here, whereas DeleteCommunicationMaster deletes from all five tables.
			DataAccess.Erase(OPERATION_RIGHTS, inputInfo);
			DataAccess.Erase(USERS_RIGHTS, inputInfo);
			return DataAccess.Erase(COMMUNICATION_MASTER, inputInfo);
		}
	
		// フォーマットマスタ関連メソッド
		/// <summary>
		/// 抽出フォーマットマスタ取得メソッド
		/// </summary>
		/// <param name="slapID">フォーマットID</param>
		/// <returns>フォーマットファイル情報管理テーブル情報</returns>
		public GenericTable GetSLAPMaster(string slapID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { slapID };
			int[] condition = { NOT_NULL };
			
			int ret = 0;
			// An empty slapID returns a table whose status holds detail 4, which is -243268348.
			ret = chackNullParameter(data,condition,ERROR_DETAIL_SLAP_MASTER);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				intputInfo.SetStatus(ret);
				return intputInfo;
			}

			intputInfo.SetFieldName(SLAP_MASTER_FIELD_GET);
			intputInfo.AppendRecord(data);

			return DataAccess.Read(SLAP_MASTER, intputInfo);
		}
		/// <summary>
		/// 抽出フォーマットマスタ取得メソッド
		/// </summary>
		/// <returns>フォーマットファイル情報管理テーブル情報</returns>
		public GenericTable GetSLAPMaster()
		{
			GenericTable intputInfo = new GenericTable();

			// An empty table is the filter, as in GetCommunicationList.
			return DataAccess.Read(SLAP_MASTER, intputInfo);
		}
		/// <summary>
		/// 抽出フォーマットマスタ更新メソッド
		/// </summary>
		/// <param name="slapID">SLAPID</param>
		/// <param name="slapName">SLAP名</param>
		/// <param name="slapFlag">リアルタイム接続可否</param>
		/// <param name="clsID">SLAPOCXのCLSID</param>
		/// <param name="objectName">オブジェクト名</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int UpdateSLAPMaster(string slapID, string slapName, string slapFlag, string clsID, string objectName)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { slapID, slapName, slapFlag, clsID, objectName };
			// ID, name and flag are required; CLSID and object name may be empty.
			int[] condition = { NOT_NULL , NOT_NULL , NOT_NULL , NULL , NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_SLAP_MASTER);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}

			intputInfo.SetFieldName(SLAP_MASTER_FIELD_UPDATE);
			intputInfo.AppendRecord(data);
			
			return DataAccess.Write(SLAP_MASTER, intputInfo);
		}
		
		/// <summary>
		/// 抽出フォーマットマスタ削除メソッド
		/// </summary>
		/// <param name="slapID">フォーマットID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int DeleteSLAPMaster(string slapID)
		{
			GenericTable intputInfo = new GenericTable();
			string[] data = { slapID };
			int[] condition = { NOT_NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_SLAP_MASTER);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}

			// SLAP_MASTER_FIELD_GET, holding only SLAPID, is reused as the delete key.
			intputInfo.SetFieldName(SLAP_MASTER_FIELD_GET);
			intputInfo.AppendRecord(data);

			return DataAccess.Delete(SLAP_MASTER, intputInfo);
		}

		/// <summary>
		/// 会議を終了します。
		/// </summary>
		/// <param name="communicationID">回線ID</param>
		/// <returns>エラーコード（正常時=0）</returns>
		public int EndCommunication(string communicationID)
		{
			GenericTable intputInfo = new GenericTable();
			// The leading empty string pairs with the EndCommunication entry of END_COMMUNICATION.
			// Its NULL condition keeps it from failing the check, as with the padding in
			// UpdateCommunicationMaster.
			string[] data = { "" , communicationID };
			int[] condition = { NULL , NOT_NULL };
			
			int ret = 0;
			ret = chackNullParameter(data,condition,ERROR_DETAIL_COMMUNICATION_MASTER);
			//必須指定の項目に空文字がある場合のリターンを行う
			if(ret != 0)
			{
				return ret;
			}

			intputInfo.SetFieldName(END_COMMUNICATION);
			intputInfo.AppendRecord(data);

			// The Write result for COMMUNICATION_MASTER is returned unchanged.
			return DataAccess.Write(COMMUNICATION_MASTER, intputInfo);
		}

		/// <summary>
		/// 共通定義ファイルのエラーコードから、モジュール共通のエラーコード形式へ変換する。
		/// </summary>
		/// <param name="moduleCode">モジュールコード</param>
		/// <param name="type">共通エラータイプ</param>
		/// <param name="detail">モジュール独自のエラーコード</param>
		/// <returns>モジュール共通のエラーコード参照</returns>
		public static int MakeErrorCode(int moduleCode, int type, int detail)
		{
			// The module goes in bits 16 and up, the type in bits 8-15 and the detail in bits 0-7.
			// They are joined by addition, so a type or detail above 255 spills into the next
			// field. For example, (0xF180, 5, 2): 0xF1800000 as an int is -243269632, plus 1280
			// plus 2 gives -243268350. Because the module code's top bit lands in the sign bit,
			// every code this class builds is negative.
			return ((moduleCode << 16) + (type << 8) + detail);
		}

		/// <summary>
		/// パラメータに必須条件が掛っている場合のエラーを出力します。
		/// </summary>
		/// <param name="param">引数</param>
		/// <param name="condition">条件</param>
		/// <param name="detail">エラーの場合のエラーコード</param>
		/// <returns>エラーコード（正常時=0）</returns>
		private int chackNullParameter(string[] param, int[] condition, int detail)
		{
			// condition is read at the same index as param, so the two arrays must be in the same
			// order. condition must also be at least as long as param, or indexing throws
			// IndexOutOfRangeException.
			for (int i = 0; i < param.Length; i++)
			{
				// Equals on the int compares values. Only entries equal to NOT_NULL (1) are
				// tested; NULL (0) and any other value skip the test.
				if ((condition[i]).Equals(NOT_NULL))
				{
					// Only the exact empty string fails; whitespace passes. A null entry throws
					// NullReferenceException from this call instead of returning an error code.
					if ((param[i]).Equals(""))
					{
						// Returns at the first empty required entry without saying which position
						// failed, so later entries are not examined.
						return MakeErrorCode(MODULE_CODE, TYPE_PARAMETER_ERROR, detail);
					}
				}
			}
			// 0 means every required entry was non-empty.
			return 0;
		}
	}
}
