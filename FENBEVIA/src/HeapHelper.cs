/*
 * Heap queries backed by the relational store and Redis. One lists basic heap rows whose scan
 * count is not positive; the other copies RFID codes from the scan history within a time window
 * into a Redis set for a heap.
 */
using DalreNo;
using FENBEVIA.Protocol;
using static FENBEVIA.Protocol.DbScan;
using Dos.ORM;
using NLog;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENBEVIA
{
    public class HeapHelper
    {
        private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

        public static List<HeapInfo> GetUnUseHeapList()
        {
            List<HeapInfo> list = new List<HeapInfo>();
            foreach (tab_heapbasic item in DalreNo.DB.BaseContext.From<tab_heapbasic>("").ToList())
            {
                // Every row of tab_heapbasic is loaded first and then checked one by one. A heap
                // is kept when its count is zero or negative.
                if (InsScan.GetHeapCount(item.heapId) <= 0)
                {
                    list.Add(Utils.ToHeapInfo(item));
                }
            }
            return list;
        }

		public static bool InsertData(string startTime, string endTime, string scanType, string heapId)
		{
			try
			{
				List<string> list = DalreNo.DB.Context.From<tab_rfidscan_history>("").Where(tab_rfidscan_history.Columns.scanTime >= startTime && tab_rfidscan_history.Columns.scanTime <= endTime && tab_rfidscan_history.Columns.scanType == scanType).Select(tab_rfidscan_history.Columns.rfid)
					.ToList<string>();
				foreach (string item in list)
				{
					// A Redis set stores a repeated RFID code once. Codes added before a failure
					// stay in the set even though false is returned.
					DbUtils.Database.SetAdd((RedisKey)("norrarel:heap:" + heapId), (RedisValue)item);
				}
				return true;
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "InsertData(" + startTime + "," + endTime + "," + scanType + "," + heapId + ")");
				return false;
			}
		}
	}
}
