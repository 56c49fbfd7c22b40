/*
 * Common base for the coded exceptions: it carries an integer ErrCode and an optional ErrData
 * object, and keeps ErrCode across serialization under the name "_ErrCode". GetObjectData writes
 * only ErrCode, so ErrData does not survive a serialize and deserialize round trip.
 */
using System;
using System.Runtime.Serialization;

namespace Push.Core
{
    /// <summary>
    /// 基类异常
    /// </summary>
    [Serializable]
    public abstract class BaseException : Exception
    {
        public BaseException(int errCode, string message) : base(message)
        {
            this.ErrCode = errCode;
        }

        public BaseException(int errCode, string message, Exception innerException) : base(message, innerException)
        {
            this.ErrCode = errCode;
        }

        protected BaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Must use the same name that GetObjectData writes, or deserialization throws.
            this.ErrCode = info.GetInt32("_ErrCode");
        }
        
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("_ErrCode", this.ErrCode);
        }
        
        /// <summary>
        /// 错误级别代码：10XXXXXXX
        /// </summary>
        public int ErrCode { get; private set; }

        /// <summary>
        /// 错误数据
        /// </summary>
        public object ErrData { get; set; }
    }
}
