namespace CALTETIX.Softphone.DataMeeting.Common
{
    /// <summary>
    /// Values start at 1, so a default (zero) value matches neither member.
    /// </summary>
    public enum Win32FileDialogType
    {
        OpenFile = 1,
        SaveFile = 2,

    }
}
