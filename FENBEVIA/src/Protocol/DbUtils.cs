/*
 * Keeps a local Redis and a MySQL server running and holds the shared Redis connection. It names
 * the Redis keys used for heaps, upload tasks and per-tag data. It loads a heap's tag list either
 * from Redis or page by page from the database, stamping the heap and task onto each row it reads.
 * InitRedis must run before any method that touches Database, because Database stays null until
 * ConnRedis sets it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DalreNo;
using static DalreNo.DB;
using Dos.ORM;
using Newtonsoft.Json.Linq;
using NLog;
using StackExchange.Redis;
using FENBEVIA.View.Vo;

namespace FENBEVIA.Protocol
{
    public static class DbUtils
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Shared connection used by every Redis call in this class and by callers such as the
        /// upload code; it is null until ConnRedis runs.
        /// </summary>
        public static IDatabase Database = null;
        public const string _norrarelRfidlistKey = "norrarel:rfidlist";

        /// <summary>
        /// key norrarel:uploadTaskSet_{task_id} value targetScanCode
        /// </summary>
        public const string norrarelUploadTaskSetKey = "norrarel:uploadTaskSet";

        /// <summary>
        /// key norrarel:uploadTaskHash_{time}
        /// </summary>
        public const string norrarelUploadTaskInfo = "norrarel:uploadTaskHash:";

        public const string norrarelUploadTaskInfo_targetScanCode = "targetScanCode";
        public const string norrarelUploadTaskInfo_heapNumber = "heapNumber";
        public const string norrarelUploadTaskInfo_tasK_id = "tasK_id";
        public const string norrarelUploadTaskInfo_scanType = "scan_type";

        // 当前使用中的堆列表
        public static string norrarelRfidlistKey()
        {
            // Repair-in scanning uses its own set, norrarel:rfidlist:48; every other scan type
            // shares the base key.
            if (Global.ScanType == ScanTypeItem.RepairIn)
            {
                return _norrarelRfidlistKey + ":48";
            }

            return _norrarelRfidlistKey;
        }

        /// <summary>
        /// Per-task variant: taskId "T1" gives norrarel:rfidlist:T1.
        /// </summary>
        public static string norrarelRfidlistKey(string taskId)
        {
            return _norrarelRfidlistKey + ":" + taskId;
        }

        public const string useHeapListKey = "norrarel:useHeapList";

        /// <summary>
        /// 扫描时间
        /// </summary>
        public const string intime = "intime:";

        public const string extraDataHashKey = "extraDataHash:";

        public const string TaskList = "TaskList";

        /// <summary>
        /// 堆的数据
        /// </summary>
        public const string Heap = "norrarel:heap:";
        public const string Heap2 = "norrarel:heap2:";

        /// <summary>
        /// 已经上传的数量
        /// </summary>
        public const string uploadedCount = "uploadedCount";

        public const string supplier = "supplier";
        public const string repairFactory = "repairFactory";
        public const string repairType = "repairType";

        private const string redisPath = @"D:\soft\mysql30002\Redis\redis-server.exe";

        private const string mysqlPath = @"D:\soft\mysql30002\bin\mysqld.exe";

        public static List<string> GetRfidListByName(string heapName, object taskId)
        {
            // A heap cached as a Redis set under norrarel:heap:{heapName} is returned directly,
            // without touching the database.
            if (Database.KeyExists(Heap + heapName))
            {
                _logger.Debug("从缓存中获取堆信息");
                //判断缓存是否有堆信息
                var kk = Database.SetMembers(Heap + heapName).Select(f => f + string.Empty).ToList();
                return kk;
            }

            // 从数据库中获取
            Context.RegisterSqlLogger(e => Console.WriteLine(e));

            var allRes = new List<string>();
            // Pages are 1-based with 100 rows each. With 250 matching rows, the pages return 100,
            // 100 and 50, and the short third page ends the loop. With exactly 200 rows, an empty
            // third page is fetched before the loop stops.
            int pageNum = 1;
            const int pageSize = 100;
            while (true)
            {
                try
                {
                    // Reads only rows of this heap with del 0, skipping scan types 22 to 25.
                    var res = Context.From<tab_rfidscan>()
                        .Where(tab_rfidscan.ColumnFields.heapNumber == heapName
                               & tab_rfidscan.ColumnFields.del == 0
                               & "scanType not in ('22', '23', '24','25')")
                        .Page(pageSize, pageNum)
                        .Select(tab_rfidscan.ColumnFields.rfid)
                        .ToList<string>();
                    pageNum += 1;

                    // 更新数据数据库当前堆
                    if (res.Any())
                    {
                        // One named parameter per tag, @rfid0 up to @rfid99, fills the IN list.
                        // The update writes Column_8 and Column_1, which the paging query does not
                        // filter on, so later pages are not shifted by it.
                        var strin = string.Join(",", res.Select((f, index) => $"@rfid{index}"));
                        var updateSql = Context.FromSql($"update tab_rfidscan set Column_8 = @heapName,Column_1=@taskId where rfid in ({strin})");
                        updateSql.AddInParameter("@heapName", DbType.String, heapName);
                        updateSql.AddInParameter("@taskId", DbType.String, taskId + string.Empty);
                        for (var index = 0; index < res.Count; index++)
                        {
                            updateSql.AddInParameter($"@rfid{index}", DbType.String, res[index]);
                        }
                        updateSql.ExecuteNonQuery();

                        allRes.AddRange(res);
                    }

                    if (res.Count < pageSize)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    // The exception is printed and rethrown, so rows updated on earlier pages stay
                    // updated while the caller gets no list.
                    throw;
                }
            }

            return allRes;
        }



        public static void ConnRedis()
        {
            // Connects to the default local port, so CheckRedis runs before this in InitRedis to
            // get the server started first.
            Database = ConnectionMultiplexer.Connect("localhost:6379").GetDatabase();
        }

        // 检查redis是否开启
        public static void CheckRedis()
        {
            try
            {
                // If a redis-server process is running, nothing is done. If the executable exists,
                // it is started. Otherwise Redis.zip, looked up relative to the working directory,
                // is unpacked into the executable's folder and then started. Any failure is
                // swallowed, so a missing zip leaves Redis unstarted.
                var checkRedis = Process.GetProcessesByName("redis-server");
                if (checkRedis.Any())
                {
                    return;
                }

                if (File.Exists(redisPath))
                {
                    StartRedis();
                    return;
                }

                //解压

                var toDirectory = Path.GetDirectoryName(redisPath);

                var from = "Redis.zip";

                if (File.Exists(from))
                {
                    ZipFile.ExtractToDirectory(from, toDirectory);
                    StartRedis();
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// 启动redis服务
        /// </summary>
        private static void StartRedis()
        {
            var p = new System.Diagnostics.Process();
            p.StartInfo = new System.Diagnostics.ProcessStartInfo(redisPath);
            p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            // Starts with a hidden window and returns without waiting for the server to be ready.
            p.Start();
        }

        public static void InitRedis()
        {
            CheckRedis();
            ConnRedis();
        }

        public static string[] GetTaskList()
        {
            return Database.SetMembers(TaskList).Select(f => f.ToString()).ToArray();
        }


        // 修复数据
        internal static bool FixData()
        {
            _logger.Debug($"fix data Global.ScanNumber={Global.ScanNumber}, Global.TaskSelect?.TaskNum={Global.TaskSelect?.TaskNum}");

            // Trims the live tag set back to the task's planned count. With ScanNumber 105 and
            // TaskNum 100, five members are popped (Redis picks which ones), then ScanNumber is
            // reread from the set size. Returns false with no change when no task is selected or
            // TaskNum is 0.
            if (Global.TaskSelect?.TaskNum > 0)
            {
                var need = Global.ScanNumber - Global.TaskSelect.TaskNum;
                Database.SetPop(norrarelRfidlistKey(), need);

                //修复数据

                Global.ScanNumber = Database.SetLength(norrarelRfidlistKey());
                return true;
            }

            return false;
        }


        /// <summary>
        /// 获取所有的taskId
        /// </summary>
        /// <returns></returns>
        public static List<string> GetUploadTaskIds()
        {
            var value = Database.SetMembers(norrarelUploadTaskSetKey);
            // An empty set gives an empty list, not null.
            if (value.Any())
            {
                return value.Select(fx => fx.ToString()).ToList();
            }

            return new List<string>();
        }

        public static string GetTaskId()
        {
            // Millisecond timestamp followed by scan type and apply id with no separator between
            // them, so scan type RepairIn with apply id 123 ends in _RepairIn123.
            var now = "Task_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            return $"{now}_{Global.TaskSelect.Scan_Type}{Global.TaskSelect.APPLY_ID}";
        }

        /// <summary>
        /// 检查数据库是否启动
        /// </summary>
        public static void CheckDb()
        {
            // Does nothing if any mysqld process exists; otherwise launches it in the background
            // with --console and does not wait for it.
            var checkMysql = Process.GetProcessesByName("mysqld");
            if (checkMysql.Count() > 0)
            {
                return;
            }

            var p = new Process();
            p.StartInfo = new ProcessStartInfo(mysqlPath, "--console");
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
        }


        public static string HeapCreateTime(string heapId)
        {
            return "norrarel:heap::time:" + heapId;
        }

        public static long GetTimestamp()
        {
            // Whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds to the nearest
            // second rather than truncating, so 10.6 s becomes 11.
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
        }
    }
}
