using System.Drawing;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// 埋め込みライブラリで必要なパラメータを管理するクラスです。
	/// </summary>
	public class EmbedParam
	{
		#region メンバ

		/// <summary>
		/// Office の埋め込みに配慮するオフセット
		/// </summary>
		private Point officeOffset;

		/// <summary>
		/// Flash の透明度に対するアルファ値配慮するサイズ
		/// </summary>
		private float flashAlphaSize;

		/// <summary>
		/// 秘匿領域のキャプチャファイルの存在するフルパス
		/// </summary>
		private string captureFilePath;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public EmbedParam()
		{
			// The defaults are no offset, alpha factor 1 and no capture path.
			officeOffset = new Point(0, 0);
			flashAlphaSize = 1f;
			captureFilePath = string.Empty;
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// Office の埋め込みに配慮するオフセットを取得または設定します。
		/// </summary>
		public Point OfficeOffset
		{
			get
			{
				return officeOffset;
			}
			set
			{
				officeOffset = value;
			}
		}

		/// <summary>
		/// Flash の透明度に対するアルファ値を取得または設定します。
		/// (例) 1.02f
		/// </summary>
		public float FlashAlphaSize
		{
			get
			{
				return flashAlphaSize;
			}
			set
			{
				flashAlphaSize = value;
			}
		}

		/// <summary>
		/// 秘匿領域のキャプチャファイルのフルパスを取得または設定します。(例) C:\PlayFile.jpg
		/// </summary>
		public string CaptureFilePath
		{
			get
			{
				return captureFilePath;
			}
			set
			{
				captureFilePath = value;
			}
		}
		#endregion
	}
}
