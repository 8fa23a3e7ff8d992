/*
 * Gathers the whiteboard's text keys as string constants, with one region each for the title,
 * buttons, tooltips, context menu, edit menu, settings, document list, register file filters,
 * messages, fonts, message box titles and the save dialog. Within a region the values share one
 * numeric prefix, such as 2_3_2_0 for buttons or 2_3_3_0 for tooltips, followed by Whiteboard, a
 * region word and the item; the font keys instead start with $font_Whiteboard_. Each field is a
 * const, so its value is compiled into every assembly that reads it, and a changed value reaches
 * those assemblies only once they are rebuilt.
 */
namespace CALTETIX.Softphone.DataMeeting.Whiteboard
{
	/// <summary>
	/// キーの管理クラス
	/// </summary>
	public class WhiteboardMessageKey
	{
		// Whiteboardタイトル
		public const string TITLE = "2_3_1_0_Whiteboard_Title";

		#region ButtonName
		// 開閉ボタン
		public const string BUTTON_OPENCLOSE = "2_3_2_0_Whiteboard_Button_OpenClose";
		// 先頭へボタン
		public const string BUTTON_HEADPAGE = "2_3_2_0_Whiteboard_Button_HeadPage";
		// 前のページへボタン
		public const string BUTTON_PREVIOUSPAGE = "2_3_2_0_Whiteboard_Button_PreviousPage";
		// 次のページへボタン
		public const string BUTTON_NEXTPAGE = "2_3_2_0_Whiteboard_Button_NextPage";
		// 最後へボタン
		public const string BUTTON_TAILPAGE = "2_3_2_0_Whiteboard_Button_TailPage";
		// ロックボタン
		public const string BUTTON_LOCK = "2_3_2_0_Whiteboard_Button_Lock";
		// 同期ボタン
		public const string BUTTON_SYNCHRONIZE = "2_3_2_0_Whiteboard_Button_Synchronize";
		// ページ追加ボタン
		public const string BUTTON_ADDPAGE = "2_3_2_0_Whiteboard_Button_AddPage";
		// 資料保存ボタン
		public const string BUTTON_SAVEDOCUMENT = "2_3_2_0_Whiteboard_Button_SaveDocument";
		// 範囲選択ボタン
		public const string BUTTON_SELECTION = "2_3_2_0_Whiteboard_Button_Selection";
		// ハンドボタン
		public const string BUTTON_HAND = "2_3_2_0_Whiteboard_Button_Hand";
		// 消しゴムボタン
		public const string BUTTON_ERASER = "2_3_2_0_Whiteboard_Button_Eraser";
		// 書式一括クリアボタン
		public const string BUTTON_ALLERASE = "2_3_2_0_Whiteboard_Button_AllErase";
		// テキストボックスボタン
		public const string BUTTON_TEXTBOX = "2_3_2_0_Whiteboard_Button_TextBox";
		// ペンボタン
		public const string BUTTON_PEN = "2_3_2_0_Whiteboard_Button_Pen";
		// マーカーボタン
		public const string BUTTON_MARKER = "2_3_2_0_Whiteboard_Button_Marker";
		// ボタン図形
		public const string BUTTON_FIGURE = "2_3_2_0_Whiteboard_Button_Figure";
		// 直線ボタン
		public const string BUTTON_LINE = "2_3_2_0_Whiteboard_Button_Line";
		// 四角形ボタン
		public const string BUTTON_RECTANGLE = "2_3_2_0_Whiteboard_Button_Rectangle";
		// 楕円ボタン
		public const string BUTTON_ELLIPSE = "2_3_2_0_Whiteboard_Button_Ellipse";
		// キャプチャボタン
		public const string BUTTON_PASTECAPTURE = "2_3_2_0_Whiteboard_Button_PasteCapture";
		// 線幅ラベル
		public const string LABEL_LINEWIDTH = "2_3_2_0_Whiteboard_Label_LineWidth";
		// 線色選択ボタン
		public const string BUTTON_COLOR = "2_3_2_0_Whiteboard_Button_Color";
		// フォント選択ボタン
		public const string BUTTON_FONT = "2_3_2_0_Whiteboard_Button_Font";
		#endregion

