/*
 * Wraps a delegate and its argument array so that Start can run the delegate later through
 * DynamicInvoke. Check and Start both refuse to proceed until ExecDelegate and Param are both set.
 */
using System;

namespace CALTETIX.Rtc.RtcApSdk.Command
{
    /// <summary>
    /// デリゲートの処理実行クラス
    /// </summary>
    class DelegateExecuteCommand : ICommand
    {
        private Delegate _delegate;
        private object[] _param;

        /// <summary>
        /// デリゲート
        /// </summary>
        public Delegate ExecDelegate
        {
            get
            {
                return _delegate;
            }
            set
            {
                _delegate = value;
            }
        }

        /// <summary>
        /// デリゲートに渡すパラメータ
        /// </summary>
        public object[] Param
        {
            get
            {
                return _param;
            }
            set
            {
                _param = value;
            }
        }

        /// <summary>
        /// 実行する
        /// 例外の発生時は、上位に返す
        /// </summary>
        public void Start()
        {
            // Both values are required, but an empty array is accepted and means a call with no
            // arguments. An exception thrown inside the delegate reaches the caller wrapped in
            // TargetInvocationException.
            if (_delegate == null || _param == null)
            {
                throw new ArgumentNullException();
            }
            ExecDelegate.DynamicInvoke(Param);
        }

        /// <summary>
        /// 未実装
        /// </summary>
        public void Cancel()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// デリゲートとパラメータを検査する
        /// </summary>
        public void Check()
        {
            // Unlike Start, this names the missing property in the exception, and it checks the
            // delegate first.
            if (_delegate == null)
            {
                throw new ArgumentNullException("ExecDelegate");
            }

            if (_param == null)
            {
                throw new ArgumentNullException("Param");
            }

        }
    }
}
