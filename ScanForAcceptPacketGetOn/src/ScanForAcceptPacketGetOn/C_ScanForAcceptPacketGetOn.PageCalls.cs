/*
 * Exposes the methods that the page's JavaScript calls through CefSharp for this partial class.
 * The regist_ methods store JavaScript callbacks in callbackdic under fixed keys, and the rest of
 * the code reads them back from there to push device state, messages and form data. The lookup
 * methods fill a Code_Check_Input with the device MAC and a query type and send it through the
 * HTTP transport. They answer through the caller's own callback on success or through the
 * "errormsgcallback" entry on failure. The paged list loaders hand the server's raw result string
 * straight back. A page must register its callbacks first, because the lookups find them by key in
 * callbackdic.
 */
using System;
using CefSharp;
using HttpTransport;
using BizEntity;
using LannoZo;
using System.Windows.Forms;
using Global;
using Newtonsoft.Json.Linq;
using common;
using NorrarelControl;
using System.Drawing;

namespace ScanForAcceptPacketGetOn
{
    public partial class C_ScanForAcceptPacketGetOn
    {

        #region js 调用的方法
        // 注册硬件状态
        public void regist_getdevicestate(IJavascriptCallback callback)
        {
            // Assigning by key replaces any callback stored earlier under the same name, so the
            // last registration wins.
            callbackdic["getdevicestatecallback"] = callback;

            // State is pushed right after registration only when a camera list already exists;
            // otherwise nothing is sent here.
            if (CAMERA_STATE.cameraState.camList != null)
            {
                RefreshState(CAMERA_STATE);
            }
            return;
        }

        // 注册表单数据
        public void regist_updateformdata(IJavascriptCallback callback)
        {
            callbackdic["scanareacallback"] = callback;
        }

        // 注册提示信息	
        public void regist_errormsgcallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgcallback"] = callback;
        }

        // 注册	
        public void regist_datahistorycallback(IJavascriptCallback callback)
        {
            callbackdic["datahistorycallback"] = callback;
        }
        public void regist_sendformdata(IJavascriptCallback callback)
        {
            callbackdic["sendformdata"] = callback;
        }
        public void regist_errormsgshowcallback(IJavascriptCallback callback)
        {
            callbackdic["errormsgshowcallback"] = callback;
        }
        public void regist_successmsgshowcallback(IJavascriptCallback callback)
        {
            callbackdic["successmsgshowcallback"] = callback;
        }

    


