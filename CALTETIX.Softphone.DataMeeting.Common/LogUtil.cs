namespace CALTETIX.Softphone.DataMeeting.Common
{
    using System;
    using CALTETIX.Rtc.RtcLoggingNet;

    /// <summary>
    /// ログ（共通処理）の定義クラス
    /// </summary>
    public static class LogUtil
    {
        /// <summary>
        /// ログに出力する関数名
        /// </summary>
        private const string LOG_FUNCTION_NAME = "DummyFunctionName";

        /// <summary>
        /// ログに出力するソース名
        /// </summary>
        private const string LOG_CODE_NAME = "DummySourceName";

        /// <summary>
        /// ログファイルの圧縮タイプ
        /// </summary>
        private const int LOG_COMPRESS_TYPE = 0;

        /// <summary>
        /// トレースログを保存するかどうか
        /// </summary>
        public static int IsSaveTraceLog = 0;

        /// <summary>
        /// ログファイルの最大サイズ
        /// </summary>
        public static int MaxLengthLogFile = 0;

        /// <summary>
        /// ログファイルの最大数（小）
        /// </summary>
        public static int MaxCountSmallLogFile = 0;

        /// <summary>
        /// ログファイルの最大数（中）
        /// </summary>
        public static int MaxCountMiddleLogFile = 0;

        /// <summary>
        /// ログファイルの最大数（大）
        /// </summary>
        public static int MaxCountLargeLogFile = 0;

        /// <summary>
        /// GuiLogのログレベル
        /// </summary>
        public static int GuiLogLevel = 0;

        /// <summary>
        /// ContainerLogのログレベル
        /// </summary>
        public static int ContainerLogLevel = 0;

        /// <summary>
        /// ログの保存フォルダ名
        /// </summary>
        public static string TraceLogFolder = string.Empty;

        /// <summary>
        /// ログ保存用関数
        /// </summary>
        /// <param name="message">save data</param>
        /// <returns>True, false</returns>
        private delegate bool LogHandler(string message);

        /// <summary>
        /// ログに関すパラメータを設定する
        /// </summary>
        /// <param name="logFileName"> 出力ファイル名</param>
        /// <returns> ロギングインスタンス</returns>
        private static LoggingNet CreateLogInstance(string logFileName)
        {
            // The folder and the file name are read on each call, so TraceLogFolder must be set
            // before any instance is created.
            string strLogFile = System.IO.Path.Combine(TraceLogFolder, logFileName);

            LoggingNet loggingNet = new LoggingNet(strLogFile);

            // Compression is fixed at LOG_COMPRESS_TYPE here.
            loggingNet.SetfileCompressType(LOG_COMPRESS_TYPE);
            loggingNet.SetfunctionName(LOG_FUNCTION_NAME);
            loggingNet.SetfileName(LOG_CODE_NAME);
            // This file count is only a default; the Gui and Container factories replace it
            // afterwards.
            loggingNet.SetfileCountMax(MaxCountMiddleLogFile);
            // MaxLengthLogFile and the file counts start at 0 until the application assigns them.
            loggingNet.SetfileSizeMax(MaxLengthLogFile);
            return loggingNet;
        }

        /// <summary>
        /// ロギングインスタンスを外部から取得するメソッド(Gui用)
        /// </summary>
        /// <param name="logFileName"> 出力ファイル名</param>
        /// <returns> ロギングインスタンス</returns>
        public static LoggingNet CreateGuiLogInstance(string logFileName)
        {
            LoggingNet loggingNet = CreateLogInstance(logFileName);
            loggingNet.SetoutLevel(GuiLogLevel);
            // GUI logs keep the large file count, while Container logs keep the middle count.
            loggingNet.SetfileCountMax(MaxCountLargeLogFile);
            return loggingNet;
        }

        /// <summary>
        /// ロギングインスタンスを外部から取得するメソッド(Container用)
        /// </summary>
        /// <param name="logFileName"> 出力ファイル名</param>
        /// <returns> ロギングインスタンス</returns>
        public static LoggingNet CreateContainerLogInstance(string logFileName)
        {
            LoggingNet loggingNet = CreateLogInstance(logFileName);
            loggingNet.SetoutLevel(ContainerLogLevel);
            loggingNet.SetfileCountMax(MaxCountMiddleLogFile);
            return loggingNet;
        }

        /// <summary>
        /// 例外処理のログを出力する
        /// </summary>
        /// <param name="log">ロギングインスタンス</param>
        /// <param name="e"> 例外オブジェクト</param>
        public static void ExceptionLogFatal(LoggingNet log, Exception e)
        {
            ExceptionLog(log, LoggingNet.C_LOG_LEVEL_FATAL, e, true);
        }

        /// <summary>
        /// 例外処理のログを出力する
        /// </summary>
        /// <param name="log">ロギングインスタンス</param>
        /// <param name="e"> 例外オブジェクト</param>
        public static void ExceptionLogError(LoggingNet log, Exception e)
        {
            ExceptionLog(log, LoggingNet.C_LOG_LEVEL_ERROR, e, true);
        }

        /// <summary>
        /// 例外処理のログを出力する
        /// </summary>
        /// <param name="log">ロギングインスタンス</param>
        /// <param name="e"> 例外オブジェクト</param>
        public static void ExceptionLogWarning(LoggingNet log, Exception e)
        {
            ExceptionLog(log, LoggingNet.C_LOG_LEVEL_WARNING, e, true);
        }

        /// <summary>
        /// 例外処理のログを出力する
        /// </summary>
        /// <param name="log">ロギングインスタンス</param>
        /// <param name="e"> 例外オブジェクト</param>
        public static void ExceptionLogInformation(LoggingNet log, Exception e)
        {
            ExceptionLog(log, LoggingNet.C_LOG_LEVEL_INFORMATION, e, true);
        }

        /// <summary>
        /// 例外処理のログを出力する
        /// </summary>
        /// <param name="log">ロギングインスタンス</param>
        /// <param name="e"> 例外オブジェクト</param>
        public static void ExceptionLogDebug(LoggingNet log, Exception e)
        {
            ExceptionLog(log, LoggingNet.C_LOG_LEVEL_DEBUG, e, true);
        }

        /// <summary>
        /// 例外処理のログを出力する
        /// </summary>
        /// <param name="log">ロギングインスタンス</param>
        /// <param name="logLevel"> ログレベル</param>
        /// <param name="e"> 例外オブジェクト</param>
        /// <param name="isOutputStackTrace"> スタックトレースを出力するかどうか</param>
        private static void ExceptionLog(LoggingNet log, int logLevel, Exception e, bool isOutputStackTrace)
        {
            // A null logger is ignored, so callers can pass a logger that was never created.
            if (log == null)
            {
                return;
            }

            LogHandler logHandler = null;

            // An unknown level leaves the handler null, so nothing is written for this exception,
            // but its inner exceptions are still walked.
            switch (logLevel)
            {
                case LoggingNet.C_LOG_LEVEL_FATAL:
                    logHandler = log.Fatal;
                    break;
                case LoggingNet.C_LOG_LEVEL_ERROR:
                    logHandler = log.Error;
                    break;
                case LoggingNet.C_LOG_LEVEL_WARNING:
                    logHandler = log.Warning;
                    break;
                case LoggingNet.C_LOG_LEVEL_INFORMATION:
                    logHandler = log.Information;
                    break;

                case LoggingNet.C_LOG_LEVEL_DEBUG:
                // Click-level messages go to the Debug output.
                case LoggingNet.C_LOG_LEVEL_CLICK:
                    logHandler = log.Debug;
                    break;
                default:
                    break;
            }

            if (logHandler != null)
            {
                // Exception Log
                logHandler("\r\n----- Exception Log -----\r\n");
                if (isOutputStackTrace)
                {
                    // ToString already includes the message, the stack and the whole inner
                    // exception chain.
                    logHandler(string.Format("- StackTrace\r\n{0}\r\n", e.ToString()));
                }
                else
                {
                    // Inner exceptions are written with their message only, because the outer
                    // ToString has already printed their stacks.
                    logHandler(string.Format("- Message\r\n{0}\r\n", e.Message));
                }
            }

            if (e.InnerException != null)
            {
                // Each inner exception is handled by a recursive call, so the outer exception is
                // written first and the innermost last. A chain n levels deep produces n headers.
                ExceptionLog(log, logLevel, e.InnerException, false);
            }
        }
    }
}
