/*
 * Serves host-side state to the embedded page and switches the Windows input language.
 * GlobalDataCore returns global data, login data and configuration as JSON strings or plain
 * values, and forwards R02T/R02Z code checks to R02TZHelper. Most getters catch their own
 * exceptions and return an empty string or false, so the page gets an empty value instead of an
 * error. The inject helpers register one instance under obj_GlobalData_Core and read it back from
 * the same view by that name.
 */
using BizEntity;
using common;
using CefSharp;
using Global;
using HttpTransport.R02TZService;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LannoZo.InputMethod;

namespace LannoZo
{
    public class GlobalDataCore
    {
        /// <summary>
        /// Win32 message that asks a window to change its input language. Sent with HWND_BROADCAST,
        /// it reaches every top-level window.
        /// </summary>
        private static uint WM_INPUTLANGCHANGEREQUEST = 0x50;
        private static int HWND_BROADCAST = 0xffff;
        private static string en_US = "00000409";//0409表示英文(美国),
        private static string cn_ZH = "00000804";//0804表示汉语(简体，中国大陆)
        /// <summary>
        /// Makes LoadKeyboardLayout activate the layout as well as load it.
        /// </summary>
        private static uint KLF_ACTIVATE = 0x00000001;
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        static extern bool PostMessage(int hhwnd, uint msg, IntPtr wparam, IntPtr lparam);
        [DllImport("user32.dll", EntryPoint = "LoadKeyboardLayout")]
        private static extern IntPtr LoadKeyboardLayout(string pwszKLID, uint Flags);
        //取得全局数据
        public string GetGlobalData()
        {
            // The cast throws, uncaught here, if GlobalData is not a Dictionary<string, object>.
            return JsonConvert.SerializeObject((Dictionary<string, object>)GlobalDataToVue.GlobalData);
        }

        public string GetGlobalData2(params object[] @params)
        {
            // Copies GlobalData into a new dictionary, so adding loginData leaves the shared one
            // untouched. The collection initializer calls Add, so a loginData key that is already
            // present throws. Names are camel-cased here, unlike in GetGlobalData.
            return JsonConvert.SerializeObject(new Dictionary<string, object>((Dictionary<string, object>)GlobalDataToVue.GlobalData)
            {
                { "loginData", GlobalConfig.LoginInfoData }
            }, new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() });
        }
        //取得全局数据
        public string GetLoginData()
        {
            try
            {
                return JsonConvert.SerializeObject(GlobalConfig.LoginInfoData);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string GetSystemConfig()
        {
            try
            {
                var config = ToolsSystemConfig.GetConfig();
                // The mode read from NorrarelSetting replaces whatever the loaded config held;
                // "14" is passed as the third argument to Get.
                config.LiuMianAutoMode = common.NorrarelSetting.Instance.Get("automode", "sixsidescan", "14");
                return JsonConvert.SerializeObject(config);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public bool GetIsNeedLayerSound()
        {
            try
            {
                return ToolsSystemConfig.IsNeedLayerSound;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetNorrarelCommonConfig()
        {
            try
            {
                return JsonConvert.SerializeObject(common.NorrarelCommonConfig.Default);
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string GetLineCodePreFixRules()
        {
            // An empty rule set returns an empty string rather than "[]".
            if (LineCodePrefix.LineCodePreFixCollect.Count > 0)
                return JsonConvert.SerializeObject(LineCodePrefix.LineCodePreFixCollect);
            return "";
        }

        public string GetSchemeId()
        {
            return GlobalCommonConfig.schemeId;
        }

        public bool GetIsCrossBelt()
        {
            return GlobalCommonConfig.isCrossBelt;
        }

        public bool GetTaskExpWayBillCheckStartup()
        {
            return ToolsNorrarelConfig.TaskExpWayBillCheckStartup();
        }

        /// <summary>
        /// 强制切换英语输入法 
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms646284(v=vs.85).aspx
        /// </summary>
        static void ChangeEnglish()
        {
            // Loads the US English layout and broadcasts a language-change request carrying its
            // handle to all top-level windows.
            PostMessage(HWND_BROADCAST, WM_INPUTLANGCHANGEREQUEST,
                IntPtr.Zero, LoadKeyboardLayout(en_US, KLF_ACTIVATE));

        }
        /// <summary>
        /// Cached per instance: the OS version is read only on the first ChangeToEnglish call, and
        /// later calls reuse 1 or -1.
        /// </summary>
        private int isOverWin8 = 0;   //是否是WIN8及以上的系统 0:未判定  1：true  -1:false
        /// <summary>
        /// 切换成英文输入法的调用
        /// </summary>
        /// <param name="Flag">是否强制切换英文</param>
        public void ChangeToEnglish(bool Flag)
        {
            try
            {
                if (isOverWin8 == 0)
                {
                    Version systemVersion = Environment.OSVersion.Version;
                    Version version = new Version("6.2");
                    // Version 6.2 is Windows 8. On 6.1 (Windows 7) the cache becomes -1, and every
                    // call then only writes the closing log line without switching anything.
                    if (systemVersion.CompareTo(version) >= 0)
                    {
                        LogHelper.WriteLog("当前系统是WIN8及以上版本系统。","");
                        isOverWin8 = 1;
                    }
                    else
                    {
                        LogHelper.WriteLog("当前系统不是WIN8及以上版本系统。", "");
                        isOverWin8 = -1;
                    }
                }

                if (isOverWin8 == 1)
                {
                    if (Flag)
                    {
                        ChangeEnglish();
                        LogHelper.WriteLog("强制切换成英语输入法(00000409)", "");
                    }
                    else
                    {//非强制切换，可以用来切换中英文输入法，因为他是模拟ShiftAlt切换
                        KeyPress.button_ShiftAlt();
                        LogHelper.WriteLog("模拟键盘按下ShiftAlt", "");
                    }

                }

                LogHelper.WriteLog("转换语言结束", "");
            }
            catch (Exception e)
            {
                LogHelper.Error("英语转换失败:", e);
            }
        }
        /// <summary>
        /// 是否是R02T
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsR02T(string code)
        {
            // This and the next two methods pass the page's arguments straight to R02TZHelper.
            return R02TZHelper.IsR02T(code);
        }

        public bool IsR02Z(string code)
        {
            return R02TZHelper.IsR02Z(code);
        }

        public void SaveCodeAndIotypeForVue(string code, string ioTypeValue)
        {
            R02TZHelper.SaveCodeAndIotypeToDict(code, ioTypeValue);
        }
    }

    public static class GlobalDataCoreInject
    {
        /// <summary>
        /// Creates and binds a new instance. The overload below binds an existing one under the
        /// same name, and GetGlobalDataCore reads it back by that name.
        /// </summary>
        public static GlobalDataCore BindGlobalDataCore(this NorrarelWebView webView)
        {
            var core = new GlobalDataCore();

            webView.BindObj("obj_GlobalData_Core", core);

            return core;
        }

        public static void BindGlobalDataCore(this NorrarelWebView webView, GlobalDataCore core)
        {
            webView.BindObj("obj_GlobalData_Core", core);
        }

        public static GlobalDataCore GetGlobalDataCore(this NorrarelWebView webView)
        {
            return webView.GetBindObj<GlobalDataCore>("obj_GlobalData_Core");
        }
    }
}
