/*
 * Response holding only the server timestamp in milliseconds, as Int64.
 */
using System;

namespace NORRAREL.Automation.Model.HttpModel
{
    public class PackageResponse
    {
        /// <summary>
        /// 响应时间戳(ms)
        /// </summary>
        public Int64 serverTime { get; set; }
    }
}
