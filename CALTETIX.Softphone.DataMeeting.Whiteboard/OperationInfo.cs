/*
 * Pairs a MoveType with a string of drawing XML in a serializable SerializableData object; the
 * four move kinds are numbered 0 to 3.
 */
using System;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// 移動の種類
	/// </summary>
	public enum MoveType
	{
		/// <summary>
		/// Value 0, so an OperationInfo whose Type is never set reads as Top.
		/// </summary>
		Top = 0,
		Upper = 1,
		Lower = 2,
		Bottom = 3
	};

    /// <summary>
    /// 操作情報を保持するクラス
    /// </summary>
    [Serializable]
    public class OperationInfo : SerializableData
    {
		public OperationInfo()
			: base()
		{
		}

		// 移動の種類
		public MoveType Type;
		// XMLを保持するクラス
		public string DrawXml = String.Empty;
    }
}
