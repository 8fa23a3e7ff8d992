/*
 * This exception marks failures of the video sender and has the same three constructors as the
 * receiver exception. VideoClient.Begin catches it around the sender's start, logs it and still
 * starts the receiver.
 */
using System;
using System.Windows.Forms;
using CALTETIX.Rtc.Softphone.Picture;
using CALTETIX.Rtc.Softphone.Graphics;
using CALTETIX.Softphone.DataMeeting.Common;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Rtc.Softphone.Video;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// Exception thrown by the video sender
    /// </summary>
    internal class VideoSenderException : ApplicationException
    {
        internal VideoSenderException()
            : base()
        {
        }

        internal VideoSenderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This overload keeps the underlying exception as the inner cause.
        /// </summary>
        internal VideoSenderException(string message, Exception innnerException)
            : base(message, innnerException)
        {
        }
    }
}
