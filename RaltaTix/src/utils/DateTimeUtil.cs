using System;
using System.Net;
using System.Net.Sockets;

namespace RaltaTix.utils
{
    public static class DateTimeUtil
    {
        // Unix epoch 时间起点 (1970-01-01 00:00:00 UTC)
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


        /// <summary>
        /// After one NTP reply within a minute of the local clock, later calls skip the network and
        /// return the local UTC time.
        /// </summary>
        private static bool isntpTime = false;
        /// <summary>
        /// 获取网络时间
        /// </summary>
        /// <returns></returns>
        public static DateTime GetNetworkTime()
        {
            try
            {
                if (isntpTime)
                {
                    return DateTime.UtcNow;
                }

                // A 48-byte NTP request. The first byte sets leap indicator 0, version 3 and mode
                // 3 (client).
                byte[] ntpData = new byte[48];
                ntpData[0] = 0x1B;

                // Uses the first resolved address only. The one-second timeouts limit how long a
                // failed query blocks.
                IPEndPoint ipEndPoint = new IPEndPoint(Dns.GetHostEntry("pool.ntp.org").AddressList[0], 123);

                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    socket.SendTimeout = 1000;
                    socket.ReceiveTimeout = 1000;
                    socket.Connect(ipEndPoint); // 连接到NTP服务器
                    socket.Send(ntpData);
                    socket.Receive(ntpData);
                    socket.Close();
                }

                // Transmit timestamp, big-endian: seconds since 1900 at offset 40, then the 32-bit
                // binary fraction at offset 44.
                ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
                ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];
                // The fraction is scaled to milliseconds. For example, 0x80000000 gives
                // 0x80000000*1000/2^32 = 500 ms.
                ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

                DateTime networkTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((long)milliseconds);

                // 校验网络时间与本地时间差值
                TimeSpan timeDifference = DateTime.UtcNow.Subtract(networkTime).Duration();
                // A larger difference still returns the network time, but the flag stays off, so
                // the next call queries again.
                if (timeDifference < TimeSpan.FromMinutes(1))
                {
                    LoggerUtil.Instance.LogInfo("网络时间与系统时间差异在1分钟内");
                    isntpTime = true;
                }

                return networkTime;
            }
            catch (Exception ex)
            {
                LoggerUtil.Instance.LogError("获取网络时间失败：" + ex.Message);
                // On any failure the local UTC clock is returned, so callers always get a value.
                return DateTime.UtcNow;
            }
        }

        #region 时间戳转换方法

        /// <summary>
        /// 将 Unix 时间戳（毫秒）转换为 DateTime
        /// </summary>
        /// <param name="timestamp">Unix 时间戳（毫秒）</param>
        /// <returns>对应的 DateTime 值</returns>
        public static DateTime FromUnixTimestampMillis(long timestamp)
        {
            DateTime dateTime = UnixEpoch;
            dateTime = dateTime.AddMilliseconds(timestamp);
            // The result is converted to local time, unlike GetNetworkTime, which returns UTC.
            return dateTime.ToLocalTime();
        }

        /// <summary>
        /// 将 Unix 时间戳（秒）转换为 DateTime
        /// </summary>
        /// <param name="timestamp">Unix 时间戳（秒）</param>
        /// <returns>对应的 DateTime 值</returns>
        public static DateTime FromUnixTimestampSeconds(long timestamp)
        {
            DateTime dateTime = UnixEpoch;
            dateTime = dateTime.AddSeconds(timestamp);
            return dateTime.ToLocalTime();
        }

        /// <summary>
        /// 获取当前时间的 Unix 时间戳（毫秒）
        /// </summary>
        /// <returns>当前时间的 Unix 时间戳（毫秒）</returns>
        public static long GetCurrentTimestampMillis()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
        }


        /// <summary>
        /// 获取网络时间的 Unix 时间戳（毫秒）
        /// </summary>
        /// <returns>网络时间的 Unix 时间戳（毫秒）</returns>
        public static long GetNetworkTimestampMillis()
        {
            return (long)(GetNetworkTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 获取当前时间的 Unix 时间戳（秒）
        /// </summary>
        /// <returns>当前时间的 Unix 时间戳（秒）</returns>
        public static long GetCurrentTimestampSeconds()
        {
            return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// 获取指定日期当天的最后一毫秒
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns>包含目标日期最后一毫秒的 DateTime</returns>
        public static DateTime GetEndOfDay(DateTime date)
        {
            // One tick before the next midnight, for example 23:59:59.9999999, which is finer than
            // the last millisecond.
            return date.Date.AddDays(1).AddTicks(-1);
        }
        /// <summary>
        /// 获取指定日期当天的开始时刻
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns>目标日期零点的 DateTime</returns>
        public static DateTime GetStartOfDay(DateTime date)
        {
            return date.Date;
        }


        /// <summary>
        /// 将 DateTime 转换为 Unix 时间戳（毫秒）
        /// </summary>
        /// <param name="dateTime">DateTime 值</param>
        /// <returns>对应的 Unix 时间戳（毫秒）</returns>
        public static long ToUnixTimestampMillis(this DateTime dateTime)
        {
            // Local or Unspecified kinds are treated as local time before converting; the
            // fractional part is truncated toward zero.
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// 将 DateTime 转换为 Unix 时间戳（秒）
        /// </summary>
        /// <param name="dateTime">DateTime 值</param>
        /// <returns>对应的 Unix 时间戳（秒）</returns> 
        public static long ToUnixTimestampSeconds(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }


        #endregion
    }
}
