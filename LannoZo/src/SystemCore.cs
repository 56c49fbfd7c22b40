/*
 * Exposes methods, through its WebCore base, that let the hosted page read and change application
 * state: login data and common configuration as JSON, a mode command string chosen from an INI
 * value, a local clock update and fresh GUIDs. The getters and the clock update catch their own
 * exceptions and return an empty string or false, usually after logging, so they report failure by
 * value. The configuration save has no try block, so its exceptions propagate to the caller.
 */
using CefSharp;
using CefSharp.WinForms;
using Global;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Windows.Forms;
using LannoZo;
using System.Reflection;

using common;

namespace LannoZo
{
    /// <summary>
    /// 描述:提供给html调用系统核心函数的库 
    /// 建立时间: 2019/04/12
    /// 修改时间: 2019/04/12
    /// </summary>
    public class SystemCore: WebCore
    {
        /// <summary>
        /// 获取LoginInfoData的数据源
        /// </summary>
        /// <returns>返回LoginInfoData转录化后的Json数据</returns>
        public string GetLoginData()
        {
            try
            {
                // Serializes whatever GlobalConfig.LoginInfoData holds at call time with Json.NET;
                // a null value yields the text null rather than an empty string.
                return JsonConvert.SerializeObject(GlobalConfig.LoginInfoData);
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("获取LoginData出现异常,原因是:" + ex, "");
                // An empty string, not JSON, signals failure, so a caller must check for it before
                // parsing.
                return "";
            }
        }
        /// <summary>
        /// 获取软件配置
        /// </summary>
        /// <returns></returns>
        public string GetNorrarelCommonConfig()
        {
            try
            {
                // Serializes the shared Default instance, so the page sees the in-memory values,
                // including any applied by SaveNorrarelCommonConfig.
                return JsonConvert.SerializeObject(common.NorrarelCommonConfig.Default);
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("获取YTOCommonConfig出现异常,原因是:" + ex, "");
                return "";
            }
        }
        /// <summary>
        /// 保存软件配置
        /// </summary>
        /// <param name="values"></param>
        public void SaveNorrarelCommonConfig(Dictionary<string, object> values)
        {
            // Only keys matching a public property name of NorrarelCommonConfig are applied;
            // unknown keys are ignored silently.
            var pros = typeof(NorrarelCommonConfig).GetProperties();
            bool isCommon = false;
            foreach (var key in values.Keys)
            {
                // Matching is by exact, case-sensitive property name, so a key someName does not
                // match a property SomeName.
                var pro = pros.FirstOrDefault(p => p.Name == key);
                if (pro != null)
                {
                    // SetValue needs the value's runtime type to fit the property; a mismatch
                    // throws out of this method, leaving keys applied earlier set in memory but
                    // not saved.
                    pro.SetValue(NorrarelCommonConfig.Default, values[key]);
                    isCommon = true;
                }
            }

            // Save runs only when at least one key matched, so a dictionary of only unknown keys
            // leaves the stored settings untouched.
            if (isCommon)
            {
                NorrarelCommonConfig.Default.Save();
            }
        }
        /// <summary>
        /// 获取漏件盒模式
        /// </summary>
        /// <returns></returns>
        public string GetMissMode()
        {
            try
            {
                int ParityCheck = 0;
                string Mode = "";
                Ini iNI = new Ini(Application.StartupPath + "\\Config\\MissMode.ini");
                string b = iNI.GetValue("type", "Mode", null);
                if (!string.IsNullOrEmpty(b))
                {
                    // int.Parse throws on non-numeric text, and the catch below turns that into an
                    // empty result.
                    ParityCheck = int.Parse(b);

                    // Only modes 1 to 3 map to a command string; any other number leaves Mode
                    // empty, as does a missing or empty value.
                    switch (ParityCheck)
                    {
                        case 1:
                            Mode = "88 82 00 00 16";
                            break;
                        case 2:
                            Mode = "88 82 01 00 16";
                            break;
                        case 3:
                            Mode = "88 82 02 00 16";
                            break;
                        default:
                            break;
                    }
                }
                return Mode;
            }
            catch (Exception)
            {
                // Unlike the other methods here, this failure is not logged.
                return "";
            }
        }
        /// <summary>
        /// 更新本地时间
        /// </summary>
        /// <param name="serverTime">服务器时间7位Unix时间</param>
        /// <returns></returns>
        public bool RefreshLoaclTime(string serverTime)
        {
            try
            {
                return common.ToolsOpearation.RefreshLoaclTime(serverTime);
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("更新系统时间方法出现异常,原因是:" + ex, "");
                // This false cannot be told apart from a false returned by the helper itself.
                return false;
            }
        }
        /// <summary>
        /// 获取GUID
        /// </summary>
        /// <returns></returns>
        public string GetGuid()
        {
            try
            {
                Guid guid = Guid.NewGuid();
                // The default format gives 36 characters: 32 hex digits in 8-4-4-4-12 groups
                // joined by hyphens.
                return guid.ToString();
            }
            catch (Exception ex)
            {
                common.LogHelper.WriteLog("SystemCore获取GUID失败,原因是:" + ex, "");
                return "";
            }
        }
    }
}
