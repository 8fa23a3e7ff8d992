/*
 * Holds one chat entry: a user ID and message text, both starting as empty strings, and an IsCast
 * flag that starts true.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
	/// <summary>
	/// チャットデータフォーマットクラス。
	/// </summary>
	public class ChatInfo
	{
		private string userID = String.Empty;
		public string UserID
		{
			get{ return userID; }
			set{ userID = value; }
		}

		private bool isCast = true;
		public bool IsCast
		{
			get{ return isCast; }
			set{ isCast = value; }
		}

		private string chatString = String.Empty;
		public string ChatString
		{
			get{ return chatString; }
			set{ chatString = value; }
		}
	}
}
