/*
 * Edit commands (copy, cut, paste, delete), each paired with a read-only flag that the implementer
 * uses to report whether it is enabled.
 */
namespace CALTETIX.Softphone.DataMeeting.Common
{
    public interface IEdit
    {
        void Copy();
        void Cut();
        void Paste();
        void Delete();
        bool EnableCopy
        {
            get;
        }
        bool EnableCut
        {
            get;
        }
        bool EnablePaste
        {
            get;
        }
        bool EnableDelete
        {
            get;
        }
    }
}
