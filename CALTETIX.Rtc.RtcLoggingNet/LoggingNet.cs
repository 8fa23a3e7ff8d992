using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;

namespace CALTETIX.Rtc.RtcLoggingNet
{
    /// <summary>
    /// Writes one line per message to a log file shared by every instance of the process that
    /// names the same file. A message is written when its level is at or below the set level.
    /// The file is rotated when it would pass the size limit, keeping fileCountMax generations
    /// (name.1 is the newest); compress type 1 zips each rotated generation.
    /// </summary>
    public class LoggingNet
    {
        /// <summary>
        /// ログレベル定義
        /// </summary>
        public const int C_LOG_LEVEL_FATAL          = Constant.LOG_LEVEL_FATAL;
        public const int C_LOG_LEVEL_ERROR          = Constant.LOG_LEVEL_ERROR;
        public const int C_LOG_LEVEL_WARNING        = Constant.LOG_LEVEL_WARNING;
        public const int C_LOG_LEVEL_INFORMATION    = Constant.LOG_LEVEL_INFO;
        public const int C_LOG_LEVEL_DEBUG          = Constant.LOG_LEVEL_DEBUG;
        public const int C_LOG_LEVEL_CLICK          = Constant.LOG_LEVEL_DEBUG + 1;

        /// <summary>
        /// Level names, indexed by level.
        /// </summary>
        private static readonly string[] LEVEL_NAMES = { "", "FATAL", "ERROR", "WARN", "INFO", "DEBUG", "CLICK" };

        /// <summary>
        /// One open log file, shared by the instances that name it.
        /// </summary>
        private class LogFile
        {
            public string Path;
            public int SizeMax      = Constant.DEFAULT_RTC_LOG_LOG_SIZE_MAX;
            public int CountMax     = Constant.DEFAULT_RTC_LOG_FILE_COUNT_MAX;
            public int CompressType = Constant.RTC_LOG_DEFAULT_FILECOMP;
        }

        /// <summary>
        /// Open log files by full path.
        /// </summary>
        private static readonly Dictionary<string, LogFile> _files = new Dictionary<string, LogFile>();

        private readonly LogFile _file;
        private int _outLevel = Constant.DEFAULT_RTC_LOG_LEVEL;
        private string _functionName = Constant.RTC_LOG_FUNCTION_NAME;
        private string _fileName = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="logName">log name, or a path; a bare name goes into the Logs folder beside the program</param>
        public LoggingNet(string logName)
        {
            string path = logName;
            if (string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(path)))
            {
                path = System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Constant.DEFAULT_RTC_LOG_LOG_FOLDER_NAME), path);
            }
            if (!System.IO.Path.HasExtension(path))
            {
                path += ".log";
            }
            path = System.IO.Path.GetFullPath(path);
            lock (_files)
            {
                if (!_files.TryGetValue(path, out _file))
                {
                    _file = new LogFile();
                    _file.Path = path;
                    _files.Add(path, _file);
                }
            }
        }

        public void SetoutLevel(int level) { _outLevel = level; }
        public void SetfunctionName(string functionName) { _functionName = functionName; }
        public void SetfileName(string fileName) { _fileName = fileName; }
        public void SetfileSizeMax(int size) { if (size > 0) { _file.SizeMax = size; } }
        public void SetfileCountMax(int count) { if (count > 0) { _file.CountMax = count; } }
        public void SetfileCompressType(int type) { _file.CompressType = type; }

        public bool Fatal(string message) { return Write(C_LOG_LEVEL_FATAL, 0, _functionName, message); }
        public bool Error(string message) { return Write(C_LOG_LEVEL_ERROR, 0, _functionName, message); }
        public bool Warning(string message) { return Write(C_LOG_LEVEL_WARNING, 0, _functionName, message); }
        public bool Information(string message) { return Write(C_LOG_LEVEL_INFORMATION, 0, _functionName, message); }
        public bool Debug(string message) { return Write(C_LOG_LEVEL_DEBUG, 0, _functionName, message); }
        public bool Error(int code, string functionName, string message) { return Write(C_LOG_LEVEL_ERROR, code, functionName, message); }
        public bool Fatal(int code, string functionName, string message) { return Write(C_LOG_LEVEL_FATAL, code, functionName, message); }

        /// <summary>
        /// Writes one line when the level passes; false when the file cannot be written.
        /// </summary>
        private bool Write(int level, int code, string functionName, string message)
        {
            if (level > _outLevel)
            {
                return true;
            }
            string text = (message ?? string.Empty).Replace("%%", "%");
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] [{2}] [{3}] [{4}] {5}{6}{7}",
                DateTime.Now, LEVEL_NAMES[Math.Min(level, LEVEL_NAMES.Length - 1)], Thread.CurrentThread.ManagedThreadId,
                _fileName, functionName, code != 0 ? string.Format("(0x{0:X8}) ", code) : string.Empty, text, Environment.NewLine);
            byte[] data = Encoding.UTF8.GetBytes(line);
            try
            {
                lock (_file)
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_file.Path));
                    FileInfo info = new FileInfo(_file.Path);
                    if (info.Exists && info.Length > 0 && info.Length + data.Length > _file.SizeMax)
                    {
                        Rotate();
                    }
                    using (FileStream stream = new FileStream(_file.Path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Shifts name.N-1 to name.N (dropping the oldest) and moves the current file to name.1.
        /// </summary>
        private void Rotate()
        {
            string ext = _file.CompressType == Constant.RTC_LOG_FILECOMP_ZIP ? ".zip" : string.Empty;
            File.Delete(_file.Path + "." + _file.CountMax + ext);
            for (int i = _file.CountMax - 1; i >= 1; i--)
            {
                string from = _file.Path + "." + i + ext;
                if (File.Exists(from))
                {
                    File.Move(from, _file.Path + "." + (i + 1) + ext);
                }
            }
            if (_file.CompressType == Constant.RTC_LOG_FILECOMP_ZIP)
            {
                using (ZipArchive zip = ZipFile.Open(_file.Path + ".1.zip", ZipArchiveMode.Create))
                {
                    zip.CreateEntryFromFile(_file.Path, System.IO.Path.GetFileName(_file.Path));
                }
                File.Delete(_file.Path);
            }
            else
            {
                File.Move(_file.Path, _file.Path + ".1");
            }
        }
    }
}
