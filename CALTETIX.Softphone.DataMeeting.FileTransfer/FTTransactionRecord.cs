/*
 * Groups one transfer's FileTransferInfo with the builders that restore its parts, plus a Tag left
 * for the caller. Disposing the record closes each of those builders.
 */
using System;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    public class FTTransactionRecord : IDisposable
    {
        public FileTransferInfo TransInfo;
        public FTRestoreModule[] Modules;

        public object Tag;

        public FTTransactionRecord()
        {
            TransInfo = null;
            Modules = null;
            Tag = null;
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            if (Modules != null)
            {
                foreach (FTRestoreModule module in Modules)
                {
                    // FileBuilder.Dispose calls CloseFile, which renames a completed restore to
                    // its original name and deletes an unfinished one's temporary file.
                    module.Builder.Dispose();
                }
            }
        }

        /// <summary>
        /// 指定されたFileIDを持つ、ビルダを返す
        /// fileIDは、あらかじめ取得可能なトランザクションモードの場合、分割要素数
        /// 取得不可能であれば0～
        /// 2つ以上の分割要素を取得可能な場合、1～
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public FileBuilder GetBuilder(int fileID)
        {
            // Modules must be set before this is called; the scan returns the first builder whose
            // FileID matches, or null if none does.
            foreach (FTRestoreModule module in Modules)
            {
                if (module.FileID == fileID)
                {
                    return module.Builder;
                }
            }
            return null;
        }
    }
}
