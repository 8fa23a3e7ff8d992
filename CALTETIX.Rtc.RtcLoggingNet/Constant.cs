using System;

namespace CALTETIX.Rtc.RtcLoggingNet
{
    /// <summary>
    /// Holds the property key names and their default values for the call-loss log. Each key is
    /// looked up in the properties and its DEFAULT_ partner applies when it cannot be read. The key
    /// strings must match the property names exactly, so renaming one leaves that setting at its
    /// default. The key constants are internal while the defaults are public, so callers outside
    /// this assembly see only the defaults. DEFAULT_RTC_LOG_LEVEL is 4, the same value as
    /// LOG_LEVEL_INFO below. DEFAULT_RTC_LOG_LOG_SIZE_MAX is a decimal 10,000,000 bytes, not 10 ×
    /// 1024 × 1024. Several defaults are written in hex, so read them as hex when comparing:
    /// DEFAULT_RTC_LOG_QUEUE_SIZE 0x1000000 is 16,777,216.
    /// </summary>
    public class Constant
    {
        /// <summary>
		/// 共通部品用アプリケーションコード
		/// </summary>
		public const int APP_CODE_SPHONE_AP							= 0x01000000;

		/// <summary>
		/// RTCログ出力モード定義
		/// </summary>
		public const string CLIENT_PROPERTY_RTC_LOGMODE	                = "Client_RTC_LogMode";

        /// <summary>
        /// デフォルト値定義(RTCログ出力モード)
        /// </summary>
        public const bool   CLIENT_PROPERTY_DEFAULT_RTC_LOGMODE	        = true;

        /// <summary>
		/// Property情報
		/// 当該呼損確認ログの出力レベル定義 
		/// 本文字列が指定されている場合、Propertyより取得する。
		/// Propertyから取得できない場合、DEFAULT_RTC_LOG_LEVELを使用する。
		/// </summary>
		public const string 	PROPERTY_LOG_LEVEL					    = "LogLevel";

		/// <summary>
		/// デフォルト値定義(当該呼損確認ログの出力レベル)
		/// 4桁の（10進数）整数値でログ出力レベルを指定する。
		/// （本設定ファイルでは、文字列として記載するため""で囲うこと）
		/// ログ出力レベルは、次の値を指定する。
		/// 1     ;Fatal：プログラムがクラッシュしてしまうような致命的なエラー、処理が中止してしまうようなエラー	
		/// 2     ;Error：プログラムを続行するのに問題のあるエラー（エラーダイアログ相当）
		/// 3     ;Warn：謝った操作に対する警告メッセージ
		/// 4     ;Info：システム稼働状態の報告（動作履歴を調べたくなったときのために）
		/// 5     ;Debug：開発者のためのデバッグ用メッセージ（開発/結合環境で任意に出力するようにする）
		/// それ以外の値を指定した場合は「5」をデフォルト値として使用する。
		/// </summary>
        public const int        DEFAULT_RTC_LOG_LEVEL			= 4;

        /// <summary>
        /// 当該呼損確認ログの出力レベル定義
        /// </summary>
        public const int        LOG_LEVEL_FATAL                 = 1;
        /// <summary>
        /// Levels rise as severity falls, from 1 (Fatal) to 5 (Debug). A level threshold compares
        /// these numbers, so keep the order and the gap-free values if any are added or changed.
        /// </summary>
        public const int        LOG_LEVEL_ERROR                 = 2;
        /// <summary>
        /// Warning sits between Error (2) and Info (4). Reusing one of these values for another
        /// level would make the two levels indistinguishable.
        /// </summary>
        public const int        LOG_LEVEL_WARNING               = 3;
        /// <summary>
        /// Info is the same value as DEFAULT_RTC_LOG_LEVEL above. Changing either one alone makes
        /// the default level differ from Info.
        /// </summary>
        public const int        LOG_LEVEL_INFO                  = 4;
        /// <summary>
        /// Debug is the highest level value, 5. The documented fallback for an unrecognised
        /// configured level is 5.
        /// </summary>
        public const int        LOG_LEVEL_DEBUG                 = 5;

        /// <summary>
		/// Property情報
		/// （当該呼損確認ログ）キュー数
		/// 本文字列が指定されている場合、Propertyより取得する。
		/// Propertyから取得できない場合、DEFAULT値を使用する。
		/// </summary>
		internal const string 	RTC_LOG_QUEUE_SIZE				    = "RTC_LOG_QueueSize";

		/// <summary>
		/// デフォルト値定義
		/// DBへの書込みが失敗した場合にリトライ可能なデータ数を記載する。
		/// </summary>
		public const int 		DEFAULT_RTC_LOG_QUEUE_SIZE		    = 0x1000000;

