/*
 * Rejects concurrent or repeated requests carrying the X-PushApi-Trade header, keyed by app, trade
 * object, operation and trade ID. Request marks the key as in flight after checking the in-flight
 * table and IApiTradeStorage. ResponseOK clears the mark and saves the trade permanently, and
 * ResponseFail only clears it so the trade can be retried.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Push.Core;
using Push.Api2.Core;

namespace Push.Api2.Server
{
    public class ApiTradeFilter : IApiFilter
    {
        /// <summary>
        /// Keys of trades in flight for this instance; an entry stays until ResponseOK or
        /// ResponseFail runs for the same key.
        /// </summary>
        private readonly Hashtable hashBuffs;
        private IApiTradeStorage storage;

        public ApiTradeFilter()
        {
            this.hashBuffs = Hashtable.Synchronized(new Hashtable());
        }

        public string FilterID
        {
            get { return "TradeFilter"; }
        }

        public string FilterName
        {
            get { return R.Envir(113010001, "凭证请求筛选器"); }
        }

        public IApiTradeStorage Storage
        {
            get
            {
                // Fetched lazily from AppRoot on first access; CompareExchange keeps whichever
                // value was stored first when threads race.
                if (this.storage == null)
                {
                    Interlocked.CompareExchange<IApiTradeStorage>(ref this.storage, AppRoot.Get<IApiTradeStorage>(), null);
                }

                return this.storage;
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every instance of the filter.
        /// </summary>
        static object lockObj = new object();

        protected ApiTradeInfo CreateInfo(string appId, ApiRequest request)
        {
            ApiTrade tradeInfo = ApiTrade.CreateBy(request);
            ApiTradeInfo info = new ApiTradeInfo();
            info.AppID = appId;
            info.TradeObj = tradeInfo.TradeObj;
            info.TradeOp = tradeInfo.TradeOp;
            info.TradeID = tradeInfo.TradeID;
            return info;
        }

        public void Request(ApiContext context, ApiLinkInConfig inConfig)
        {
            if ("X-PushApi-Trade".In(context.Request.Headers.AllKeys))
            {
                ApiTradeInfo trade = this.CreateInfo(inConfig.AppID, context.Request);
                lock (lockObj)
                {
                    // The check and the Add share one lock, so two simultaneous requests with the
                    // same key cannot both pass; a key already saved in storage is rejected as
                    // well.
                    if (this.hashBuffs.Contains(trade.HashKey) || this.Storage.Exists(trade))
                        throw new WarnException(1130007, R.G(113004001, "请求正在处理中，请勿重复请求"));
                    this.hashBuffs.Add(trade.HashKey, trade);
                }
            }
        }

        public void ResponseOK(ApiContext context, ApiLinkInConfig inConfig)
        {
            if ("X-PushApi-Trade".In(context.Request.Headers.AllKeys))
            {
                ApiTradeInfo trade = this.CreateInfo(inConfig.AppID, context.Request);
                lock (lockObj)
                {
                    if (this.hashBuffs.Contains(trade.HashKey))
                        this.hashBuffs.Remove(trade.HashKey);
                    // Save runs even when no in-flight mark existed; with ApiTradeMemoryStorage a
                    // key that is already stored makes Save throw.
                    this.Storage.Save(trade);
                }
            }
        }

        public void ResponseFail(ApiContext context, ApiLinkInConfig inConfig)
        {
            if ("X-PushApi-Trade".In(context.Request.Headers.AllKeys))
            {
                ApiTradeInfo trade = this.CreateInfo(inConfig.AppID, context.Request);
                lock (lockObj)
                {
                    if (this.hashBuffs.Contains(trade.HashKey))
                        this.hashBuffs.Remove(trade.HashKey);
                }
            }
        }
    }

    [Serializable]
    public class ApiTradeInfo
    {
        public string HashKey
        {
            // Upper-cased, so the match ignores case, e.g. AppID a1, TradeObj order, TradeOp pay
            // and TradeID 7 give A1-ORDER-PAY-7.
            get { return string.Format("{0}-{1}-{2}-{3}", this.AppID, this.TradeObj, this.TradeOp, this.TradeID).ToUpper(); }
        }

        public string AppID { get; set; }

        public string TradeObj { get; set; }

        public string TradeOp { get; set; }

        public string TradeID { get; set; }

        public ApiTradeInfo()
        {
        }
    }
}
