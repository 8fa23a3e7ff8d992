using System;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
	/// <summary>
	/// チャットメッセージの種類を表す列挙型です。
	/// </summary>
	[Serializable]
	public enum ChatMessageType
	{
		/// <summary>
		/// チャットメッセージ
		/// </summary>
		ChatInformation,
		/// <summary>
		/// チャットキャッチアップリクエスト
		/// </summary>
		CatchupRequest,
		/// <summary>
		/// チャットキャッチアップレスポンス
		/// </summary>
		CatchupResponse,
	}
}
