using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// 描画の種類
	/// </summary>
	public enum DrawType
	{
		/// <summary>
		/// The numeric values are what gets stored and exchanged; keep them fixed when adding
		/// kinds.
		/// </summary>
		Draw = 0,
		Capture = 1,
		View = 2,
		Marker = 3
	};

    /// <summary>
    /// 一件分の描画情報を格納するクラス
    /// </summary>
    [Serializable]
    public class DrawInfo : SerializableData
    {
		/// <summary>
		/// Needed for serialization; the lists start empty rather than null, so callers may add to
		/// them at once.
		/// </summary>
		public DrawInfo()
			: base()
		{
		}

		// 描画の種類
		public DrawType Type;
		// XMLを保持するクラス
		public string DrawXml = String.Empty;
		// ImageInfoのList
		public List<ImageInfo> ImageInfos = new List<ImageInfo>();
    }

	/// <summary>
	/// 資料画像のファイル名とサイズを保持するクラス
	/// </summary>
	[Serializable]
	public class ImageInfo : SerializableData
	{
		/// <summary>
		/// Needed for serialization; Filename starts empty and Size at zero.
		/// </summary>
		public ImageInfo()
			: base()
		{
		}

		// ファイル名
		public string Filename = String.Empty;
		// サイズ
		public long Size;
	}

	/// <summary>
	/// XMLタグを検索した結果を保持する構造体
	/// </summary>
	public struct SearchXmlInfo
	{
		// 描画番号
		public int Sequence;
		// ユーザID
		public string UserId;
		// 描画ID
		public uint DrawId;
	
		// 描画方法（ドラッグによる描画：0、貼り付け：1）
		public int Mode;
	}
}
