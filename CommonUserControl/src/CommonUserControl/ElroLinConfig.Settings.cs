/*
 * Loads the pick-up station settings into this control's fields and saves them back. Four size and
 * load values go to a local XML helper, mode flags go to InteropConfigManager, and most other
 * options become KEYWORD/VALUE rows that are saved in one ElroLinBasicInfo.SaveConfig call. Some
 * settings skip that table and are written straight away through system-config, MQ or HTTP calls.
 * Which rows are built depends on GlobalInfo.AutomationSysType. The rest of the file covers a
 * recursive folder copy, loading and saving DWS, CV and HK host names, and event handlers for the
 * track-zone, no-read image and folder controls.
 */
#region

using PostSharp;
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Global;
using System.IO;
using Automation.BLL;
using NORRAREL.Automation.Model;
using TowerPortControl;
using PGSPopedom;
using Itop.Client;
using Itop.Client.Base;
using Norrarel.Config;
using Plugin;
using Newtonsoft.Json;
using ZebraPrinter;
using NorrarelControl;
using HttpTransport.Entity;
using OpcExsvr;
using DotTime.OpcExsvr;
using System.Linq;
using HttpTransport;
using Global.Agent;
using BizEntity;
using W_BILLPRNTASK = NORRAREL.Automation.Model.W_BILLPRNTASK;
using YTMC.OpcExsvr;
using System.Diagnostics;

#endregion

