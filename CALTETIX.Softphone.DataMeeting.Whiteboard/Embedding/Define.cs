namespace CALTETIX.Softphone.DataMeeting.Whiteboard.Embedding
{
	/// <summary>
	/// 定数定義
	/// </summary>
	internal class Define
	{
		/// <summary>
		/// ログ出力ファイル名 (プロジェクト固有ログファイル名)
		/// </summary>
		public static string FunctionName
		{
			get { return "EmbedObject"; }
		}
		public static string LogFileName
		{
			get { return "DataMeeting"; }
		}
	}
}
