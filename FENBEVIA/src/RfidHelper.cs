/*
 * Talks to the hbd HTTP API and to MySQL and Redis. Task lists come from two paged API calls
 * merged into TaskClass rows, then overlaid with locally uploaded counts from Redis. Scan batches
 * are uploaded through the same JSON sender. The heap helpers read MySQL for heaps that are still
 * free, and re-tag or restore scan rows for a heap. Every API call goes through UploadValue<T>,
 * which wraps the payload, adds the token read from Global.GlobalUserInfo and logs request and
 * response.
 */
using DalreNo;
using FENBEVIA.Protocol;
using static FENBEVIA.Protocol.DbBasic;
using static FENBEVIA.Protocol.DbScan;
using FENBEVIA.View.Vo;
using FENBEVIA.Vo;
using Dos.ORM;
using MoreLinq;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using PostSharp.Patterns.Diagnostics;
using StackExchange.Redis;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace FENBEVIA
{
    public static class RfidHelper
    {
        /// <summary>hbd API: appSettings HbdApiUrl when given (the stand-in on this machine), else the API's own host</summary>
        public static readonly string baseUrl = ConfigurationManager.AppSettings["HbdApiUrl"] ?? "http://api-hbd.norrarel.example:8086/";

        /// <summary>
        /// Returns null rather than an empty list when there are no heaps at all, so callers must
        /// handle both. The list is sorted in place with HeapComparer before filtering. scantype
        /// only affects the first filter set.
        /// </summary>
        public static List<HeapInfo> LoadHeapList(int scantype)
        {
            List<HeapInfo> result = new List<HeapInfo>();
            var ss = InsBasic.GetListHeap();
            if (ss == null || ss.Count <= 0)
            {
                return null;
            }
            var dataToFilterHeap = InsScan.GetDataToFilterHeap(scantype);
            var dataToFilterTaskLock = InsScan.GetDataToFilterTaskLock();

            ss.Sort(new FENBEVIA.View.FormHeap.HeapComparer());
            for (int i = 0; i < ss.Count; i++)
            {
                // Counts live rows for the heap, ignoring scan types 22 and 23 and rows with del =
                // 1. For example, a heap with three type-21 rows is skipped, while one holding
                // only type-22 rows stays eligible. A null u_name is matched as an empty string.
                var countDataToHeap = Convert.ToInt32(InsScan.ExecuteScalar("select count(*) from tab_rfidscan where heapNumber=@heapNumber  AND (scanType<>'22' AND scanType<>'23')  AND del<>1", new MySqlParameter("@heapNumber", ss[i].u_name ?? string.Empty)));
                if (countDataToHeap > 0)
                {
                    //包件数量大于0的格口就算已打包完毕
                    continue;
                }
                if (dataToFilterHeap.Contains(ss[i].u_name))
                {
                    continue;
                }
                if (dataToFilterTaskLock.Contains(ss[i].u_name))
                {
                    continue;
                }
                result.Add(ss[i]);
            }

            return result;
        }

        /// <summary>
        /// Lazy iterator: Redis is read only as the caller enumerates, and each enumeration reads
        /// the task ids and hashes again. Field names, including "tasK_id", must match the hash
        /// fields exactly.
        /// </summary>
        public static IEnumerable<UploadTaskVo> GetUploadTaskList()
        {
            var taskIds = DbUtils.GetUploadTaskIds();
            foreach (var id in taskIds)
            {
                var values = DbUtils.Database.HashGetAll($"norrarel:uploadTaskHash:{id}");

                yield return new UploadTaskVo()
                {
                    TaskInfoId = id,
                    TaskId = Utils.GetValue(values, "tasK_id"),
                    ScanType = Utils.GetValue(values, "scan_type"),
                    TargetSiteCode = Utils.GetValue(values, "targetScanCode"),
                    HeapNumber = Utils.GetValue(values, "heapNumber"),
                };


            }
        }

        /// <summary>
        /// Assigns heapNumber to unassigned rows of tab_rfidscan only when their count equals
        /// dataCount. When no rows are unassigned, it instead restores exactly dataCount rows
        /// already tagged with that heap from tab_rfidscan_history.
        /// </summary>
        public static bool LoadHeapRecover(string scanType, int dataCount, string timeType, string startTime, string packageType, string heapNumber, string endTime)
        {
            // timeType is spliced into the SQL as a column name rather than bound, so only word
            // characters are accepted. The lower time bound uses this column, while the upper
            // bound always uses upTime.
            if (string.IsNullOrEmpty(timeType) || !Regex.IsMatch(timeType, @"^\w+$"))
            {
                return false;
            }
            var condition = @"where scanType = ?scanType"
                    + " and package = ?package"
                    + " and " + timeType
                    + " >= ?startTime"
                    + " and upTime <= ?endTime";
            var conditionHistory = @" and (heapNumber = '' or heapNumber is null)";
            condition += conditionHistory;
            var total = AddParameters(DalreNo.DB.Context
                .FromSql(@"select count(1) from tab_rfidscan " + condition), scanType, startTime, packageType, heapNumber, endTime)
                .ToScalar<int>();
            // Example: dataCount 5 with 5 matching unassigned rows runs the update, which succeeds
            // only if it touched 5 rows. 3 matching rows fit neither branch and give false. With
            // dataCount 0 and no rows, the update touches 0 rows and true is returned.
            if (dataCount == total)
            {
                return AddParameters(DalreNo.DB.Context.FromSql(@"update tab_rfidscan set heapNumber = ?heapNumber " + condition), scanType, startTime, packageType, heapNumber, endTime).ExecuteNonQuery() == dataCount;
            }

            if (total == 0)
            {
                // The history query drops the no-heap clause and instead requires heapNumber to
                // equal the target heap, so only rows already tagged for it are counted and
                // copied.
                var predefined = condition.Replace(conditionHistory, string.Empty) + " and heapNumber = ?heapNumber";
                var dql = @"select count(1) from tab_rfidscan_history " + predefined;
                var historyCount = AddParameters(DalreNo.DB.Context.FromSql(dql), scanType, startTime, packageType, heapNumber, endTime).ToScalar<int>();
                if (historyCount == dataCount)
                {
                    var sql = "insert into tab_rfidscan select * from tab_rfidscan_history " + predefined;
                    return AddParameters(DalreNo.DB.Context.FromSql(sql), scanType, startTime, packageType, heapNumber, endTime).ExecuteNonQuery() == dataCount;
                }
            }

            return false;
        }

        /// <summary>
        /// Binds all five parameters on every query, even when the SQL does not use ?heapNumber.
        /// Null values are sent as empty strings.
        /// </summary>
        private static SqlSection AddParameters(SqlSection section, string scanType, string startTime, string packageType, string heapNumber, string endTime)
        {
            return section
                .AddInParameter("?scanType", DbType.String, scanType ?? string.Empty)
                .AddInParameter("?package", DbType.String, packageType ?? string.Empty)
                .AddInParameter("?startTime", DbType.String, startTime ?? string.Empty)
                .AddInParameter("?endTime", DbType.String, endTime ?? string.Empty)
                .AddInParameter("?heapNumber", DbType.String, heapNumber ?? string.Empty);
        }

        /// <summary>
        /// 获取最新任务列表
        /// </summary>
        public static List<TaskClass> GetTaskList()
        {
            // Merges allocation items (scan type fixed at 23 in GetOcateItems) and provide items
            // (scan type from GetScan_Type), each with status 1 and a local count of 0. Errors
            // thrown by either API fetch are not caught here and reach the caller.
            var result = new List<TaskClass>();

            var ags = GetOcateItems();
            result.AddRange(ags.Select(f => new TaskClass
            {
                APPLY_ID = f.taskId,
                PACKAGE_TYPE = f.packageType,
                APPLY_STATUS = 1,
                Scan_Issue = false,
                Scan_Site = Global.siteCode,
                BUSINESS_TYPE = f.BusinessType,
                ROW_ID = f.taskId,
                Scan_Type = (ScanTypeItem)f.ScanType,
                SITE_CODE = f.acceptSiteCode,
                SITE_NAME = f.acceptSiteName,
                TaskNum = f.allocationNum,
                AlreadyOperatedNum = f.allocatedNum ?? 0,
                LastUploadTime = f.lastUploadTime,
                AlreadyOperatedNumLocal = 0,
            }));

            //调拨任务
            var providerItems = GetProvideList();
            result.AddRange(providerItems.Select(f =>
            {
                return new TaskClass
                {
                    APPLY_ID = f.TaskId,
                    PACKAGE_TYPE = f.PackageType,
                    APPLY_STATUS = 1,
                    Scan_Issue = false,
                    Scan_Site = Global.siteCode,
                    BUSINESS_TYPE = f.BusinessType,
                    ROW_ID = f.TaskId,
                    Scan_Type = (ScanTypeItem)GetScan_Type(f.BusinessType),
                    SITE_CODE = f.SiteCode,
                    SITE_NAME = f.SiteName,
                    TaskNum = f.ApplyNum,
                    AlreadyOperatedNum = f.ProvidedNum ?? 0,
                    LastUploadTime = f.LastUploadTime,
                    AlreadyOperatedNumLocal = 0,
                };
            }));

            try
            {
                // Overlays the count stored under APPLY_ID in the Redis hash "uploadedCount". A
                // value that int.Parse rejects ends the loop and leaves later tasks at 0, but the
                // list is still returned.
                foreach (var task in result)
                {
                    if (DbUtils.Database.HashExists("uploadedCount", task.APPLY_ID))
                    {
                        var value = DbUtils.Database.HashGet("uploadedCount", task.APPLY_ID);
                        task.AlreadyOperatedNumLocal = int.Parse(value);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("获取本地已上传数量出错:" + ex.ToString());
            }
            return result;
        }
     

    



        /// <summary>
        /// Maps a business type to a scan type; for example, 2 gives 24. Any value other than 0, 1
        /// or 2 gives 0.
        /// </summary>
        private static int GetScan_Type(int bType)
        {
            if (bType == 0)//普通出港
            {
                return 22;
            }
            if (bType == 1) //普通进港
            {
                return 25;
            }
            if (bType == 2) //集装箱出港
            {
                return 24;
            }
            return 0;
        }

        /// <summary>
        /// 获取调拨出站消息
        /// </summary>
        private static List<ProviderItem> GetProvideList()
        {
            // Pages from 1 until the API reports a non-zero status or no further page. For
            // example, if page 3 fails after pages 1 and 2, the items from pages 1 and 2 are
            // returned.
            int pageNum = 1;
            var list = new List<ProviderItem>();
            while (true)
            {
                var p = new GetProvideListReqVo
                {
                    centerSiteCode = Global.GlobalUserInfo["orgCode"],
                    pageNum = pageNum,
                };
                var apiBaseResponse = UploadValue<GetProvideListReqVo, ApiBaseResponse<ProviderResVo>>("/hbd/getProvideList", p);
                if (apiBaseResponse.status != 0)
                {
                    break;
                }
                apiBaseResponse.data.Items.ForEach(fx =>
                {
                    fx.ScanType = GetScan_Type(fx.BusinessType);
                });
                list.AddRange(apiBaseResponse.data.Items);
                if (!apiBaseResponse.data.MorePage)
                {
                    break;
                }
                pageNum++;
            }

            return list;
        }

        /// <summary>
        /// 获取调拨中站内托运运输消息
        /// </summary>
        private static List<OcateItem> GetOcateItems()
        {
            int pageNum = 1;
            List<OcateItem> list = new List<OcateItem>();
            ApiBaseResponse<GetAllocateListResVo> apiBaseResponse;
            while (true)
            {
                GetAllocateListReqVo y = new GetAllocateListReqVo
                {
                    callOutSiteCode = Global.GlobalUserInfo["orgCode"],
                    pageNum = pageNum
                };
                apiBaseResponse = UploadValue<GetAllocateListReqVo, ApiBaseResponse<GetAllocateListResVo>>("/hbd/getAllocateList", y);
                if (apiBaseResponse.status != 0)
                {
                    break;
                }
                // Every allocation item is forced to business type 0 and scan type 23, overriding
                // what the API sent.
                apiBaseResponse.data.items.ForEach(fx =>
                {
                    fx.BusinessType = 0;
                    fx.ScanType = 23;
                });
                list.AddRange(apiBaseResponse.data.items);
                if (!apiBaseResponse.data.morePage)
                {
                    break;
                }
                pageNum++;
            }

            try
            {
                // The clock is refreshed from the time of the last response received. That is the
                // failing response when the loop ended on a non-zero status. Errors here are
                // logged and do not stop the list from being returned.
                var res = ToolsOpearation.RefreshLoaclTime(apiBaseResponse.time);
                LogHelper.Info("刷新本地时间,结果为:" + res.ToString());
            }
            catch (Exception ex)
            {
                LogHelper.Info("刷新本地时间出错:" + ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Returns the raw response body. The relative url is resolved against baseUrl, and the
        /// payload is wrapped in ApiRequestBase with a millisecond timestamp and source "PC". The
        /// token goes unchanged into the Authorization header. Failures from UploadString are not
        /// caught here.
        /// </summary>
        public static string UploadValue<T>(string url, T obj)
        {
            using (WebClient webClient = new WebClient
            {
                Encoding = Encoding.UTF8,
                BaseAddress = baseUrl
            })
            {
                var req = new ApiRequestBase<T>
                {
                    apiParamInfo = new ApiParamInfo<T>
                    {
                        data = obj,
                        sign = "",
                        time = GetTimeStamp(DateTime.Now),
                        source = "PC"
                    }
                };
                webClient.Headers.Add(HttpRequestHeader.ContentType, "application/json");
                webClient.Headers.Add(HttpRequestHeader.Authorization, Global.GlobalUserInfo["token"]);
                string data = JsonConvert.SerializeObject(req);
                string result = webClient.UploadString(url, data);
                // Full request and response bodies, including the scanned items, are written to
                // the info log.
                LogHelper.Info($"baseUrl:{baseUrl}, url:{url},req:{data},res:{result}");
                return result;
            }
        }
        /// <summary>
        /// 上传批次数据
        /// </summary>
        public static ApiBaseResponse<object> UploadDataItems(List<ScanDataItem> items, string targetSiteCode, string taskId, string scanType, string remark = "", string repairBagsign = "")
        {
            // Each missing argument returns status -777 without any network call. The checks run
            // in order, so the first failing one decides.
            if (items == null || !items.Any())
                return new ApiBaseResponse<object> { status = -777 };

            if (string.IsNullOrEmpty(targetSiteCode))
                return new ApiBaseResponse<object> { status = -777 };


            if (string.IsNullOrEmpty(taskId))
                return new ApiBaseResponse<object> { status = -777 };


            if (string.IsNullOrEmpty(scanType))
                return new ApiBaseResponse<object> { status = -777 };

            var postData = new UploadDataReqVo
            {
                pdaSn = Global.deviceId,
                relationSiteCode = targetSiteCode,
                scanCode = Global.GlobalUserInfo["orgCode"],
                scanManId = Global.GlobalUserInfo["userCode"],
                scanTaskId = taskId,
                scanType = scanType,
                uploadDataList = items,
                remark = remark,
                repairBagsign = repairBagsign
            };
            // When Global.deviceId is empty, the "CV:"-prefixed MAC address from GetSystemInfo is
            // sent as the device serial.
            if (string.IsNullOrEmpty(postData.pdaSn))
            {
                postData.pdaSn = GetSystemInfo.GetMacAddress();
            }

            return RfidHelper.UploadValue<UploadDataReqVo, ApiBaseResponse<object>>("/hbd/scanDataAction", postData);
        }

        /// <summary>
        /// Only deserialization is guarded here; on a parse failure it calls JsonConvert again with
        /// an empty string instead of the body.
        /// </summary>
        public static T2 UploadValue<T, T2>(string url, T obj)
        {
            
            var str = UploadValue<T>(url, obj);
            try
            {
                var x = JsonConvert.DeserializeObject<T2>(str);
                return x;
            }
            catch(Exception ex)
            {
                return JsonConvert.DeserializeObject<T2>("");
            }
        }

        public static long GetTimeStamp(DateTime now)
        {
            DateTime dateTime = System.DateTime.Now;
            dateTime = dateTime.ToUniversalTime();
            // Ticks are 100-nanosecond units, so subtracting the epoch tick count and dividing by
            // 10,000 yields milliseconds since the Unix epoch in UTC.
            return (dateTime.Ticks - 621355968000000000L) / 10000L;
        }
    }
}
