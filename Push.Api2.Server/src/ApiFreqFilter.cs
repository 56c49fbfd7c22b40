/*
 * Rejects requests from a client that goes over its configured number of requests per minute.
 * Request keeps one ApiFreqInfo per upper-cased app ID and records the current time in it. Receive
 * first drops timestamps older than one minute, and the queue length that remains is compared with
 * inConfig.FPM. The response hooks do nothing.
 */
using System;
using System.Collections;
using Push.Api2.Core;
using Push.Core;

namespace Push.Api2.Server
{
    /// <summary>
    /// 频率过滤器
    /// </summary>
    public class ApiFreqFilter : IApiFilter
    {
        /// <summary>
        /// 锁定对象
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// 获取或设置频率信息哈希
        /// </summary>
        private readonly Hashtable hashFreqs;

        public ApiFreqFilter()
        {
            // The table is synchronized, but the lookup-then-add below also runs under lockObj, so
            // two first requests for one app cannot both try to add an entry, which would make
            // Hashtable.Add throw.
            this.hashFreqs = Hashtable.Synchronized(new Hashtable());
        }

        /// <summary>
        /// 当前筛选器唯一ID
        /// </summary>
        public string FilterID => "FrequencyFilter";

        /// <summary>
        /// 接口筛选器名称
        /// </summary>
        public string FilterName => R.Envir(113005002, "执行频率筛选器");

        /// <summary>
        /// 请求方法：请求处理
        /// </summary>
        public void Request(ApiContext context, ApiLinkInConfig inConfig)
        {
            // #[FO维-FPM频率]:每分钟拦截：筛选器
            // 筛选每分钟请求频率超过指定次数后，进行拦截处理，防止出现刷新导致的资源浪费或无限循环。
            // 注：属于第三方应用软件可能导致的问题
            if (inConfig.FPM > 0)
            {
                // Reached only when the configured FPM is positive; a value of 0 or less turns the
                // check off.
                ApiFreqInfo freqInfo = null;
                // Upper-casing the key makes app IDs that differ only in letter case share one
                // counter.
                string apiID = inConfig.AppID.ToUpper();

                // lockObj is static and shared by all filter instances, while each instance has
                // its own table; the lock also keeps the Queue inside ApiFreqInfo from being
                // changed concurrently.
                lock (lockObj)
                {
                    if (!this.hashFreqs.Contains(apiID))
                    {
                        freqInfo = new ApiFreqInfo();
                        freqInfo.AppID = inConfig.AppID;
                        this.hashFreqs.Add(apiID, freqInfo);
                    }
                    else
                    {
                        freqInfo = this.hashFreqs[apiID] as ApiFreqInfo;
                    }

                    freqInfo.Receive(DateTime.Now);
                }

                // The count includes the current request, and rejected requests stay in the queue,
                // so they keep counting for a minute. Example: with FPM 60, the 61st request
                // inside one minute sees 61 and is rejected with code 1130008.
                if (freqInfo.FPM > inConfig.FPM)
                {
                    throw new WarnException(1130008, R.G(113005001, ""));
                }
            }
        }

        /// <summary>
        /// 方法响应：响应失败处理
        /// </summary>
        public void ResponseFail(ApiContext context, ApiLinkInConfig inConfig)
        {

        }

        /// <summary>
        /// 方法响应：响应成功处理
        /// </summary>
        public void ResponseOK(ApiContext context, ApiLinkInConfig inConfig)
        {

        }
    }

    /// <summary>
    /// 应用频率信息
    /// </summary>
    [Serializable]
    public class ApiFreqInfo
    {
        /// <summary>
        /// 获取或设置队列时间集
        /// </summary>
        private System.Collections.Generic.Queue<DateTime> queueDates;

        public ApiFreqInfo()
        {
            // Timestamps are kept oldest first, because Receive adds each new time at the back and
            // trims from the front.
            this.queueDates = new System.Collections.Generic.Queue<DateTime>();
        }

        /// <summary>
        /// 获取或设置应用ID
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// 接收请求
        /// </summary>
        /// <param name="requestDate">请求时间</param>
        public void Receive(DateTime requestDate)
        {
            //移除队列上一分钟
            DateTime minDate = requestDate.AddMinutes(-1);
            // Trimming stops at the first timestamp that is not older than one minute, so entries
            // must stay in time order; a timestamp exactly one minute before requestDate is kept.
            while (this.queueDates.Count > 0)
            {
                DateTime oldDate = this.queueDates.Peek();
                if (oldDate < minDate)
                {
                    this.queueDates.Dequeue();
                }
                else
                {
                    break;
                }
            }
            
            //添加到队列
            this.queueDates.Enqueue(requestDate);
        }

        /// <summary>
        /// 每分钟次数
        /// </summary>
        public int FPM => this.queueDates.Count;
    }
}
