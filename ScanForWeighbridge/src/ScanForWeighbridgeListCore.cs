/*
 * Serves a browser-hosted weighbridge list page: the page registers JavaScript callbacks, then
 * calls in to query weighing records, suggest license plates or print a ticket. A weighing query
 * widens the date range to whole days, sends it through HttpFacade, maps the reply to
 * WeighbridgeEntity objects with display texts, and pushes them to the history callback instead of
 * returning them. Plate lookup returns its result as a JSON string. Callbacks live in this
 * instance's callbackdic, so regist_datahistorycallback must run before QueryWeightRecord for
 * results to reach the page.
 */
using CefSharp;
using Global;
using HttpTransport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PostSharp.Patterns.Diagnostics;
using System.Collections.Generic;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;
using LannoZo;
using System;
using common;
using System.Windows.Forms;

namespace ScanForWeighbridge
{
    public class ScanForWeighbridgeListCore
    {
        /// <summary>回调函数</summary>
        private CallbackDictionary callbackdic;

        public ScanForWeighbridgeListCore()
        {
            callbackdic = new CallbackDictionary();
        }

        /// <summary>窗体消息</summary>
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }
        /// <summary>窗体历史数据</summary>
        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }

        /// <summary>打印触发</summary>
        public void PrintRecord(WeighbridgeEntity Object)
        {
            try
            {
                // The ticket is printed by PrintTicket's constructor, so the instance is not kept.
                PrintTicket printTicket = new PrintTicket(Object);
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only its message.
                LogHelper.WriteLog("打印失败:" + ex.ToString());
                MessageBox.Show("打印失败, 错误信息:" + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>查询称重数据</summary>
        public bool QueryWeightRecord(inputDataModel_WeighbridgeList Object)
        {
            LogHelper.WriteLog("地磅称重列表查询开始：" + Object.input_ScanCode);
            try
            {
                // Both ends are widened to whole days (start at 00:00:00, end at 23:59:59), so the
                // end date is inclusive; they are written back into Object because
                // GetWeightHistoryRequest reads the range from there.
                var startTime = Object.input_DateRange[0].ToDate().ToString("yyyy-MM-dd 00:00:00");
                var endTime = Object.input_DateRange[1].ToDate().ToString("yyyy-MM-dd 23:59:59");
                Object.input_DateRange[0] = startTime;
                Object.input_DateRange[1] = endTime;

                BaseRequest<WeightHistoryRequest> requestData = GetWeightHistoryRequest(Object);

                BaseResponse<List<WeightHistoryResponse>> result = new HttpFacade().WeightHistory(requestData);
                if (result == null || !result.isSuccess)
                {
                    // With a null result the null-conditional operators leave the message and code
                    // blank; the callback is not invoked on this path.
                    MessageBox.Show("查询失败, 错误信息:" + result?.respMessage + "，错误代码：" + result?.respcode, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // When the server returns no rows, weighbridge stays null and the callback
                // receives null rather than an empty list.
                List<WeighbridgeEntity> weighbridge = null;
                if (result.data != null && result.data.Count > 0)
                {
                    weighbridge = DataConvertHelper.Map<List<WeighbridgeEntity>>(result.data);

                    weighbridge.ForEach(t =>
                    {
                        // Turns the numeric in/out and status codes into readable text for
                        // display.
                        t.ioStatusText = WeighbridgeBLL.GetIoStatusText(t.ioStatus);
                        t.statusText = WeighbridgeBLL.GetStatusText(t.status);
                    });

                }
                //回调
                callbackdic["datahistorycallback"]?.ExecuteAsync(new object[] { weighbridge });
                LogHelper.WriteLog("地磅称重列表查询结束:" + Object.input_ScanCode);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a range with fewer than two entries or a failed date
                // parse, is only logged here, with no message box.
                LogHelper.WriteLog("地磅称重列表：" + ex);
                return false;
            }
        }

        /// <summary>查询称重--转发数据</summary>
        private BaseRequest<WeightHistoryRequest> GetWeightHistoryRequest(inputDataModel_WeighbridgeList Object)
        {
            // The dates in body are the normalized strings written back by QueryWeightRecord.
            BaseRequest<WeightHistoryRequest> request = new BaseRequest<WeightHistoryRequest>
            {
                devMac = GlobalConfig.LocalMac,
                devType = "0",
                body = new WeightHistoryRequest
                {
                    carNumber = Object.input_LicensePlateNumber,
                    containerNo = Object.input_CarLabel,
                    weighingTimeEnd = Object.input_DateRange[1],
                    weighingTimeStart = Object.input_DateRange[0]
                }
            };
            return request;
        }

        /// <summary>车牌号</summary>
        public string QueryCP(string CP)
        {
            try
            {
                List<string> records = new List<string>();

                // Builds a generic table query: up to 5 plate numbers from t_exp_vehicle
                // containing CP. Single quotes are doubled so an apostrophe stays inside the LIKE
                // literal, and a null CP becomes an empty pattern that matches any plate.
                var requestData = new BaseRequest<BaseDataQueryRequest>()
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = "0",
                    body = new BaseDataQueryRequest()
                    {
                        dbType = "1",
                        columns = "VEHICLE_PLATE_NO",
                        tableName = "t_exp_vehicle",
                        condition = "VEHICLE_PLATE_NO like '%"+ (CP ?? "").Replace("'", "''") + "%'",
                        descs = "",
                        ascs = "",
                        current = "",
                        size = "5",
                    }
                };

                var result = new HttpFacade().BaseDataQuery(requestData);
                // A failed query is only logged, and the method goes on to return an empty CPList.
                if (!result.isSuccess)
                {
                    LogHelper.WriteLog("查询失败" + result.respMessage);
                }
                else
                {
                    JObject jsonObject1 = (JObject)result.data.busiData;
                    // The records are rendered to text and stripped of line breaks before being
                    // parsed again as an array.
                    var list = JArray.Parse(CleanString(jsonObject1["records"].ToString()));
                    foreach (JObject jsonObject in list)
                    {
                        // Rows without the plate column are skipped.
                        if (jsonObject.Property("VEHICLE_PLATE_NO") != null)
                        {
                            records.Add(jsonObject["VEHICLE_PLATE_NO"].ToString());
                        }
                    }
                }
             
                // The original query is echoed back so the page can match the reply to the text it
                // asked about.
                return JsonConvert.SerializeObject(new QueryCPResponse { CPList = records, query= CP });
            }
            catch (ArgumentOutOfRangeException ex)
            {
                LogHelper.WriteLog(ex.ToString());
                return JsonConvert.SerializeObject(new QueryCPResponse { CPList = new List<string>(), query= CP });
            }
        }

        private string CleanString(string newStr)
        {
            return newStr.Replace("\n", "").Replace("\r", "");
        }
    }
}