		#region ToolTip
		// 開く
		public const string TOOLTIP_OPEN = "2_3_3_0_Whiteboard_ToolTip_Open";
		// 閉じる
		public const string TOOLTIP_CLOSE = "2_3_3_0_Whiteboard_ToolTip_Close";
		// 先頭へ
		public const string TOOLTIP_HEADPAGE = "2_3_3_0_Whiteboard_ToolTip_HeadPage";
		// 前のページへ
		public const string TOOLTIP_PREVIOUSPAGE = "2_3_3_0_Whiteboard_ToolTip_PreviousPage";
		// 次のページへ
		public const string TOOLTIP_NEXTPAGE = "2_3_3_0_Whiteboard_ToolTip_NextPage";
		// 最後へ
		public const string TOOLTIP_TAILPAGE = "2_3_3_0_Whiteboard_ToolTip_TailPage";
		// ロックする
		public const string TOOLTIP_LOCK = "2_3_3_0_Whiteboard_ToolTip_Lock";
		// 他のページと同期する
		public const string TOOLTIP_SYNCHRONIZE = "2_3_3_0_Whiteboard_ToolTip_Synchronize";
		// 非同期に戻す
		public const string TOOLTIP_ASYNCHRONIZE = "2_3_3_0_Whiteboard_ToolTip_Asynchronize";
		// ページを追加する
		public const string TOOLTIP_ADDPAGE = "2_3_3_0_Whiteboard_ToolTip_AddPage";
		// 資料を保存する
		public const string TOOLTIP_SAVEDOCUMENT = "2_3_3_0_Whiteboard_ToolTip_SaveDocument";
		// 拡大縮小
		public const string TOOLTIP_ZOOM = "2_3_3_0_Whiteboard_ToolTip_Zoom";
		// 範囲選択
		public const string TOOLTIP_SELECTION = "2_3_3_0_Whiteboard_ToolTip_Selection";
		// ハンド：表示領域変更
		public const string TOOLTIP_HAND = "2_3_3_0_Whiteboard_ToolTip_Hand";
		// 消しゴム
		public const string TOOLTIP_ERASER = "2_3_3_0_Whiteboard_ToolTip_Eraser";
		// 書式の一括クリア
		public const string TOOLTIP_ALLERASE = "2_3_3_0_Whiteboard_ToolTip_AllErase";
		// テキストボックス
		public const string TOOLTIP_TEXTBOX = "2_3_3_0_Whiteboard_ToolTip_TextBox";
		// ペン
		public const string TOOLTIP_PEN = "2_3_3_0_Whiteboard_ToolTip_Pen";
		// 蛍光マーカー
		public const string TOOLTIP_MARKER = "2_3_3_0_Whiteboard_ToolTip_Marker";
		// 図形
		public const string TOOLTIP_FIGURE = "2_3_3_0_Whiteboard_ToolTip_Figure";
		// 直線
		public const string TOOLTIP_LINE = "2_3_3_0_Whiteboard_ToolTip_Line";
		// 四角形
		public const string TOOLTIP_RECTANGLE = "2_3_3_0_Whiteboard_ToolTip_Rectangle";
		// 楕円
		public const string TOOLTIP_ELLIPSE = "2_3_3_0_Whiteboard_ToolTip_Ellipse";
		// キャプチャ
		public const string TOOLTIP_PASTECAPTURE = "2_3_3_0_Whiteboard_ToolTip_PasteCapture";
		// 線色
		public const string TOOLTIP_COLOR = "2_3_3_0_Whiteboard_ToolTip_Color";
		// 線幅
		public const string TOOLTIP_LINEWIDTH = "2_3_3_0_Whiteboard_ToolTip_LineWidth";
		// フォント
		public const string TOOLTIP_FONT = "2_3_3_0_Whiteboard_ToolTip_Font";
		#endregion

