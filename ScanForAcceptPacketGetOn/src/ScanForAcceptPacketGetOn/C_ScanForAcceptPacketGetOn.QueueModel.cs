/*
 * Builds an upload-queue record for one scanned package from the package's own measurements plus
 * the operator's current selections on the scan form. Each selection is stored on the form as a
 * "|"-separated string and is parsed on its own. The collector and destination fall back to the
 * last accept-packet response when the form has no usable value. If anything fails while reading
 * the form, the error is logged and the record is still built from the fields filled before the
 * failure.
 */
using System;
using System.Linq;
using BizEntity;
using common;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {
        private QueueAcceptPacketAndGetOnEntity SetPackageQueueModel(Package_Data query, Boolean bIsBagCode = false)
        {
            // The car label is read before the try block, so an exception here is not caught by
            // this method's handler.
            string carLabel = SCANOBJECT["input_CarLabel"];
            string strCustomNow = "";
            string strCustomer_Id = "";//当前客户编码
            string strCustomer_Name = "";//当前客户名称
            string strLine_Code = "";//当前线路编码
            string strLine_Name = "";//当前线路名称
            string strEmployee_Id = "";//当前揽件员编码
            string strEmployee_Name = "";//当前揽件员名称
            string strDestOrg_Id = "";//当前揽件站点编码
            string strDestOrg_Name = "";//当前揽件站点名称
            string strNextOrg_Id = "";//当前下一站点编码
            string strNextOrg_Name = "";//当前下一站点名称
            // Stays "0" when the form has no put-in weight.
            string strPackageWeightName = "0";//当前放入仓位里面的重量
            try
            {
                //获取当前客户
                strCustomNow = SCANOBJECT["input_CustomNow"];
                if (!string.IsNullOrEmpty(strCustomNow) && strCustomNow.Contains("|"))
                {
                    // The customer string is name first, then id, so "Acme|C001" gives id C001 and
                    // name Acme; any further segments are ignored.
                    strCustomer_Id = strCustomNow.Split('|')[1];
                    strCustomer_Name = strCustomNow.Split('|')[0];
                }
                //获取当前线路
                string strLineNow = SCANOBJECT["input_PanelLineNow"]?.ToString();
                if (!string.IsNullOrEmpty(strLineNow) && strLineNow.Contains("|"))
                {
                    string[] stLines = strLineNow.Split('|');
                    strLine_Code = stLines[0];
                    // The line name is the last segment, so "L01|X|North" gives code L01 and name
                    // North; with two segments this is simply index 1.
                    strLine_Name = stLines[stLines.Count() - 1];
                }
                //获取当前揽件员
                string strPersonNow = SCANOBJECT["input_PersonNow"]?.ToString();
                if (!string.IsNullOrEmpty(strPersonNow) && strPersonNow.Contains("|"))
                {
                    string[] stEmps = strPersonNow.Split('|');
                    strEmployee_Id = stEmps[0];
                    // The Contains("|") check guarantees at least two segments, so index 1 is
                    // always present.
                    strEmployee_Name = stEmps[1];
                }
                else
                {
                    // If stAcceptPacketReturnData or its nested data is null, this throws into the
                    // catch below, leaving destination, next station and weight at their defaults.
                    strEmployee_Id = stAcceptPacketReturnData.data.busiData.employeeId;
                    // A null or empty employee name becomes "", but the destination name below is
                    // copied as-is and may stay null.
                    strEmployee_Name = string.IsNullOrEmpty(stAcceptPacketReturnData.data.busiData.employeeName) ? "" : stAcceptPacketReturnData.data.busiData.employeeName;
                }
                //获取当前站点
                string strDestNow = SCANOBJECT["input_DestinationOrgNow"]?.ToString();
                if (!string.IsNullOrEmpty(strDestNow) && strDestNow.Contains("|"))
                {
                    string[] stOrgs = strDestNow.Split('|');
                    strDestOrg_Id = stOrgs[0];
                    strDestOrg_Name = stOrgs[1];
                }
                else
                {
                    strDestOrg_Id = stAcceptPacketReturnData.data.busiData.desOrgCode;
                    strDestOrg_Name = stAcceptPacketReturnData.data.busiData.desOrgName;
                }
                //获取当前下一站点
                string strDestNextOrg = SCANOBJECT["input_NextOrgNow"]?.ToString();
                // There is no fallback for the next station, so without a "|" value both fields
                // stay empty.
                if (!string.IsNullOrEmpty(strDestNextOrg) && strDestNextOrg.Contains("|"))
                {
                    string[] stOrgs = strDestNextOrg.Split('|');
                    strNextOrg_Id = stOrgs[0];
                    strNextOrg_Name = stOrgs[1];
                }

                //获取放入仓位里面的重量
                string strPackageWeight = SCANOBJECT["input_putinweight"]?.ToString();
                if (!string.IsNullOrEmpty(strPackageWeight))
                {
                    strPackageWeightName = strPackageWeight;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the method still returns a record with partly
                // default fields.
                LogHelper.WriteLog("【揽发合一】获取界面数据发生异常" + ex, "");
            }
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds since the Unix epoch;
            // 1970-01-01 00:00:01 UTC is 10,000,000 ticks, which gives 1000.
            var TimeSpan = ((dt.Ticks - new DateTime(1970, 1, 1).Ticks) / 10000);//时间戳
            QueueAcceptPacketAndGetOnEntity queueModel = new QueueAcceptPacketAndGetOnEntity
            {
                CarSignNum = carLabel,
                code = query.code,
                DataType = query.DataType,
                height = query.height == null ? "0" : query.height,
                length = query.length == null ? "0" : query.length,
                mac = query.mac,
                PutinWeight = strPackageWeightName,
                VolumnWeight = 0,
                weight = query.weight,
                width = query.width == null ? "0" : query.width,
                createTime = TimeSpan,
                modifyTime = TimeSpan,
                uploadTime = TimeSpan,
                ScanTime = System.DateTime.Now,
                UploadStateCode = Convert.ToInt32(UploadStateEnum.Wait),//默认等待上传
                strCustomerId = strCustomer_Id,
                strCustomerName = strCustomer_Name,
                LineCode = strLine_Code,
                LineName = strLine_Name,
                strEmployeeId = strEmployee_Id,
                strEmployeeName = strEmployee_Name,
                strDestOrgCode = strDestOrg_Id,
                strDestOrgName = strDestOrg_Name,
                NextOrgCode = strNextOrg_Id,
                NextOrgName = strNextOrg_Name
            };
            return queueModel;
        }
    }
}
