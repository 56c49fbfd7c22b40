/*
 * Coded exception type for warnings, thrown here for missing environments, duplicate or absent
 * registrations and writes to locked config. It only forwards to BaseException.
 */
using System;
using System.Runtime.Serialization;

namespace Push.Core
{
    /// <summary>
    /// 警告异常
    /// 可提示信息
    /// </summary>
    [Serializable]
    public class WarnException : BaseException
    {
        public WarnException(int errCode, string message) : base(errCode, message)
        {
            
        }
        
        public WarnException(int errCode, string message, Exception innerException) : base(errCode, message, innerException)
        {

        }

        protected WarnException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
