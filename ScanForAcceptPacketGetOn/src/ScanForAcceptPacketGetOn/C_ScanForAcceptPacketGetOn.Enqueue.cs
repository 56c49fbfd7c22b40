/*
 * Records one scanned package: it turns the package data into a model, queues a check item
 * carrying the upload request and callback, lists the model, plays a sound and advances running
 * totals. Totals and cleared inputs go into SCANOBJECT, whose checked_ flags decide which entered
 * values stay for the next scan, and the scan-area callback is then handed SCANOBJECT.
 */
using BizEntity;
using common;
using Global;
using MyTcpSocket.FxCore.SocketObject;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Threading;
using ScanForAcceptPacketGetOn.PropertyChanged;
using System;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HardWareModel;
using NORRAREL.Automation.Model.HttpModel;
using System.Diagnostics.Contracts;
using Newtonsoft.Json;
using NORRAREL.Automation.Model.UnDelievModel;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.Model.NLS;
using NORRAREL.Automation.Business.HardWare;
using System.Net.Sockets;
using AlteFen;
using MotorDriver.BLL;

namespace ScanForAcceptPacketGetOn
{
    partial class C_ScanForAcceptPacketGetOn
    {


        /// <summary>
        /// 扫描入队
        /// </summary>
        /// <param name="stPackageData"></param>
        private void FacadeEnqueue(Package_Data stPackageData)
        {
            QueueAcceptPacketAndGetOnEntity model = SetPackageQueueModel(stPackageData, false);

            // Each item gets a fresh GUID Id, so rescanning one waybill yields distinct items
            // sharing a WaybillNo; grid number and daTouBi are taken as they stand at scan time.
            var checkQueueModel = new ExpWayBillCheckQueueEntity()
            {
                CallBack = DataUploadCallBack,
                Request = GetDataUploadRequest(model),
                Id = Guid.NewGuid().ToString(),
                WaybillNo = model.code,
                devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                latticeNo = currentGeKou,
                destOrgCode = model.strDestOrgCode,
                sourceOrgCode = "",
                OpCode = OpCodeEnum.OWL_CODE_310131,
                daTouBi=currentDaTouBi
            };

            //记录队列项
            ExpWayBillCheckBLL.EnqueueFacade(checkQueueModel);

            //界面显示
            InsertDataToList(model);

            //语音播报
            PlaySuccessSound();
            //统计重量
            dWholeWeight += double.Parse(model.weight);
            //扫描总件数+1 
            nTotalScanNum++;
            // Counters advance only after enqueueing and display; model.weight must be text
            // double.Parse accepts in the current culture.
            PackageNumInCar++;

            // F uses the culture's default decimal digits, so with two digits a total of 12.5
            // shows as 12.50.
            SCANOBJECT["totalweight"] = string.Format("{0:F}", dWholeWeight);

            SCANOBJECT["totalscancount"] = nTotalScanNum.ToString();

            SCANOBJECT["piecescountincar"] = PackageNumInCar.ToString();

            //记住目的地编码
            if (!SCANOBJECT["checked_DestinationOrgNow"])
            {
                // With the remember box unticked, both the input and its Now copy are blanked.
                SCANOBJECT["input_DestinationOrg"] = "";
                SCANOBJECT["input_DestinationOrgNow"] = "";
            }
            //记住人员
            if (!SCANOBJECT["checked_PersonNow"])
            {
                SCANOBJECT["input_Person"] = "";
                SCANOBJECT["input_PersonNow"] = "";
            }
            //记住客户
            if (!SCANOBJECT["checked_CustomNow"])
            {
                SCANOBJECT["input_Custom"] = "";
                SCANOBJECT["input_CustomNow"] = "";
            }

            //记住称重模块
            if (!SCANOBJECT["checked_putinweight"])
            {
                // Weight resets to "0", not to empty.
                SCANOBJECT["input_putinweight"] = "0";
            }

            // Cleared after every scan, whatever the checkboxes say.
            SCANOBJECT["input_TrueThingCode"] = "";

            // ExecuteAsync is not awaited here, and a null entry skips the call.
            callbackdic["scanareacallback"]?.ExecuteAsync(SCANOBJECT);

        }
        
    }
}
