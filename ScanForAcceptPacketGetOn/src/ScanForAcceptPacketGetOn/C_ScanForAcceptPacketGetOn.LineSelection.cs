/*
 * Handles a line code entered on the panel. It runs a local check, asks the server to classify the
 * code, and for one code type loads the line's next organizations and its frequency data into the
 * shared SCANOBJECT map. Messages go to the page through the "errormsgcallback" entry of
 * callbackdic, and exceptions are only logged. The scan-code field is cleared only when no server
 * call reported a failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Media;

using Global;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using HttpTransport;
using System.Net.NetworkInformation;
using NORRAREL.Automation.Business;
using System.Web;
using LannoZo;
using CefSharp;
using MyTcpSocket;
using common;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {
        /// <summary>
        /// bpass starts true and is set false only when CheckCode or ChecklineFrequencys returns
        /// something other than "OK".
        /// </summary>
        private void panel_line_ValueChanged(String id, string content)
        {
            try
            {
                // 为空返回
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }
                bool bpass = true;
                Code_Check_Input inputinfo = new Code_Check_Input();
                Code_Check_Return_Data returninfo = new Code_Check_Return_Data();

                inputinfo.devMac = m_strMac;
                inputinfo.devType = "0";
                // The code is upper-cased before it is sent, so "ab12" is queried as "AB12". The
                // same input object is reused later with queryType changed.
                inputinfo.body.queryValue = id.ToUpper();
                inputinfo.body.queryType = "0";
                inputinfo.body.viewType = "1";
                inputinfo.body.extend1 = "";
                inputinfo.body.extend2 = "";
                inputinfo.body.extend3 = "";

                string retcode = "";


                // 校验
                if (!NativeCheck(id))
                {
                    // If the local check fails, the method returns early and the scan-code field
                    // keeps its value.
                    return;
                }

                //线路校验
                retcode = myHttpTransport.CheckCode(inputinfo, ref returninfo);
                // This sends the response message before retcode is checked, so the callback gets
                // it on success as well.
                callbackdic["errormsgcallback"]?.ExecuteAsync(returninfo.respMessage);
                if (retcode != "OK")
                {
                    bpass = false;
                    callbackdic["errormsgcallback"]?.ExecuteAsync(returninfo.respMessage);

                    // On a failed check with an empty message, a fixed offline text is sent
                    // instead.
                    if (returninfo.respMessage == "")
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync("服务器掉线");
                    }
                }
                else
                {
                    //排除线路
                    if (returninfo.data.queryNoType != "CODE0004" && returninfo.data.queryNoType != "CODE0007"
                        && returninfo.data.queryNoType != "CODE0010")
                    {
                        // Only CODE0021 leads to more server calls. CODE0004, CODE0007, CODE0010
                        // and any other type skip them, and bpass stays true.
                        if(returninfo.data.queryNoType == "CODE0021")
                        {
                            string busidatamsg = myHttpTransport.GetLineDetail(id);

                            //下级机构
                            if (busidatamsg != null)
                            {
                                // Any parse or shape error is swallowed here, and options_NextOrg
                                // then keeps its previous value.
                                try
                                {
                                    //考虑到原有代码调用options_NextOrg的参数为ObjectArray，暂时设计为2点元素的数组
                                    var jarray = (((JObject)JsonConvert.DeserializeObject(busidatamsg))["data"]["busiDataArray"]) as JArray;
                                    List<List<KeyValuePair<string, string>>> bjarray = new List<List<KeyValuePair<string, string>>>();
                                    // Each busiDataArray entry becomes a two-pair list. For
                                    // example, {endOrgCode:"A1", endOrgName:"East"} gives
                                    // [("label","A1"),("value","East")].
                                    foreach (var valuee in jarray)
                                    {
                                        List<KeyValuePair<string, string>> bjarray_a = new List<KeyValuePair<string, string>>();
                                        bjarray_a.Add(new KeyValuePair<string, string>("label",
                                             valuee["endOrgCode"].Value<string>()));
                                        bjarray_a.Add(new KeyValuePair<string, string>("value",
                                         valuee["endOrgName"].Value<string>()));


                                        bjarray.Add(bjarray_a);
                                    }

                                    SCANOBJECT["options_NextOrg"] = bjarray;
                                }
                                catch
                                {

                                }
                            }

                            LineFrequencys_Return_Data LineFrequencys_returninfo = new LineFrequencys_Return_Data();
                            // The same inputinfo is sent again with queryType "1", so devMac and
                            // queryValue match the first check.
                            inputinfo.body.queryType = "1";
                            string frequencyRetcode = myHttpTransport.ChecklineFrequencys(inputinfo, ref LineFrequencys_returninfo);
                            // This passes the first check's message, not a message from the
                            // frequency response.
                            callbackdic["errormsgcallback"]?.ExecuteAsync(returninfo.respMessage);
                            if (frequencyRetcode != "OK")
                            {
                                bpass = false;
                                callbackdic["errormsgcallback"]?.ExecuteAsync( returninfo.respMessage);
                                LogHelper.WriteLog("ScnForGetOn:" + frequencyRetcode, "");
                            }
                            // 上级线路
                            else
                            {
                                // The "Now" fields hold a "code|name" pair, while the plain fields
                                // hold a single part. For example, nextOrgCode "100" and name
                                // "Hub" give "100|Hub" and "Hub".
                                SCANOBJECT["input_NextOrgNow"] = LineFrequencys_returninfo.data.nextOrgCode + "|" + LineFrequencys_returninfo.data.nextOrgCodeName;
                                SCANOBJECT["input_NextOrg"] = LineFrequencys_returninfo.data.nextOrgCodeName;
                                //显示路由
                                SCANOBJECT["input_PanelLineNow"] = LineFrequencys_returninfo.data.queryNo + "|" + LineFrequencys_returninfo.data.extend1;
                                SCANOBJECT["input_PanelLine"] = LineFrequencys_returninfo.data.queryNo;
                            }
                        }
                    }
                }

                // A non-CODE0021 result also reaches this point with bpass true, so its scan code
                // is cleared too.
                if (bpass)
                {
                    // 清空扫描条码
                    SCANOBJECT["input_scancode"] = "";
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller sees no error.
                LogHelper.WriteLog("选择线路：" + ex, "");
            }
        }

    }
}
