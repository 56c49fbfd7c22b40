/*
 * Gives JavaScript two ways to read a stable weight for a code, each returning the weight as a
 * string. The extension methods register a WeightCore on a NorrarelWebView under
 * "obj_Weight_Core".
 */
using CefSharp;
using CefSharp.WinForms;
using common;
using SerialPortHelper;
using System;
using System.Text.RegularExpressions;
using LannoZo;

namespace LannoZo
{
    public class WeightCore : WebCore
    {
        public string GetWeight(string code)
        {
            try
            {
                // The global current code is set before reading, even if the read then fails.
                GlobalCommonConfig.currentCode = code;
                double weight = Weigh.GetStableWeight(code);
                // double.ToString uses the current culture, so the decimal separator can be a
                // comma.
                return weight.ToString();
            }
            catch (Exception e)
            {
                LogHelper.Error("GetWeight error:" + code, e);
                // Any exception returns "-2", so callers must treat that string as a failure
                // rather than a weight.
                return (-2).ToString();
            }
        }

        /// <summary>
        /// Matches eight consecutive digits; it is handed to the weighbridge read below.
        /// </summary>
        private static Regex regex = new Regex(@"\d{8}", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public string WeighbridgeGetWeight(string code)
        {
            try
            {
                GlobalCommonConfig.currentCode = code;
                double weight = Weigh.GetStableWeight(code, regex);
                return weight.ToString();
            }
            catch (Exception e)
            {
                LogHelper.Error("GetWeight error:" + code, e);
                return (-2).ToString();
            }
        }
    }

    public static class WeightInject
    {
        /// <summary>
        /// Because BindObj ignores duplicate names, a second call returns a new core that is never
        /// registered.
        /// </summary>
        public static WeightCore BindWeightCore(this NorrarelWebView webView)
        {
            var core = new WeightCore();
            webView.BindObj("obj_Weight_Core", core);
            return core;
        }

        public static void BindWeightCore(this NorrarelWebView webView, WeightCore core)
        {
            webView.BindObj("obj_Weight_Core", core);
        }
    }
}
