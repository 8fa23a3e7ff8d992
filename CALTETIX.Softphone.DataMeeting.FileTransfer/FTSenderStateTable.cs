/*
 * Keeps a map from each sender address to one transaction ID, with every read and write guarded by
 * a single Mutex. Add refuses a second entry for the same address instead of replacing it. The
 * list and count methods hand back copies taken under the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CALTETIX.Softphone.DataMeeting.FileTransfer
{
    /// <summary>
    /// 受信対象となっている表
    /// 送信者のアドレスとトランザクションID
    /// </summary>
    internal class FTSenderStateTable
    {
        Dictionary<string, long> table;
        /// <summary>
        /// A Mutex is owned by the thread that called WaitOne and must be released by that same
        /// thread, so each method pairs WaitOne with ReleaseMutex on each of its return paths.
        /// </summary>
        Mutex mutex;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FTSenderStateTable()
        {
            table = new Dictionary<string, long>();
            mutex = new Mutex();
        }

        /// <summary>
        /// 項目の追加
        /// </summary>
        /// <param name="senderAddr"></param>
        /// <param name="transID"></param>
        /// <returns></returns>
        public bool Add(string senderAddr, long transID)
        {
            mutex.WaitOne();
            try
            {
                // Dictionary.Add throws for a duplicate or null address; the catch turns that into
                // false after releasing the mutex.
                table.Add(senderAddr, transID);
            }
            catch (Exception)
            {
                mutex.ReleaseMutex();
                return false;
            }
            mutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// 項目の削除
        /// </summary>
        /// <param name="senderAddr"></param>
        /// <returns></returns>
        public bool Remove(string senderAddr)
        {
            mutex.WaitOne();
            
            try
            {
                // Removing an absent address does not throw, so true is returned either way; only
                // a null address leads to false.
                table.Remove(senderAddr);
            }
            catch (Exception)
            {
                mutex.ReleaseMutex();
                return false;
            }

            mutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void Clear()
        {
            mutex.WaitOne();
            table.Clear();
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// 個数の取得
        /// </summary>
        /// <returns></returns>
        public int GetSenderCount()
        {
            mutex.WaitOne();
            int count = table.Count;
            mutex.ReleaseMutex();
            return count;
        }

        /// <summary>
        /// 配列の取得
        /// </summary>
        /// <returns></returns>
        public string[] GetSenderList()
        {
            mutex.WaitOne();

            List<string> senderList = new List<string>();
            // Keys are copied into a new array so callers can walk it without holding the mutex;
            // the order is whatever the Dictionary enumerates.
            foreach (KeyValuePair<string,long> pair in table)
            {
                senderList.Add(pair.Key);
            }

            mutex.ReleaseMutex();
            return senderList.ToArray();
        }
    }
}
