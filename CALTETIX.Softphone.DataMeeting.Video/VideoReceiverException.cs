/*
 * This exception marks failures of the video receiver. VideoClient.Begin catches it around the
 * receiver's start, logs it and carries on.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// Exception thrown by the video receiver
    /// </summary>
    internal class VideoReceiverException : ApplicationException
    {
        internal VideoReceiverException()
            : base()
        {
        }

        internal VideoReceiverException(string message)
            : base(message)
        {
        }

        internal VideoReceiverException(string message, Exception innnerException)
            : base(message, innnerException)
        {
        }
    }
}
