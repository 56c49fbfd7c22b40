/*
 * Coded exception type for fatal failures. It adds nothing to BaseException beyond its
 * constructors, including the serialization one that restores ErrCode.
 */
using System;
using System.Runtime.Serialization;

namespace Push.Core
{
    /// <summary>
    /// 灾难异常
    /// 建议：可以自动邮件给相关技术人员
    /// </summary>
    [Serializable]
    public class FatalException : BaseException
    {
        public FatalException(int errCode, string message) : base(errCode, message)
        {
            
        }
        
        public FatalException(int errCode, string message, Exception innerException) : base(errCode, message, innerException)
        {

        }

        protected FatalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