		#region ContextMenu
		// 資料登録
		public const string MENU_REGISTERDOCUMENT = "2_3_4_0_Whiteboard_Menu_RegisterDocument";
		// ページ追加
		public const string MENU_ADDPAGE = "2_3_4_0_Whiteboard_Menu_AddPage";
		// 資料保存
		public const string MENU_SAVEDOCUEMNT = "2_3_4_0_Whiteboard_Menu_SaveDocuemnt";
		// 切り替え
		public const string MENU_CHANGEDOCUMENT = "2_3_4_0_Whiteboard_Menu_ChangeDocument";
		// 選択解除
		public const string MENU_UNSELECTION = "2_3_4_0_Whiteboard_Menu_Unselection";
		// キャプチャ
		public const string MENU_PASTECAPTURE = "2_3_4_0_Whiteboard_Menu_PasteCapture";
		// 拡大/縮小
		public const string MENU_ZOOM = "2_3_4_0_Whiteboard_Menu_Zoom";
		// フォント
		public const string MENU_FONT = "2_3_4_0_Whiteboard_Menu_Font";
		// ツール>
		public const string MENU_TOOLS = "2_3_4_0_Whiteboard_Menu_Tools";
		// ツール>範囲選択
		public const string MENU_TOOLS_SELECTION = "2_3_4_0_Whiteboard_Menu_Tools_Selection";
		// ツール>ハンド
		public const string MENU_TOOLS_HAND = "2_3_4_0_Whiteboard_Menu_Tools_Hand";
		// ツール>テキストボックス
		public const string MENU_TOOLS_TEXTBOX = "2_3_4_0_Whiteboard_Menu_Tools_TextBox";
		// ツール>ペン
		public const string MENU_TOOLS_PEN = "2_3_4_0_Whiteboard_Menu_Tools_Pen";
		// ツール>マーカー
		public const string MENU_TOOLS_MARKER = "2_3_4_0_Whiteboard_Menu_Tools_Marker";
		// ツール>直線
		public const string MENU_TOOLS_LINE = "2_3_4_0_Whiteboard_Menu_Tools_Line";
		// ツール>四角形
		public const string MENU_TOOLS_RECTANGLE = "2_3_4_0_Whiteboard_Menu_Tools_Rectangle";
		// ツール>楕円
		public const string MENU_TOOLS_ELLIPSE = "2_3_4_0_Whiteboard_Menu_Tools_Ellipse";
		// ツール>消しゴム
		public const string MENU_TOOLS_ERASER = "2_3_4_0_Whiteboard_Menu_Tools_Eraser";
		// ツール>書式の一括クリア
		public const string MENU_TOOLS_ALLERASE = "2_3_4_0_Whiteboard_Menu_Tools_AllErase";
		// 線色
		public const string MENU_COLOR = "2_3_4_0_Whiteboard_Menu_Color";
		// 線幅
		public const string MENU_LINEWIDTH = "2_3_4_0_Whiteboard_Menu_LineWidth";
		// 線幅>太
		public const string MENU_LINEWIDTH_BOLD = "2_3_4_0_Whiteboard_Menu_LineWidth_Bold";
		// 線幅>細
		public const string MENU_LINEWIDTH_THIN = "2_3_4_0_Whiteboard_Menu_LineWidth_Thin";
		// 並び順
		public const string MENU_ORDER = "2_3_4_0_Whiteboard_Menu_Order";
		// 並び順>最前面
		public const string MENU_ORDER_TOP = "2_3_4_0_Whiteboard_Menu_Order_Top";
		// 並び順>最背面
		public const string MENU_ORDER_BOTTOM = "2_3_4_0_Whiteboard_Menu_Order_Bottom";
		// 並び順>前面
		public const string MENU_ORDER_UPPER = "2_3_4_0_Whiteboard_Menu_Order_Upper";
		// 並び順>背面
		public const string MENU_ORDER_LOWER = "2_3_4_0_Whiteboard_Menu_Order_Lower";
		// ページ
		public const string MENU_PAGE = "2_3_4_0_Whiteboard_Menu_Page";
		// ページ>先頭
		public const string MENU_PAGE_HEAD = "2_3_4_0_Whiteboard_Menu_Page_Head";
		// ページ>前
		public const string MENU_PAGE_PREVIOUS = "2_3_4_0_Whiteboard_Menu_Page_Previous";
		// ページ>次
		public const string MENU_PAGE_NEXT = "2_3_4_0_Whiteboard_Menu_Page_Next";
		// ページ>最後
		public const string MENU_PAGE_TAIL = "2_3_4_0_Whiteboard_Menu_Page_Tail";
		// 同期
		public const string MENU_SYNCHRONIZE = "2_3_4_0_Whiteboard_Menu_Synchronize";
		// ロック
		public const string MENU_LOCK = "2_3_4_0_Whiteboard_Menu_Lock";
		// ツールバー
		public const string MENU_TOOLBAR = "2_3_4_0_Whiteboard_Menu_ToolBar";
		#endregion

