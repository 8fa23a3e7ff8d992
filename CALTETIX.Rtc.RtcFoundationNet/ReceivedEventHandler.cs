/*
 * Wraps one received-data notification as event arguments, mirroring the userID, buffer, size and
 * errorcode of OnMcuReceive, and declares the matching handler delegate. The constructor stores
 * each argument unchanged and unchecked.
 */
using System;

namespace CALTETIX.Rtc.RtcFoundationNet {
    public class ReceivedDataEventArgs : EventArgs {
        public ReceivedDataEventArgs(string UserID, byte[] ReceivedData, uint Size, int ErrorCode)
            : base() {
            userID = UserID;
            receivedData = ReceivedData;
            size = Size;
            errorcode = ErrorCode;
        }
        public string userID { get; private set; }
        public byte[] receivedData { get; private set; }
        public uint size { get; private set; }
        public int errorcode { get; private set; }
    }

    public delegate void ReceivedDataEventHandler(object sender, ReceivedDataEventArgs e);
}
