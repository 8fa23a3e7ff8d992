/*
 * Wraps a standard color dialog so other code can bring it to the front or close it while it is
 * shown modally. HookProc records the dialog's window handle on WM_INITDIALOG and clears it on
 * WM_DESTROY. Activate and Close post private messages to that handle, and the hook acts on them
 * inside the dialog's own message loop. Show just runs ShowDialog, so it blocks until the dialog
 * ends, and Activate and Close do nothing while no handle is held.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    #region ColorDialogExクラス

    /// <summary>
    /// ColorDialogを拡張したクラス
    /// </summary>
    public class ColorDialogEx : ColorDialog, ICommonDialog
    {
        #region フィールド

        /// <summary>
        /// Holds the dialog window handle only from WM_INITDIALOG until WM_DESTROY or a Close call,
        /// and is zero otherwise, which Activate and Close check first.
        /// </summary>
        private IntPtr hWnd = IntPtr.Zero;

        #endregion

        #region OSメッセージ

        private const int WM_INITDIALOG = 0x0110;
        private const int WM_CLOSE = 0x0010;
        private const int WM_DESTROY = 0x0002;
        private const int WM_USER = 0x0400;

        /// <summary>
        /// Private message numbers above WM_USER, so they stay clear of system messages; only
        /// HookProc gives them meaning.
        /// </summary>
        private const int WM_USER_ACTIVEDLG = (WM_USER + 100);
        private const int WM_USER_CLOSEDLG = (WM_USER + 200);

        #endregion

        #region Windows APIの宣言

        [DllImport("user32.dll")]
        private static extern int PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool EndDialog(IntPtr hDlg, IntPtr nResult);

        #endregion

        #region ウィンドウハンドルプロパティ

        /// <summary>
        /// ウィンドウハンドルプロパティ
        /// </summary>
        public IntPtr Handle
        {
            get { return this.hWnd; }
        }

        #endregion

        #region ダイアログ表示制御

        /// <summary>
        /// ダイアログを表示します
        /// </summary>
        /// <returns>DialogResultの値</returns>
        public DialogResult Show()
        {
            return this.ShowDialog();
        }

        /// <summary>
        /// ダイアログを手前に移動させる
        /// </summary>
        public void Activate() 
        {
            if (this.hWnd != IntPtr.Zero)
            {
                // PostMessage queues the request and returns at once, so the dialog's own thread
                // runs SetForegroundWindow when it handles the message.
                PostMessage(this.hWnd, WM_USER_ACTIVEDLG, 0, 0);
            }
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public void Close()     
        {
            if (this.hWnd != IntPtr.Zero)
            {
                PostMessage(this.hWnd, WM_USER_CLOSEDLG, 0, 0);
                // Cleared at once so a second Close before WM_DESTROY arrives posts nothing more.
                this.hWnd = IntPtr.Zero;
            }
        }

        #endregion

        #region ダイアログに対するWndProcフック

        /// <summary>
        /// ダイアログに対するWndProcフック
        /// </summary>
        /// <param name="hWnd">ウィンドウハンドル</param>
        /// <param name="msg">メッセージ</param>
        /// <param name="wparam">メッセージのパラメータ</param>
        /// <param name="lparam">メッセージのパラメータ</param>
        /// <returns>基底クラスのフック処理の結果</returns>
        protected override IntPtr HookProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            switch (msg)
            {
                case WM_INITDIALOG:
                    // The hook sees this handle first at WM_INITDIALOG, so Activate and Close
                    // start to work only from this point.
                    this.hWnd = hWnd;
                    break;

                case WM_DESTROY:
                    this.hWnd = IntPtr.Zero;
                    break;

                //アクティブ化リクエスト受信
                case WM_USER_ACTIVEDLG:
                    SetForegroundWindow(hWnd);
                    break;

                //ダイアログを閉じるリクエスト受信
                case WM_USER_CLOSEDLG:
                    // A color dialog's hook receives the dialog window itself, not a child of it,
                    // so EndDialog is called with that handle.
                    if (hWnd != IntPtr.Zero)
                    {
                        // Ending the dialog with a zero result stops its modal loop, so the
                        // blocked Show call returns.
                        EndDialog(hWnd, IntPtr.Zero);
                    }
                    break;
            }

            // Every message, handled here or not, still goes to the base hook, keeping the
            // dialog's default behaviour.
            return base.HookProc(hWnd, msg, wparam, lparam);
        }

        #endregion
       
    }

    #endregion 
}
