using System;
using PELSALIA.Rtc.GenericTableCS;

namespace CALTETIX.Rtc.RtcClCntnrCS
{
	/// <summary>
	/// コネクション状態報告イベントの情報を保持（配送）
	/// </summary>
	public class ConnectionStatusReportEventArgs : EventArgs
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConnectionStatusReportEventArgs()
		{
		}

		/// <summary>
		/// メインコネクションが閉じられたかどうかの識別情報
		/// </summary>
		public ulong	nStatus;
		/// <summary>
		/// コネクションの切断の原因を示す情報（デバック用）
		/// </summary>
		public ulong	nDetails;
	}
}
