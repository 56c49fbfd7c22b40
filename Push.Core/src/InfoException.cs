/*
 * Coded exception type for informational conditions. It only forwards to BaseException, including
 * on deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Push.Core
{
    /// <summary>
    /// 信息异常
    /// </summary>
    [Serializable]
    public class InfoException : BaseException
    {
        public InfoException(int errCode, string message) : base(errCode, message)
        {
            
        }

        public InfoException(int errCode, string message, Exception innerException) : base(errCode, message, innerException)
        {

        }

        protected InfoException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
