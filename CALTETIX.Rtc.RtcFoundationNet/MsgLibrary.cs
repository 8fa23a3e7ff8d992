using System;
using System.Text;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// The message envelope under every MCU and GM send and receive. A message is a 14-byte
    /// header (kind: 1 byte, SLAPID: 5 ASCII characters, command: 4 bytes, payload size: 4 bytes,
    /// both little-endian) followed by the payload.
    /// </summary>
    public class MsgLibrary
    {
        /// <summary>
        /// Message kinds: sent by a client AP or server AP to the client side ('C'), and by the
        /// client container or a server AP to the server side ('S').
        /// </summary>
        public const byte MSGKIND_CL = (byte)'C';
        public const byte MSGKIND_SC = (byte)'S';

        /// <summary>
        /// Server to client container commands (RTCPDUs_Define.SC_*RSP / *IND).
        /// </summary>
        public const int MSGKIND_CL_MINE                = 4001;
        public const int MSGKIND_CL_MEETINGINFO_RSP     = 4003;
        public const int MSGKIND_CL_MEETINGINFO_IND     = 4004;
        public const int MSGKIND_CL_OTHERS_STATUS       = 4006;
        public const int MSGKIND_CL_USERLIST_RSP        = 4007;
        public const int MSGKIND_CL_LOGINED             = 4009;
        public const int MSGKIND_CL_LOGOUTED            = 4010;
        public const int MSGKIND_CL_CLOSE_MEETING       = 4013;
        public const int MSGKIND_CL_SPECIFIED_STARTUP   = 4014;
        public const int MSGKIND_CL_APP_STOPPING        = 4015;
        public const int MSGKIND_CL_LOGOUT              = 4016;

        /// <summary>
        /// Client container to server commands (RTCPDUs_Define.SC_*REQ / *IND).
        /// </summary>
        public const int MSGKIND_SC_APLIST_REQ              = 1101;
        public const int MSGKIND_SC_USERLIST_REQ            = 1103;
        public const int MSGKIND_SC_STATUS_REQ              = 1104;
        public const int MSGKIND_SC_CLOSE_MEETING           = 1106;
        public const int MSGKIND_SC_CLAPP_RESTARTED         = 1109;
        public const int MSGKIND_SC_SPECIFIED_STARTUP_REQ   = 1111;
        public const int MSGKIND_SC_ALL_APSTARTED           = 1113;

        /// <summary>
        /// Header length and field sizes.
        /// </summary>
        public const int MSG_HEADER_SIZE    = 14;
        public const int MSG_SLAPID_SIZE    = 5;

        /// <summary>
        /// Error details of this library (module 304, area 2).
        /// </summary>
        private const int MODULE_CODE           = 304;
        private const int ERROR_AREA            = 2;
        private const int ERROR_NULL_DATA       = 1;
        private const int ERROR_SHORT_DATA      = 2;
        private const int ERROR_BAD_SLAPID      = 3;

        private int _lastError = RtcErrorCode.RTC_OK;

        /// <summary>
        /// Builds a message around the first size bytes of data; null on error.
        /// </summary>
        public byte[] GenerateMessage(byte kind, string slapID, uint command, uint size, byte[] data)
        {
            _lastError = RtcErrorCode.RTC_OK;
            if (slapID == null || slapID.Length > MSG_SLAPID_SIZE)
            {
                _lastError = RtcError.MakeErrorCode(MODULE_CODE, ERROR_AREA, ERROR_BAD_SLAPID);
                return null;
            }
            if ((data == null && size > 0) || (data != null && data.Length < size))
            {
                _lastError = RtcError.MakeErrorCode(MODULE_CODE, ERROR_AREA, ERROR_SHORT_DATA);
                return null;
            }
            byte[] message = new byte[MSG_HEADER_SIZE + size];
            message[0] = kind;
            Encoding.ASCII.GetBytes(slapID.PadRight(MSG_SLAPID_SIZE), 0, MSG_SLAPID_SIZE, message, 1);
            BitConverter.GetBytes(command).CopyTo(message, 6);
            BitConverter.GetBytes(size).CopyTo(message, 10);
            if (size > 0)
            {
                Buffer.BlockCopy(data, 0, message, MSG_HEADER_SIZE, (int)size);
            }
            return message;
        }

        /// <summary>
        /// Builds a message whose payload is the text in UTF-16.
        /// </summary>
        public byte[] UnicodeGenerateMessage(byte kind, string slapID, uint command, string text)
        {
            byte[] data = Encoding.Unicode.GetBytes(text ?? string.Empty);
            return GenerateMessage(kind, slapID, command, (uint)data.Length, data);
        }

        /// <summary>
        /// Builds a message whose payload is the text in Shift_JIS.
        /// </summary>
        public byte[] ShiftJISGenerateMessage(byte kind, string slapID, uint command, string text)
        {
            byte[] data = Encoding.GetEncoding("Shift_JIS").GetBytes(text ?? string.Empty);
            return GenerateMessage(kind, slapID, command, (uint)data.Length, data);
        }

        /// <summary>
        /// Reads the whole message's length from its header.
        /// </summary>
        /// <returns>RTC_OK, or a negative code when the header is missing</returns>
        public int GetMessageSize(byte[] message, out uint totalSize)
        {
            totalSize = 0;
            if (message == null || message.Length < MSG_HEADER_SIZE)
            {
                _lastError = RtcError.MakeErrorCode(MODULE_CODE, ERROR_AREA, message == null ? ERROR_NULL_DATA : ERROR_SHORT_DATA);
                return _lastError;
            }
            totalSize = MSG_HEADER_SIZE + BitConverter.ToUInt32(message, 10);
            return RtcErrorCode.RTC_OK;
        }

        /// <summary>
        /// Splits the first length bytes of buffer into header fields and a copy of the payload.
        /// </summary>
        /// <returns>false when the buffer does not hold the whole message</returns>
        public bool InterpretMessage(byte[] buffer, uint length, out byte kind, out string slapID, out uint command, out uint size, out byte[] payload)
        {
            kind = 0;
            slapID = string.Empty;
            command = 0;
            size = 0;
            payload = null;
            uint totalSize;
            if (GetMessageSize(buffer, out totalSize) != RtcErrorCode.RTC_OK)
            {
                return false;
            }
            if (totalSize > length || totalSize > buffer.Length)
            {
                _lastError = RtcError.MakeErrorCode(MODULE_CODE, ERROR_AREA, ERROR_SHORT_DATA);
                return false;
            }
            kind = buffer[0];
            slapID = Encoding.ASCII.GetString(buffer, 1, MSG_SLAPID_SIZE).TrimEnd(' ');
            command = BitConverter.ToUInt32(buffer, 6);
            size = totalSize - MSG_HEADER_SIZE;
            payload = new byte[size];
            Buffer.BlockCopy(buffer, MSG_HEADER_SIZE, payload, 0, (int)size);
            return true;
        }

        /// <summary>
        /// The error code of the last failed call.
        /// </summary>
        public int GetMsgLibraryLastError()
        {
            return _lastError;
        }
    }
}
