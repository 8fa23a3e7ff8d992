/*
 * Runs an ICommonDialog's Show on a new background STA thread so the caller is not blocked. A flag
 * marks the dialog as open, so a repeat Show only activates it. When Show returns OK, DialogClosed
 * is raised via the owner control's BeginInvoke, so handlers run on that control's thread; other
 * results raise nothing.
 */
using System;
using System.Threading;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    public class ModelessDialogControl
    {
        public event EventHandler<DialogClosedEventArgs> DialogClosed;

        private Thread showDialogThread;

        private System.Windows.Forms.Control control;
        private ICommonDialog dialog;
        private bool isShowDialog;

        public ModelessDialogControl(System.Windows.Forms.Control control, ICommonDialog dialog)
        {
            this.control = control;
            this.dialog = dialog;
        }

        public void Show()
        {
            if (this.dialog != null)
            {
                if (this.isShowDialog)
                {
                    this.dialog.Activate();
                    return;
                }

                this.showDialogThread = new Thread(this.ShowDialog);
                this.showDialogThread.IsBackground = true;
                // Windows Forms dialogs need a single-threaded apartment, and the apartment state
                // must be set before Start.
                this.showDialogThread.SetApartmentState(ApartmentState.STA);
                // Set before Start, so a dialog that closes at once still clears it afterwards.
                this.isShowDialog = true;
                this.showDialogThread.Start();
            }
        }

        public void Close()
        {
            if (this.dialog != null)
            {
                this.dialog.Close();
            }
        }

        private void ShowDialog()
        {
            // BackgroundThreadの開始
            System.Windows.Forms.DialogResult result = this.dialog.Show();

            // Checking IsHandleCreated avoids calling BeginInvoke on a control without a window
            // handle, which throws.
            if (result == System.Windows.Forms.DialogResult.OK
                && this.DialogClosed != null
                && this.control.IsHandleCreated)
            {
                DialogClosedEventArgs e = new DialogClosedEventArgs();
                e.Dialog = this.dialog;
                this.control.BeginInvoke(this.DialogClosed, this, e);
            }
            // Cleared only after Show returns, so Show calls made in the meantime only activate
            // the dialog.
            this.isShowDialog = false;
        }
    }

    /// <summary>
    /// ModelessDialogControlのDialogが閉じたとき発生するイベントパラメータ
    /// </summary>
    public class DialogClosedEventArgs : EventArgs
    {
        /// <summary>
        /// このイベントを発生させたダイアログを取得します。
        /// </summary>
        public ICommonDialog Dialog;
    }
}
