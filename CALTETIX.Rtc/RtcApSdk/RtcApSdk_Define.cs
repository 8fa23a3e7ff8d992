/*
 * Holds fixed values for the SDK: the default log file and function names, the retry counts used
 * when a client or server reconnect request fails (both zero), and the folder name for
 * send/receive work data.
 */
namespace CALTETIX.Rtc.RtcApSdk
{
	/// <summary>
	/// RtcApSdk_Define の概要の説明です。
	/// </summary>
	internal class RTCAPSDK_Define
	{
		public const string		LOG_DEFAULT_FILENAME						=	"DataMeeting";					// DataMetingログファイル
		public const string		LOG_DEFAULT_FUNCTIONNAME					=	"RtcApSdk";						// RtcApSdkログファイルファンクション名
		public const string		LOG_DEFAULT_CLCNTNR_FUNCTIONNAME			=	"RtcClCntnr";					// RtcClCntnrログファイルファンクション名
		public const int		CLIENT_DISCONNECT_ONRECONNECTCOUNT			= 0;							// クライアント再接続要求の失敗のときのリトライ回数
		public const int		SERVER_DISCONNECT_ONRECONNECTCOUNT			= 0;							// サーバ再接続要求の失敗のときのリトライ回数
		public const string		TRANSPORTDTA_SAVE_FOLDER					=	"TransportCache";				// 送受信データ作業フォルダ
	}
}
