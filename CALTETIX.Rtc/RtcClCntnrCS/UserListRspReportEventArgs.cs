using System;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
	/// <summary>
	/// ユーザリスト応答（配送イベント）の情報を保持
	/// </summary>
	public class UserListRspReportEventArgs : EventArgs
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UserListRspReportEventArgs()
		{
		}

		/// <summary>
		/// ユーザ名(UserName)、ユーザID(UserID)、成功回数(SuccessCount)、試行回数(TryCount)の情報を保持 
		/// </summary>
		public PELSALIA.Rtc.GenericTableCS.GenericTable	tblStatus;
	}
}
