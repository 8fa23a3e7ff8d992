/*
 * Stores sessions in a dictionary keyed by string. CallLockList runs a caller's delegate while it
 * holds the monitor of the list itself, so a query or change made through it does not interleave
 * with other callers that lock the same list.
 */
using System;
using System.Collections.Generic;

namespace CALTETIX.Softphone.DataMeeting.Video
{
    /// <summary>
    /// A collection of multiple sessions.
    /// 
    /// </summary>
    internal class SessionList<T> : Dictionary<string, T>
    {
        /// <summary>
        /// リストをロックして引数で指定した処理を実行する。
        /// </summary>
        /// <param name="callDelegate">リストに対する問い合わせや操作を行う処理を指定する。</param>        
        internal void CallLockList(DoLockList callDelegate)
        {

            // A null delegate is rejected before the lock is taken.
            if (null == callDelegate) throw new ArgumentNullException("callDelegate");
            // The lock is on the list instance, so any code that locks the list object directly
            // shares this monitor.
            lock (this)
            {
                callDelegate(this);
            }
        }

        /// <summary>
        /// リストをロックして指定した処理を実行するデリゲートのシグネチャ
        /// </summary>
        internal delegate void DoLockList(
            SessionList<T> list
            );


        public SessionList()
            : base()
        {
        }

    }
}
