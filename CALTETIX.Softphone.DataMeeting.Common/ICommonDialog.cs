/*
 * Contract for a dialog shown for a DialogResult, then activated or closed.
 */
namespace CALTETIX.Softphone.DataMeeting.Common
{
    public interface ICommonDialog
    {
        System.Windows.Forms.DialogResult Show();
        void Activate();
        void Close();
    }
}
