/*
 * Describes a file transfer for data meetings and converts it to and from a compact binary
 * message. FTClientInfo holds client-side transfer settings, and SendErrorInfo pairs target
 * addresses with a file path; neither has behavior. FileTransferInfo keeps per-file data in
 * parallel arrays indexed by file. GetBytes writes those fields in a fixed order and ReadData
 * reads them back in that same order, so the two methods must change together. Nulls survive the
 * round trip because strings carry a presence flag and arrays carry a count of -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    /// <summary>
    /// ファイル転送クライアント情報
    /// </summary>
    public class FTClientInfo
    {
        /// <summary>
        /// ファイル転送ID
        /// </summary>
        public long TransferID;

        /// <summary>
        /// 転送元一時ファイル作成用フォルダパス
        /// </summary>
        public string TempFolderPath;

        /// <summary>
        /// ファイル保存先フォルダパス
        /// </summary>
        public string SaveFolderPath;

        /// <summary>
        /// 取得ファイル格納用の一時ファイル拡張子
        /// </summary>
        public string TempFileExt;

        /// <summary>
        /// 送受信パケットデータ最大サイズ
        /// </summary>
        public int PacketDataSize;

        public int ReceiveFileMax;
        public int SendFileMax;
    }

    /// <summary>
    /// 送信エラー情報構造体
    /// </summary>
    public struct SendErrorInfo
    {
        /// <summary>
        /// 送信先アドレス
        /// </summary>
        public string[] Address;

        /// <summary>
        /// 送信ファイルパス
        /// </summary>
        public string FilePath;

        /// <summary>
        /// 構造体を初期化します。
        /// </summary>
        /// <param name="address">送信先アドレス</param>
        /// <param name="filePath">送信ファイルパス</param>
        public SendErrorInfo(string[] address, string filePath)
        {
            // The array reference is stored as passed, so later changes to the caller's array show
            // through this struct.
            this.Address = address;
            this.FilePath = filePath;
        }
    }

    /// <summary>
    /// ファイル転送情報クラス
    /// </summary>
    [Serializable()]
    public class FileTransferInfo : IDisposable
    {
        /// <summary>
        /// ファイル転送ID
        /// </summary>
        public long TransID;

        /// <summary>
        /// クライアントユーザID
        /// </summary>
        public string UserID;

        /// <summary>
        /// ファイルに割り当てられるコード
        /// </summary>
        public int[] FileID;

        /// <summary>
        /// ファイル名
        /// </summary>
        public string[] FileName;

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long[] FileSize;

        /// <summary>
        /// 一時ファイル名
        /// </summary>
        public string[] TempName;

        /// <summary>
        /// コンストラクタ。クラスを初期化します。
        /// </summary>
        public FileTransferInfo()
        {
            // A null array here means no data and is written by GetBytes as count -1, which stays
            // distinct from an empty array with count 0.
            TransID = 0;
            UserID = null;
            FileID = null;
            FileName = null;
            FileSize = null;
            TempName = null;
        }

        /// <summary>
        /// IDisposableの実装。
        /// </summary>
        public void Dispose()
        {
            // Elements are cleared before the references are dropped. CopyTo and Clone give copies
            // their own arrays, so a copy keeps its strings, but any other holder of these same
            // array objects sees the nulls.
            FreeStringArray(FileName);
            FreeStringArray(TempName);

            UserID = null;
            FileID = null;
            FileName = null;
            FileSize = null;
            TempName = null;
        }

        /// <summary>
        /// Sets each element to null in place; a null or empty array is left as it is.
        /// </summary>
        private static void FreeStringArray(string[] array)
        {
            if (array == null || array.Length == 0)
                return;

            for (int i = 0; i < array.Length; i++)
                array[i] = null;
        }

        /// <summary>
        /// フィールド情報をコピーします。
        /// </summary>
        /// <param name="dest">フィールド情報のコピー先</param>
        public void CopyTo(FileTransferInfo dest)
        {
            // dest must not be null. Strings are shared because they are immutable, while each
            // array is cloned so source and dest can be changed or disposed independently; a null
            // array stays null on dest.
            dest.TransID = this.TransID;
            dest.UserID = this.UserID;
            dest.FileID = this.FileID == null ? null : this.FileID.Clone() as int[];
            dest.FileName = this.FileName == null ? null : this.FileName.Clone() as string[];
            dest.FileSize = this.FileSize == null ? null : this.FileSize.Clone() as long[];
            dest.TempName = this.TempName == null ? null : this.TempName.Clone() as string[];
        }

        /// <summary>
        /// インスタンスの複製を作成します。
        /// </summary>
        /// <returns></returns>
        public FileTransferInfo Clone()
        {
            FileTransferInfo ret = new FileTransferInfo();
            CopyTo(ret);
            return ret;
        }

        /// <summary>
        /// 対象データの情報を出力します。
        /// </summary>
        /// <param name="info">出力対象情報</param>
        public static byte[] GetBytes(FileTransferInfo info)
        {
            // info must not be null. The layout is an Int64 TransID, then UserID, then each array
            // as an Int32 count (-1 for null) followed by its elements. For example, TransID 5, a
            // null UserID and FileID {7} start with 8 bytes, a zero flag byte, then count 1 and
            // the value 7 as two Int32s.
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    writer.Write(info.TransID);
                    WriteString(writer, info.UserID);

                    writer.Write(info.FileID == null ? -1 : info.FileID.Length);
                    if (info.FileID != null)
                        foreach (int id in info.FileID)
                            writer.Write(id);

                    WriteStringArray(writer, info.FileName);

                    writer.Write(info.FileSize == null ? -1 : info.FileSize.Length);
                    if (info.FileSize != null)
                        foreach (long size in info.FileSize)
                            writer.Write(size);

                    WriteStringArray(writer, info.TempName);

                    // Flush pushes any buffered writer output into the stream before ToArray
                    // copies the bytes out.
                    writer.Flush();
                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// 対象データの情報を取得します。
        /// </summary>
        /// <param name="info">取得対象情報</param>
        /// <param name="buffer">通信データ</param>
        public static void ReadData(FileTransferInfo info, Byte[] buffer)
        {
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8))
                {
                    // The data is read into a separate instance, so when a truncated or malformed
                    // buffer makes a read throw, info keeps its previous values.
                    FileTransferInfo newInfo = new FileTransferInfo();
                    newInfo.TransID = reader.ReadInt64();
                    newInfo.UserID = ReadString(reader);

                    // Any negative count, not only -1, leaves FileID null, which matches how
                    // GetBytes writes a null array.
                    int count = ReadCount(reader, sizeof(int));
                    if (count >= 0)
                    {
                        newInfo.FileID = new int[count];
                        for (int i = 0; i < count; i++)
                            newInfo.FileID[i] = reader.ReadInt32();
                    }

                    newInfo.FileName = ReadStringArray(reader);

                    count = ReadCount(reader, sizeof(long));
                    if (count >= 0)
                    {
                        newInfo.FileSize = new long[count];
                        for (int i = 0; i < count; i++)
                            newInfo.FileSize[i] = reader.ReadInt64();
                    }

                    newInfo.TempName = ReadStringArray(reader);

                    newInfo.CopyTo(info);
                }
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            // Writes a one-byte presence flag, then BinaryWriter's length-prefixed UTF-8 form of
            // the string, so null and empty strings stay distinct.
            writer.Write(value != null);
            if (value != null)
                writer.Write(value);
        }

        private static string ReadString(BinaryReader reader)
        {
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        private static void WriteStringArray(BinaryWriter writer, string[] array)
        {
            // The count comes before the elements, and -1 marks a null array, so ReadStringArray
            // knows how many entries follow.
            writer.Write(array == null ? -1 : array.Length);
            if (array == null)
                return;

            foreach (string value in array)
                WriteString(writer, value);
        }

        /// <summary>
        /// Guards against a corrupt count by requiring at least minElementSize remaining bytes per
        /// element before any array is allocated. For example, with 100 bytes left and 4-byte ints,
        /// a count of 25 is accepted and 26 throws EndOfStreamException. Zero and negative counts
        /// pass unchecked and are left to the caller.
        /// </summary>
        private static int ReadCount(BinaryReader reader, int minElementSize)
        {
            int count = reader.ReadInt32();
            Stream stream = reader.BaseStream;
            if (count > 0 && count > (stream.Length - stream.Position) / minElementSize)
                throw new EndOfStreamException();
            return count;
        }

        private static string[] ReadStringArray(BinaryReader reader)
        {
            // Each string entry takes at least its one-byte presence flag, so one byte per element
            // is the smallest valid size.
            int count = ReadCount(reader, sizeof(bool));
            if (count < 0)
                return null;

            string[] array = new string[count];
            for (int i = 0; i < count; i++)
                array[i] = ReadString(reader);
            return array;
        }
    }
}
