/*
 * Handles deleting scanned unloading records and sending or receiving car-sign (container)
 * messages for the sort-scan unloading screen. DeleteClickNew picks the cross-belt or regular
 * server delete based on global config. Only when that returns status 0 does it remove the record
 * from DataHistory, lower the scan counter, update the summary and clear the form. Car-sign input,
 * from the page or entered by hand, is reported as a type "8715" object through the action set by
 * SetSendMonitorTcpMessageAction; until that action is set, nothing is sent. Incoming car-sign
 * JObjects become Package_Data passed on to setPackageData.
 */
using BizEntity;
using CefSharp;
using common;
using Global;
using HttpTransport;
using MyTcpSocket;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using NORRAREL.Automation.Model;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;

namespace ScanForOutbound_GetOff
{
    /// <summary>
    /// 分拣扫描卸车
    /// </summary>
    public partial class ScanForOutboundGetOffCore : WebCore
    {
        /// <summary>
        /// 删除历史记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool DeleteClickNew(QueueGetOffEntity model)
        {
            var strRet = string.Empty;
            var nStatus = -1;
            // The global cross-belt flag selects the delete route; both routes get the same
            // "DELETE" operation text.
            if (GlobalCommonConfig.isCrossBelt)
            {
                nStatus = DeleteDataForCrossBelt(model, "DELETE", ref strRet);
            }
            else
            {
                nStatus = DeleteData(model, "DELETE", ref strRet);
            }

            // Status 0 is the only success value; the cross-belt path returns 1 when the server
            // rejects the delete and -1 when it throws.
            if (nStatus == 0)
            {
                DataHistory.Remove(model);
                if (SetDeleteSuccess != null)
                {
                    SetDeleteSuccess.ExecuteAsync();
                }
                ClearData();
                SetErrorMsg("删除成功！");
                common.LogHelper.WriteLog($"ScanGetOff_Delete:Barcode {model.code} is Deleted", "");

                // The guard keeps the running scan total from going below zero when more records
                // are deleted than were counted.
                if (nTotalScanNum > 0)
                {
                    nTotalScanNum--;
                }
                // model.weight must parse as a double at this point, and the record has already
                // been removed from history by then.
                SummaryClose.ExecuteAsync(double.Parse(model.weight), -1);

                // After the first removal, this finds any other history entry with the same Index2
                // and removes only the first one found. For example, with entries A and B both at
                // Index2 3, deleting A also drops B.
                var CloseDetail = DataHistory.FirstOrDefault(x => x.Index2 == model.Index2);
                if (CloseDetail != null)
                {
                    DataHistory.Remove(CloseDetail);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除历史记录--跨带模式
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private int DeleteDataForCrossBelt(QueueGetOffEntity model, string opDetail, ref string strRet)
        {
            // If building or posting the request throws, -1 is returned and strRet keeps the value
            // it had on entry.
            var nStatus = -1;
            try
            {
                var jobj = CrossBeltDataUploadRequest(model, opDetail);
                var serverRet = new HttpFacade().CloudPress(jobj);
                // The cloud reply code "000" means success; any other code maps to status 1, with
                // the server message passed back.
                if (serverRet.code == "000")
                {
                    nStatus = 0;
                    strRet = serverRet?.msg;
                }
                else
                {
                    nStatus = 1;
                    strRet = serverRet?.msg;
                }
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog($"DeleteDataForCrossBelt exception:{ex.ToString()}", "");
            }
            return nStatus;
        }

        /// <summary>
        /// 取消建包
        /// </summary>
        public void CancelClick(string carNumber, int totalCount)
        {
            // Cancelling needs a current car-sign number; without one the user sees an error and
            // no detail request is made.
            if (string.IsNullOrEmpty(GetCarSignNumValue()))
            {
                SetErrorMsg("当前车签号为空");
                return;
            }

            var respData = GetUnLoadDetailData(carNumber, totalCount);

            // A null or empty detail list is only logged; otherwise the rows go to the page
            // asynchronously.
            if (respData == null || respData.Count <= 0)
            {
                common.LogHelper.WriteLog("无异常数据", "");
            }
            else
            {
                InsertDetailDataToList?.ExecuteAsync(respData);
            }
        }

        /// <summary>
        /// 获取卡签件数
        /// </summary>
        public void PacketCodePress(string value)
        {
            // 历史中没有重复的卡签才发起请求
            var canUse = DataHistory.All(x => x.code != value);
            // A code already in DataHistory is never queried again. For example, scanning the same
            // tag twice sends only one request.
            if (canUse)
            {
                QueryRecord(value);
            }
        }

        /// <summary>
        /// 重置长宽高
        /// </summary>
        private void ResetLengthWidthHight()
        {
            // Both input routes are re-enabled together: the length/width/height inputs and manual
            // weight entry.
            SetInputLWHDisable?.ExecuteAsync(true);
            SetPutinWeightEnable(true);
        }

        private string DoWithCarInfoCode(string carCodeInfo)
        {
            string strRet = string.Empty;
            try
            {

                // The lookup sends carCodeInfo as queryValue with fixed queryType "30" and extend1
                // "2"; the reply's extend1 carries the result.
                var data = new JObject
                {
                    { "queryValue", carCodeInfo},
                    { "queryType", "30"},
                    { "viewType", ""},
                    { "extend1", "2" },
                    { "extend2", "" },
                    { "extend3", "" }
                };

                BaseRequest<JObject> request = new BaseRequest<JObject>()
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = data
                };

                var response = new HttpFacade().GetCqNoByCpNo(request);

                // The result is the response data's extend1 value; it is an empty string when that
                // property is absent or when any step throws.
                var tokenSZ = response.data;
                if (tokenSZ.Property("extend1") != null)
                {
                    strRet = tokenSZ.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("DoWithCarInfoCode error" + ex, "");
            }

            return strRet;
        }

        /// <summary>
        /// 处理车签信息
        /// </summary>
        public void ReceiveCardSignMessage(JObject data)
        {
            // 将获取到的车签信息更新,不限定设备类型
            var containerCode = data["containerNo"].ToStringExtens();
            // Messages without a containerNo are ignored, so existing package data is left
            // unchanged.
            if (string.IsNullOrEmpty(containerCode))
            {
                return;
            }

            // Only the code and the local MAC are filled; the other fields stay empty, and the raw
            // message is passed along to setPackageData.
            Package_Data realModel = new Package_Data()
            {
                DataType = string.Empty,
                code = containerCode,
                width = string.Empty,
                height = string.Empty,
                weight = string.Empty,
                mac = Global.GlobalConfig.LocalMac
            };

            setPackageData(realModel, data);
        }

        /// <summary>
        /// 设置发送报文消息事件
        /// </summary>
        public void SetSendMonitorTcpMessageAction(Action<object> action)
        {
            sendMonitorTcpMessageAction = action;
        }

        public void OnCarSignChangedFromJS(string carSign)
        {
            // The manual input is reported first, then the display delegate runs asynchronously
            // through BeginInvoke.
            SendInputCarSignMessage(carSign);
            // 通知UI显示车签信息
            DisplayCarSign?.BeginInvoke(carSign, null, null);
        }

        /// <summary>
        /// 上报人工输入的车签信息
        /// </summary>
        /// <param name="carSign"></param>
        public void SendInputCarSignMessage(string carSign, string cpCode = "")
        {
            // inputType "2" marks manual entry; the logged-in user's code and name go with it.
            var newTcpMessage = new
            {
                type = "8715",
                containerNo = carSign,
                cpCode = cpCode,
                mac = Global.GlobalConfig.LocalMac,
                inputType = "2",
                userCode = m_stLoginReturn.userCode,
                employeeName = m_stLoginReturn.employeeName
            };

            sendMonitorTcpMessageAction?.Invoke(newTcpMessage);
        }

        /// <summary>
        /// 进行车签信息回复操作
        /// </summary>
        public void ReplyCarSignMessageIfNeed(JObject originMessage
            , string result, string carSign = "")
        {
            // With no original message there is nothing to answer, so no reply is sent.
            if (originMessage == null) { return; }

            // A reply uses inputType "1" and echoes txId, containerNo and scheduleDate from the
            // original message; the carSign argument goes in cpCode.
            var newTcpMessage = new
            {
                type = "8715",
                txId = originMessage["txId"],
                containerNo = originMessage["containerNo"],
                mac = Global.GlobalConfig.LocalMac,
                inputType = "1",
                result = result,
                scheduleDate = originMessage["scheduleDate"],
                cpCode = carSign
            };

            sendMonitorTcpMessageAction?.Invoke(newTcpMessage);
        }
    }
}
