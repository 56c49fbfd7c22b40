/*
 * Combines a nullable date with an HHMM integer time, turns a nullable DateTime back into HHMM,
 * and converts a DateTime to Unix epoch milliseconds.
 */
using System;

namespace Push
{
    /// <summary>
    /// 日期对象( Nullable
    /// </summary>    
    public static class DateTimeExternsions
    {
        /// <summary>
        /// 安全处理日期和时间对象( Nullable
        /// </summary> 
        /// <param name="date">日期</param>
        /// <param name="time">时间，以整型表示HHMM</param>
        /// <returns></returns>
        public static DateTime? TryGet(this DateTime? date, Int32? time)
        {
            if (date.HasValue)
            {
                // A null time counts as 0, so the date comes back unchanged; 1345 adds 13 hours
                // and 45 minutes, while 2575 wraps to 1 hour and 15 minutes.
                Int32 dateTick = time.GetValueOrDefault();
                DateTime newDate = date.Value;
                newDate = newDate.AddHours((dateTick / 100) % 24);
                return newDate.AddMinutes((dateTick % 100) % 60);
            }
            return null;
        }

        /// <summary>
        /// 以整型获取时间
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int32 GetIntTime(this DateTime? value)
        {
            // A null value gives 0, the same result as midnight; 13:45 gives 1345.
            if (value == null) return 0;
            return value.Value.Hour * 100 + value.Value.Minute;
        }

        /// <summary>
        /// 获取毫秒数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int64 GetTimestamp(this DateTime value) 
        {
            // ToUniversalTime treats a value of Unspecified kind as local time before the offset
            // is built.
            Int64 _timestamp = new DateTimeOffset(value.ToUniversalTime()).ToUnixTimeMilliseconds();
            return _timestamp;
	    }
    }
}
