/*
 * Callback signatures for a folder browser dialog: native-style procedures taking window handles
 * and message codes, plus OK and cancel notifications.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Common
{
    public delegate int BrowseCallbackProc(IntPtr hDlg, int message, IntPtr lParam, IntPtr lpData);

    public delegate UIntPtr FolderDialogExProc(IntPtr hDlg, uint message, int wParam, int lParam);

    public delegate void FolderDialogEx_OnCancel(FolderBrowserDialogEx folderDlg);

    public delegate void FolderDialogEx_OnOK(FolderBrowserDialogEx folderDlg);
}
