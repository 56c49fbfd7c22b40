/*
 * Finds local cameras of a requested type, turns them into a JSON list of serial numbers and
 * names, and submits camera applications to a remote service on behalf of the logged-in user.
 * SearchCamera keeps its results in two instance lists that each call rebuilds. CommitApply and
 * ThreeDeviceApply both map the type code to a supplier label and fill a request body from the
 * global login data. They wrap that body in a BaseRequest stamped with the local MAC and device
 * type, and return the service's respMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace CameraApply
{
    /// <summary>
    /// 相机生成核心操作类
    /// 具体实现相机的搜索添加等功能
    /// </summary>
    public class CameraApplyCore : LannoZo.WebCore
    {
        LannoZo.NorrarelWebView webView;
        /// <summary>
        /// Raw device list from the latest search; each SearchCamera call replaces it with the
        /// lookup result.
        /// </summary>
        List<BizEntity.HK_DEVICE_INFO> dEVICE_INFOs = new List<BizEntity.HK_DEVICE_INFO>();
        /// <summary>
        /// Output entries of the latest search; cleared at the start of each call, so results never
        /// accumulate across searches.
        /// </summary>
        List<cameraInfo> cameraInfos = new List<cameraInfo>();
        public CameraApplyCore(LannoZo.NorrarelWebView webView)
        {
            this.webView = webView;
        }
        /// <summary>
        /// 搜索相机
        /// </summary>
        /// <returns></returns>
        public string SearchCamera(string cameraType)
        {
            dEVICE_INFOs.Clear();
            cameraInfos.Clear();
            // The lookup's list replaces the field, so the Clear above only empties the previous
            // list. A null or empty result leaves cameraInfos empty, and the method returns "[]".
            dEVICE_INFOs = DHCarmerManage.ManageCarmer.FindLocalCarmerInfo(cameraType);
            if (dEVICE_INFOs != null && dEVICE_INFOs.Count > 0)
            {
                //排序
                // Output order follows DisplayName, while the entries carry SerialNumber and
                // UserDefinedName, so the page's list is sorted by a field it never receives.
                foreach (var device in dEVICE_INFOs.OrderBy(m => m.DisplayName))
                {
                    // Only the exact string "0" keeps the full serial number.
                    if ("0" == cameraType)
                    {
                        cameraInfos.Add(new cameraInfo() { serialNo = device.SerialNumber, name = device.UserDefinedName });
                    }
                    else
                    {
                        // For any other type code, only the last 15 characters of the serial are
                        // kept, so a 20-character serial yields its characters 5 through 19. A
                        // serial shorter than 15 characters makes Substring throw
                        // ArgumentOutOfRangeException.
                        cameraInfos.Add(new cameraInfo() { serialNo = device.SerialNumber.Substring(device.SerialNumber.Length - 15), name = device.UserDefinedName });
                    }
                    
                }
                
            }
            // Newtonsoft writes each entry with its property names, e.g.
            // [{"serialNo":"...","name":"..."}].
            return Newtonsoft.Json.JsonConvert.SerializeObject(cameraInfos);
        }

        /// <summary>
        /// 提交申请
        /// </summary>
        /// <returns></returns>
        public string CommitApply(string cameraNo, string cameraType, string deviceType)
        {
            try
            {
                // Only the exact string "0" selects the first supplier label; any other value,
                // including null or "1", selects the second.
                if ("0" == cameraType)
                {
                    cameraType = "海康";
                }
                else
                {
                    cameraType = "大华";
                }
                // Only deviceNo, deviceType, the supplier and the login's user and organization
                // fields carry values; the remaining keys are sent as null or empty strings.
                var body = new Newtonsoft.Json.Linq.JObject
                {
                    {"cameraNo01",null },
                    {"cameraNo02",null },
                    {"cameraSupplier",cameraType },
                    {"createUserCode",Global.GlobalConfig.LoginInfoData.userCode },
                    {"createUserName",Global.GlobalConfig.LoginInfoData.userName },
                    {"deviceName","" },
                    {"deviceNo",cameraNo },
                    {"deviceType",deviceType },
                    {"isExsit","" },
                    {"linkmanPhone",null },
                    {"orgCode",Global.GlobalConfig.LoginInfoData.orgCode },
                    {"orgName",Global.GlobalConfig.LoginInfoData.orgName },
                    {"sourceType",null },
                    {"supplierName",null },
                    {"versionNo",null }
                };
                var feq = new NORRAREL.Automation.Model.HttpModel.BaseRequest<Newtonsoft.Json.Linq.JObject>
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = body
                };

                var result = new HttpTransport.HttpFacade().AutoCameraApply(feq);

                return result.respMessage;
            }
            catch (Exception ex)
            {
                // Any exception while building or sending the request is caught and its full text
                // returned in place of a message. Callers receive a string either way and cannot
                // tell failure from success by type alone.
                return ex.ToString();
            }
        }

        /// <summary>
        /// 提交申请
        /// </summary>
        /// <returns></returns>
        public string ThreeDeviceApply(string cameraNo, string cameraType, string deviceType, string contactPerson, string contartMobile, List<string> imageFile)
        {
            // Same mapping as CommitApply: "0" gives the first supplier label, anything else the
            // second.
            if ("0" == cameraType)
            {
                cameraType = "海康";
            }
            else
            {
                cameraType = "大华";
            }

            // Built as a dictionary and converted with JObject.FromObject; the image list becomes
            // a JSON array, or null if imageFile is null.
            Dictionary<string, object> body = new Dictionary<string, object>
                {
                { "serialVersionUID ",3964518041793397485},
                {"contactMobile",contartMobile },
                {"contactPerson",contactPerson },
                {"contactPhone",null },
                {"deviceCategory","1" },
                {"deviceImage",null },
                {"deviceName","" },
                {"deviceNo",cameraNo },
                {"deviceSupplier",cameraType },
                {"deviceType",deviceType },
                {"isExistsList",null },
                {"sourceType",null },
                {"supplierStationCode",Global.GlobalConfig.LoginInfoData.orgCode },
                {"supplierStationName",Global.GlobalConfig.LoginInfoData.orgName },
                {"supplierUserCode",Global.GlobalConfig.LoginInfoData.userCode },
                {"supplierUserName",Global.GlobalConfig.LoginInfoData.userName },
                {"supplyType","1" },
                {"images",imageFile }
            };

            var feq = new NORRAREL.Automation.Model.HttpModel.BaseRequest<Newtonsoft.Json.Linq.JObject>
            {
                devMac = Global.GlobalConfig.LocalMac,
                devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                body = Newtonsoft.Json.Linq.JObject.FromObject(body)
            };

            // Unlike CommitApply, this method has no try block, so exceptions from the request or
            // from reading the global login data reach the caller.
            var result = new HttpTransport.HttpFacade().ThirdPartCameraApply(feq);
            // Failure is only logged. The method still returns respMessage when a result exists,
            // and returns null only when no result came back.
            if (result == null || !result.isSuccess)
                common.LogHelper.WriteLog("第三方相机申请接口返回失败", "");

            return result != null ? result.respMessage : null;
        }

        private static string HardWareType = common.NorrarelCommonConfig.Default.HardWareTypes.ToString();
    }

    /// <summary>
    /// 相机对象
    /// </summary>
    public class cameraInfo
    {
        /// <summary>
        /// 相机序列号
        /// </summary>
        public string serialNo { get; set; }
        /// <summary>
        /// 相机名称
        /// </summary>
        public string name { get; set; }
    }
}
