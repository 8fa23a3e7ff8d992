/*
 * Shows the Win32 open or save file dialog through comdlg32 and tracks the dialog's window while
 * it is up. The constructor fills an OPENFILENAME-style struct whose hook pointer targets
 * FileDlgProc. The properties read and write that struct directly, and Show passes it by ref to
 * GetOpenFileName or GetSaveFileName, which do not return until the dialog closes. While Show is
 * inside that call, the hook records the window handle and builds FileList at CDN_FILEOK. It also
 * carries out the private messages that Activate and Close post. Show raises DialogOK or
 * DialogCancel after the native call returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    /// <summary>
    /// ファイルを開く/保存するダイアログです。
    /// Showメソッドは非モーダルで動作します。
    /// </summary>
    public class FileDialogEx : ICommonDialog
    {
        /// <summary>
        /// Only the FileName setter uses this, as the longest value it copies into the file buffer.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int MAX_FILE = 100;

        /// <summary>
        /// Bit values for OpenFileName.Flags; InitInfo ORs them together, and the bool properties
        /// set each bit with |= and clear it with &amp;= ~.
        /// </summary>
        private const int OFN_READONLY = 0x00000001;
        private const int OFN_OVERWRITEPROMPT = 0x00000002;
        private const int OFN_HIDEREADONLY = 0x00000004;
        private const int OFN_NOCHANGEDIR = 0x00000008;
        private const int OFN_SHOWHELP = 0x00000010;
        private const int OFN_ENABLEHOOK = 0x00000020;
        private const int OFN_ENABLETEMPLATE = 0x00000040;
        private const int OFN_ENABLETEMPLATEHANDLE = 0x00000080;
        private const int OFN_NOVALIDATE = 0x00000100;
        private const int OFN_ALLOWMULTISELECT = 0x00000200;
        private const int OFN_EXTENSIONDIFFERENT = 0x00000400;
        private const int OFN_PATHMUSTEXIST = 0x00000800;
        private const int OFN_FILEMUSTEXIST = 0x00001000;
        private const int OFN_CREATEPROMPT = 0x00002000;
        private const int OFN_SHAREAWARE = 0x00004000;
        private const int OFN_NOREADONLYRETURN = 0x00008000;
        private const int OFN_NOTESTFILECREATE = 0x00010000;
        private const int OFN_NONETWORKBUTTON = 0x00020000;
        private const int OFN_NOLONGNAMES = 0x00040000;     // force no long names for 4.x modules
        private const int OFN_EXPLORER = 0x00080000;     // new look commdlg
        private const int OFN_NODEREFERENCELINKS = 0x00100000;
        private const int OFN_LONGNAMES = 0x00200000;     // force long names for 3.x modules

        /// <summary>
        /// These are the only system messages FileDlgProc acts on, besides WM_DESTROY.
        /// </summary>
        private const int WM_INITDIALOG = 0x0110;
        private const int WM_NOTIFY = 0x004E;

        private const int WM_CLOSE = 0x0010;
        private const int WM_DESTROY = 0x0002;
        private const int WM_USER = 0x400;
        /// <summary>
        /// Private message numbers 0x464 and 0x4C8 (0x400+100 and 0x400+200) that Activate and
        /// Close post to the hook window, where FileDlgProc matches them.
        /// </summary>
        private const uint WM_USER_ACTIVEDLG = (WM_USER + 100); // 0x0400+100
        private const uint WM_USER_CLOSEDLG = (WM_USER + 200);  // 0x0400+200

        /// <summary>
        /// C# constants may refer to ones declared below them. CDN_FIRST is uint.MaxValue - 600 =
        /// 4294966695, the unsigned form of -601, and subtracting 5 gives 4294966690 (-606).
        /// FileDlgProc compares this value against NMHDR.code.
        /// </summary>
        private const uint CDN_FILEOK = CDN_FIRST - 5;
        /// <summary>
        /// 0x400 + 100 + 1 = 0x465; GetFileList sends it to the dialog frame to read the current
        /// selection.
        /// </summary>
        private const int CDM_GETFILEPATH = CDM_FIRST + 1;
        private const uint CDN_FIRST = uint.MaxValue - 601 + 1;
        private const int CDM_FIRST = WM_USER + 100;

        /// <summary>
        /// OPENFILENAME構造体
        /// </summary>
        public struct OpenFileName
        {
            /// <summary>構造体のサイズ</summary>
            public int lStructSize;
            /// <summary>親ウィンドウのハンドル</summary>
            public IntPtr hwndOwner;
            /// <summary>文字列リソースのハンドル</summary>
            public string hInstance;
            /// <summary>"File types"コンバージョンリストボックスの名前</summary>
            public string lpstrFilter;
            /// <summary>予約済みの文字列へのポインタ</summary>
            public string lpstrCustomFilter;
            /// <summary>予約済み</summary>
            public int nMaxCustFilter;
            /// <summary>デフォルトの選択リスト</summary>
            public int nFilterIndex;
            /// <summary>ファイル名が入った文字列へのポインタ</summary>
            public string lpstrFile;
            /// <summary>ファイル名の最大長</summary>
            public int nMaxFile;
            /// <summary>ファイル名のポインター</summary>
            public string lpstrFileTitle;
            /// <summary>ファイル名バッファのサイズ</summary>
            public int nMaxFileTitle;
            /// <summary>初期フォルダのポインター</summary>
            public string lpstrInitialDir;
            /// <summary>ウインドウキャプションのポインター</summary>
            public string lpstrTitle;
            /// <summary>オプション設定のフラグ</summary>
            public int Flags;
            /// <summary>ファイル名を持つ文字列へのゼロベースの0付け文字数の最初を指定します</summary>
            public short nFileOffset;
            /// <summary>ファイル名を持つ文字列へのゼロベースの0付け文字数の最後を指定します。</summary>
            public short nFileExtension;
            /// <summary>既定のファイル名拡張のポインター</summary>
            public string lpstrDefExt;
            /// <summary>フックプロシージャに渡すデータ。</summary>
            public int lCustData;
            /// <summary>フックプロシージャのアドレスへのポインタ。</summary>
            public IntPtr lpfnHook;
            /// <summary>ダイアログボックス用テンプレートリソースを指定するのに使用される文字列へのポインタ</summary>
            public string lpTemplateName;
            /// <summary>予約済み</summary>
            public IntPtr pvReserved;
            /// <summary>予約済み</summary>
            public int dwReserved;
            /// <summary>拡張フラグ</summary>
            public int FlagsEx;
        }

        /// <summary>
        /// データ構造について詳しくは、Win32 API マニュアルを参照してください。 
        /// </summary>
        public struct NMHDR
        {
            /// <summary>
            /// Header at the start of the block a WM_NOTIFY lParam points to; FileDlgProc reads
            /// only code.
            /// </summary>
            public IntPtr hWndFrom;
            public uint idFrom;
            public uint code;
        }

        /// <summary>
        /// ダイアログを表示します。
        /// </summary>
        /// <returns>ダイアログ取り扱いの結果。 OK または Cancel を返します</returns>
        public DialogResult Show()
        {
            // Each multi-select display starts from a fresh buffer of 26000 nulls, so the name box
            // opens empty rather than showing the last selection.
            if (MultiSelect)
            {
                this.dlgInfo.lpstrFile = new string('\0', 26000);
                this.dlgInfo.nMaxFile = 26000;
            }

            // Filter is copied in here at every call, so it can be changed between shows without
            // touching dlgInfo.
            this.dlgInfo.lpstrFilter = filter;

            DialogResult ret = DialogResult.Cancel;

            // If dlgType is neither value, no dialog is shown, no event fires and Cancel is
            // returned.
            if (this.dlgType == Win32FileDialogType.OpenFile)
            {
                // The native call runs the dialog's own message loop, and during that loop
                // FileDlgProc sets hWnd and fileList. A false result covers both a user cancel and
                // a failure to show the dialog.
                bool isOpen = GetOpenFileName(ref this.dlgInfo);
                if (isOpen)
                {
                    if (MultiSelect)
                    {
                        // After a successful multi-select the buffer is cleared again, so FileName
                        // reads back as nulls and the chosen paths are only available through
                        // FileList.
                        this.dlgInfo.lpstrFile = new string('\0', 26000);
                        this.dlgInfo.nMaxFile = 26000;
                    }
                    ret = DialogResult.OK;
                    if (DialogOK != null) DialogOK(this, new EventArgs());
                }
                else
                {
                    ret = DialogResult.Cancel;
                    if (DialogCancel != null) DialogCancel(this, new EventArgs());
                }
            }
            else if (this.dlgType == Win32FileDialogType.SaveFile)
            {
                // The save path has no buffer reset, so FileName still holds what the dialog
                // wrote.
                bool isSave = GetSaveFileName(ref this.dlgInfo);
                if (isSave)
                {
                    ret = DialogResult.OK;
                    if (DialogOK != null) DialogOK(this, new EventArgs());
                }
                else
                {
                    ret = DialogResult.Cancel;
                    if (DialogCancel != null) DialogCancel(this, new EventArgs());
                }
            }
            return ret;
        }


        #region DLL Import

        /// <summary>
        /// With no CharSet given, the A entry points and ANSI string marshalling apply; GetFileList
        /// reads the path back with PtrToStringAnsi to match.
        /// </summary>
        [DllImport("comdlg32.dll")]
        private static extern bool GetOpenFileName(ref OpenFileName ofn);

        [DllImport("comdlg32.dll")]
        private static extern bool GetSaveFileName(ref OpenFileName ofn);

        /// <summary>
        /// The int lParam carries the address of the unmanaged buffer in GetFileList.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(
            IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern int PostMessage(
            IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Used by FileDlgProc on WM_USER_CLOSEDLG to end the frame dialog.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool EndDialog(
            IntPtr hDlg, IntPtr nResult);


        #endregion

        /// <summary>
        /// ダイアログのウィンドウハンドル
        /// </summary>
        IntPtr hWnd = IntPtr.Zero;

        /// <summary>
        /// 「OK」打鍵時のイベントハンドラ
        /// </summary>
        /// <remarks>
        /// OKが打鍵された時のイベントハンドラです。
        /// ダイアログが閉じた後に呼ばれるため、Handleメンバは IntPtr.Zero を返します。
        /// </remarks>
        public event EventHandler DialogOK;

        /// <summary>
        /// 「キャンセル」打鍵時のイベントハンドラ
        /// </summary>
        /// <remarks>
        /// キャンセルが打鍵された時のイベントハンドラです。
        /// ダイアログが閉じた後に呼ばれるため、Handleメンバは IntPtr.Zero を返します。
        /// </remarks>
        public event EventHandler DialogCancel;

        /// <summary>
        /// Fixed at construction; it selects both the native call in Show and the extra flags set
        /// in InitInfo.
        /// </summary>
        private Win32FileDialogType dlgType;
        /// <summary>
        /// Holds every dialog setting and is passed by ref to the native calls. The properties read
        /// and write its fields directly, so changes only take effect at the next Show.
        /// </summary>
        private OpenFileName dlgInfo;
        /// <summary>
        /// Held in a field so the delegate stays reachable while native code holds the function
        /// pointer made from it in InitInfo.
        /// </summary>
        private Win32FileDlgProc fileDlgProc;

        /// <summary>
        /// ファイルダイアログのクラス初期化
        /// </summary>
        /// <param name="type">ファイルダイアログタイプ（ファイルを開く/ファイルを保存する）</param>
        public FileDialogEx(Win32FileDialogType type)
        {
            this.dlgType = type;
            this.dlgInfo = new OpenFileName();
            // ウィンドウハンドルの初期化
            hWnd = IntPtr.Zero;
            // フック関数の初期化
            fileDlgProc = new Win32FileDlgProc(FileDlgProc);

            // 初期化
            InitInfo();
        }

        /// <summary>
        /// 構造体であるOpenFileName型の変数dlgInfoを初期化する関数です
        /// </summary>
        private void InitInfo()
        {
            // Marshal.SizeOf gives the size of the struct as marshalled to native code, which is
            // the size the API checks.
            dlgInfo.lStructSize = Marshal.SizeOf(dlgInfo);
            dlgInfo.hwndOwner = IntPtr.Zero;
            dlgInfo.hInstance = null;
            dlgInfo.lpstrFilter = null;
            dlgInfo.lpstrCustomFilter = null;
            dlgInfo.nMaxCustFilter = 0;
            dlgInfo.nFilterIndex = 0;
            // A 26000-char buffer with a matching nMaxFile lets the dialog write long multi-select
            // results.
            dlgInfo.lpstrFile = new string('\0', 26000);
            dlgInfo.nMaxFile = 26000;
            dlgInfo.lpstrFileTitle = null;
            dlgInfo.nMaxFileTitle = 0;
            dlgInfo.lpstrInitialDir = null;
            dlgInfo.lpstrTitle = null;
            // 0x2 | 0x20 | 0x80000 = 0x80022. The Explorer style with a hook delivers messages to
            // a child dialog of the real window, which is why GetFileList and WM_USER_CLOSEDLG go
            // through GetParent.
            dlgInfo.Flags = OFN_OVERWRITEPROMPT | OFN_ENABLEHOOK | OFN_EXPLORER;
            dlgInfo.nFileOffset = 0;
            dlgInfo.nFileExtension = 0;
            dlgInfo.lpstrDefExt = null;
            dlgInfo.lCustData = 0;
            // This depends on the constructor having created fileDlgProc first, because
            // GetFunctionPointerForDelegate throws on a null delegate.
            dlgInfo.lpfnHook = Marshal.GetFunctionPointerForDelegate(fileDlgProc);
            dlgInfo.lpTemplateName = null;
            dlgInfo.pvReserved = IntPtr.Zero;
            dlgInfo.dwReserved = 0;
            dlgInfo.FlagsEx = 0;
 
            // An open dialog ends with Flags 0x81822 and a save dialog with 0x80822;
            // OFN_OVERWRITEPROMPT stays set in both cases.
            if (dlgType == Win32FileDialogType.OpenFile)
            {
                dlgInfo.Flags |= OFN_FILEMUSTEXIST;
                dlgInfo.Flags |= OFN_PATHMUSTEXIST;
            }
            else if (dlgType == Win32FileDialogType.SaveFile)
            {
                dlgInfo.Flags |= OFN_PATHMUSTEXIST;
            }
        }

        /// <summary>
        /// ファイルダイアログの取出し/取得用 情報構造体を取得します。
        /// </summary>
        public OpenFileName Info
        {
            // Setting Info replaces the whole struct, including lStructSize, Flags and lpfnHook.
            // Without the hook flag and pointer, Handle, Activate, Close and FileList no longer
            // get updated.
            get { return dlgInfo; }
            set { dlgInfo = value; }
        }

        /// <summary>
        /// ファイルダイアログのキャプションバーを取得/設定します。
        /// </summary>
        public string Title
        {
            get { return dlgInfo.lpstrTitle; }
            set { dlgInfo.lpstrTitle = value; }
        }

        /// <summary>
        /// ファイルダイアログの初期フォルダを取得/設定します。
        /// </summary>
        public string InitialDirectory
        {
            get { return dlgInfo.lpstrInitialDir; }
            set { dlgInfo.lpstrInitialDir = value; }
        }

        /// <summary>
        /// ファイル名を取得/設定します。
        /// </summary>
        public string FileName
        {
            // The buffer is returned as is, including the trailing nulls that pad it to 26000
            // characters.
            get { return dlgInfo.lpstrFile.ToString(); }
            set
            {
                // The buffer is reset before the length check, so a rejected value leaves an empty
                // buffer rather than the old name.
                dlgInfo.lpstrFile = new string('\0', 26000);
                dlgInfo.nMaxFile = 26000;
                // A value over 260 characters is dropped here. A null value throws
                // NullReferenceException at Length.
                if (value.Length > MAX_PATH) return;
                // Copying into a full 26000-char array keeps the string as long as nMaxFile
                // claims.
                char[] buff = new char[26000];
                value.CopyTo(0, buff, 0, value.Length);
                dlgInfo.lpstrFile = new string(buff);
            }
        }

        /// <summary>
        /// 選択されたファイルのパス一覧を取得します。
        /// </summary>
        public string[] FileList
        {
            get
            {
                // Null until a CDN_FILEOK is handled. Each OK press replaces it, and Show or a
                // cancel never clears it, so it can hold a previous selection. It is null when
                // GetFileList failed.
                return fileList;
            }
        }
        string[] fileList;

        string filter;
        /// <summary>
        /// ファイル一覧設定文字列を取得/設定します。
        /// </summary>
        public string Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
            }
        }

        /// <summary>
        /// ファイル一覧の初期選択フィルタを取得/設定します。
        /// </summary>
        public int FilterIndex
        {
            get { return dlgInfo.nFilterIndex; }
            set { dlgInfo.nFilterIndex = value; }
        }

        /// <summary>
        /// デフォルトの拡張子を取得/設定します。
        /// </summary>
        public string DefaultExt
        {
            get { return dlgInfo.lpstrDefExt; }
            set { dlgInfo.lpstrDefExt = value; }
        }

        /// <summary>
        /// 存在しないファイルを処理するとき確認するかどうかを取得/設定します。
        /// </summary>
        public bool CreatePrompt
        {
            get
            {
                // Each bool property here maps to one Flags bit and affects only the next Show.
                if ((dlgInfo.Flags & OFN_CREATEPROMPT) != 0) return true;
                return false;
            }
            set
            {
                // Clearing uses &= ~bit so the other flags set by InitInfo stay intact.
                if (value == true) dlgInfo.Flags |= OFN_CREATEPROMPT;
                else dlgInfo.Flags &= ~OFN_CREATEPROMPT;
            }
        }

        /// <summary>
        /// 存在しないファイルを指定したときエラーになるかどうかを取得/設定します。
        /// </summary>
        public bool CheckFileExists
        {
            get
            {
                if ((dlgInfo.Flags & OFN_FILEMUSTEXIST) != 0) return true;
                return false;
            }
            set
            {
                // The constructor already sets this bit for open dialogs.
                if (value == true) dlgInfo.Flags |= OFN_FILEMUSTEXIST;
                else dlgInfo.Flags &= ~OFN_FILEMUSTEXIST;
            }
        }

        /// <summary>
        /// 存在しないパスを指定したときエラーになるかどうかを取得/設定します。
        /// </summary>
        public bool CheckPathExists
        {
            get
            {
                if ((dlgInfo.Flags & OFN_PATHMUSTEXIST) != 0) return true;
                return false;
            }
            set
            {
                if (value == true) dlgInfo.Flags |= OFN_PATHMUSTEXIST;
                else dlgInfo.Flags &= ~OFN_PATHMUSTEXIST;
            }
        }

        /// <summary>
        /// 既存のファイル処理を処理するとき警告メッセージを表示するかどうかを取得/設定します。
        /// </summary>
        public bool OverwritePrompt
        {
            get
            {
                if ((dlgInfo.Flags & OFN_OVERWRITEPROMPT) != 0) return true;
                return false;
            }
            set
            {
                if (value == true) dlgInfo.Flags |= OFN_OVERWRITEPROMPT;
                else dlgInfo.Flags &= ~OFN_OVERWRITEPROMPT;
            }
        }

        /// <summary>
        /// 複数選択の取得/設定
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                if ((dlgInfo.Flags & OFN_ALLOWMULTISELECT) != 0) return true;
                return false;
            }
            set
            {
                // Besides the flag, this switches Show's buffer resets on and off.
                if (value == true) dlgInfo.Flags |= OFN_ALLOWMULTISELECT;
                else dlgInfo.Flags &= ~OFN_ALLOWMULTISELECT;
            }
        }

        /// <summary>
        /// 任意のユーザーデータを取得/設定します。
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        object tag;

        /// <summary>
        /// ダイアログを表示した際に取得したウィンドウハンドルの参照
        /// </summary>
        public IntPtr Handle
        {
            get { return hWnd; }
        }

        /// <summary>
        /// モードレスで開いているダイアログをアクティブ状態にします。
        /// </summary>
        public void Activate()
        {
            // Posting returns at once; the hook thread raises the window when it handles the
            // message. When no dialog is up, nothing is sent.
            if (hWnd != IntPtr.Zero)
            {
                PostMessage(hWnd, WM_USER_ACTIVEDLG, 0, 0);
            }
        }

        /// <summary>
        /// ダイアログを閉じます
        /// </summary>
        public void Close()
        {
            if (hWnd != IntPtr.Zero)
            {
                // hWnd is zeroed right after posting, so a second Close does not post again, and
                // Handle reads Zero before the window is actually gone.
                PostMessage(hWnd, WM_USER_CLOSEDLG, 0, 0);
                hWnd = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returning zero on every message lets the default dialog procedure carry on with its
        /// normal handling.
        /// </summary>
        private UIntPtr FileDlgProc(IntPtr hDlg, uint message, int wParam, int lParam)
        {
            switch (message)
            {
                // hDlg here is the hook's child dialog, not the visible frame, and Activate and
                // Close later target it.
                case WM_INITDIALOG:
                    // ダイアログのハンドルを格納
                    hWnd = hDlg;
                    break;
                // lParam points to an NMHDR. Only the OK notification is acted on, while the
                // dialog is still alive to answer CDM_GETFILEPATH.
                case WM_NOTIFY:
                    // ダイアログからの通知メッセージを受け取る
                    NMHDR nmh = (NMHDR)Marshal.PtrToStructure(new IntPtr(lParam), typeof(NMHDR));
                    // ファイル選択の場合、パスを取得する
                    if (nmh.code == CDN_FILEOK)
                    {
                        fileList = GetFileList(hDlg);
                    }
                    break;
                // Clears the handle so Handle reads Zero after the window closes and
                // Activate/Close do nothing.
                case WM_DESTROY:
                    // ダイアログが閉じる直前（hWndクリア）
                    hWnd = IntPtr.Zero;
                    break;
                case WM_USER_ACTIVEDLG:
                    // Activate's posted message ends here.
                    SetForegroundWindow(hDlg); // ウィンドウを前面に表示する
                    break;
                case WM_USER_CLOSEDLG:
                    // The frame is the child's parent. Ending it lets the native call inside Show
                    // return.
                    IntPtr parent = GetParent(hDlg);
                    if (parent != IntPtr.Zero)
                        EndDialog(parent, IntPtr.Zero);
                    break;
                default:
                    // フックしていない物は処理しない
                    break;
            }
            return UIntPtr.Zero;
        }

        /// <summary>
        /// Reads the selected path or paths from the open dialog and turns them into full paths. It
        /// returns null if the text does not fit, if any path is not an existing file, or on any
        /// exception.
        /// </summary>
        private string[] GetFileList(IntPtr hDlg)
        {
            const int MAX_BUFF_SIZE = 26000; // 複数選択を前提に大きめにバッファを取る

            // バッファを確保し、ダイアログに選択中のパスを書き込んでもらう
            IntPtr ptr = Marshal.AllocHGlobal(MAX_BUFF_SIZE);
            // The return value is the size the path text needs. The buffer is 26000 bytes of ANSI
            // text.
            int len = SendMessage(GetParent(hDlg), CDM_GETFILEPATH, MAX_BUFF_SIZE, (int)ptr);

            // The string is copied out before the buffer is freed. A result larger than the buffer
            // is discarded right after.
            string strFilePath = Marshal.PtrToStringAnsi(ptr);
            Marshal.FreeHGlobal(ptr); // ポインタ解放
            if (len > MAX_BUFF_SIZE)
                return null;

            List<string> filePathList = new List<string>();
            try
            {
                // Example: the text C:\d\"a.txt" "b.txt" splits on quote-space into C:\d\"a.txt
                // and "b.txt". Removing the quotes yields C:\d\a.txt and b.txt. A single unquoted
                // path stays one entry.
                string[] tempArray = 
                    strFilePath.Split(new string[] { "\" " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string tempName in tempArray)
                {
                    if (tempName != null && tempName.Length > 0)
                    {
                        filePathList.Add(tempName.Replace("\"", string.Empty));
                    }
                }
                // The first entry must be a full existing path, because its folder is the base for
                // the rest. Empty text leaves the list empty, so this index throws and the catch
                // returns null.
                FileInfo tempFile = new FileInfo(filePathList[0]);
                if (!tempFile.Exists) return null;

                for (int i = 1; i < filePathList.Count; i++)
                {
                    // In the example, b.txt becomes C:\d\b.txt.
                    filePathList[i] = Path.Combine(tempFile.DirectoryName, filePathList[i]);
                    tempFile = new FileInfo(filePathList[i]);
                    if (!tempFile.Exists) return null;
                }
            }
            catch
            {
                // Any exception from parsing or FileInfo becomes a null list instead of
                // propagating into the dialog's message loop.
                return null;
            }

            return filePathList.ToArray();

        }

        /// <summary>
        /// Signature of the hook that InitInfo stores in lpfnHook.
        /// </summary>
        private delegate UIntPtr Win32FileDlgProc(IntPtr hDlg, uint message, int wParam, int lParam);
    }
}
