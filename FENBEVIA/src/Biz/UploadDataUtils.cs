/*
 * Builds one upload item per scanned tag and sends the batch, with details of the selected task,
 * through RfidHelper.UploadDataItems. Supplier or repair-site fields are filled only for repair-in
 * or new-package-in tasks. For repair-in scanning, the repair type is read per tag from Redis. The
 * call reports success only when the response status is 0.
 */
using System;
using System.Collections.Generic;
using FENBEVIA.Protocol;
using FENBEVIA.Services;
using FENBEVIA.Vo;
using Entities;
using Newtonsoft.Json.Linq;
using NLog;
using ServiceStack;
using StackExchange.Redis;
using FENBEVIA.View.Vo;

namespace FENBEVIA.Biz
{
    public class UploadDataUtils
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 上传数据
        /// </summary>
        public static ReturnMsg UploadData(List<ScanDataClass> list, dynamic data)
        {
            string xml = data.repairPackageData;
            var isRepair = Global.TaskSelect.IsRepairIn;
            var isNewIn = Global.TaskSelect.IsNewPackageIn;
            List<ScanDataItem> items = new List<ScanDataItem>();
            foreach (ScanDataClass x in list)
            {
                var item = new ScanDataItem
                {
                    tagIfid = x.rfid,
                    scanTime = x.scanTime,
                    // 在任务中是返修入库或者是新单入库
                    supplierOrRepairSiteCode = isRepair || isNewIn ? x.Column_8 : null,

                    supplierOrRepairSiteName = isRepair || isNewIn ? x.Column_9 : null,
                };
                // Global.ScanType decides this lookup, not the selected task, and the hash key is
                // extraDataHash: plus the tag id. A stored value such as "3" is kept as it is;
                // anything else is parsed as JSON and its data member taken, so {"data":"5"} gives
                // "5". A missing field or bad JSON throws inside the try, is logged, and leaves
                // repairType null.
                if (Global.ScanType == ScanTypeItem.RepairIn)
                {
                    // 返修类型
                    RedisValue rt = DbUtils.Database.HashGet(DbUtils.extraDataHashKey + item.tagIfid, DbUtils.repairType);
                    try
                    {
                        if (!System.Text.RegularExpressions.Regex.IsMatch(rt, @"^\d+$"))
                        {
                            rt = JObject.Parse(rt)["data"].ToString();
                        }

                        item.repairType = rt;
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e, $"parse repairType error:{rt}");
                    }
                }

                items.Add(item);
            }


            // When APPLY_ID is 0, both the site code and the apply id are sent as empty strings.
            ApiBaseResponse<object> response = RfidHelper.UploadDataItems(items,
                Global.TaskSelect.APPLY_ID == 0 ? "" : Global.TaskSelect.SITE_CODE,
                Global.TaskSelect.APPLY_ID == 0 ? "" : Global.TaskSelect.APPLY_ID + string.Empty,
                Global.TaskSelect.Scan_Type.ToString(),
                Global.uploadPerson,xml);

            var y = new ReturnMsg()
            {
                success = response.status == 0
            };
            return y;
        }
    }
}