		#region EditContextMenu
		// コピー
		public const string CONTEXTMENU_COPY = "2_3_5_0_Whiteboard_ContextMenu_Copy";
		// 切り取り
		public const string CONTEXTMENU_CUT = "2_3_5_0_Whiteboard_ContextMenu_Cut";
		// 貼り付け
		public const string CONTEXTMENU_PASTE = "2_3_5_0_Whiteboard_ContextMenu_Paste";
		// 削除
		public const string CONTEXTMENU_DELETE = "2_3_5_0_Whiteboard_ContextMenu_Delete";
		#endregion

		#region Setting
		// 自動保存タイトル
		public const string SETTING_AUTOSAVETITLE = "2_3_6_0_Whiteboard_Setting_AutoSaveTitle";
		// 自動保存を行うチェックボタン
		public const string SETTING_AUTOSAVE_CHECKBOX = "2_3_6_0_Whiteboard_Setting_AutoSave_CheckBox";
		// 自動保存フォルダラベル
		public const string SETTING_AUTOSAVE_FOLDERLABEL = "2_3_6_0_Whiteboard_Setting_AutoSave_FolderLabel";
		// 自動保存フォルダ選択ボタン
		public const string SETTING_AUTOSAVE_BUTTON = "2_3_6_0_Whiteboard_Setting_AutoSave_Button";
		// 設定初期化ラベル
		public const string SETTING_INITIALIZE = "2_3_6_0_Whiteboard_Setting_Initialize";
		// テキスト欄入力チェック
		public const string SETTING_VALIDATE_TEXT = "2_3_6_0_Whiteboard_Setting_Validate_Text";
		// フォルダ入力チェック
		public const string SETTING_VALIDATE_FOLDER = "2_3_6_0_Whiteboard_Setting_Validate_Folder";
		/// <summary>
		/// Settings-region key for document registration, carrying the same 2_3_6_0 prefix as the
		/// other settings keys. Its value is also the leading part of SETTING_PRINT_QUALITY, so
		/// renaming this value without also renaming that one splits the two apart.
		/// </summary>
		public const string SETTING_REGISTER_DOCUMENT = "2_3_6_0_Whiteboard_Setting_RegisterDocument";
		/// <summary>
		/// Formed from the SETTING_REGISTER_DOCUMENT value plus _PrintQuality, so in the key text
		/// it sits under the registration entry while keeping the settings prefix. The suffix is
		/// written out in full rather than derived from the other constant, so a change to either
		/// value has to be copied to the other by hand.
		/// </summary>
		public const string SETTING_PRINT_QUALITY = "2_3_6_0_Whiteboard_Setting_RegisterDocument_PrintQuality";
		#endregion

		#region Document
		// 資料一覧からNotebook　Sizeへ
		public const string DOCUMENT_NOTEBOOK = "2_3_7_0_Whiteboard_Document_Notebook";
		#endregion

		#region RegisterFileFilterNames
		// 登録可能なファイル
		public const string REGISTER_REGISTABLEFILES = "2_3_8_0_Whiteboard_Register_RegistableFiles";
		// Wordファイル
		public const string REGISTER_WORD_FILE = "2_3_8_0_Whiteboard_Register_Word";
		// Excelファイル
		public const string REGISTER_EXCEL_FILE = "2_3_8_0_Whiteboard_Register_Excel";
		// PPTファイル
		public const string REGISTER_PPT_FILE = "2_3_8_0_Whiteboard_Register_PPT";
        // PDFファイル
        public const string REGISTER_PDF_FILE = "2_3_8_0_Whiteboard_Register_PDF";
		// テキストファイル
		public const string REGISTER_TEXT_FILE = "2_3_8_0_Whiteboard_Register_Text";
		#endregion

