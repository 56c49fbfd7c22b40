/*
 * Plain result holders: VelocityAlgResult pairs raw result bytes with a WZ_RUNNING_MODE, and
 * ZynqTimeSpan splits a time into whole seconds and nanoseconds.
 */
using PritaRel;
using System;

namespace IxraNia
{
    public class VelocityAlgResult
    {
        public VelocityAlgResult(byte[] result, WZ_RUNNING_MODE mode)
        {
            this.Result = result;
            this.Mode = mode;
        }
        public byte[] Result { get; set; }
        public WZ_RUNNING_MODE Mode { get; set; }
    }
    public class ZynqTimeSpan
    {
        /// <summary>
        /// 秒
        /// </summary>
        public Int64 S { get; set; }
        /// <summary>
        /// 纳秒
        /// </summary>
        public Int64 Ns { get; set; }
    }
}
