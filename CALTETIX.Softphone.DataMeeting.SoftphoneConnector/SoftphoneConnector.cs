/*
 * Links the GUI to the softphone over a named pipe that a native DLL manages. Initialize registers
 * a managed callback and opens the pipe. Each XML string the DLL passes back is deserialized to
 * SphoneSendData, used to configure the logger when it is a BEGINGUI message, logged unless it
 * mentions a one-time password, and raised through SoftphoneDataReceived. SendCallbackData
 * serializes a GuiCallbackData reply and writes it to the pipe, and CloseConnection closes it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using CALTETIX.Rtc.RtcLoggingNet;
using CALTETIX.Softphone.DataMeeting.Common;


namespace CALTETIX.Softphone.DataMeeting.SoftphoneConnector
{
    public class SoftphoneConnector
    {
        private const string NAMED_PIPE_PATH = @"\\.\pipe\DataMeetingGuiInterface";

        /// <summary>
        /// Public so a caller can change it; it is read only once, when the logger is first
        /// created.
        /// </summary>
        public  string      logFilename = "IF_GUI";
        /// <summary>
        /// Stays null until a BEGINGUI message with trace settings arrives, so any traffic before
        /// that is not logged.
        /// </summary>
        private LoggingNet  logger      = null;

        [DllImport("NamedPipeControler.dll", CharSet = CharSet.Unicode)]
        protected static extern void SetOnReadCallback(IntPtr callBack);

        [DllImport("NamedPipeControler.dll", CharSet = CharSet.Unicode)]
        protected static extern int OpenPipe(string pname);

        [DllImport("NamedPipeControler.dll", CharSet = CharSet.Unicode)]
        protected static extern int ClosePipe();

        [DllImport("NamedPipeControler.dll", CharSet = CharSet.Unicode)]
        protected static extern int WriteToPipe(string xml);
 
        public event SoftphoneDataReceivedEvent SoftphoneDataReceived;

        /// <summary>
        /// Static, so a later Initialize on any instance replaces the pointer stored here.
        /// </summary>
        protected static IntPtr     pCallBack;
        /// <summary>
        /// Keeping the delegate in a field keeps it reachable; otherwise the garbage collector
        /// could reclaim it while native code still holds its function pointer.
        /// </summary>
        protected CallBackDelegate  callBackDelegate;

        public void Initialize()
        {
            // The callback is registered before the pipe is opened, so it is already in place when
            // the pipe opens.
            callBackDelegate = new CallBackDelegate(OnSoftphoneDataReceived);
            pCallBack = Marshal.GetFunctionPointerForDelegate(callBackDelegate);
            SetOnReadCallback(pCallBack);
            if (OpenPipe(NAMED_PIPE_PATH) != 0)
                throw new IOException("Can't open named pipe");
        }

        public void CloseConnection()
        {
            if (ClosePipe() != 0)
                throw new IOException("Can't close named pipe");
        }

        public void OnSoftphoneDataReceived([MarshalAs(UnmanagedType.LPWStr)] string xml)
        {
            // Any XML the native side sends is cast to SphoneSendData; if Desirialize returns
            // null, the MethodType check on the next line throws.
            SphoneSendData DataFromSphone = (SphoneSendData)SerializableData.Desirialize(xml, typeof(SphoneSendData));
            
            if( DataFromSphone.MethodType == SphoneSendData.METHOD_TYPE_BEGINGUI )
            {
                if (DataFromSphone.StartupGuiParams != null && DataFromSphone.StartupGuiParams.TraceLogInfo != null)
                {
                    TraceLogInformation traceLogInfo = DataFromSphone.StartupGuiParams.TraceLogInfo;
                    String traceLogFilePath = Path.Combine(traceLogInfo.TraceLogFolder, logFilename);

                    // The logger is created once. Later BEGINGUI messages re-apply levels and
                    // limits but keep the first file path.
                    if (logger == null)
                    {
                        logger = new LoggingNet(traceLogFilePath);
                    }

                    // Level, size limit and file count come from GuiLogLevel, MaxLengthLogFile and
                    // MaxCountLargeLogFile.
                    logger.SetoutLevel(traceLogInfo.GuiLogLevel);
                    logger.SetfileSizeMax(traceLogInfo.MaxLengthLogFile);
                    logger.SetfileCountMax(traceLogInfo.MaxCountLargeLogFile);
                    // The compression type is fixed at zip here and is not taken from the trace
                    // settings.
                    logger.SetfileCompressType(Constant.RTC_LOG_FILECOMP_ZIP);

                    logger.SetfileName("SoftphoneConnector.cs");
                }
            }

            // Messages holding a one-time password are not logged.
            bool isIgnore = xml.Contains("OneTimePassword");
            // This runs after the setup above, so the BEGINGUI message that creates the logger is
            // itself logged.
            if (logger != null && !isIgnore)
            {
                logger.SetfunctionName("OnSoftphoneDataReceived");
                logger.Debug(xml);
            }

            // The handler runs synchronously inside the native callback, so a slow handler delays
            // the callback's return.
            if( SoftphoneDataReceived != null )
            {
                SoftphoneDataReceived( DataFromSphone );
            }
        }

        public void SendCallbackData(GuiCallbackData gcbd)
        {
            string xml = gcbd.Serialize();

            bool isIgnore = xml.Contains("OneTimePassword");
            if (logger != null && !isIgnore)
            {
                logger.SetfunctionName("SendCallbackData");
                logger.Debug(xml);
            }

            // The message is logged before the write, so a failed write still leaves it in the
            // log.
            if (WriteToPipe(xml) != 0)
                throw new IOException("Can't write to named pipe");
        }

    }

}
