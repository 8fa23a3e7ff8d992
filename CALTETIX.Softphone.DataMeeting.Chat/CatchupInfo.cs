/*
 * Holds one user ID as serializable data; the ID starts as an empty string rather than null.
 */
using System;
using System.Xml.Serialization;

using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
	/// <summary>
	/// チャットキャッチアップチャットデータフォーマットクラス。
	/// </summary>
	public class CatchupInfo : SerializableData
	{
		private string userID = String.Empty;
		public string UserID
		{
			get{ return userID; }
			set{ userID = value; }
		}
	}
}
