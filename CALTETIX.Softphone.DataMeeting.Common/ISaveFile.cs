/*
 * Two save entry points: one saves at once, one on close.
 */
namespace CALTETIX.Softphone.DataMeeting.Common
{
    public interface ISaveFile
    {
        void SaveImmediately();
        void SaveOnClose();
    }
}
