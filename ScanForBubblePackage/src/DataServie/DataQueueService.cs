/*
 * Creates a QueueService and starts it with QueueServiceBegin on a thread-pool thread through the
 * delegate's BeginInvoke, so the constructor returns without waiting for it; GetMachineInfo looks
 * up machine data by the station's MachineIP.
 */
using BizEntity;
using common;
using Global.Bag;
using Global.Businesss;
using System;
using System.Collections.Concurrent;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using System.Web.Script.Serialization;

namespace ScanForBubblePackage.DataServie
{
    public class DataQueueService
    { 
        public QueueService workqueueService;

        public DataQueueService()
        {

            workqueueService = new QueueService();
            ((Action)(() =>
            {
                workqueueService.QueueServiceBegin();
            })).BeginInvoke(null, null);
        }
  
        /// <summary>
        /// 获取设备信息
        /// </summary>
        public MachineModel GetMachineInfo(StationModel stationModel)
        {              
            return new AutomationBusiness().GetMachineInfoByMachineIP(stationModel.MachineIP);
        }
    }
}
