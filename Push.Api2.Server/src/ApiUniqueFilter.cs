/*
 * Blocks repeats of a request carrying X-PushApi-Unique for a number of seconds after it last
 * succeeded, keyed by app, service, method and unique ID. Request only reads the table, and
 * ResponseOK stores or refreshes the entry with the current time. ResponseFail stores nothing, so
 * a failed request can be retried at once. The constructor registers the instance with AppTasking,
 * whose TimeUp drops expired entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Push.Core;
using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiUniqueFilter : IAppTask, IApiFilter
    {
        private readonly Hashtable hashUniques;

        public ApiUniqueFilter()
        {
            this.hashUniques = Hashtable.Synchronized(new Hashtable());
            // Registration happens in the constructor, so each new instance adds its own periodic
            // cleanup task.
            AppTasking.Register(this);
        }

        public string FilterID
        {
            get { return "UniqueFilter"; }
        }

        public string FilterName
        {
            get { return R.Envir(113007002, "重复请求筛选器"); }
        }

        static object lockObj = new object();

        protected ApiUniqueInfo CreateInfo(string appId, ApiRequest request)
        {
            ApiUnique uniqueInfo = ApiUnique.CreateBy(request);
            ApiUniqueInfo info = new ApiUniqueInfo();
            info.AppID = appId;
            info.Service = request.Route.Service;
            info.Method = request.Route.Method;
            info.UniqueID = uniqueInfo.UniqueID;
            info.Seconds = uniqueInfo.Seconds;
            // Local wall-clock time when the info is built; the copy stored by ResponseOK marks
            // the start of the blocking window.
            info.Received = DateTime.Now;
            return info;
        }

        public void Request(ApiContext context, ApiLinkInConfig inConfig)
        {
            if ("X-PushApi-Unique".In(context.Request.Headers.AllKeys))
            {
                ApiUniqueInfo unique = this.CreateInfo(inConfig.AppID, context.Request);
                // A UniqueID equal to undefined skips the check, although ResponseOK still stores
                // such entries.
                if (unique.UniqueID.IsNotEqual("undefined"))
                {
                    lock (lockObj)
                    {
                        if (this.hashUniques.Contains(unique.HashKey))
                        {
                            ApiUniqueInfo unique2 = this.hashUniques[unique.HashKey] as ApiUniqueInfo;
                            // An expired entry no longer blocks, e.g. Seconds 30 and Received
                            // 10:00:00 reject through 10:00:30 and allow anything later.
                            if (!unique2.Timeout(DateTime.Now))
                                throw new WarnException(1130007, R.G(113004001, "请求正在处理中，请勿重复请求"));
                        }
                    }
                }
            }
        }

        public void ResponseOK(ApiContext context, ApiLinkInConfig inConfig)
        {
            if ("X-PushApi-Unique".In(context.Request.Headers.AllKeys))
            {
                ApiUniqueInfo unique = this.CreateInfo(inConfig.AppID, context.Request);
                lock (lockObj)
                {
                    // Overwriting refreshes Received and Seconds, so each success restarts the
                    // window.
                    if (this.hashUniques.Contains(unique.HashKey))
                        this.hashUniques[unique.HashKey] = unique;
                    else
                        this.hashUniques.Add(unique.HashKey, unique);
                }
            }
        }

        public void ResponseFail(ApiContext context, ApiLinkInConfig inConfig)
        {
        }

        #region IAppTask 成员

        /// <summary>
        /// Interval and AutoReset are read by AppTasking to run TimeUp repeatedly.
        /// </summary>
        public int Interval
        {
            get { return 10; }
        }

        public bool AutoReset
        {
            get { return true; }
        }

        public void TimeUp()
        {
            lock (lockObj)
            {
                DateTime nowDate = DateTime.Now;
                // Expired keys are collected first and removed afterwards because a Hashtable
                // cannot be modified while its Values are being enumerated.
                List<string> listIds = new List<string>();
                foreach (object o in this.hashUniques.Values)
                {
                    ApiUniqueInfo info = o as ApiUniqueInfo;
                    if (info.Timeout(nowDate))
                        listIds.Add(info.HashKey);
                }
                foreach (string H in listIds)
                    this.hashUniques.Remove(H);
            }
        }

        public string GetDisp()
        {
            return R.G(113007001, "");
        }

        #endregion
    }

    [Serializable]
    public class ApiUniqueInfo
    {
        public string HashKey
        {
            get { return string.Format("{0}-{1}-{2}-{3}", this.AppID, this.Service, this.Method, this.UniqueID).ToUpper(); }
        }

        public string AppID { get; set; }

        public string Service { get; set; }

        public string Method { get; set; }

        public string UniqueID { get; set; }

        public DateTime Received { get; set; }

        public int Seconds { get; set; }

        public bool Timeout(DateTime nowDate)
        {
            // True only strictly after Received plus Seconds; a Seconds of zero or less counts as
            // timed out once any time has passed.
            return this.Received.AddSeconds(Seconds) < nowDate;
        }
    }
}
