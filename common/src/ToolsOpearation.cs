using System;

namespace common
{
    public static class ToolsOpearation
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Sets Clock to the server time the gateway returned (milliseconds since 1970, or the date and time, as text;
        /// the wanted check's currentTime is the latter, which 064 reads with Convert.ToDateTime).
        /// Gives false and leaves the clock as it was when the text is no time.
        /// </summary>
        public static bool RefreshLoaclTime(string serverTime)
        {
            if (!long.TryParse(serverTime, out long ms))
            {
                if (DateTime.TryParse(serverTime, out DateTime time))
                {
                    Clock.Offset = time - DateTime.Now;
                    return true;
                }
                LogHelper.WriteLog("刷新本地时间失败，服务器时间：" + serverTime);
                return false;
            }
            return RefreshLoaclTime((long?)ms);
        }

        public static bool RefreshLoaclTime(long? serverTime)
        {
            if (serverTime == null || serverTime <= 0)
            {
                return false;
            }
            Clock.Offset = GetDateTimeTime(serverTime.Value) - DateTime.Now;
            return true;
        }

        /// <summary>
        /// Local time of a millisecond timestamp.
        /// </summary>
        public static DateTime GetDateTimeTime(long timeStamp)
        {
            return UnixEpoch.AddMilliseconds(timeStamp).ToLocalTime();
        }
    }
}