		#region Message
		// 警告
		public const string MESSAGE_WARNING = "2_3_10_0_Whiteboard_Message_Warning";
		// Error
		public const string MESSAGE_ERROR = "2_3_10_0_Whiteboard_Message_Error";
		// 「資料登録」ダイアログのメッセージ
		public const string MESSAGE_REGISTERINGCAPTION = "2_3_10_0_Whiteboard_Message_RegisteringCaption";
		// 資料を変換中です。・・・
		public const string MESSAGE_TRANSLATINGMESSAGE = "2_3_10_0_Whiteboard_Message_TranslatingMessage";
		// 資料登録中です。・・・
		public const string MESSAGE_REGISTERINGMESSAGE = "2_3_10_0_Whiteboard_Message_RegisteringMessage";
		// 資料配布中です。・・・
		public const string MESSAGE_HANDOUTINGMESSAGE = "2_3_10_0_Whiteboard_Message_HandoutingMessage";
		// 資料の登録に時間がかかっています。・・・
		public const string MESSAGE_REGISTERINGHINT = "2_3_10_0_Whiteboard_Message_RegisterHint";
		// 「資料保存」ダイアログのメッセージ
		public const string MESSAGE_SAVINGCAPTION = "2_3_10_0_Whiteboard_Message_SavingCaption";
		// 資料を保存中です。・・・
		public const string MESSAGE_SAVINGMESSAGE = "2_3_10_0_Whiteboard_Message_SavingMessage";
		// これ以上、資料を登録することはできません。・・・
		public const string MESSAGE_NOMOREREGISTERIDOCUMENT = "2_3_10_0_Whiteboard_Message_NoMoreRegisterDocument";
		// 資料の変換に失敗しました。・・・
		public const string MESSAGE_FAILEDTRANSLATEDOCUMENT = "2_3_10_0_Whiteboard_Message_FailedTranslateDocument";
		// 資料の登録に失敗しました。・・・
		public const string MESSAGE_FAILEDREGISTERDOCUMENT = "2_3_10_0_Whiteboard_Message_FailedRegisterDocument";
		// 資料の配布に失敗しました。・・・
		public const string MESSAGE_FAILEDHANDOUT1 = "2_3_10_0_Whiteboard_Message_FailedHandout1";
		// サーバの容量が逼迫しています。・・・
		public const string MESSAGE_FAILEDHANDOUT2 = "2_3_10_0_Whiteboard_Message_FailedHandout2";
		// 上書きしようとしている資料の基のになっている資料です。・・・
		public const string MESSAGE_OVERWRITEBASEDOCUMENT = "2_3_10_0_Whiteboard_Message_OverwriteBaseDocument";
		// キャプチャされた画像がありません。・・・
		public const string MESSAGE_NOCAPTUREDIMAGE = "2_3_10_0_Whiteboard_Message_NoCapturedImage";
		// 資料の保存に失敗しました。・・・
		public const string MESSAGE_FAILEDSAVEDOCUMENT = "2_3_10_0_Whiteboard_Message_FailedSaveDocument";
		// この資料には対応していません。・・・
		public const string MESSAGE_UNSUPPORTEDDOCUMENT = "2_3_10_0_Whiteboard_Message_UnsupportedDocument";
		// 資料の登録処理の応答が返ってきませんでした。・・・
		public const string MESSAGE_REGISTERDOCUMENTTIMEOUT = "2_3_10_0_Whiteboard_Message_RegisterDocumentTimeout";
		// Officeがインストールされていません。・・・
		public const string MESSAGE_NOTINSTALLOFFICE = "2_3_10_0_Whiteboard_Message_NotInstallOffice";
		// SkyPDFがインストールされていません。・・・
		public const string MESSAGE_NOTINSTALLSKYPDF = "2_3_10_0_Whiteboard_Message_NotInstallSkyPDF";
		// SWFToolsがインストールされていません。・・・
		public const string MESSAGE_NOTINSTALLSWFTOOLS = "2_3_10_0_Whiteboard_Message_NotInstallSwfTools";
		// 登録処理は中断されました。・・・
		public const string MESSAGE_REGISTERDOCUMENTCANCELED = "2_3_10_0_Whiteboard_Message_RegisterDocumentCanceled";
		// キャプチャされた画像のサイズが大きすぎるため、資料の配布に失敗しました。・・・
		public const string MESSAGE_CAPTUREDIMAGETOOLARGE = "2_3_10_0_Whiteboard_Message_CapturedImageTooLarge";
		// 正しい拡張子を指定してください。・・・
		public const string MESSAGE_INVALIDSAVEFILEEXTENSION = "2_3_10_0_Whiteboard_Message_InvalidSaveFileExtension";
		// 1ページの大きさが範囲外です。
		public const string MESSAGE_PAGESIZEILLEGAL = "2_3_10_0_Whiteboard_Message_PageSizeIllegal";
		// データ送受信エラー
		public const string MESSAGE_IOERROR = "2_3_10_0_Whiteboard_Message_IOError";
		// 読み取り専用の資料は保存できません。
		public const string MESSAGE_CANNOTSAVEREADONLYFILE = "2_3_10_0_Whiteboard_Message_CannotSaveReadonlyFile";
		// 「書式の一括クリアの確認」ダイアログのメッセージ
		public const string MESSAGE_ERASEALLCONFIRMATIONCAPTION = "2_3_10_0_Whiteboard_Message_EraseAllConfirmationCaption";
		// この操作を実行すると、ページ内のすべての図形が削除されます。・・・
		public const string MESSAGE_ERASEALLCONFIRMATIONMESSAGE = "2_3_10_0_Whiteboard_Message_EraseAllConfirmationMessage";
		// 保存可能な文字数を超えるため保存できません。。
		public const string MESSAGE_SAVEFILELENGTHTOOLONG = "2_3_10_0_Whiteboard_Message_SaveFileLengthTooLong";
		// 自分がロック制御中のため、資料の登録は解除してから行ってください。
		public const string MESSAGE_CANNOTREGISTERINLOCK = "2_3_10_0_Whiteboard_Message_CannotRegisterInLock";
		// ロック制御中は書式の一括クリアは行うことができません。
		public const string MESSAGE_CANNOTALLCLEARINLOCK = "2_3_10_0_Whiteboard_Message_CannotAllClearInLock";
        // 「PDF登録」ダイアログのメッセージ
        public const string MESSAGE_PDFREGISTCAPTION = "2_3_10_0_Whiteboard_Message_PDFRegistCaption";
        // 登録されたPDFにテキスト情報がありません。続行してよろしいでしょうか？
        public const string MESSAGE_PDFREGISTMESSAGE = "2_3_10_0_Whiteboard_Message_PDFRegistMessage";
		#endregion

