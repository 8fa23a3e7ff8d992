namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// WhiteboardManagerで使用するMessageType
	/// </summary>
	public enum WhiteboardMessageType
	{
		/// <summary>
		/// No explicit numbers, so each value is its position in this list; inserting or reordering
		/// shifts every later value and breaks peers that still use the old order. Add new kinds at
		/// the end only.
		/// </summary>
		GetSyncPageInfoRequest,					// GW→CL 同期情報の問い合わせ
		GetSyncPageInfoResponse,				// CL→GW 同期情報の  応答

		/// <summary>
		/// Most kinds come in pairs, a client request followed by a server notify or response.
		/// </summary>
		RegisterDocumentRequest,				// CL→GW 資料登録依頼
		RegisterDocumentNotify,					// GW→CL 資料登録通知
		GetDocumentListRequest,					// CL→GW 資料一覧の取得依頼
		GetDocumentListResponse,				// GW→CL 資料一覧の取得依頼の返答
		UpdateDocumentListNotify,				// GW→CL 資料一覧更新通知
		UpdateDocumentInfoNotify,               // GW→CL 資料情報更新通知

		ChangePageRequest,						// CL→GW ページ変更依頼
		ChangePageNotify,						// GW→CL ページ変更通知
		GetPageDataRequest,						// CL→GW 画像取得依頼
		GetPageDataResponse,					// GW→CL 画像取得依頼の返答

		/// <summary>
		/// The page image data arrives in one or more messages, and the finished notice marks the
		/// end of that sequence.
		/// </summary>
		HandOutPageData,						// GW→CL 資料画像のバイナリデータ
		HandOutPageDataFinishedNotify,			// GW→CL 資料画像のバイナリデータの送信完了通知

		AddPageRequest,							// CL→GW ページ追加依頼
		AddPageNotify,							// GW→CL ページ追加通知

		DrawObjectRequest,						// CL→GW 図形描画依頼
		DrawObjectNotify,						// GW→CL 図形描画通知
		RemoveAllObjectRequest,					// CL→GW オブジェクトの一括消去依頼
		RemoveAllObjectNotify,					// GW→CL オブジェクトの一括消去通知
		ReplaceZOrderRequest,					// CL→GW Zオーダー入れ替え依頼
		ReplaceZOrderNotify,					// GW→CL Zオーダー入れ替え通知

		/// <summary>
		/// The lock is requested and released by the client; the server confirms each with a
		/// notify.
		/// </summary>
		GetLockRequest,							// CL→GW ロック取得依頼
		LockNotify,								// GW→CL ロック取得通知
		ReleaseLockRequest,						// CL→GW ロック開放依頼
		UnlockNotify,							// GW→CL ロック開放通知

		CatchupRequest,							// CL→GW i番目のリソースをください
		CatchupResponse,						// GW→CL i番目のリソースだよ
		ErrorNotify,							// GW→CL エラー通知
		StopRegisterDocumentNotify,				// GW→CL 資料登録中止通知
        /// <summary>
        /// Last entry and the only one without a direction note; new kinds go after it.
        /// </summary>
        LoginNotify
	};
}
