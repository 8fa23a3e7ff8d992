/*
 * Gathers ChatInfo entries into one serializable list; AddChatInfo appends in call order.
 */
using CALTETIX.Softphone.DataMeeting.Common;
using System.Xml.Serialization;
using System.Collections;

namespace CALTETIX.Softphone.DataMeeting.Chat
{
	/// <summary>
	/// チャットデータフォーマットクラス。
	/// </summary>
	public class ChatInfoData : SerializableData
	{
		/// <summary>
		/// Names ChatInfo as the item type of this untyped ArrayList for XML serialization.
		/// </summary>
		[XmlArrayItem(typeof(ChatInfo))]
		public ArrayList ChatInfoList = new ArrayList();

		public void AddChatInfo(ChatInfo chatInfo)
		{
			ChatInfoList.Add(chatInfo);
		}
	}
}