namespace CommonUserControl
{
    /// <summary>
    /// 捡件站配置
    /// </summary>
    public partial class ElroLinConfig : UserControl
    {
        /// <summary>
        /// 复制任意文件夹及其子文件夹
        /// </summary>
        /// <param name="sourceFolder">带复制的文件夹</param>
        /// <param name="destFolder">粘贴到的文件夹</param>
        public static int CopyFolder(string sourceFolder, string destFolder)
        {
            // Result code: -1 when the source is missing or an IOException occurs, 0 when nothing
            // was created or copied, 1 otherwise. Each entry and each recursive call overwrites
            // it, so the final value comes from the last entry processed.
            int createFlag = 0;
            if (!Directory.Exists(sourceFolder))
            {
                return -1;
            }
            try
            {
                // Takes the text after the last backslash, so "D:\data\logs" gives "logs" and the
                // copies land under destFolder\logs.
                string folderName = sourceFolder.Substring(sourceFolder.LastIndexOf("\\") + 1);
                string destfolderdir = destFolder + "\\" + folderName;
                string[] filenames = Directory.GetFileSystemEntries(sourceFolder);
                foreach (string file in filenames)
                {
                    // A plain substring test on the full entry path. The first entry whose path
                    // contains the destination's last segment stops the whole loop, not just that
                    // entry. If destFolder ends with a separator, GetFileName returns an empty
                    // string, IndexOf returns 0, and the loop stops at the first entry.
                    if (file.IndexOf(Path.GetFileName(destFolder)) >= 0)
                    {
                        break;
                    }
                    if (Directory.Exists(file))
                    {
                        // For source D:\data, destination E:\bak and entry D:\data\img, this gives
                        // E:\bak\data\img.
                        string currentdir = destfolderdir + "\\" + Path.GetFileName(file);
                        if (!Directory.Exists(currentdir))
                        {
                            Directory.CreateDirectory(currentdir);
                            createFlag = 1;
                        }
                        // The recursive call is given destfolderdir, so it copies into
                        // destfolderdir\<subfolder>, the directory just created. Its return value
                        // replaces createFlag. With entries [a.txt, emptyDir], a.txt sets 1, and
                        // the empty folder's recursion then returns 0.
                        createFlag = CopyFolder(file, destfolderdir);
                    }
                    else
                    {
                        string srcfileName = file.Substring(file.LastIndexOf("\\") + 1);
                        srcfileName = destFolder + "\\" + folderName + "\\" + srcfileName;
                        if (!Directory.Exists(destFolder + "\\" + folderName))
                        {
                            Directory.CreateDirectory(destFolder + "\\" + folderName);
                            createFlag = 1;
                        }
                        // Passing true overwrites an existing file at the target.
                        File.Copy(file, srcfileName, true);
                        createFlag = 1;
                    }
                }
                return createFlag;
            }
            catch (IOException ex)
            {
                // Only IOException is caught and turned into -1. Other exception types propagate
                // to the caller.
                LogToFile(ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// 文本框只能输入数字
        /// </summary>
        /// <param name="text">输入文本</param>
        private void SetIntValue(string text, Action<int> action)
        {
            int i;
            // Text that does not parse, including empty text, skips the action silently, so the
            // caller's row or assignment does not happen.
            if (int.TryParse(text, out i))
            {
                action(i);
            }
        }

        private void LoadElroLinConfig()
        {
            int RuleWidth = 0;
            int RuleHeigth = 0;
            int RuleLength = 0;
            int CarLoad = 0;
            xmlHelper.GetValue2("Rule1Width", ref RuleWidth);
            xmlHelper.GetValue2("Rule1Heigth", ref RuleHeigth);
            xmlHelper.GetValue2("Rule1Length", ref RuleLength);
            xmlHelper.GetValue2("CarLoad", ref CarLoad);
            // A stored zero counts as missing and gets a default, so a saved value of 0 reads back
            // as 800, 400, 600 or 200.
            if (RuleWidth == 0) RuleWidth = 800;
            if (RuleHeigth == 0) RuleHeigth = 400;
            if (RuleLength == 0) RuleLength = 600;
            if (CarLoad == 0) CarLoad = 200;
            Txt_Width.Text = RuleWidth.ToString();
            Txt_Heigth.Text = RuleHeigth.ToString();
            Txt_Length.Text = RuleLength.ToString();
            Txt_Load.Text = CarLoad.ToString();

            //实例分拣名
            //相关操作
            label2.Top = cmb_instantiationname.Top = line1.Bottom + 3;
            lbl_alert.Top = btn_restart_softwerre.Bottom + 3;
            label30.Text = "OPC服务";
            label30.Top = label11.Bottom + 3;
            groupBox13.Top = Cb_OPCActivate.Bottom + 3;
            groupBox17.Top = rb_WorkstationWaybill.Top = rb_WarehouseWaybill.Bottom + 3;
            line3.Left = label28.Right + 5;
            line3.Top = groupBox24.Bottom + 3;

            // Batch printing is set as the selected option on every load, whatever was chosen
            // before.
            radbtn_batch_print.Checked = true;
            rbtn_ForEachBill.Checked = false;
            // 读取数据库国际大件地址发送方式
            radbtn_jishi.Checked = InteropConfigManager.PrintThreadMode == InteropConfigManager.PrintThreadModeEnum.LAN;
            radbtn_piliang.Checked = InteropConfigManager.PrintThreadMode == InteropConfigManager.PrintThreadModeEnum.WAN;
            // 读取数据库国际小件地址发送方式
            radbtn_waib_jishi.Checked = InteropConfigManager.PrintThreadModePostWaybillInfo == InteropConfigManager.PrintThreadModeEnum.LAN;
            radbtn_waib_piliang.Checked = InteropConfigManager.PrintThreadModePostWaybillInfo == InteropConfigManager.PrintThreadModeEnum.WAN;

            cmb_instantiationname.Text = GlobalInfo.automationName;
            #region dws Opc
            // Asks the HTTP service for the DWS OPC flag. The call blocks the load until it
            // returns.
            Cb_OPCActivate.Checked = new HttpJsonClient().GetJson<bool>("GetDwsOpcConfig");
            #endregion

            #region 路由打印配置
            NorrarelServiceCommon.GetSystemConfig("PLANSORTING", out var is_plansort);
            NorrarelServiceCommon.GetSystemConfig("FORMERPLANKEPT", out var is_forkept);
            // Zero unchecks the box and any other value checks it. FORMERPLANKEPT below follows
            // the same rule.
            if (is_plansort == 0)
                print_roadbillno.Checked = false;
            else
                print_roadbillno.Checked = true;
            if (is_forkept == 0)
                preserve_route.Checked = false;
            else
                preserve_route.Checked = true;
            #endregion
        }

        public void SaveElrolinConfig()
        {
            // Collects KEYWORD/VALUE pairs. Nothing here is persisted until SaveConfig near the
            // end of the method.
            DataTable dic2dt = new DataTable("dic2dt");
            dic2dt.Columns.Add("KEYWORD");
            dic2dt.Columns.Add("VALUE");
            // A null selection keeps the current automation name. A blank selected value falls
            // back to "B".
            if (cmb_instantiationname.SelectedValue != null)
            {
                GlobalInfo.automationName = Convert.ToString(cmb_instantiationname.SelectedValue);
                if (string.IsNullOrWhiteSpace(GlobalInfo.automationName)) GlobalInfo.automationName = "B";
            }
            switch (GlobalInfo.AutomationSysType)
            {
                case AutomationSysType.JJ:
                    {
                        // SetDwsDown runs before any JJ row is built.
                        this.SetDwsDown();
                        // Values that fail to parse as long add no row, so that key keeps its
                        // stored value. The row holds a long, not the text.
                        SetLongValue(Txt_Width.Text, w => dic2dt.Rows.Add("RULE1WIDTH", w));
                        SetLongValue(Txt_Heigth.Text, h => dic2dt.Rows.Add("RULE1HEIGTH", h));
                        SetLongValue(Txt_Length.Text, l => dic2dt.Rows.Add("RULE1LENGTH", l));
                        SetLongValue(Txt_Load.Text, l => dic2dt.Rows.Add("CARLOADCAPACITY", l));
                        // Batch maps to 1 and WAN, immediate maps to 0 and LAN. This mirrors how
                        // LoadElroLinConfig maps the enum back.
                        int printType = radbtn_piliang.Checked ? 1 : 0;
                        dic2dt.Rows.Add("WAYBILLPRINTINGMODE", printType);
                        // 保存界面国际大件地址发送方式
                        InteropConfigManager.PrintThreadMode = printType == 0 ? InteropConfigManager.PrintThreadModeEnum.LAN : InteropConfigManager.PrintThreadModeEnum.WAN;
                        // 保存界面国际小件地址发送方式
                        InteropConfigManager.PrintThreadModePostWaybillInfo = radbtn_waib_piliang.Checked ? InteropConfigManager.PrintThreadModeEnum.WAN : InteropConfigManager.PrintThreadModeEnum.LAN;
                        dic2dt.Rows.Add("SAVETBSAMPLING", cb_savetbsampling.Checked ? 1 : 0);

                        //保存界面的有头件气泡信息配置

                        Global.Agent.MqCommon.SetAgentMqConfig("NODEREADCONFIG", $"{{\"{Global.Agent.MQTT_NODEREAD_CONFIG_NAME.ProcessFailurePictureInfo}\":{cb_noread_imageinfo.Checked.ToString().ToLower()}}}", Convert.ToInt32(GlobalInfo.AgentID));
                        //保存界面的有头件装车提醒配置
                        dic2dt.Rows.Add("SMSRECEIVENOREADWARNING", cb_noread.Checked ? 1 : 0);
                        // NOREADONCAR is added only when txt_time holds a valid int.
                        this.SetIntValue(txt_time.Text, h => dic2dt.Rows.Add("NOREADONCAR", h));
                        dic2dt.Rows.Add("UKUAIWITHDAYIMARKPOSITION", CbUKuaiBigmarkPosition.Checked ? "是" : "否");

                        #region 装车影像获取地址配置
                        dic2dt.Rows.Add("HOWCARPIC", txtHowCarpic.Text);
                        #endregion

                        #region 临时件图片地址配置
                        dic2dt.Rows.Add("HOWLINPIC", txt_howlinpic.Text);
                        #endregion

                        #region 软件版本配置
                        dic2dt.Rows.Add("SOFTVERSION", cmb_SoftVersion.Text);

                        #endregion

                        #region 异步后发运配置
                        // The row stores the flag as it was before YibuInsert runs. A change
                        // YibuInsert makes through ref does not reach the table.
                        bool yibuHouFaEn = GlobalInfo.YibuQueueEnable;
                        dic2dt.Rows.Add("YIBUHOUFAYUN", yibuHouFaEn ? "是" : "否");
                        NorrarelServiceCommon.YibuInsert(txtYibuhoufayun.Text, ref yibuHouFaEn);

                        #endregion

                        #region //by 2016年11月9日 PDA退件控制
                        dic2dt.Rows.Add("ISPDARULEON", PDASENDBACKCAR.Checked ? 1 : 0);
                        #endregion

                        #region 拿件拦截部分配置
                        // The database option sends 0 and any other choice sends 1. This is
                        // applied immediately, not through the table.
                        new YTApiInOutStation().SetSms(radbtn_saveToDB.Checked ? 0 : 1);
                        #endregion
                        #region // by 2017年9月25日 双位控制系统带数转移盖建模
                        dic2dt.Rows.Add("ISRUNMOVINGLID", moving_lid_autorun_cb.Checked ? 1 : 0);
                        #endregion
                        #region // by 2017年11月3日 双位控制系统拆发建模
                        dic2dt.Rows.Add("ISRUNDOUBLECONTROL", doublecontrol_autorun_cb.Checked ? 1 : 0);
                        #endregion
                        #region 称重下载规则配置
                        // Each radio button is tested in turn, so the last checked one wins. If
                        // none is checked the value stays 0.
                        int dwsRule = 0;
                        if (rb_all.Checked)
                        {
                            dwsRule = 0;
                        }
                        if (rb_notall.Checked)
                        {
                            dwsRule = 1;
                        }
                        if (rb_changenumber.Checked)
                        {
                            dwsRule = 2;
                        }
                        dic2dt.Rows.Add("CONFIGDWSRULE", dwsRule);
                        #endregion

                        #region //下拉框设置
                        //桶数出错是否容许揽件
                        string PLANERRORISALLOWPDA = cb_pda_errornext.Checked == true ? "1" : "0";
                        dic2dt.Rows.Add("PLANERRORISALLOWPDA", PLANERRORISALLOWPDA);
                        //小件只接受PDA
                        dic2dt.Rows.Add("ONLYPDA", cb_onlypda.Checked ? 1 : 0);
                        #endregion

                        #region 称重下载配置更新
                        //下载规则开启
                        dic2dt.Rows.Add("DOWNRULESGETON", cb_isOncheck.Checked ? "1" : "0");

                        #endregion
                        #region //by 2016年11月15日 发送临时件PDA的SOCKET配置
                        dic2dt.Rows.Add("PDAREV3SCORE", txt_brushcode_tcp.Text);
                        #endregion
                        #region 处理我发送的滞留件
                        dic2dt.Rows.Add("PERSTRANDFAILURECAR", txt_perstrandfailurecar.Text);
                        #endregion
                        #region 日志登记等级设置
                        dic2dt.Rows.Add("LOGLEVEL", cb_loglevel.Text);
                        #endregion

                        #region //by 20161116 整件分拣日志等级配置
                        int issortall_value = cb_issortall.Checked ? 1 : 0;
                        dic2dt.Rows.Add("ISSORTALL", issortall_value);
                        #endregion
                        #region // by 20161116 上传单号编号配置
                        int billNumberHaveError = cb_billnumberisHaveError.Checked ? 1 : 0;
                        dic2dt.Rows.Add("BILLNUMBERISHAVEERROR", billNumberHaveError);

                        #endregion
                        #region 主单号长度设置
                        // 10 or 14 only when that option is checked. Anything else, including no
                        // selection, saves 12.
                        int BillCodeLength = 0;
                        if (billCodeLength10.Checked)//10位单号
                        {
                            BillCodeLength = 10;
                        }
                        else if (billCodeLength14.Checked)//14位单号
                        {
                            BillCodeLength = 14;
                        }
                        else//12位单号
                        {
                            BillCodeLength = 12;
                        }
                        dic2dt.Rows.Add("BILLCODELENGTH", BillCodeLength);
                        #endregion
                        #region 电子面单显示姓名
                        dic2dt.Rows.Add("isshowname", cb_isshowname.Checked ? "1" : "0");
                        #endregion
                        #region 自定义宽带选色
                        dic2dt.Rows.Add("WIDTHCUSTOM", this.color_customWidth.Text);
                        #endregion
                        break;
                    }
                // DP adds no rows of its own, and neither does PP. Only the shared OPC, routing,
                // sign-duration and table save below apply to them.
                case AutomationSysType.DP:
                    {
                        break;
                    }
                case AutomationSysType.YTJY:
                    {
                        // The seal-code status and the wash settings below go straight to their
                        // targets and are not part of the saved table.
                        new QxsePlugin(NorrarelServiceCommon.QxseHttpTransport).SetSealCode11sStatus(GlobalInfo.CurWorkSite, cb_sealcode11s.Checked);
                        //结算接口使用结算明细数据控制
                        dic2dt.Rows.Add("IFJSdetail", cb_JSpcgz.Checked ? 1 : 0);
                        //洗单事件间隔
                        SetLongValue(txt_washSingle.Text, v => NorrarelControl.ScanControl.BillCode.WashHelper.EventShake = v);
                        //是否输出洗单扫描日志
                        NorrarelControl.ScanControl.BillCode.ScanEventLog.Enable = cb_washSingle.Checked;
                        dic2dt.Rows.Add("SHOWSMALLAREA", showSmallArea.Checked ? 1 : 0);
                        /*有头件气泡信息配置*/
                        Global.Agent.MqCommon.SetAgentMqConfig("NODEREADCONFIG", $"{{\"{Global.Agent.MQTT_NODEREAD_CONFIG_NAME.ProcessFailurePictureInfo}\":{cb_noread_imageinfo.Checked.ToString().ToLower()}}}");
                        this.SetIntValue(txt_time.Text, h => dic2dt.Rows.Add("NOREADONCAR", h));

                        dic2dt.Rows.Add("WAYBILLPRINTINGMODE", radbtn_piliang.Checked ? 1 : 0);
                        break;
                    }
                case AutomationSysType.PP:
                    {
                        break;
                    }
                case AutomationSysType.BUS:
                case AutomationSysType.YT:
                    {
                        bool eldertop = cbxEldertop.Checked;
                        // SUPPORTELDER is written immediately, separate from the table save.
                        NorrarelServiceCommon.SetSystemConfig("SUPPORTELDER", eldertop ? 1 : 0);
                        /*有头件气泡信息配置*/
                        Global.Agent.MqCommon.SetAgentMqConfig("NODEREADCONFIG", $"{{\"{Global.Agent.MQTT_NODEREAD_CONFIG_NAME.ProcessFailurePictureInfo}\":{cb_noread_imageinfo.Checked.ToString().ToLower()}}}");
                        this.SetIntValue(txt_time.Text, h => dic2dt.Rows.Add("NOREADONCAR", h));
                        break;
                    }
                default:
                    break;
            }

            #region 新OPC
            // Gives 1 only when ReceiveSort alone is checked. Every other combination gives 0.
            int receivebilltype = 0;
            if (rb_ReceiveAll.Checked && !rb_ReceiveSort.Checked)
            {
                receivebilltype = 0;
            }
            else if (!rb_ReceiveAll.Checked && rb_ReceiveSort.Checked)
            {
                receivebilltype = 1;
            }
            else
            {
                receivebilltype = 0;
            }
            // If the POST fails, configuration is reloaded and an error is shown, but saving
            // continues with the steps below.
            HttpResult result = new HttpJsonClient().PostJson("SetReceiveBill?status=" + receivebilltype);
            if (!result.Success)
            {
                GlobalInfo.InitConfiguration();
                MesShow.Instance.ErrorShow("配置OPC-是否接收所有包裹开包条码上传（皮带机专用）设置失败");
            }
            #endregion

            #region 路由打印配置
            // Written for every system type, before the table save and whether or not that save
            // succeeds.
            NorrarelServiceCommon.SetSystemConfig("PLANSORTING", print_roadbillno.Checked ? 1 : 0);
            NorrarelServiceCommon.SetSystemConfig("FORMERPLANKEPT", preserve_route.Checked ? 1 : 0);
            #endregion

            #region 签到期限
            // A null value saves 1. Otherwise the value's text goes through int.Parse, which
            // throws if it is not an integer.
            NorrarelServiceCommon.SetSystemConfig("SIGNDURATION", integer_signtime.Value != null ? int.Parse(integer_signtime.Value.ToString()) : 1);
            #endregion
            // If the table save fails the method returns early, so the XML values below are not
            // written.
            bool isSuccess = ElroLinBasicInfo.SaveConfig(dic2dt);
            if (!isSuccess)
            {
                MesShow.Instance.ErrorShow("保存捡件站配置信息错误");
                return;
            }
            MesShow.Instance.SuccessShow("保存捡件站配置信息成功");
            // Saves the raw trimmed text. LoadElroLinConfig reads these keys back as ints.
            xmlHelper.SaveValue2("Rule1Width", Txt_Width.Text.Trim());
            xmlHelper.SaveValue2("Rule1Heigth", Txt_Heigth.Text.Trim());
            xmlHelper.SaveValue2("Rule1Length", Txt_Length.Text.Trim());
            xmlHelper.SaveValue2("CarLoad", Txt_Load.Text.Trim());
        }


        private void LoadBaibiConfig()
        {
            // All three config authors point at the same file: the conf directory plus the
            // instantiation name plus ".conf". Each path is set before the author is passed on.
            configAuthor1.AppName = GlobalInfo.GetConfPath() + ElroLinProduct.settings.Default.InstantiationName + ".conf";
            ElroLinSetProcess(configAuthor1);
            configAuthor2.AppName = GlobalInfo.GetConfPath() + ElroLinProduct.settings.Default.InstantiationName + ".conf";
            ElroLinSetMachineType(configAuthor2);
            configAuthor3.AppName = GlobalInfo.GetConfPath() + ElroLinProduct.settings.Default.InstantiationName + ".conf";
            ElroLinSetQyzd(configAuthor3);

            instantiationname.Value = ElroLinProduct.settings.Default.InstantiationName;
        }
        private void LoadDwsConfig()
        {
            DataTable dt = new DataTable();
            // A null table leaves the fields unchanged. Only the first row's CONFIGNAME is shown.
            NorrarelServiceCommon.GetDws(out dt);
            if (dt == null)
            {
                return;
            }
            if (dt.Rows.Count > 0)
            {
                this.txtDws.Text = dt.Rows[0]["CONFIGNAME"].ToString();
                string data = string.Empty;
                NorrarelServiceCommon.GetDictionaryValue("DWSCONFIGCOM", ref data);
                // Checks the first group box whose Tag text equals the stored DWSCONFIGCOM value.
                // The break stops after that match, and no other boxes are unchecked.
                foreach (var groupbox in GlobalInfo.NorrarelServiceConfigEx.GroupBoxListCwyq.Where(groupbox => groupbox.Tag != null && groupbox.Tag.ToString() == data))
                {
                    groupbox.Checked = true;
                    break;
                }
            }
        }

        private void LoadCvConfig()
        {
            DataTable dt = new DataTable();
            NorrarelServiceCommon.GetCv(out dt);
            // Null or empty results leave txtCv as it is. Only the first row's ZDHOSTINFO is used.
            if (dt == null) return;
            if (dt.Rows.Count > 0)
            {
                this.txtCv.Text = dt.Rows[0]["ZDHOSTINFO"].ToString();
            }
        }

        private void LoadHkConfig()
        {
            HttpResult result = new HttpResult();
            NorrarelServiceCommon.GetHK(out result);
            // A null result or one that did not succeed leaves txtHK unchanged.
            if (result == null) return;
            if (result.Success)
            {
                this.txtHK.Text = result.ResultValue.ToString();
            }
        }


        /// <summary>
        /// 记录配置到Baibi.conf
        /// </summary>
        private void SaveBaibiConfig()
        {
            // SaveBaibiConfig hands each author to its matching getter, in the same order
            // LoadBaibiConfig uses for the setters.
            ElroLinGetProcess(configAuthor1);
            ElroLinGetMachineType(configAuthor2);
            ElroLinGetQyzd(configAuthor3);
        }

        private void SaveDwsConfig()
        {
            string hostName = txtDws.Text;

            // Empty host text shows an error, logs it, focuses the box and stops before anything
            // is written.
            if (string.IsNullOrEmpty(hostName))
            {
                MesShow.Instance.ErrorShow("请输入电子秤主机名");
                NorrarelServiceCommon.OutLog("请输入电子秤主机名");
                txtDws.Focus();
                return;
            }

            // Reads exactly indices 0 to 2, so the list needs at least three entries. Each checked
            // box writes DWSCONFIGCOM, so when several are checked the last one wins.
            for (int i = 0; i < 3; i++)
            {
                bool isChecked = false;
                isChecked = GlobalInfo.NorrarelServiceConfigEx.GroupBoxListCwyq[i].Checked;
                if (isChecked)
                {
                    NorrarelServiceCommon.SetDictionaryValue("DWSCONFIGCOM", GlobalInfo.NorrarelServiceConfigEx.GroupBoxListCwyq[i].Tag);
                }
            }
        }

        private void SetLongValue(string text, Action<long> action)
        {
            long i;
            // Same skip-on-failure rule as SetIntValue, but it parses long, so values beyond the
            // int range are accepted.
            if (long.TryParse(text, out i))
            {
                action(i);
            }
        }

        /// <summary>
        /// 保存成型设备主机信息
        /// </summary>
        private void SaveCvConfig()
        {
            HttpResult result = new HttpResult();
            string hostName = txtCv.Text;
            // An empty name shows an error and returns without calling the service.
            if (string.IsNullOrEmpty(hostName))
            {
                MesShow.Instance.ErrorShow("请输入成型设备主机名");
                txtCv.Focus();
                return;
            }
            // The host name is sent as ZDHOSTINFO with the "SET" action.
            NorrarelServiceCommon.CV(new ElroLinBasicInfo.CV() { ZDHOSTINFO = txtCv.Text }, "SET", out result);

        }
        private void SaveHkConfig()
        {
            HttpResult result = new HttpResult();
            string hostName = txtHK.Text;
            if (string.IsNullOrEmpty(hostName))
            {
                MesShow.Instance.ErrorShow("请输入华科设备主机名");
                txtHK.Focus();
                return;
            }
            // The HK host goes through the same CV entity type and the same "SET" action as the CV
            // save.
            NorrarelServiceCommon.HK(new ElroLinBasicInfo.CV() { ZDHOSTINFO = txtHK.Text }, "SET", out result);

        }



        #region //对库区轨迹的选择处理
        /// <summary>
        /// 库区轨迹开启
        /// </summary>
        private void rdbtn_jishi_CheckedChanged(object sender, EventArgs e)
        {
            // Sends 0 when the track box is checked and 1 when it is not. The restart prompt
            // appears only when enabling.
            new YZTPluginHelper(NorrarelServiceCommon.YZTHttpTransport).SetWorkSiteTrackZoneMethod(GlobalInfo.CurWorkSiteType, CbTrackSelect.Checked ? 0 : 1);
            if (CbTrackSelect.Checked)
            {
                MessageBox.Show("请重启文曲星应用！", "温馨提示");
            }
        }

        /// <summary>
        /// 向有头件界面发送无图片信息
        /// </summary>
        private void SendNoreadImageInfo()
        {
            var builder = new AgentClientBuilder();
            var client = builder.Builder();

            // FAILURECODE -1 is the only field set on the payload sent to the no-read screen.
            AgentNoReadInfo noData = new AgentNoReadInfo()
            {

                FAILURECODE = -1,

            };

            // Serialized to JSON and then UTF-8 bytes, as PostAsync takes a byte array.
            byte[] bt = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(noData));
            // The work site is passed in the query string. The method does not wait on or inspect
            // the reply.
            client.PostAsync("agent/StationAction/WaybillNoRead?WorkSite=" + GlobalInfo.CurWorkSite, bt);
        }

        /// <summary>
        /// 只有客户选择启用图像分析时关联图像分析
        /// </summary>
        private void cb_noread_CheckedChanged(object sender, EventArgs e)
        {

            // The notice is sent only when the image-info box becomes unchecked. Checking it sends
            // nothing.
            if (cb_noread_imageinfo.Checked == false)
            {
                SendNoreadImageInfo();
            }

        }

        private void btn_noread_openfolder_Click(object sender, EventArgs e)
        {
            string path = txtHowCarpic.Text;

            // If the configured path does not exist, the application's startup folder is opened
            // instead.
            if (Directory.Exists(path) == false)
            {
                System.Diagnostics.Process.Start(Application.StartupPath);
            }
            else
            {
                System.Diagnostics.Process.Start(path);
            }
        }


        #endregion
    }
}