		#region Font
		// WhiteboardHeaderLabelフォント
		public const string FONT_TITLE = "$font_Whiteboard_HeaderTitleFont";
		// WhiteboardTextBoxフォント
		public const string FONT_TEXTBOX = "$font_Whiteboard_TextBoxFont";
		// WhiteboardToolフォント
		public const string FONT_TOOL = "$font_Whiteboard_ToolFont";
		#endregion

		#region MessageBoxTitle
		// MessageBoxのダイアログ
		public const string MESSAGEBOX_TITLE = "2_3_11_0_Whiteboard_MessageBox_Title";
		// 自動保存オフ
		public const string MESSAGEBOX_AUTOSAVE = "2_3_11_0_Whiteboard_MessageBox_AutoSave";
		// 「資料保存」で保存可能なファイル
		public const string MESSAGEBOX_MANUALSAVE = "2_3_11_0_Whiteboard_MessageBox_ManualSave";
		#endregion

		#region SaveDialogTitle
		/// <summary>
		/// Save dialog keys use the 2_3_12_0 prefix, the highest prefix in this class; it comes
		/// after the 2_3_11_0 of the message box titles and the 2_3_10_0 of the messages.
		/// </summary>
		public const string SAVEDIALOG_TITLE = "2_3_12_0_Whiteboard_SaveDialog_Title";
		/// <summary>
		/// Key for the save dialog's folder setting, sharing the 2_3_12_0_Whiteboard_SaveDialog_
		/// stem with SAVEDIALOG_TITLE.
		/// </summary>
		public const string SAVEDIALOG_SETFOLDER = "2_3_12_0_Whiteboard_SaveDialog_SetFolder";
		/// <summary>
		/// Key for the save dialog's change-name entry, on the same stem; any further save dialog
		/// key keeps that pattern of 2_3_12_0_Whiteboard_SaveDialog_ followed by the item name.
		/// </summary>
		public const string SAVEDIALOG_CHANGENAME = "2_3_12_0_Whiteboard_SaveDialog_ChangeName";
		#endregion
	}
}
