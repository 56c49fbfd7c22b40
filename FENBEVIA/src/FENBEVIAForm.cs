using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalreNo;
using Entities;
using FENBEVIA.Biz;
using FENBEVIA.Protocol;
using FENBEVIA.Records;
using FENBEVIA.Services;
using FENBEVIA.View;
using FENBEVIA.View.Vo;
using MySql.Data.MySqlClient;
using NLog;
using ServiceStack.OrmLite;
using StackExchange.Redis;

namespace FENBEVIA
{
    /// <summary>
    /// 主窗体：隧道机读到的标签存入扫描表并推送到页面（页面的命令经 RfidSocketService 到这里）
    /// </summary>
    public class FENBEVIAForm : Form, IRfidSocketHub
    {
        public static bool Onload;
        private static List<TaskClass> _taskList;

        /// <summary>页面取到的任务列表；任务号记在 Redis 集合 TaskList（页面的 TaskList/taskList 取它）</summary>
        public static List<TaskClass> TaskList
        {
            get => _taskList;
            // Deletes the Redis set before refilling it, so the set holds only the ids of the new
            // list. A null value throws in Select after the key is already gone.
            set
            {
                _taskList = value;
                DbUtils.Database.KeyDelete(DbUtils.TaskList);
                DbUtils.Database.SetAdd(DbUtils.TaskList, value.Select(f => (RedisValue)f.APPLY_ID.ToString()).ToArray());
            }
        }

        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly object _tagLock = new object();
        private readonly UserControlShowInfo userControlShowInfo = new UserControlShowInfo { Dock = DockStyle.Top };
        private readonly Button bt_Heap = new Button { Text = "堆管理", Dock = DockStyle.Bottom };
        private IRfidClient _rfidClient;
        private string _ip;
        private MyReadMode _readMode = MyReadMode.READ;

        public RfidSocketService SocketService { get; }

        public FENBEVIAForm()
        {
            Text = "FENBEVIA";
            Width = 1100;
            Height = 160;
            Controls.Add(userControlShowInfo);
            Controls.Add(bt_Heap);
            bt_Heap.Click += (s, e) => new FormHeap().ShowDialog(this);
            SocketService = new RfidSocketService(this);
        }

        /// <summary>本任务未上传的数据：本任务扫描的，及加入本任务的堆数据</summary>
        private const string TaskDataFilter = "(taskId = @taskId OR Column_1 = @taskId) AND del = 0 AND upLoaded IS NULL";

        /// <summary>
        /// This is read on every call, so it follows the currently selected task, and
        /// Global.TaskSelect must be set.
        /// </summary>
        private static string TaskId => Global.TaskSelect.APPLY_ID.ToString();

        private void OnTagsReport(string rfid)
        {
            // Reports are handled one at a time, so the duplicate check, the insert and the count
            // for one tag cannot interleave with another tag.
            lock (_tagLock)
            {
                try
                {
                    LogHelper.Rfid(rfid);
                    // In delete mode the tag is removed before the validity check. RemoveTag does
                    // nothing for a tag that is not in the set.
                    if (_readMode == MyReadMode.DEL)
                    {
                        RemoveTag(rfid);
                        return;
                    }
                    if (!CheckRfidRule.CheckRfId(rfid))
                    {
                        SocketService.SetMsg("标签不合法：" + rfid);
                        return;
                    }
                    // SetAdd returns false when the tag is already a member. This is the duplicate
                    // guard, so it must stay ahead of the insert.
                    if (!DbUtils.Database.SetAdd(DbUtils.norrarelRfidlistKey(), rfid))
                    {
                        return;
                    }
                    if (Global.ScanType == ScanTypeItem.RepairIn)
                    {
                        DbUtils.Database.HashSet(DbUtils.extraDataHashKey + rfid, DbUtils.repairType, Global.SelectedRepairType);
                    }
                    var record = new rfidscan
                    {
                        taskId = TaskId,
                        rfid = rfid,
                        package = CheckRfidRule.GetPackTypeByTagIfid(rfid).ToString(),
                        scanTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        deviceId = Global.deviceId,
                        scanManId = Global.GlobalUserInfo.TryGetValue("userCode", out var user) ? user : "",
                        scanSite = Global.siteCode,
                        scanType = Global.ScanType.ToString(),
                        del = 0,
                        heapNumber = Global.HeapI.u_name ?? "",
                    };
                    using (var db = DbFactory.Open())
                    {
                        db.Insert(record);
                    }
                    Global.ScanNumber = DbUtils.Database.SetLength(DbUtils.norrarelRfidlistKey());
                    // This is reached only for tags new to the set, so a re-read tag never raises
                    // the heap count.
                    if (!string.IsNullOrEmpty(Global.HeapI.u_name))
                    {
                        Global.HeapI.u_Count++;
                        SocketService.SetHeapCount((int)Global.HeapI.u_Count);
                    }
                    SendScanList();
                }
                catch (Exception e)
                {
                    logger.Error(e, "tag " + rfid);
                }
            }
        }

