using System;
using System.Collections.Generic;
using System.Threading;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    /// <summary>
    /// Table of running transfers keyed by "userID_transID", guarded by a mutex.
    /// </summary>
    public class FTTransactionTable : IDisposable
    {
        // トランザクションIDのハッシュテーブル
        private Dictionary<string, FTTransactionRecord> table;

        // 排他処理のためのミューテックス
        private Mutex mutex;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FTTransactionTable()
        {
            table = new Dictionary<string,FTTransactionRecord>();
            mutex = new Mutex();
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            // Disposes the records' builders and empties the table, as Clear does. The mutex stays
            // open, as messages can still reach the table until the client itself is disposed.
            Clear();
        }

        /// <summary>
        /// トランザクション数の取得
        /// </summary>
        /// <returns></returns>
        public int GetTransactionCount()
        {
            mutex.WaitOne();
            int count = table.Count;
            mutex.ReleaseMutex();
            return count;
        }

        /// <summary>
        /// レコードのリストを取得
        /// </summary>
        /// <returns></returns>
        public FTTransactionRecord[] GetRecordList()
        {
            List<FTTransactionRecord> recordList = new List<FTTransactionRecord>();

            mutex.WaitOne();
            foreach (KeyValuePair<string, FTTransactionRecord> kv in table)
            {
                FTTransactionRecord item = kv.Value;
                recordList.Add(item);
            }
            mutex.ReleaseMutex();
            // Returns a snapshot copy, so callers can iterate without holding the mutex.
            return recordList.ToArray();
        }

        /// <summary>
        /// TransInfoのリストを取得
        /// </summary>
        /// <returns></returns>
        public FileTransferInfo[] GetTransInfoList()
        {
            List<FileTransferInfo> transInfoList = new List<FileTransferInfo>();

            mutex.WaitOne();
            foreach (KeyValuePair<string, FTTransactionRecord> kv in table)
            {
                FTTransactionRecord item = kv.Value;
                transInfoList.Add(item.TransInfo);
            }
            mutex.ReleaseMutex();

            return transInfoList.ToArray();
        }

        /// <summary>
        /// ハッシュキーの生成
        /// </summary>
        /// <param name="transID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        private static string MakeHashKey(long transID, string userID)
        {
            // A zero or negative transID or an empty user ID yields null, which every caller
            // treats as failure.
            if (transID <= 0 || userID == null || userID == "")
            {
                return null;
            }

            // For example user "abc" with transaction 12 gives the key "abc_12".
            return string.Format("{0}_{1}", userID, transID);
        }

        /// <summary>
        /// トランザクションの追加
        /// </summary>
        /// <param name="transID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public FTTransactionRecord Add(long transID, string userID)
        {
            // パラメータチェック
            if (transID == 0)
            {
                // Negative IDs pass this check but are still rejected by MakeHashKey.
                return null;
            }
            if (userID == null || userID == "")
            {
                return null;
            }
            string hashKey = null;
            try
            {
                hashKey = MakeHashKey(transID, userID);
                if (hashKey == null)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            
            // レコードを生成して登録
            mutex.WaitOne();
            FTTransactionRecord record = new FTTransactionRecord();
            // Dictionary.Add throws on a duplicate key; the mutex is released either way.
            try
            {
                table.Add(hashKey, record);
            }
            catch (Exception)
            {
                record = null;
            }
            mutex.ReleaseMutex();

            return record;
        }

        /// <summary>
        /// トランザクションの削除
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Remove(FTTransactionRecord record)
        {
            try
            {
                FileTransferInfo transInfo = record.TransInfo;
                // The key is rebuilt from TransInfo, so TransInfo must carry the same IDs as were
                // passed to Add; a null TransInfo is caught and returns false.
                string hashKey = MakeHashKey(transInfo.TransID, transInfo.UserID);
                if (hashKey == null)
                {
                    return false;
                }

                mutex.WaitOne();
                // This overload removes the record without disposing it; the caller keeps
                // ownership of its builders.
                table.Remove(hashKey);
                mutex.ReleaseMutex();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// トランザクションの削除
        /// </summary>
        /// <param name="transID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public bool Remove(long transID, string userID)
        {
            try
            {
                string hashKey = MakeHashKey(transID, userID);
                if (hashKey == null)
                {
                    return false;
                }

                mutex.WaitOne();
                FTTransactionRecord record = null;
                // An unknown key returns false after releasing the mutex.
                if (!table.TryGetValue(hashKey, out record))
                {
                    mutex.ReleaseMutex();
                    return false;
                }
                if (record != null)
                {
                    // Disposing closes every builder, so unfinished restores delete their
                    // temporary files and finished ones are renamed. If it throws, the record
                    // stays in the table and false is returned after releasing the mutex.
                    try
                    {
                        record.Dispose();
                    }
                    catch (Exception)
                    {
                        mutex.ReleaseMutex();
                        return false;
                    }
                }
                table.Remove(hashKey);
                mutex.ReleaseMutex();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// テーブルのクリア
        /// 登録されているレコードをすべて削除するとともに、登録されているすべてのトランザクションを
        /// 中止します。
        /// </summary>
        public void Clear()
        {
            mutex.WaitOne();
            foreach (KeyValuePair<string, FTTransactionRecord> kv in table)
            {
                FTTransactionRecord rec = kv.Value;
                if (rec != null)
                {
                    // Records are disposed before the table is emptied so no open file stream is
                    // left behind; one that throws does not stop the others.
                    try
                    {
                        rec.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            table.Clear();
            mutex.ReleaseMutex();
        }
    
        /// <summary>
        /// トランザクションレコードの取得
        /// </summary>
        /// <param name="transID">トランザクションID</param>
        /// <param name="userID">ユーザID</param>
        /// <returns>トランザクションレコード</returns>
        public FTTransactionRecord GetRecord(long transID, string userID)
        {
            string hashKey = null;
            try
            {
                hashKey = MakeHashKey(transID, userID);
                if (hashKey == null)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            
            mutex.WaitOne();
            FTTransactionRecord record = null;
            // The returned record is shared, not copied; changes to it are seen by every holder.
            if (!table.TryGetValue(hashKey, out record))
            {
                mutex.ReleaseMutex();
                return null;
            }
            mutex.ReleaseMutex();

            return record;
        }
    }
}
