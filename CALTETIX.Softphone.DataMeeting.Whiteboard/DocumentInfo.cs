using System;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// 資料属性キー
	/// </summary>
	public class DocumentAttribute
	{
		/// <summary>
		/// These are static fields, not const, so any code can reassign them at run time; compare
		/// against them rather than copying their text.
		/// </summary>
		public static string WHITEBOARD = "whiteboard";
		public static string SHARE = "share";
		public static string REGISTERING = "registering";
		/// <summary>
		/// Only holds the attribute strings; creating an instance gives nothing extra.
		/// </summary>
		public DocumentAttribute()
		{
		}
	}

    /// <summary>
    /// 資料の種類
    /// </summary>
    public enum DocumentType
    {
		/// <summary>
		/// Explicit numbers fix the serialized value of each kind; reordering or renumbering would
		/// change what stored or exchanged data means.
		/// </summary>
		Unknown = 0,
		Word = 1,
		PowerPoint = 2,
		Excel = 3,
		PDF = 4,
		Text = 5
    }

    /// <summary>
    /// 資料情報を保持するクラス
    /// </summary>
    [Serializable]
    public class DocumentInfo : SerializableData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
		public DocumentInfo()
			: this(String.Empty, String.Empty, String.Empty, String.Empty, 0, String.Empty, String.Empty)
		{
		}


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="gId">資料の登録先となる、会議ID</param>
        /// <param name="docId">資料ID</param>
        /// <param name="docName">資料名(拡張子無し)</param>
        /// <param name="attribute">資料属性</param>
        /// <param name="totalPageNum">ページ数</param>
        /// <param name="registUserId">資料を登録したユーザID</param>
        public DocumentInfo(string gId, string docId, string docName, string attribute, int totalPageNum, string registUserId, string baseDocument)
        {
			// The type is not set here, so it stays Unknown (0) until assigned or copied in.
			GId = gId;
			DocId = docId;
			DocName = docName;
			Attribute = attribute;
			TotalPageNum = totalPageNum;
			RegistUserId = registUserId;
			BaseDocument = baseDocument;
        }

		/// <summary>
		/// 複製する
		/// </summary>
		/// <param name="docInfo"></param>
		public void Copy(DocumentInfo docInfo)
		{
			// Copies every field, including Type, which the constructors never set; a field added
			// later must be added here too or copies will lose it.
			GId = docInfo.GId;
			DocId = docInfo.DocId;
			Attribute = docInfo.Attribute;
			DocName = docInfo.DocName;
			RegistUserId = docInfo.RegistUserId;
			TotalPageNum = docInfo.TotalPageNum;
			Type = docInfo.Type;
			BaseDocument = docInfo.BaseDocument;
		}

		/// <summary>
		/// 会議ID
		/// </summary>
		public string GId = String.Empty;

		/// <summary>
		/// 資料ID
		/// </summary>
		public string DocId = String.Empty;

		/// <summary>
		/// 資料名
		/// </summary>
		public string DocName = String.Empty;

		/// <summary>
		/// 資料属性
		/// </summary>
		public string Attribute = String.Empty;

		/// <summary>
		/// 登録ユーザID
		/// </summary>
		public string RegistUserId = String.Empty;

		/// <summary>
		/// 総ページ数
		/// </summary>
		public int TotalPageNum = 0;

		/// <summary>
		/// 資料の種類
		/// </summary>
		public DocumentType Type;

		/// <summary>
		/// 基資料
		/// </summary>
		public string BaseDocument = String.Empty;

		/// <summary>
		/// 文字列変換
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns the name only, so lists that show this object display the name without its
			// extension.
			return this.DocName;
		}
    }
}
