/*
 * Keeps a first-in, first-out queue of outgoing engine messages as files in SaveFolder, one file
 * for each message, for the transport's resend path. TransportDataSave writes a file and adds its
 * path to the end of an in-memory list. TransportDataRead decodes the file at the head of the list
 * without removing it, DeleteTransportData removes the head and its file, and ClearTransportData
 * deletes them all. Each method that touches the list locks this instance, and the files use a
 * binary layout of length-prefixed fields, with -1 standing for a null array.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using CALTETIX.Rtc.RtcLoggingNet;

namespace CALTETIX.Rtc.RtcFoundationNet
{
    /// <summary>
    /// One saved engine message: channel pointer, recipient and exclusion lists, declared size and
    /// payload.
    /// </summary>
    [Serializable]
    public class TransportData
    {
        public IntPtr channel = IntPtr.Zero;
        public string[] address;
        public string[] except;
        public uint dataSize;
        public byte[] sendData;
    }

    public class TransportDataManage : IDisposable
    {
        /// <summary>
        /// Number of distinct file numbers, 00000 to 99999, that the five-digit counter in the file
        /// name can take.
        /// </summary>
        private const int LIST_MAX = 100000;

        /// <summary>
        /// Relative path, so it resolves against the process's current directory unless SaveFolder
        /// is set.
        /// </summary>
        private string saveFolder = @".\TransportCache";
        private string saveFileName = "Transport";

        /// <summary>
        /// Paths of the saved files, oldest first; the head is the next message to resend.
        /// </summary>
        private LinkedList<string> transportDataList;
        LoggingNet _loggingNet;

        /// <summary>
        /// Number used in the next file name; it goes up only after a save works and is never reset
        /// by Dispose or ClearTransportData.
        /// </summary>
        private int transportDataCount;

        public string SaveFolder
        {
            get { return saveFolder; }
            set { saveFolder = value; }
        }

        public string SaveFileName
        {
            get { return saveFileName; }
            set { saveFileName = value; }
        }

        public int LogLevel
        {
            set
            {
                _loggingNet.SetoutLevel(value);
            }
        }

        public string LogFunctionName
        {
            set
            {
                _loggingNet.SetfunctionName(value);
            }
        }


        public TransportDataManage(string logFileName)
        {
            transportDataList = new LinkedList<string>();
            _loggingNet = new LoggingNet(logFileName);
            _loggingNet.SetfunctionName("RtcFoundationNet");
            _loggingNet.SetfileName("TransportDataManage.cs");
        }

        public void Dispose()
        {
            ClearTransportData();
        }

        public bool TransportDataSave(IntPtr channel, string[] address, string[] except,
                    uint dataSize, byte[] sendData)
        {
            TransportData data = new TransportData();
            data.channel = channel;
            data.address = address;
            data.except = except;
            data.dataSize = dataSize;
            data.sendData = sendData;

            lock (this)
            {
                // After 99999 the counter wraps to 0, and FileMode.Create below replaces any file
                // that already has that name.
                if (transportDataCount == LIST_MAX)
                {
                    transportDataCount = 0;
                }
                // Example: with the default values and a counter of 42, the path is
                // .\TransportCache\Transport00042.tmp.
                string saveFilePath = Path.Combine(saveFolder,
                                string.Format("{0}{1:d5}.tmp", saveFileName, transportDataCount));

                _loggingNet.Debug("TransportDataSave" + string.Format("(ファイル作成：{0})", saveFilePath));
                try
                {
                    // Creates the folder on first use, so SaveFolder can point at a folder that
                    // does not exist yet.
                    DirectoryInfo directoryinfo = new DirectoryInfo(saveFolder);
                    if (directoryinfo.Exists == false)
                    {
                        _loggingNet.Debug("TransportDataSave" + string.Format("(【フォルダ作成：{0}】)", saveFolder));
                        directoryinfo.Create();
                    }

                    using (FileStream fs = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write))
                    {
                        WriteTransportData(fs, data);
                    }
                }
                catch (Exception ex)
                {
                    string functionName = "";
                    System.Reflection.MethodBase targetMethod = ex.TargetSite;

                    if ((targetMethod != null))
                    {
                        functionName = targetMethod.Name;
                    }

                    // On failure nothing is added to the list and the counter does not move, so
                    // the next save uses the same file name.
                    _loggingNet.Error("TransportDataSave " + functionName + ex.ToString());
                    return false;
                }

                // Added only after the file is fully written and closed, so the reader never sees
                // a half-written entry.
                transportDataList.AddLast(saveFilePath);
                transportDataCount++;
            }
            return true;
        }

        public TransportData TransportDataRead()
        {
            TransportData data = null;

            lock (this)
            {
                // Returns null for an empty queue, which the resend thread takes as the sign to
                // stop buffering.
                if (transportDataList.Count == 0)
                {
                    return null;
                }
                _loggingNet.Debug("TransportDataRead" + string.Format("(ファイル読み込み：{0})", transportDataList.First.Value));
                // Open or read errors are not caught here; they reach the caller.
                using (FileStream fs = new FileStream(transportDataList.First.Value, FileMode.Open, FileAccess.Read))
                {
                    data = ReadTransportData(fs);
                }
            }
            return data;
        }

        public bool DeleteTransportData()
        {
            string deleteFilePath = string.Empty;
            try
            {
                lock (this)
                {
                    // On an empty list First is null, so this throws, and the catch returns false.
                    deleteFilePath = transportDataList.First.Value;
                    // The entry leaves the list before File.Delete, so if the delete fails the
                    // file stays on disk but is never read again.
                    transportDataList.RemoveFirst();
                    File.Delete(deleteFilePath);
                }
            }
            catch
            {
                _loggingNet.Warning("DeleteTransportData" + string.Format("(ファイル削除失敗：{0})", deleteFilePath));
                return false;
            }
            return true;
        }

        public void ClearTransportData()
        {
            lock (this)
            {
                // Errors deleting single files are ignored, so one locked file does not stop the
                // rest from being deleted.
                foreach (string deleteFilePath in transportDataList)
                {
                    try
                    {
                        File.Delete(deleteFilePath);
                    }
                    catch
                    { }
                }
                transportDataList.Clear();
            }
        }

        private static void WriteTransportData(Stream stream, TransportData data)
        {
            // The final argument leaves the stream open, so the FileStream's own using block
            // closes it.
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // Stored as 64 bits, so the value fits on both 32-bit and 64-bit processes.
                writer.Write(data.channel.ToInt64());
                WriteStrings(writer, data.address);
                WriteStrings(writer, data.except);
                // The declared size is stored apart from the payload's own length, and both are
                // read back unchanged.
                writer.Write(data.dataSize);
                if (data.sendData == null)
                {
                    // Writes an Int32 -1 in place of the length, which ReadTransportData reads
                    // back as a null payload.
                    writer.Write(-1);
                }
                else
                {
                    writer.Write(data.sendData.Length);
                    writer.Write(data.sendData);
                }
            }
        }

        private static TransportData ReadTransportData(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                TransportData data = new TransportData();
                data.channel = new IntPtr(reader.ReadInt64());
                data.address = ReadStrings(reader);
                data.except = ReadStrings(reader);
                data.dataSize = reader.ReadUInt32();
                int length = reader.ReadInt32();
                // A negative length leaves sendData null, matching a null payload at write time.
                if (length >= 0)
                {
                    data.sendData = reader.ReadBytes(length);
                }
                return data;
            }
        }

        private static void WriteStrings(BinaryWriter writer, string[] values)
        {
            if (values == null)
            {
                writer.Write(-1);
                return;
            }
            writer.Write(values.Length);
            foreach (string value in values)
            {
                // Each element has a presence flag, so null entries survive the round trip.
                // Example: {"a", null} is written as count 2, true, "a", false.
                writer.Write(value != null);
                if (value != null)
                {
                    writer.Write(value);
                }
            }
        }

        private static string[] ReadStrings(BinaryReader reader)
        {
            // The count is -1 for a null array, otherwise the element count; the elements follow
            // as flag and string pairs.
            int count = reader.ReadInt32();
            if (count < 0)
            {
                return null;
            }
            string[] values = new string[count];
            for (int i = 0; i < count; i++)
            {
                if (reader.ReadBoolean())
                {
                    values[i] = reader.ReadString();
                }
            }
            return values;
        }
    }
}