		/// <summary>
		/// Property情報
		/// （当該呼損確認ログ）最大リトライ回数
		/// 本文字列が指定されている場合、Propertyより取得する。
		/// Propertyから取得できない場合、DEFAULT値を使用する。
		/// </summary>
		internal const string 	RTC_LOG_RETRY_MAX			        = "RTC_LOG_RetryMax";

		/// <summary>
		/// デフォルト値定義
        /// ファイルへの書込みが失敗した場合の最大リトライ回数を記載する。
		/// </summary>
		public const int 		DEFAULT_RTC_LOG_RETRY_MAX	        = 0x00102400;	

        /// <summary>
        /// Property情報
        /// （当該呼損確認ログ）
        /// Logファイルの最大サイズ（Byte）
        /// 本文字列が指定されている場合、Propertyより取得する。
        /// Propertyから取得できない場合、DEFAULT値を使用する。
        /// </summary>
        internal const string   RTC_LOG_LOG_SIZE_MAX                = "RTC_LOG_LogSizeMax";

        /// <summary>
        /// デフォルト値定義
        /// デフォルト 10 MByte
        /// </summary>
        public const int        DEFAULT_RTC_LOG_LOG_SIZE_MAX        = 10000000;

        /// <summary>
        /// Property情報
        /// Logファイルの出力する最大行数
        /// 本文字列が指定されている場合、Propertyより取得する。
        /// Propertyから取得できない場合、DEFAULT値を使用する。
        /// </summary>
        internal const string   RTC_LOG_LOG_LINE_MAX                = "RTC_LOG_LogLineMax";

        /// <summary>
        /// デフォルト値定義
        /// デフォルト 10000行
        /// </summary>
        public const int        DEFAULT_RTC_LOG_LOG_LINE_MAX        = 10000;

        /// <summary>
        /// Property情報
        /// Logファイル切り替わり時間
        /// 本文字列が指定されている場合、Propertyより取得する。
        /// Propertyから取得できない場合、デフォルトで0時間を使用する。
        /// Logファイル切り替わり時間を持たせたい場合は任意の数値で指定する。
        /// </summary>
        internal const string   RTC_LOG_BACKUP_HOURS                = "RTC_LOG_BackupHours";

        /// <summary>
        /// デフォルト値定義
        /// デフォルト 0時間
        /// </summary>
        public const int        DEFAULT_RTC_LOG_BACKUP_HOURS        = 0;

        /// <summary>
        /// 当該呼損確認ログ用Log4Net外部ファイルのファイル名
        /// </summary>
        public const string     RTC_LOG_FILE_NAME                   = "Sphone";

        /// <summary>
        /// サーバーから取得できるプロパティの定義
        /// RTC Class Library For DBLog Sprit Out
        /// ログ出力フォルダ
        /// </summary>
        public const string     RTC_LOG_FOLDER_NAME                 = "LogFolder";

        /// <summary>
        /// デフォルトログ出力フォルダ名
        /// </summary>
        public const string     DEFAULT_RTC_LOG_LOG_FOLDER_NAME     = "Logs";

        /// <summary>
        /// Property情報
        /// （当該呼損確認ログ用Log4Net外部ファイル）自動登録区分
        /// 本文字列が指定されている場合、サーバから取得する。
        /// </summary>
        public const string     SERVER_PROPERTY_AUTO_INSERT_USER    = "AutoInsertUser";


        //ログ圧縮方式（zip圧縮対応）
        public const int        RTC_LOG_DEFAULT_FILECOMP            = 0;
        /// <summary>
        /// Compression modes for rotated log files. 0 is the default mode and 1 selects zip. These
        /// are plain integers, so any value other than 0 or 1 is not one of the modes defined here.
        /// </summary>
        public const int        RTC_LOG_FILECOMP_ZIP                = 1;

        //関数名（UTF-16）	
        internal const string   RTC_LOG_FUNCTION_NAME               = "";

        /// <summary>
        /// Property情報
        /// （当該呼損確認ログ）何世代分ログファイルを保持するか
        /// 本文字列が指定されている場合、Propertyより取得する。
        /// Propertyから取得できない場合、DEFAULT値を使用する。
        /// （クライアントの場合は、このPropertyより取得しない。）
        /// </summary>
        internal const string   RTC_LOG_FILE_COUNT_MAX              = "RTC_LOG_fileCountMax";

        /// <summary>
        /// デフォルト値定義
        /// 世代数を記載する。
        /// デフォルト 10世代
        /// </summary>
        public const int        DEFAULT_RTC_LOG_FILE_COUNT_MAX      = 10;
    }
}
