/*
 * Loads a Shift_JIS XML file into a DataSet once, in the constructor, then answers lookups by
 * table and column name. Both getters read only the first row of the named table.
 */
using System;
using System.IO;
using System.Data;
using System.Text;

namespace PELSALIA.Rtc.CommunicationDataAccess
{
	/// <summary>
	/// XMLファイルの読み取りのためのクラスです。
	/// XMLは、シフトJISで、１レコードであることが前提です。
	/// ２レコード以上の読み取りは、実装していない。
	/// </summary>
	public class ReadXML
	{

	#region Member

		/// <summary>エンコードタイプ</summary>
		private const string ENCODING_TYPE = "Shift_Jis";

		/// <summary>
		/// XMLファイルのデータを格納する
		[
		System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2213:DisposableFieldsShouldBeDisposed")
		]
		/// </summary>
		private DataSet dsData;

	#endregion

	// コンストラクタ
	#region constructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sXmlFile">XMLファイル文字列</param>
		/// <param name="bIsNotFullPath">フルパス名でない場合</param>
		public ReadXML(string sXmlFile, bool bIsNotFullPath)
		{
			this.dsData = new DataSet();
			
			// Read XML File
			if(bIsNotFullPath == true)
			{
				// 現在の場所
				string sNowPass = AppDomain.CurrentDomain.BaseDirectory;
				// Plain concatenation adds no separator, so the relative name is appended directly
				// to the base directory string.
				sXmlFile = sNowPass + sXmlFile;
			}

			using(StreamReader srXmlData = new StreamReader(sXmlFile, System.Text.Encoding.GetEncoding(ENCODING_TYPE)))
			{
				this.dsData.ReadXml(srXmlData); 
			}
		}
	#endregion

	// プロパティ
	#region property

	#endregion

	// メソッド
	#region method
		
		/// <summary>
		/// XMLファイルのデータを取得する
		/// </summary>
		/// <param name="sTableName">テーブル名</param>
		public string GetXMLData(string sTableName, string sFieldName)
		{
			// An unknown table name yields null here, which then fails on the next line.
			DataTable dtData = this.dsData.Tables[sTableName];
			// Rows[0] throws when the table has no rows; a DBNull value becomes an empty string.
			return dtData.Rows[0][sFieldName].ToString();
		}

		/// <summary>
		/// XMLファイルのデータを取得する。
		/// </summary>
		/// <param name="sTablename">テーブル名</param>
		/// <param name="sFieldNames">複数のフィールド値を Array[]で返します。</param>
		public string[] GetXMLMultiData(string sTablename, string[] sFieldNames)
		{
			DataTable dtData = this.dsData.Tables[sTablename];
			// Results follow the order of sFieldNames; an empty array returns empty without
			// reading the table.
			string[] sReturnValue = new string[sFieldNames.Length];
			for(int i = 0; i < sFieldNames.Length; i ++)
			{
				sReturnValue[i] = dtData.Rows[0][ sFieldNames[i] ].ToString();
			}
			return sReturnValue;
		}

	#endregion

	}

}
