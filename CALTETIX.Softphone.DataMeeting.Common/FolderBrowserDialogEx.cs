/*
 * Shows the shell folder picker via SHBrowseForFolder and returns the chosen path. A browse
 * callback, set up in the constructor, captures the dialog window at BFFM_INITIALIZED. It then
 * replaces the window procedure with FolderDlgProc and preselects initFolder. FolderDlgProc
 * handles the private activate and close messages and the final WM_DESTROY, and forwards every
 * message to the saved procedure. Show blocks in the shell call, converts the returned item ID
 * list to a path, frees the list, and raises DialogOK or DialogCancel.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Runtime.InteropServices;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    /// <summary>
    /// フォルダ選択ダイアログです。
    /// Showメソッドは非モーダルで動作します。
    /// </summary>
    public class FolderBrowserDialogEx : ICommonDialog
    {
        /// <summary>
        /// InitInfo uses only BIF_RETURNFSANCESTORS; callers can set others through Info.ulFlags.
        /// </summary>
        public enum BIF : int
        {
            BIF_RETURNONLYFSDIRS = 0x0001,
            BIF_DONTGOBELOWDOMAIN = 0x0002,
            BIF_STATUSTEXT = 0x0004,
            BIF_RETURNFSANCESTORS = 0x0008,
            BIF_EDITBOX = 0x0010,
            BIF_VALIDATE = 0x0020,
            BIF_USENEWUI = 0x0040,
            BIF_BROWSEFORCOMPUTER = 0x1000,
            BIF_BROWSEFORPRINTER = 0x2000,
            BIF_BROWSEINCLUDEFILES = 0x4000
        }
        /// <summary>
        /// Only CSIDL_DESKTOP is used, cast straight to IntPtr as pidlRoot in InitInfo.
        /// </summary>
        public enum CSIDL : int
        {
            CSIDL_DESKTOP = 0x0000, // <desktop>
            CSIDL_PROGRAMS = 0x0002, // Start Menu\Programs
            CSIDL_CONTROLS = 0x0003, // My Computer\Control Panel
            CSIDL_PRINTERS = 0x0004, // My Computer\Printers
            CSIDL_PERSONAL = 0x0005, // My Documents.
            CSIDL_FAVORITES = 0x0006, // <user name>\Favorites
            CSIDL_STARTUP = 0x0007, // Start Menu\Programs\Startup
            CSIDL_RECENT = 0x0008, // <user name>\Recent
            CSIDL_SENDTO = 0x0009, // <user name>\SendTo
            CSIDL_BITBUCKET = 0x000a, // <desktop>\Recycle Bin
            CSIDL_STARTMENU = 0x000b, // <user name>\Start Menu
            CSIDL_DESKTOPDIRECTORY = 0x0010, // <user name>\Desktop
            CSIDL_DRIVES = 0x0011, // My Computer
            CSIDL_NETWORK = 0x0012, // Network Neighborhood (My Network Places)
            CSIDL_NETHOO = 0x0013, // <user name>\nethood
            CSIDL_FONTS = 0x0014, // windows\fonts
            CSIDL_TEMPLATES = 0x0015
        }

        /// <summary>
        /// Field order mirrors the native BROWSEINFO. With no CharSet given, the strings marshal as
        /// ANSI, matching the A entry points the imports bind to.
        /// </summary>
        public struct BrowseInfo
        {
            //HWND
            public IntPtr hwndOwner;
            //PIDLIST_ABSOLUTE
            public IntPtr pidlRoot;
            //PSTR
            public string pszDisplayName;
            //LPCSTR
            public string lpszTitle;
            //UINT
            public uint ulFlags;
            //BFFCALLBACK
            public IntPtr lpfn;
            //LPARAM
            public System.IntPtr lParam;
            //int
            public int iImage;
        }

        /// <summary>
        /// Returns an item ID list that the caller must free with CoTaskMemFree, or zero when the
        /// user cancels.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern IntPtr SHBrowseForFolder(ref BrowseInfo lpBROWSEINFO);
        [DllImport("shell32.dll")]
        private static extern int SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);
        [DllImport("ole32.dll")]
        private static extern void CoTaskMemFree(IntPtr hMem);

        /// <summary>
        /// フォルダの選択欄に表示する説明文を取得または設定します。
        /// </summary>
        public string Description
        {
            get { return dlgInfo.lpszTitle; }
            set { dlgInfo.lpszTitle = value; }
        }

        /// <summary>
        /// Passed by ref to SHBrowseForFolder; lpfn must hold browseCallbackPtr for the handle,
        /// subclassing and preselection to happen.
        /// </summary>
        BrowseInfo dlgInfo;
        /// <summary>
        /// Folder preselected at BFFM_INITIALIZED; set through the SelectedPath setter.
        /// </summary>
        string initFolder;
        /// <summary>
        /// Result buffer; Show sets it to null before each display.
        /// </summary>
        StringBuilder path;
        object tag;

        /// <summary>
        /// Valid from BFFM_INITIALIZED until WM_DESTROY or Close.
        /// </summary>
        IntPtr hWnd = IntPtr.Zero;

        // フォルダ列挙用コールバックファンクション
        IntPtr browseCallbackPtr = IntPtr.Zero;
        /// <summary>
        /// Delegates are held in fields so they stay reachable while native code calls the pointers
        /// made from them.
        /// </summary>
        private BrowseCallbackProc browseCallbackFunc;

        // フォルダ列挙ダイアログ用コールバックファンクション
        IntPtr folderDlgProcPtr = IntPtr.Zero;
        /// <summary>
        /// Window procedure returned by SetWindowLong in SubclassDlg. FolderDlgProc forwards every
        /// message to it, and UnsubclassDlg puts it back.
        /// </summary>
        IntPtr oldDlgProcPtr = IntPtr.Zero;
        private FolderDialogExProc folderDlgProcFunc;

        /// <summary>
        /// 選択されたフォルダのパスを取得します。設定した値は初期選択フォルダになります。
        /// </summary>
        public String SelectedPath
        {
            get
            {
                // Null after a cancelled Show, so a cancel reads back as an empty string.
                if (path == null)
                {
                    return string.Empty;
                }
                return path.ToString();
            }
            set
            {
                // Only the initial selection changes here; the getter keeps returning the last
                // result until the next Show.
                initFolder = value;
            }
        }

        /// <summary>
        /// フォルダ選択ダイアログの情報構造体を取得または設定します。
        /// </summary>
        public BrowseInfo Info
        {
            get { return dlgInfo; }
            set { dlgInfo = value; }
        }

        /// <summary>
        /// 任意のユーザーデータを取得または設定します。
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// ダイアログを表示した際に取得したウィンドウハンドルの参照
        /// </summary>
        public IntPtr Handle
        {
            get { return hWnd; }
        }

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        private const int WM_USER = 0x400;
        /// <summary>
        /// 0x400 + 102 = 0x466; sent with wParam 1 and an ANSI path string to preselect a folder.
        /// </summary>
        private const int BFFM_SETSELECTION = (WM_USER + 102);
        private const int BFFM_INITIALIZED = 1;
  
        /// <summary>
        /// 指定したウィンドウ ハンドルのウィンドウにメッセージをポストします。
        /// </summary>
        /// <param name="hWnd">メッセージを送りたいウィンドウのハンドル</param>
        /// <param name="Msg">メッセージの種類</param>
        /// <param name="wParam">メッセージの補足情報</param>
        /// <param name="lParam">メッセージの補足情報</param>
        /// <returns>メッセージに対する応答</returns>
        [DllImport("user32.dll")]
        private static extern int PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// ウィンドウをフォアグラウンドにします。
        /// </summary>
        /// <param name="hWnd">前面に表示したいウィンドウのハンドル</param>
        /// <returns>処理が成功したら true</returns>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// ウィンドウの親ウィンドウハンドルを取得します。
        /// </summary>
        /// <param name="hWnd">取得したい情報を持つウィンドウのハンドル</param>
        /// <returns>Win32オブジェクトのハンドル（成功した場合）。指定したウィンドウに親ウィンドウがない場合は NULL</returns>
        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);
        private const int WM_CLOSE = 0x0010;
        private const int WM_DESTROY = 0x0002;
        /// <summary>
        /// The same private numbers as the file dialog, 0x464 and 0x4C8, matched in FolderDlgProc.
        /// </summary>
        private const uint WM_USER_ACTIVEDLG = (WM_USER + 100); // 0x0400+100
        private const uint WM_USER_CLOSEDLG = (WM_USER + 200);  // 0x0400+200

        // フォルダ列挙ダイアログ用カスタムイベント
        /// <summary>
        /// 「OK」打鍵時のイベントハンドラ
        /// </summary>
        public event FolderDialogEx_OnOK DialogOK;

        /// <summary>
        /// 「キャンセル」打鍵時のイベントハンドラ
        /// </summary>
        public event FolderDialogEx_OnCancel DialogCancel;

        /// <summary>
        /// フォルダ列挙ダイアログのクラスコンストラクター
        /// 初期化等を行います。
        /// </summary>
        public FolderBrowserDialogEx()
        {
            // Empty rather than null, so the callback still sends a selection request unless
            // SelectedPath is set to null.
            initFolder = String.Empty;
            // ウィンドウハンドルの初期化
            hWnd = IntPtr.Zero; 
            // create a buffer
            path = new StringBuilder(MAX_PATH);
            // preset
            tag = null;
            // create function entry
            browseCallbackFunc = new BrowseCallbackProc(BrowseDlgCallbackProc);
            folderDlgProcFunc = new FolderDialogExProc(FolderDlgProc);
            // create address from function entry
            browseCallbackPtr = Marshal.GetFunctionPointerForDelegate(browseCallbackFunc);
            folderDlgProcPtr = Marshal.GetFunctionPointerForDelegate(folderDlgProcFunc);
            // Initialise fields
            oldDlgProcPtr = IntPtr.Zero; 
            // InitInfo copies browseCallbackPtr into lpfn, so it must run after the pointers above
            // are made. Otherwise lpfn would be zero and no callback would fire.
            InitInfo();
        }

        /// <summary>
        /// 構成体の初期化を行います。
        /// </summary>
        private void InitInfo()
        {
            dlgInfo = new BrowseInfo();
            dlgInfo.hwndOwner = IntPtr.Zero;
            // CSIDL_DESKTOP is 0, so pidlRoot is a null pointer, which the shell treats as the
            // desktop root.
            dlgInfo.pidlRoot = (IntPtr)CSIDL.CSIDL_DESKTOP;
            dlgInfo.pszDisplayName = null;
            dlgInfo.ulFlags = (uint)BIF.BIF_RETURNFSANCESTORS;
            dlgInfo.lpfn = browseCallbackPtr;
            dlgInfo.lParam = IntPtr.Zero;
            dlgInfo.iImage = 0;
        }
        #region DLL Import

        [DllImport("user32.dll")]
        private static extern bool EndDialog(
            IntPtr hDlg,       // ダイアログボックスのハンドル
            IntPtr nResult     // 閉じた時に返す値
            );

        /// <summary>
        /// Returns the previous procedure address, which SubclassDlg keeps for forwarding and
        /// restoring.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(
            IntPtr hWnd,     // メッセージを処理するウィンドウプロシージャを含むウィンドウのハンドル
            int nIndex,      // 設定する値のオフセット
            IntPtr dwNewLong // 置き換える値
            );

        [DllImport("user32.dll")]
        public static extern UIntPtr CallWindowProc(
            IntPtr lpFunc,        // 前のプロシージャのアドレス
            IntPtr hWnd,          // ウィンドウのハンドル
            uint message,         // メッセージ
            int wParam,           // 最初のメッセージパラメータ
            int lParam            // 2番目のメッセージパラメータ
            );
        /// <summary>
        /// SetWindowLong関数で置き換えるインデックス
        /// プロシージャを置き換えるインデックス
        /// </summary>
        public const int GWL_WNDPROC = -4;

        #endregion



        /// <summary>
        /// フォルダ選択ダイアログを表示して、ユーザーが選択したフォルダのパスを取得します。
        /// </summary>
        /// <returns>ダイアログ取り扱いの結果。 OK または Cancel を返します</returns>
        public DialogResult Show()
        {
            DialogResult ret = DialogResult.Cancel;
            // Clearing path first makes a cancel leave SelectedPath empty instead of showing an
            // older result.
            path = null;

            // The callback and the replaced procedure run while this call is blocked.
            IntPtr pidlPtr = SHBrowseForFolder(ref dlgInfo);
            if (pidlPtr != IntPtr.Zero)
            {

                path = new StringBuilder(MAX_PATH);
                // Capacity is 260 characters; the success flag returned by the conversion is not
                // checked.
                SHGetPathFromIDList(pidlPtr, path);
                ret = DialogResult.OK;

                // OK イベントハンドラの呼び出し
                if (DialogOK != null)
                {
                    // The handler runs before the ID list is freed, and hWnd is already zero by
                    // then.
                    DialogOK(this);
                }

                // The shell allocates the returned ID list with the COM task allocator, so it is
                // freed here once.
                CoTaskMemFree(pidlPtr);
            }
            else // キャンセル押下
            {
                // キャンセル イベントハンドラの呼び出し
                if (DialogCancel != null)
                {
                    DialogCancel(this);
                }
            }
            return ret;
        }

        int BrowseDlgCallbackProc(
            IntPtr hDlg, // フォルダ列挙ダイアログボックスのハンドル
            int message, // 通知内容を示すメッセージ
            IntPtr lParam, // 補足情報で、メッセージごとにさまざまな内容
            IntPtr lpData
            )
        {
            switch (message)
            {
                // Sent once when the dialog has been created; it is the first point where hDlg is
                // usable.
                case BFFM_INITIALIZED:
                    hWnd = hDlg;    // ウィンドウのハンドルを格納

                    // サブクラス化を実行
                    SubclassDlg(hDlg);

                    // 初期フォルダが格納済みの場合、初期選択状態を行う
                    if (initFolder != null)
                    {
                        // wParam 1 tells the dialog that lParam is a path string rather than an ID
                        // list; the path is ANSI to match the A entry points.
                        IntPtr sel = new IntPtr(1);
                        IntPtr ptr = Marshal.StringToHGlobalAnsi(initFolder);
                        SendMessage(hDlg, BFFM_SETSELECTION, sel, ptr);
                        // SendMessage is synchronous, so the dialog is done with the string before
                        // it is freed.
                        Marshal.FreeHGlobal(ptr);
                    }

                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// ウィンドウプロシージャを置き換え
        /// </summary>
        /// <param name="hWnd"></param>
        private void SubclassDlg(IntPtr hWnd)
        {
            // Every message to the dialog now reaches FolderDlgProc first.
            oldDlgProcPtr = FolderBrowserDialogEx.SetWindowLong(
                hWnd, GWL_WNDPROC, folderDlgProcPtr);
        }

        /// <summary>
        /// ウィンドウプロシージャを戻す
        /// </summary>
        /// <param name="hWnd"></param>
        private void UnsubclassDlg(IntPtr hWnd)
        {
            // Puts back the saved procedure so nothing calls into FolderDlgProc after the window
            // is gone.
            SetWindowLong(hWnd, GWL_WNDPROC, oldDlgProcPtr);
        }

        private UIntPtr FolderDlgProc(IntPtr hDlg, uint message, int wParam, int lParam)
        {
            switch (message)
            {
                // The original procedure is restored first, but this message is still forwarded to
                // it through oldDlgProcPtr below.
                case WM_DESTROY: // ダイアログが閉じる直前
                    UnsubclassDlg(hDlg);
                    hWnd = IntPtr.Zero; // ウィンドウのハンドルを破棄
                    break;
                case WM_USER_ACTIVEDLG:
                    FolderBrowserDialogEx.SetForegroundWindow(hDlg); // ウィンドウを前面に表示する
                    break;
                case WM_USER_CLOSEDLG:
                    // The subclassed window is the dialog itself, so it is ended directly, unlike
                    // the file dialog's parent lookup.
                    EndDialog(hDlg, IntPtr.Zero);
                    break;
                default:
                    break;
            }
            // Every message, including the private ones, also goes to the original procedure, and
            // its result is returned.
            return CallWindowProc(oldDlgProcPtr, hDlg, message, wParam, lParam);
        }

        /// <summary>
        /// モードレスで開いているダイアログをアクティブ状態にします。
        /// </summary>
        public void Activate()
        {
            if (hWnd != IntPtr.Zero)
            {
                // Posted, so this returns before the dialog comes to the front.
                FolderBrowserDialogEx.PostMessage(hWnd, WM_USER_ACTIVEDLG, IntPtr.Zero, IntPtr.Zero);
            }
        }

        // ダイアログを閉じる
        /// <summary>
        /// ダイアログを閉じます
        /// </summary>
        public void Close()
        {
            if (hWnd != IntPtr.Zero)
            {
                // ウィンドウを閉じる
                FolderBrowserDialogEx.PostMessage(hWnd, WM_USER_CLOSEDLG, IntPtr.Zero, IntPtr.Zero);
                // Zeroed right away so a repeated Close posts only once.
                hWnd = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Buffer size in characters for path.
        /// </summary>
        private const int MAX_PATH = 260;
    }
}
