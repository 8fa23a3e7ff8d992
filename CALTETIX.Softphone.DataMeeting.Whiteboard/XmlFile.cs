using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// ファイルの属性を表します。このクラスは継承できません。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct XmlFileAttribute
	{
		/// <summary>
		/// ファイルの属性を表す値を取得します。
		/// </summary>
		public uint Mask;
		/// <summary>
		/// ファイルの表示状態を表す値を取得します。
		/// </summary>
		public bool IsShow;
		/// <summary>
		/// ファイルへのコールバックを送信するかどうかを表す値を取得します。
		/// </summary>
		public bool NeedsCallback;
		/// <summary>
		/// ファイルを共有しているかどうかを表す値を取得します。
		/// </summary>
		public bool IsView;
	}

	/// <summary>
	/// ファイルの情報を表します。このクラスは継承できません。
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct XmlFileData
	{
		/// <summary>
		/// ファイルの付随する情報を取得または設定します。
		/// </summary>
		[MarshalAs(UnmanagedType.LPStr)]
		public string Descriptor;
		/// <summary>
		/// ファイルのファイル名を取得または設定します。 
		/// </summary>
		[MarshalAs(UnmanagedType.LPStr)]
		public string Filename;
		/// <summary>
		/// ファイルの情報を取得または設定します。 
		/// </summary>
		public XmlFileAttribute Attribute;
	}
}
