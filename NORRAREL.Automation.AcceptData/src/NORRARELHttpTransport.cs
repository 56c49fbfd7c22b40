using common;
using Newtonsoft.Json;
using NORRAREL.Automation.AcceptData.Model;
using System;
using System.Collections.Generic;

namespace NORRAREL.Automation.AcceptData
{
    /// <summary>
    /// 条码校验：向业务网关（SettingDoc_New.xml 的 ServerConfig）查询条码是否存在及其类型
    /// </summary>
    public static class NORRARELHttpTransport
    {
        private const string QueryPath = "/Norrarel_BusiGateway/client/query/query";

        /// <summary>
        /// 逐个校验条码，返回第一个不通过的结果，全部通过时返回第一个条码的结果
        /// </summary>
        /// <param name="codes">条码</param>
        /// <param name="opCode">操作码</param>
        /// <param name="carSignNo">车签号</param>
        /// <param name="isEntryCheck">录入检校（否则为扫描检校）</param>
        public static CheckResult CheckCodesAndType(string[] codes, string opCode = null, string carSignNo = null, bool isEntryCheck = true)
        {
            CheckResult first = null;
            foreach (var code in codes)
            {
                var result = CheckCodeAndType(code, opCode, carSignNo, isEntryCheck);
                // Checking stops at the first code that does not get 200, so later codes are never
                // queried.
                if (result.ResultCode != "200")
                {
                    return result;
                }
                // Only the first passing result is kept, and later passing results are discarded.
                first = first ?? result;
            }
            // An empty codes array queries nothing, so the result is a 404 with "无条码" rather than
            // null.
            return first ?? new CheckResult { ResultCode = "404", Type = "", Info = "无条码" };
        }

        /// <summary>
        /// 校验条码，结果以 结果码 → 信息 给出
        /// </summary>
        public static Dictionary<string, string> CheckCodes(string[] codes)
        {
            var result = CheckCodesAndType(codes);
            // The dictionary always holds exactly one entry: the code of the combined result.
            return new Dictionary<string, string> { { result.ResultCode, result.Info } };
        }

        private static CheckResult CheckCodeAndType(string code, string opCode, string carSignNo, bool isEntryCheck)
        {
            var server = ToolsSystemConfig.GetConfig().ServerConfig;
            string url = server.ServerState == 1
                ? "http://" + server.ServerIP + ":" + server.ServerPort + QueryPath
                : "http://" + server.ServerBackIP + ":" + server.ServerBackPort + QueryPath;
            var request = new
            {
                devMac = GlobalData.LocalMac,
                devType = "0",
                body = new
                {
                    queryValue = code,
                    queryType = "0",
                    viewType = isEntryCheck ? "0" : "1",
                    extend1 = opCode ?? "",
                    extend2 = carSignNo ?? "",
                    extend3 = ""
                }
            };
            try
            {
                var response = HttpHelper.HttpPost<CodeCheckData>(url, JsonConvert.SerializeObject(request), 10000);
                // "-999" is checked before isSuccess so that it reports as 500, not 404.
                if (response.respcode == "-999")
                {
                    return new CheckResult { ResultCode = "500", Type = "", Info = response.respMessage };
                }
                if (!response.isSuccess || response.data == null)
                {
                    return new CheckResult { ResultCode = "404", Type = "", Info = response.respMessage };
                }
                // On success, Info holds queryNo rather than a message, and Type holds
                // queryNoType.
                return new CheckResult { ResultCode = "200", Type = response.data.queryNoType, Info = response.data.queryNo };
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("条码校验失败：" + code + " " + ex.Message);
                // Exceptions also map to 500, the same code as "-999". Callers cannot tell the two
                // apart by code, only by Info.
                return new CheckResult { ResultCode = "500", Type = "", Info = ex.Message };
            }
        }
    }
}
