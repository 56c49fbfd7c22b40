using System;
using System.Windows.Forms;
using NORRAREL.Automation.Model.HttpModel;
using common;
using Camera;
using Newtonsoft.Json.Linq;
using HttpTransport;

namespace ScanForGetOn
{
    public partial class Form1 : Form, ICameraDisplay
    {
        #region MyRegion

        /// <summary>
        /// 自动生成车签
        /// </summary>
        /// <param name="nextOrgCode"></param>
        /// <returns></returns>
        string RequestAutoCarCode(string nextOrgCode)
        {
            // The empty string is returned when the response, its data or its waybillno property
            // is missing, or when an exception is thrown before str is assigned.
            string str = string.Empty;
            try
            {
                JObject body = new JObject();
                body.Add("queryValue", nextOrgCode);
                body.Add("queryType", "");
                body.Add("viewType", "");
                body.Add("extend1", null);
                body.Add("extend2", null);
                body.Add("extend3", null);
                var baseReq = new BaseRequest<JObject>
                {
                    devMac = Global.GlobalConfig.LocalMac,
                    devType = Global.GlobalConfig.CurrentDeviceType.ToString(),
                    body = body
                };

                var baseResponse = new HttpFacade().GetAutoCreatedCarCode(baseReq);
                // A failed response is only logged and processing continues; a null response gives
                // null data below, so the method returns empty.
                if (baseResponse == null || !baseResponse.isSuccess)
                {
                    LogHelper.WriteLog("获取", "");
                }

                var jsonResult = baseResponse?.data;
                if (jsonResult == null)
                {
                    return str;
                }

                if (jsonResult.Property("waybillno") != null)
                {
                    str = jsonResult.Value<string>("waybillno");
                    // Takes six characters starting at index 8, so waybillno needs at least 14
                    // characters. A shorter value throws, but str is already set, so the method
                    // still returns it while the text box keeps its old text.
                    loginDate = str.Substring(8, 6);
                    tbx_carSignNum.Text = str;
                    // The summed weight starts again at zero for the new tag.
                    label_SumWeight.Text = "0";
                }
            }
            catch (Exception)
            {
            }
            return str;
        }

        /// <summary>
        /// 是否自动生成车签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoCreateCarCodeCheckedChanged(object sender, EventArgs e)
        {
            if (cbx_AutoCreateCarCode.Checked)
            {
                // Center-code routes get no request, and the box is unchecked again with a message
                // shown.
                if (nextOrgcodeIsCenterCode == true)
                {

                    label_scanReturnError.Text = "该线路无法自动生成车签";

                    cbx_AutoCreateCarCode.Checked = false;
                    return;
                }

                // The returned string is not used here, because RequestAutoCarCode fills the text
                // box itself.
                RequestAutoCarCode(tbx_nextWebPoint.Text);
            }
            else
            {
                tbx_carSignNum.Text = string.Empty;
            }
        }

        #endregion MyRegion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        private void Dispose2(bool disposing)
        {
            // The check skips disposal when no designer components were created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
