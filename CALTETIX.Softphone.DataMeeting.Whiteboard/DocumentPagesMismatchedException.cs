using System;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// アプリケーション固有の文書（ドキュメント）とページ数が異常であるときにスローされる例外のクラスです。
	/// (例) アプリケーション固有の文書ファイルは開く事が出来たが、そのページ数は0の場合等。
	/// </summary>
	public class DocumentPagesMismatchedException : ApplicationException
	{
		#region メンバ

		/// <summary>
		/// ファイル名
		/// </summary>
		private string fileName;

		/// <summary>
		/// ページ数
		/// </summary>
		private int pageCount;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public DocumentPagesMismatchedException()
		{
			fileName = string.Empty;
			pageCount = 0;
		}

		/// <summary>
		/// ファイル名と、ページ数を指定して、新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="fileName">ファイル名</param>
		/// <param name="pageCount">ページ数</param>
		public DocumentPagesMismatchedException(string fileName, int pageCount)
		{
			this.fileName = fileName;
			this.pageCount = pageCount;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// ファイル名を取得します。
		/// </summary>
		public string FileName
		{
			get
			{
				return fileName;
			}
		}

		/// <summary>
		/// ページ数を取得します。
		/// </summary>
		public int PageCount
		{
			get
			{
				return pageCount;
			}
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 現時点の例外の文字列表現を新規文字列として作成および返します。
		/// </summary>
		public override string ToString()
		{
			// The output puts the file name first when known, then the page count, then the base
			// exception text.
			string s = string.Format("Page Count: {0}\n", pageCount) + base.ToString();
			if (!string.IsNullOrEmpty(fileName))
			{
				s = string.Format("File name: {0}\n", fileName) + s;
			}
			return s;
		}
		#endregion

	}
}
