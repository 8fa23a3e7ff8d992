/*
 * Event signature carrying a saved file's name, full path and directory.
 */
namespace CALTETIX.Softphone.DataMeeting.Common
{
    public delegate void FileSavedHandler(object sender, FileSavedEventArgs e);
}
