using System;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
	/// <summary>
	/// UserLoginOutReportイベントの情報を保持（配送）
	/// </summary>
	public class UserLoginOutReportEventArgs : EventArgs
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserLoginOutReportEventArgs()
		{
		}

		/// <summary>
		/// ユーザのユーザID
		/// </summary>
		public string	userID;
		/// <summary>
		/// ユーザのシステム間識別ID
		/// </summary>
		public string	slapID;
		/// <summary>
		/// ユーザの参加状態（true ＝ 参加　false ＝ 退室） 
		/// </summary>
		public bool		IsAttend;
	}

}
