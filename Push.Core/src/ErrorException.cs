/*
 * Coded exception type for errors. It adds nothing to BaseException beyond its constructors,
 * including the serialization one that restores ErrCode.
 */
using System;
using System.Runtime.Serialization;

namespace Push.Core
{
    /// <summary>
    /// 出错异常
    /// 建议：生产环境下可能会统一隐藏异常信息
    /// </summary>
    [Serializable]
    public class ErrorException : BaseException
    {
        public ErrorException(int errCode, string message) : base(errCode, message)
        {
            
        }
        
        public ErrorException(int errCode, string message, Exception innerException) : base(errCode, message, innerException)
        {

        }

        protected ErrorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