        private void RemoveTag(string rfid)
        {
            // Only tags still in the set are marked deleted. Uploaded rows and rows of other tasks
            // are untouched.
            if (!DbUtils.Database.SetRemove(DbUtils.norrarelRfidlistKey(), rfid))
            {
                return;
            }
            DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set del=1 where rfid=@rfid AND taskId=@taskId AND del=0 AND upLoaded IS NULL",
                new MySqlParameter("@rfid", rfid), new MySqlParameter("@taskId", TaskId));
            Global.ScanNumber = DbUtils.Database.SetLength(DbUtils.norrarelRfidlistKey());
            SendScanList();
        }

        private List<ScanDataClass> GetTaskData(string limit = "")
        {
            using (var db = DbFactory.Open())
            {
                // The limit text is appended raw, so it needs its leading space. Cast only
                // succeeds if each rfidscan is a ScanDataClass.
                return db.Select<rfidscan>(TaskDataFilter + " ORDER BY scanTime DESC" + limit, new { taskId = TaskId }).Cast<ScanDataClass>().ToList();
            }
        }

        private void SendScanList()
        {
            // The page gets at most the 100 newest rows, but the total comes from the Redis set.
            SocketService.SendList(GetTaskData(" LIMIT 100"), Global.ScanNumber, Global.HeapI.u_Count);
            // BeginInvoke needs the window handle. It queues the refresh on the UI thread without
            // waiting for it.
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)userControlShowInfo.NewRefreshScanCount);
            }
        }

        public ReturnMsg TaskReview(TaskClass tc)
        {
            return new ReturnMsg { success = true, data = tc };
        }

        public ReturnMsg UploadData(object data)
        {
            Global.DataUploadIng = true;
            try
            {
                // There is no limit here, so every pending row of the task is sent.
                var list = GetTaskData();
                if (list.Count == 0)
                {
                    return new ReturnMsg { success = false, message = "没有需要上传的数据" };
                }
                var result = UploadDataUtils.UploadData(list, data);
                // Rows are marked uploaded, counted and cleared only on success. On failure they
                // stay pending for another try.
                if (result.success)
                {
                    DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set upLoaded='1', upTime=now() where " + TaskDataFilter,
                        new MySqlParameter("@taskId", TaskId));
                    // The count accumulates per task, so 40 rows uploaded after an earlier 60
                    // leaves 100.
                    DbUtils.Database.HashIncrement(DbUtils.uploadedCount, TaskId, list.Count);
                    ClearTaskSets();
                    SocketService.ClearScanItems();
                }
                return result;
            }
            finally
            {
                Global.DataUploadIng = false;
            }
        }

        private void ClearTaskSets()
        {
            // The per-heap lists are deleted before the name set, because their names come from
            // that set.
            foreach (var heap in DbUtils.Database.SetMembers(DbUtils.useHeapListKey))
            {
                DbUtils.Database.KeyDelete(DbUtils.useHeapListKey + ":" + heap);
            }
            DbUtils.Database.KeyDelete(DbUtils.useHeapListKey);
            DbUtils.Database.KeyDelete(DbUtils.norrarelRfidlistKey());
            Global.ScanNumber = 0;
        }

        public ReturnMsg StopEpc()
        {
            if (_rfidClient != null)
            {
                // Unsubscribing before Close stops further reports from reaching this form.
                _rfidClient.TagsReport -= OnTagsReport;
                _rfidClient.Close();
                _rfidClient = null;
            }
            return new ReturnMsg { success = true };
        }

        public ReturnMsg StartEpc(string ip)
        {
            // When a client is already attached, this returns success without reconnecting.
            if (_rfidClient != null)
            {
                return new ReturnMsg { success = true };
            }
            // Connects to the address last given to SetIp.
            var client = ClientManager.GetRfidClient(_ip);
            if (client == null)
            {
                return new ReturnMsg { success = false, message = "隧道机连接失败：" + _ip };
            }
            client.TagsReport += OnTagsReport;
            _rfidClient = client;
            return new ReturnMsg { success = true, data = client.Title };
        }

        public void LoadTempData(TaskClass tc)
        {
            Global.ScanNumber = DbUtils.Database.SetLength(DbUtils.norrarelRfidlistKey());
            SendScanList();
        }

        public ReturnMsg SetHeapList(int scanType)
        {
            return new ReturnMsg { success = true, data = RfidHelper.LoadHeapList(scanType) };
        }

        public void SetDqsb(string log)
        {
            SocketService.SendDQSBLog(log);
        }

        public void SetIp(string ip)
        {
            _ip = ip;
            SocketService.SendIp(ip);
        }

        public ReturnMsg AbandonScanData()
        {
            // Own unuploaded scans are marked deleted. Heap rows taken into this task are released
            // by clearing Column_1.
            DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set del=1 where taskId=@taskId AND del=0 AND upLoaded IS NULL",
                new MySqlParameter("@taskId", TaskId));
            DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set Column_1='' where Column_1=@taskId AND upLoaded IS NULL",
                new MySqlParameter("@taskId", TaskId));
            ClearTaskSets();
            SocketService.ClearScanItems();
            return new ReturnMsg { success = true };
        }

        public void SetReadMode(MyReadMode readMode)
        {
            _readMode = readMode;
        }

        public ReturnMsg AddHeapDataToTask(string[] heapNames)
        {
            foreach (var heap in heapNames)
            {
                var rfids = DbUtils.GetRfidListByName(heap, TaskId);
                var values = rfids.Select(f => (RedisValue)f).ToArray();
                DbUtils.Database.SetAdd(DbUtils.norrarelRfidlistKey(), values);
                // The heap's list is rebuilt rather than appended, so adding the same heap twice
                // does not duplicate its entries.
                DbUtils.Database.KeyDelete(DbUtils.useHeapListKey + ":" + heap);
                DbUtils.Database.ListRightPush(DbUtils.useHeapListKey + ":" + heap, values);
                // The name is recorded so that ClearTaskSets and ResetHeapFromTask can find the
                // heap's list.
                DbUtils.Database.SetAdd(DbUtils.useHeapListKey, heap);
            }
            Global.ScanNumber = DbUtils.Database.SetLength(DbUtils.norrarelRfidlistKey());
            SendScanList();
            return new ReturnMsg { success = true };
        }

        public void ResetHeapFromTask(string[] heapNames)
        {
            foreach (var heap in heapNames)
            {
                // Only the tags recorded when the heap was added are taken out of the task set.
                var values = DbUtils.Database.ListRange(DbUtils.useHeapListKey + ":" + heap);
                DbUtils.Database.SetRemove(DbUtils.norrarelRfidlistKey(), values);
                DbUtils.Database.KeyDelete(DbUtils.useHeapListKey + ":" + heap);
                DbUtils.Database.SetRemove(DbUtils.useHeapListKey, heap);
                DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set Column_1='' where Column_8=@heapName AND Column_1=@taskId",
                    new MySqlParameter("@heapName", heap), new MySqlParameter("@taskId", TaskId));
            }
            Global.ScanNumber = DbUtils.Database.SetLength(DbUtils.norrarelRfidlistKey());
            SendScanList();
        }

        /// <summary>供应商或维修工厂写到本任务的数据上（上传时的 supplierOrRepairSiteCode/Name）</summary>
        private void SetSupplierOrRepairFactory(Vo.LabelValue value)
        {
            // A null selection writes empty strings, which clears the supplier or factory on the
            // pending rows.
            DbScan.InsScan.ExecuteNonquery("update tab_rfidscan set Column_8=@code, Column_9=@name where taskId=@taskId AND del=0 AND upLoaded IS NULL",
                new MySqlParameter("@code", value?.Value ?? ""), new MySqlParameter("@name", value?.Label ?? ""), new MySqlParameter("@taskId", TaskId));
        }

        public void AfterSelectSupplier()
        {
            SetSupplierOrRepairFactory(Global.SelectedSupplier);
        }

        public void AfterSelectRepairFactory()
        {
            SetSupplierOrRepairFactory(Global.SelectedRepairFactory);
        }

        public string ValidateSupplierOrRepairFactory(bool pending)
        {
            // The pending check comes first, so a wait message wins over missing selections. Null
            // means the check passed.
            if (pending)
            {
                return "正在设置供应商或维修工厂，请稍后";
            }
            if (Global.TaskSelect.IsNewPackageIn && Global.SelectedSupplier == null)
            {
                return "请选择供应商！";
            }
            if (Global.TaskSelect.IsRepairIn && Global.SelectedRepairFactory == null)
            {
                return "请选择维修工厂！";
            }
            return null;
        }
    }
}
