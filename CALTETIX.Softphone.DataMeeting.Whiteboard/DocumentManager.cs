/*
 * Declares a document manager whose only member is an empty constructor.
 */
namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// 資料とページの管理を行うクラス
	/// </summary>
	public class DocumentManager
	{
		public DocumentManager()
		{
		}
	}
}
