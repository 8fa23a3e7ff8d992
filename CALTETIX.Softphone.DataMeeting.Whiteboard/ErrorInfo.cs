/*
 * Carries one whiteboard failure as a SerializableData object: a WhiteboardError code and an
 * untyped Tag for extra detail. Each error member has an explicit number, so reordering the
 * members leaves their values unchanged.
 */
using System;
using CALTETIX.Softphone.DataMeeting.Common;

namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// エラーの種類
	/// </summary>
	public enum WhiteboardError
	{
		/// <summary>
		/// Zero, so a new ErrorInfo reports no error until Error is set.
		/// </summary>
		NoError = 0,
		DocumentTranslateError = 1,
		RegisterDocumentError = 2,
		MaxRegisterCountOverError = 3,
		HandoutPageDataError = 4,
		OverwriteBaseDocumentError = 5,
		NoImageCapturedError = 6,
		SaveDocumentError = 7,
		UnsupportedDocumentError = 8,
		AddPageError = 9,
		CapturedImageTooLargeError = 10,
		InvalidSaveFileExtensionError = 11,
		CannotSaveReadonlyFileError = 12
	};

    /// <summary>
    /// エラー情報を持つクラス
    /// </summary>
    [Serializable]
    public class ErrorInfo : SerializableData
    {
		public ErrorInfo()
			: base()
		{
		}

		// エラー
		public WhiteboardError Error;
		// 補完情報等を格納する場合に使用
		public object Tag;
    }
}