        /// <summary>
        /// Looks up a sending customer with queryType "3" and the upper-cased input. On success the
        /// callback gets "customerId|customerName", for example "C01|Shop", and on failure only the
        /// error callback is told.
        /// </summary>
        public void getsendcustomernum(string sendcustomernum, IJavascriptCallback callback)
        {

            Code_Check_Input code_check_input = new HttpTransport.Code_Check_Input();
            Check_CustomerNum getsendcustom_data = new Check_CustomerNum();

            code_check_input.devMac = m_strMac;
            code_check_input.devType = "0";
            string res = sendcustomernum.ToUpper();
            code_check_input.body.queryValue = res;
            code_check_input.body.queryType = "3";
            code_check_input.body.viewType = "1";
            code_check_input.body.extend1 = "";
            code_check_input.body.extend2 = "";
            code_check_input.body.extend3 = "";
            String result = "";
            result = myHttpTransport.CheckSendCustomerNum(code_check_input, ref getsendcustom_data);
            // 错误信息提示
            if (result != "OK")
            {
                // A failed check with a null respMessage is reported as the server being offline.
                // Any other failure shows the server's message and logs the result code.
                if (getsendcustom_data.respMessage == null)
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync("服务器掉线");
                    LogHelper.WriteLog("【揽发合一】:服务器掉线");
                    return;
                }
                callbackdic["errormsgcallback"]?.ExecuteAsync(getsendcustom_data.respMessage);
                LogHelper.WriteLog("【揽发合一】:" + result);
                return;
            }
            string data = getsendcustom_data.data.busiData.customerId + "|" + getsendcustom_data.data.busiData.customerName;
            callback?.ExecuteAsync(data);
        }
        /**
         *获取收派员列表
         */
        public void loadpdauser(int pageSize, int current, string filter, IJavascriptCallback callback)
        {
            // Each call creates its own MyHttpTransport instead of using the shared
            // myHttpTransport. The filter is trimmed, so a null filter throws here. A null result
            // means the callback is never invoked. The same pattern repeats in loadorgcode and
            // loadlinedata.
            MyHttpTransport myhttp = new MyHttpTransport();
            String result = myhttp.GetPdaUserListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                // The try only guards handing the string to the page, and failures are logged
                // rather than rethrown.
                try
                {
                    callback?.ExecuteAsync(result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("【揽发合一】获取收派员失败：" + ex);
                }
            }
        }
        /***
         * 加载目的网点列表
         */
        public void loadorgcode(int pageSize, int current, string filter, IJavascriptCallback callback)
        {
            MyHttpTransport myhttp = new MyHttpTransport();
            String result = myhttp.GetOrgCodeListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                try
                {
                    callback?.ExecuteAsync(result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("【揽发合一】获取目的网点：" + ex);
                }
            }
        }
        /***
       * 加载线路列表
       */
        public void loadlinedata(int pageSize, int current, string filter, IJavascriptCallback callback)
        {
            MyHttpTransport myhttp = new MyHttpTransport();
            String result = myhttp.GetLineListByPage(pageSize, current, filter.Trim());
            if (result != null)
            {
                try
                {
                    callback?.ExecuteAsync(result);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("【揽发合一】:获取线路：" + ex);
                }
            }
        }
        public void getNextOrg(string id,string content, IJavascriptCallback callback, IJavascriptCallback callback2)
        {
            try
            {
               
                // An empty id ends the call silently, with no message to the page.
                if (string.IsNullOrEmpty(id))
                    return;
                Code_Check_Input code_check_input = new HttpTransport.Code_Check_Input();
                Code_Check_Return_Data code_check_return_data = new HttpTransport.Code_Check_Return_Data();

                code_check_input.devMac = m_strMac;
                code_check_input.devType = "0";
                code_check_input.body.queryValue = id.ToUpper();
                code_check_input.body.queryType = "0";
                code_check_input.body.viewType = "1";
                code_check_input.body.extend1 = "";
                code_check_input.body.extend2 = "";
                code_check_input.body.extend3 = "";
                String result = "";
                // The format check runs before any request, so an illegal number never reaches the
                // server.
                if (!NativeCheck(id))
                {
                    callbackdic["errormsgcallback"]?.ExecuteAsync("输入号码非法");
                    return;
                }
                // The error callback receives respMessage right after this call, whatever the
                // outcome. On failure it is sent again below, and an empty message first produces
                // the offline text.
                result = myHttpTransport.CheckCode(code_check_input, ref code_check_return_data);
                //所有错误信息提示
                callbackdic["errormsgcallback"]?.ExecuteAsync(code_check_return_data.respMessage);
                if (result != "OK")
                {
                    if (code_check_return_data.respMessage == "")
                    {
                        callbackdic["errormsgcallback"]?.ExecuteAsync("服务器掉线");
                    }
                    callbackdic["errormsgcallback"]?.ExecuteAsync(code_check_return_data.respMessage);

                }
                else
                {
                    // Together with the inner test, only queryNoType "CODE0021" goes on to the
                    // line lookups. The three excluded codes and any other type end without
                    // calling callback.
                    if (!((code_check_return_data.data.queryNoType == "CODE0004") || (code_check_return_data.data.queryNoType == "CODE0007") || (code_check_return_data.data.queryNoType == "CODE0010")))
                    {
                        if (code_check_return_data.data.queryNoType == "CODE0021")
                        {
                            // The line detail is fetched by id, then the same input is resent with
                            // queryType "1" to ask for the line's frequencies.
                            string lineDetail = myHttpTransport.GetLineDetail(id);
                            LineFrequencys_Return_Data lineFrequencies = new HttpTransport.LineFrequencys_Return_Data();
                            code_check_input.body.queryType = "1";
                            String frequencyResult = myHttpTransport.ChecklineFrequencys(code_check_input, ref lineFrequencies);
                            //所有错误信息提示
                            callbackdic["errormsgcallback"]?.ExecuteAsync(code_check_return_data.respMessage);
                            if (frequencyResult != "OK")
                            {                                
                                callbackdic["errormsgcallback"]?.ExecuteAsync(lineFrequencies.respMessage);
                                LogHelper.WriteLog("【揽发合一】:" + frequencyResult);                                
                            }
                            else
                            {
                                // The page receives the line detail together with the next
                                // organisation's code and name taken from the frequency response.
                                callback?.ExecuteAsync(new nextorgresponsemodel { result = lineDetail, nextOrgCode = lineFrequencies.data.nextOrgCode, nextOrgName= lineFrequencies.data.nextOrgCodeName });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including missing data in a response, is only logged, and the
                // page gets no callback.
                LogHelper.WriteLog("【揽发合一】获取下一网点：" + ex);
            }
            
                       
        }

        //send the data form
        public void sendformdataaction(Object scanobject)
        {
            // Keeps the scan object the page sends in SCANOBJECT, replacing the previous one.
            SCANOBJECT = scanobject;
        }

        #endregion

        #region javascript执行代码
        /// <summary>
        /// Hands the image to WebUtils, which sets it on norrarelWebView.
        /// </summary>
        public void showcaptureimage(Image image)
        {
            WebUtils.SetNorrarelImage(norrarelWebView, image);
        }

        #endregion

    }
}
