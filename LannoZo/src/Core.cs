/*
 * Exposes C# objects to the embedded Chromium page and stores the JavaScript callbacks that the
 * page hands back to C#. WebCore keeps callbacks in a dictionary keyed by the lower-cased name,
 * and each subclass looks them up through GetJavascriptCallback when it needs to push data to the
 * page. CameraCore receives waybill print requests from the page, queues them through
 * CameraBLL.EnqueueFacade, and replies with a JSON BaseResponse. CameraInject registers a
 * CameraCore on the web view under the script name "obj_Camera_Core".
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CefSharp;

using NORRAREL.Automation.Business;
using static NORRAREL.Automation.Business.CommonBLL;
using NORRAREL.Automation.Model.BusinessModel;
using NORRAREL.Automation.Model.HttpModel;

namespace LannoZo
{
    /// <summary>
    /// Dictionary variant whose indexer returns null for a missing key instead of throwing, and
    /// ignores an assignment of null so an existing entry stays in place.
    /// </summary>
    public class CallbackDictionary : Dictionary<string, IJavascriptCallback>
    {
        /// <summary>
        /// The indexer is declared with new, so it hides the base one rather than overriding it;
        /// code that holds this object as a Dictionary reference still gets the base behaviour.
        /// </summary>
        public new IJavascriptCallback this[string key]
        {
            get
            {
                if (ContainsKey(key)) return base[key];
                else return null;
            }
            set
            {
                if (value != null)
                {
                    base[key] = value;
                }
            }
        }
    }

    public abstract class WebCore
    {
        /// <summary>
        /// Keys are always lower-cased on the way in and on lookup, so "SendFile" and "sendfile"
        /// name the same callback.
        /// </summary>
        private Dictionary<string, IJavascriptCallback> javascriptCallbacks = new Dictionary<string, IJavascriptCallback>();

        /// <summary>
        ///     向webCore中，填入Javascript回调函数。
        /// </summary>
        /// <param name="key">给回调函数命名，即相当于给IJavascriptCallback对象命名，来自Vue.js代码中。</param>
        /// <param name="callback">回调函数</param>
        public void RegisterJavaScriptCallback(string key, IJavascriptCallback callback)
        {
            // Assigning through the indexer replaces an earlier callback with the same name. A
            // null key throws at ToLower before the dictionary is touched.
            javascriptCallbacks[key.ToLower()] = callback;
        }

        /// <summary>
        ///     取得已经登陆在WebCore中的Javascript回调对象。
        /// </summary>
        /// <param name="key">回调函数的名字。</param>
        /// <returns>回调函数对象IJavascriptCallback。</returns>
        protected IJavascriptCallback GetJavascriptCallback(string key)
        {
            // Returning null for an unknown name lets subclasses call the result with ?., so a
            // push to a page that never registered the callback does nothing.
            if (javascriptCallbacks.ContainsKey(key.ToLower()))
            {
                return javascriptCallbacks[key.ToLower()];
            }
            return null;
        }
    }

    public class CameraCore : WebCore
    {
        /// <summary>
        /// Both enqueue methods report errors in the JSON body and do not throw: respcode "000"
        /// means the entity was queued, and "-999" carries the exception message.
        /// </summary>
        public string CameraBLLEnqueueFacade(string codes, OpCodeEnum opCode, string userName, string nextOrgCode, string opName)
        {
            try
            {
                CameraBLL.EnqueueFacade(new CameraPrintCodeEntity()
                {
                    WayBillNo = codes,
                    OpCodeEnum = opCode,
                    UserName = userName,
                    NextOrgCode = nextOrgCode,
                    OpName = opName
                });

                return JsonConvert.SerializeObject(new BaseResponse<string>
                {
                    respcode = "000",
                    respMessage = "成功",
                    data = null
                });
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(new BaseResponse<string>
                {
                    respcode = "-999",
                    respMessage = "请求出现错误:" + ex.Message,
                    data = null
                });
            }
        }

        public bool CameraBLLEnqueueFacadeV2()
        {
            return true;
        }

        /// <summary>
        /// Takes opCode as an int so the page can pass a plain number. The cast to OpCodeEnum does
        /// not check that the value is defined, so any int is passed through. latticeNo defaults to
        /// an empty string.
        /// </summary>
        public string CameraBLLEnqueueFacadeNew(string codes, int opCode, string userName, string nextOrgCode, string opName, string optTime, string latticeNo = "")
        {
            try
            {
                string b = codes;
                CameraBLL.EnqueueFacade(new CameraPrintCodeEntity()
                {
                    WayBillNo = b,
                    OpCodeEnum = (OpCodeEnum)opCode,
                    UserName = userName,
                    NextOrgCode = nextOrgCode,
                    OpName = opName,
                    OptTime = optTime,
                    LatticeNo = latticeNo
                });

                return JsonConvert.SerializeObject(new BaseResponse<string>
                {
                    respcode = "000",
                    respMessage = "成功",
                    data = null
                });
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(new BaseResponse<string>
                {
                    respcode = "-999",
                    respMessage = "请求出现错误:" + ex.Message,
                    data = null
                });
            }
        }
    }

    public static class CameraInject
    {
        /// <summary>
        /// Creates and binds a new core and returns it, so the host keeps a reference it can later
        /// use to register callbacks or push data.
        /// </summary>
        public static CameraCore BindCameraCore(this NorrarelWebView webView)
        {
            var camera = new CameraCore();
            webView.BindObj("obj_Camera_Core", camera);
            return camera;
        }

        /// <summary>
        /// Binds a core the caller already holds under the same script name, so the page and the
        /// host share that one instance.
        /// </summary>
        public static void BindCameraCore(this NorrarelWebView webView, CameraCore core)
        {
            webView.BindObj("obj_Camera_Core", core);
        }
    }
}
