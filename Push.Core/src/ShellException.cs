/*
 * Wraps another exception with an empty message, passing ErrData through to the inner exception
 * when that is a BaseException.
 */
using System;

namespace Push.Core
{
    /// <summary>
    /// 外壳异常
    /// </summary>
    [Serializable]
    public class ShellException : Exception
    {
        public ShellException(Exception innerException) : base(string.Empty, innerException)
        {
            
        }

        /// <summary>
        /// 错误数据
        /// </summary>
        public object ErrData
        {
            get
            {
                // For any other inner exception, or none, ErrData reads as null and assignments
                // are ignored.
                var ex = InnerException as BaseException;
                if (ex != null)
                {
                    return ex.ErrData;
                }
                return null;
            }
            set
            {
                var ex = InnerException as BaseException;
                if (ex != null)
                {
                    ex.ErrData = value;
                }
            }
        }
    }
}
