/*
 * Runs the loading ("上车") scan screen. Enter in the scan box classifies the barcode. Car-sign
 * codes reset the car sign, line and next-network-point state. Parcel and bag codes pass the
 * interception, duplicate and optional bag-weight checks before they are queued for upload. Short
 * and line-prefixed codes take the CheckCode path, which handles next-point and line codes.
 * SelectLineRoute loads a line's stops into showDataModel, serializes them into
 * sC_NextorgSelect.ContentType, and SelectNextOrg later looks them up by name. The remaining
 * handlers paint and edit the history grid, size the camera preview and filter weight input; all
 * of them share DataHistory, carCode, nextOrgcodeIsCenterCode and the counters.
 */
using BizEntity;
using Camera;
using common;
using CommonUserControl;
using HttpTransport;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Model.BusinessModel;
using Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using NORRAREL.Automation.AcceptData;
using NORRAREL.Automation.Model;

namespace ScanForGetOn
{
    public partial class Form1 : Form, ICameraDisplay
    {
        /// <summary>
        /// 查询自动生成的车签
        /// </summary>
        /// <param name="carCodeInfo">运输单号</param>
        /// <returns>查询到的车签号，未查询到时为空</returns>
        private string ResolveCarCode(string carCodeInfo)
        {
            string carCodeNo = string.Empty;
            try
            {
                // Request body for the car-sign lookup: the transport number goes in queryValue
                // and the remaining fields are fixed values sent as they stand.
                var innerParms = new JObject
                {
                    { "queryValue", carCodeInfo },
                    { "queryType", "30" },
                    { "viewType", "" },
                    { "extend1", "1" },
                    { "extend2", "" },
                    { "extend3", "" }
                };
                // The body is wrapped with this device's MAC and device type so the server can
                // tell which station is asking.
                BaseRequest<JObject> request = new BaseRequest<JObject>
                {
                    devMac = GlobalConfig.LocalMac,
                    devType = GlobalConfig.CurrentDeviceType.ToString(),
                    body = innerParms
                };

                // If the response has no data object, reading a property from it throws; the catch
                // below then turns that into an empty result, as with any other failure.
                var res = new HttpFacade().GetCqNoByCpNo(request).data;
                // The car-sign number comes back in extend1; when that property is missing, the
                // empty string is returned and callers treat it as "not found".
                if (res.Property("extend1") != null)
                {
                    carCodeNo = res.Value<string>("extend1");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("下车 DoWithCarInfoCode" + ex, "");

            }
            return carCodeNo;
        }

        /// <summary>
        /// 扫描区输入处理，回车时校验并处理扫描的条码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScanAreaKeyPress(object sender, KeyPressEventArgs e)
        {
            // Letters, digits, backspace and Enter are allowed, plus the ASCII control codes for
            // Ctrl+V, Ctrl+A and Ctrl+C, so paste, select-all and copy still work in the box.
            bool isAllowedKey = (e.KeyChar >= 'a' && e.KeyChar <= 'z')
                || (e.KeyChar >= 'A' && e.KeyChar <= 'Z')
                || (e.KeyChar >= '0' && e.KeyChar <= '9')
                || e.KeyChar == '\b' || e.KeyChar == '\r'
                || e.KeyChar == '\u0016' || e.KeyChar == '\u0001' || e.KeyChar == '\u0003';
            // Marking any other key as handled keeps it out of the text box; pasted text can still
            // carry other characters, which is why the regex check below exists.
            if (!isAllowedKey)
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;

            // Only Enter starts processing; every other allowed key just edits the text.
            if (e.KeyChar != '\r')
                return;

            // The upper-cased, trimmed copy drives all later logic. The regex below tests the raw
            // text, so a paste with surrounding spaces is rejected even though its trimmed form
            // would pass.
            string scanAreaContent = tbx_scanArea.Text.ToUpper().Trim();
            if (scanAreaContent == "")
            {
                // The message is set either way; if the warning sound cannot be played, the text
                // also says the sound file is missing.
                try
                {
                    ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strWarnVoice);
                    label_scanReturnError.Text = "输入为空";
                }
                catch (Exception)
                {
                    label_scanReturnError.Text = "输入为空,警告提示音不存在";
                }
                return;
            }

            if (!Regex.IsMatch(tbx_scanArea.Text, "^[A-Za-z0-9]+$"))
            {
                NorrarelControl.MessageFrm.NoticeFrmShow("输入数据非法，只能输入数字和字母", "", "", false, null);
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
                return;
            }

            // Swallowing the Enter key stops it from reaching the text box once the scan is
            // accepted.
            e.Handled = true;
            label_scanReturnError.Text = "";
            // A camera capture record is queued for every non-empty, well-formed scan before
            // classification, so scans that are later rejected or found duplicate still get one,
            // tagged with the next-point text of the moment.
            CameraBLL.EnqueueFacade(new CameraPrintCodeEntity
            {
                WayBillNo = scanAreaContent,
                OpCodeEnum = OpCodeEnum.GetOn,
                UserName = m_stLoginReturn.employeeName,
                NextOrgCode = tbx_nextWebPoint.Text,
                OpName = "上车"
            });

            try
            {
                tbx_scanArea.SelectAll();
                // This flag is only used by the CheckCode path further down; it decides whether
                // the scan box is cleared.
                bool bIsProcessSucess = true;
                // Matches "GLB" plus exactly six digits, e.g. "GLB123456". That is only 9
                // characters, so without this flag the length test below would send it to the
                // CheckCode path.
                bool isGlbCode = Regex.IsMatch(scanAreaContent, "^GLB[0-9]{6}$");

                // Codes of 10 or more characters, and GLB codes, use the typed classification
                // unless they are line codes. For example, "123456789" (9 characters) goes
                // straight to the CheckCode path.
                if (scanAreaContent.Length >= 10 || isGlbCode)
                {
                    bool isLineCode;
                    // The prefix list loaded into LineCodePrefix is used when it has entries;
                    // otherwise the local linePrefixRuleIds are used. Codes that match a prefix
                    // skip this block and reach the line handling below.
                    if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
                        isLineCode = linePrefixRuleIds.Any(t => scanAreaContent.StartsWith(t));
                    else
                        isLineCode = LineCodePrefix.LineCodePreFixCollect.Any(t => scanAreaContent.StartsWith(t));

                    if (!isLineCode)
                    {
                        var checkResult = NORRARELHttpTransport.CheckCodesAndType(new List<string> { scanAreaContent }.ToArray(), null, null, false);
                        // GLB codes are forced to success with type CODE0001, whatever the server
                        // answered. That type matches none of the car-sign or bag branches, so a
                        // GLB code is loaded as a plain parcel without a bag-weight check.
                        if (isGlbCode)
                        {
                            checkResult.ResultCode = "200";
                            checkResult.Type = "CODE0001";
                        }

                        // When the check fails, the scan text is left in the box and the server's
                        // Info is shown with the code.
                        if (checkResult.ResultCode != "200")
                        {
                            LogHelper.WriteLog("输入条码非法，条码：" + scanAreaContent + "返回条码类型为：" + checkResult.Type, "");
                            label_scanReturnError.Text = checkResult.Info + "单号：" + scanAreaContent;
                            return;
                        }

                        //运输单号转换为车签
                        bool isTransportCode = false;
                        // When a transport number resolves to a car sign, scanAreaContent is
                        // replaced with that sign, so the car-sign branch below handles it. The
                        // vehicle lookup is also started on a background task.
                        if (checkResult.Type == "CODE0018")
                        {
                            isTransportCode = true;
                            string carSignNo = DoWithCarInfoCode(scanAreaContent);
                            if (string.IsNullOrEmpty(carSignNo))
                            {
                                NorrarelControl.MessageFrm.NoticeFrmShow("  未查询到车签号，请重扫或直接扫描车\r\n签号条码！", "", "", false, null);
                                tbx_scanArea.SelectAll();
                                return;
                            }
                            scanAreaContent = carSignNo;
                            Task.Run(() => GetCarNumInfoByCQ(scanAreaContent));
                        }

                        //车签
                        if (checkResult.Type == "CODE0004" || isTransportCode)
                        {
                            // A locked car sign blocks any change, including a rescan of a
                            // transport number.
                            if (checkBox_carcodelocked.Checked)
                            {
                                label_scanReturnError.Text = "车签已锁定，请先解锁";
                                return;
                            }
                            // Only the displayed in-car count is reset, and only when the sign
                            // differs from the current one; rescanning the same sign keeps the
                            // count.
                            if (scanAreaContent != tbx_carSignNum.Text)
                            {
                                label_PackageNumInCar.Text = "0";
                            }
                            // Signs of exactly 20 characters are refused here, as the message
                            // says. The count label may already have been zeroed above.
                            if (scanAreaContent.Length == 20)
                            {
                                label_scanReturnError.Text = "不允许输入自动生成的车签";
                                return;
                            }

                            // Adopting a new car sign clears the line, the next point and the
                            // next-point choices. Serializing the emptied showDataModel empties
                            // the dropdown, and nextOrgcodeIsCenterCode is set back to true.
                            tbx_carSignNum.Text = scanAreaContent;
                            cbx_AutoCreateCarCode.Checked = false;
                            nextOrgcodeIsCenterCode = true;
                            label_SumWeight.Text = "0";
                            carCode = scanAreaContent;
                            panel_line.Text = string.Empty;
                            tbx_nextWebPoint.Text = string.Empty;
                            panelLineName.Text = string.Empty;
                            showDataModel.orgModels = new List<OrgModel>();
                            sC_NextorgSelect.Text = "";
                            sC_NextorgSelect.ContentType = JsonConvert.SerializeObject(showDataModel);
                            tbx_scanArea.Text = string.Empty;

                            // A synchronous call on the UI thread. If it fails, the state above is
                            // already reset and only a log entry is written.
                            var carSignInfo = HttpBLL.GetCQInfoByCode(scanAreaContent);
                            if (carSignInfo == null || !carSignInfo.isSuccess)
                            {
                                LogHelper.WriteLog("车签查询失败, 错误信息:" + carSignInfo?.respMessage + "，错误代码：" + carSignInfo?.respcode, "");
                                return;
                            }

                            Task.Run(() => GetCarNumInfoByCQ(scanAreaContent));
                            // A missing data object or an empty line code gives an empty string,
                            // so the line handler still runs and receives "".
                            string lineCode = carSignInfo.data == null || string.IsNullOrEmpty(carSignInfo.data.lineCode) ? "" : carSignInfo.data.lineCode;
                            panel_line_ValueChanged(lineCode, "");
                            try
                            {
                                ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperSuccessVoice);
                            }
                            catch (Exception)
                            {
                                label_scanReturnError.Text = "成功提示音不存在";
                            }
                            return;
                        }

                        // If CheckMainData returns false, parcel processing stops before any
                        // server interception check.
                        if (!CheckMainData())
                            return;

                        //拦截件
                        BusinessResultBase checkWantedResponse = new HttpBLL().CheckWanted(scanAreaContent);
                        // A successful response means the code is intercepted. The operator is
                        // alerted and an abnormal-part record is uploaded in the background. Only
                        // on device type 4 does the scan stop; on other types the parcel is still
                        // loaded.
                        if (checkWantedResponse.IsSuccess)
                        {
                            PlayFailSound();
                            label_scanReturnError.Text = checkWantedResponse.Msg;
                            Task.Run(() => AbnormalMovingPartUpload(scanAreaContent, checkWantedResponse.Msg, cbx_recvType.Text));
                            if (GlobalConfig.CurrentDeviceType == 4)
                                return;
                        }

                        tbx_packetCode.Text = scanAreaContent;
                        tbx_scanArea.Focus();
                        tbx_scanArea.SelectAll();

                        // The duplicate test compares against the raw box text with R02T/R02Z
                        // removed. Replace removes every occurrence, not only a prefix:
                        // "R02T12345678" becomes "12345678", and "R02T99R02Z1" becomes "991".
                        string strCode = scanAreaContent;
                        string upperScanText = tbx_scanArea.Text.ToUpper();
                        if (upperScanText.StartsWith("R02T") || upperScanText.StartsWith("R02Z"))
                        {
                            strCode = upperScanText.Replace("R02T", "").Replace("R02Z", "");
                        }

                        //重复扫描
                        bool isRepeated = DataHistory.Any(t => t.code == strCode
                            && t.UploadStateName != "上传失败"
                            && cbx_recvType.Text == "正常"
                            && t.CarSignNum == tbx_carSignNum.Text);
                        if (isRepeated)
                        {
                            PlayFailSound();
                            label_scanReturnError.Text = "重复扫描";
                            Task.Run(() => AbnormalMovingPartUpload(scanAreaContent, "重复扫描", cbx_recvType.Text));
                            return;
                        }

                        //包签
                        bool isBagCode = false;
                        if (checkResult.Type == "CODE0002")
                        {
                            isBagCode = true;
                            // With the bag-weight option ticked, the bag's weight is fetched and
                            // checked; if checkWeight returns false, the bag is not queued.
                            if (cbIsCheckBagWeight.Checked)
                            {
                                double bagWeight = GetWeight(scanAreaContent);
                                if (!checkWeight(bagWeight, scanAreaContent))
                                    return;
                            }
                        }

                        // Parcels are queued with zero dimensions and weight, stamped with the
                        // current car sign, next point and receive type; isBagCode tells the queue
                        // whether this is a bag.
                        FacadeEnqueue(new Package_DataByQueueGetOn
                        {
                            code = scanAreaContent,
                            height = "0",
                            length = "0",
                            mac = "",
                            weight = "0",
                            width = "0",
                            DataType = "",
                            CarSignNum = tbx_carSignNum.Text,
                            NextWebPoint = sC_NextorgSelect.Text,
                            RecvType = cbx_recvType.Text,
                            optArea = ""
                        }, isBagCode);
                        tbx_scanArea.Text = "";
                        return;
                    }
                }

                // The CheckCode path handles short codes and line codes. Default structs are
                // filled field by field, and queryType "0" asks the server to identify the code.
                HttpTransport.Code_Check_Input stCheckData;
                stCheckData = default(HttpTransport.Code_Check_Input);
                HttpTransport.Code_Check_Return_Data stReturnData;
                stReturnData = default(HttpTransport.Code_Check_Return_Data);

                stCheckData.devMac = m_strMac;
                stCheckData.devType = "0";
                stCheckData.body.queryValue = scanAreaContent;
                stCheckData.body.queryType = "0";
                stCheckData.body.viewType = "1";
                stCheckData.body.extend1 = "";
                stCheckData.body.extend2 = "";
                stCheckData.body.extend3 = "";

                // "OK" means success. The response message is shown in every case and may be
                // overwritten by the branches below.
                string strRet = myHttpTransport.CheckCode(stCheckData, ref stReturnData);
                label_scanReturnError.Text = stReturnData.respMessage;

                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();

                if (strRet != "OK")
                {
                    try
                    {
                        ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperFailVoice);
                    }
                    catch (Exception)
                    {
                        label_scanReturnError.Text = "失败提示音不存在";
                    }
                    bIsProcessSucess = false;
                    // An empty response message after a failure is reported as the server being
                    // offline.
                    if (string.IsNullOrEmpty(stReturnData.respMessage))
                        label_scanReturnError.Text = "服务器掉线";
                    else
                        label_scanReturnError.Text = stReturnData.respMessage;
                }
                else if (stReturnData.data.queryNoType == "CODE0010")//next org
                {
                    // With the next-point lock off, the scanned point must be among the stops of
                    // the current line (showDataModel); otherwise the operator is told it is not
                    // on the line and nothing changes.
                    if (checkBox_NextCodeLock.Checked == false)
                    {
                        string nextOrgCode = stReturnData.data.queryNo;
                        OrgModel org = showDataModel.orgModels.FirstOrDefault(t => t.ID == nextOrgCode);
                        if (org != null)
                        {
                            sC_NextorgSelect.Text = org.Name;
                            tbx_nextWebPoint.Text = org.ID;
                        }
                        else
                        {
                            label_scanReturnError.Text = "输入网点不在线路上";
                        }
                    }
                }
                else if (stReturnData.data.queryNoType == "CODE0021")//line
                {
                    // A line code triggers a second request that reuses the same input with
                    // queryType "1". On success, the line code and its name (extend1) go to
                    // panel_line_ValueChanged.
                    HttpTransport.LineFrequencys_Return_Data stLineData;
                    stLineData = default(HttpTransport.LineFrequencys_Return_Data);
                    stCheckData.body.queryType = "1";
                    string strRet2 = myHttpTransport.ChecklineFrequencys(stCheckData, ref stLineData);
                    // The first response message is shown first; on failure it is replaced by the
                    // line request's message.
                    label_scanReturnError.Text = stReturnData.respMessage;
                    if (strRet2 != "OK")
                    {
                        try
                        {
                            ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperFailVoice);
                        }
                        catch (Exception)
                        {
                            label_scanReturnError.Text = "失败提示音不存在";
                        }
                        bIsProcessSucess = false;
                        label_scanReturnError.Text = stLineData.respMessage;
                        LogHelper.WriteLog("ScnForGetOn:" + strRet, "");
                    }
                    else
                    {
                        try
                        {
                            ToolsPlayVoice.CreateSingleInstance().PlayAsycSound(strOperSuccessVoice);
                        }
                        catch (Exception)
                        {
                            label_scanReturnError.Text = "成功提示音不存在";
                        }
                        panel_line_ValueChanged(stLineData.data.queryNo, stLineData.data.extend1);
                    }
                }

                // The box is cleared only on success, so a failed code stays selected for an
                // immediate rescan. Code types with no branch above also count as success.
                if (bIsProcessSucess == true)
                {
                    tbx_scanArea.Clear();
                }

                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ScnForGetOn: tbx_scanArea_KeyPress()" + ex, "");
            }
        }

        private void ShowLabelToolTip(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            // Shows the label's full text as a tooltip, so long line names cut off by the label's
            // width can still be read.
            lineToolTip.SetToolTip(label, label.Text);
        }

        private void HideToolTip(object sender, EventArgs e)
        {
            lineToolTip.ShowAlways = false;
        }

        private void UpdateRecvTypeEnabled(object sender, EventArgs e)
        {
            // While the receive-type lock is ticked, the receive-type dropdown cannot be changed.
            cbx_recvType.Enabled = !checkBox_recvTypeLock.Checked;
        }

        private void OnCarCodeLockChanged(object sender, EventArgs e)
        {
        }

        private void OnPackageCountChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 切换摄像头图片大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleCameraPictureSize(object sender, EventArgs e)
        {
            // Large mode sizes the preview to five-sixths of the panel. In both modes the preview
            // is anchored 5 px from the panel's bottom-right corner: on a 600×300 panel it becomes
            // 500×250 at (95, 45).
            cameraPictureBigger = !cameraPictureBigger;
            if (cameraPictureBigger)
            {
                CameraPicture.Size = new Size(RankInfoPanel.Width * 5 / 6, RankInfoPanel.Height * 5 / 6);
            }
            else
            {
                CameraPicture.Size = new Size(152, 93);
            }
            CameraPicture.Location = new Point(RankInfoPanel.Width - CameraPicture.Width - 5, RankInfoPanel.Height - CameraPicture.Height - 5);
        }

        private void OnLayoutRefresh(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 删除选中的扫描记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteSelectedRecord(object sender, EventArgs e)
        {
            // With nothing selected, the operator is prompted and focus returns to the scan box.
            if (dataGridView1.SelectedRows.Count <= 0)
            {
                NorrarelControl.MessageFrm.NoticeFrmShow("请先选择要删除的行！", "", "", false, null);
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
                return;
            }

            if (NorrarelControl.MessageFrm.NoticeFrmShow("是否确定要删除此数据？", "删除", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Only the first selected row is deleted. Local history, the grid and the counters
                // change only when UploadDataFromDgvToServer returns 0.
                var record = dataGridView1.SelectedRows[0].DataBoundItem as QueueGetOnEntity;
                if (UploadDataFromDgvToServer(record) == 0)
                {
                    DataHistory.Remove(record);
                    clearData();
                    label_scanReturnError.Text = "删除成功！";
                    LogHelper.WriteLog("ScanGetOn_Delete:Barcode " + record?.code + " is Deleted", "");
                    // Both counters are decremented but never go below zero, and their labels are
                    // refreshed.
                    if (nTotalScanNum > 0)
                        nTotalScanNum--;
                    label_totalScanNum.Text = nTotalScanNum.ToString();
                    if (PackageNumInCar > 0)
                        PackageNumInCar--;
                    label_PackageNumInCar.Text = PackageNumInCar.ToString();
                }
            }

            tbx_scanArea.Focus();
            tbx_scanArea.SelectAll();
        }

        /// <summary>
        /// 判断是否为合法的线路编码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool IsValidLineCode(string id)
        {
            bool result;

            // Same prefix source rule as in the scan handler: the LineCodePrefix list when it has
            // entries, otherwise the local linePrefixRuleIds.
            if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
                result = linePrefixRuleIds.Where(t => id.StartsWith(t)).Any();
            else
                result = LineCodePrefix.LineCodePreFixCollect.Where(t => id.StartsWith(t)).Any();

            if (result == false)
            {
                //本地规则匹配有输出，将单号发送有大件服务器进行判断，并返回结果
                var map = NORRARELHttpTransport.CheckCodes(new[] { id }.ToList().ToArray());

                // The code is valid only when the result map has entries and its first key is
                // "200"; an empty map counts as invalid.
                return map.Count > 0 && map.Keys.FirstOrDefault().Equals("200");
            }

            else return result == true;
        }

        /// <summary>
        /// 选择线路后校验并设置车签、下一网点及线路信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="content"></param>
        private void SelectLineRoute(string id, string content)
        {
            label_scanReturnError.Text = "";
            try
            {
                // An empty id does nothing, though the error label was already cleared above.
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }
                bool bIsProcessSucess = true;
                HttpTransport.Code_Check_Input stCheckData;
                stCheckData = default(HttpTransport.Code_Check_Input);
                HttpTransport.Code_Check_Return_Data stReturnData;
                stReturnData = default(HttpTransport.Code_Check_Return_Data);

                stCheckData.devMac = m_strMac;
                stCheckData.devType = "0";
                stCheckData.body.queryValue = id.ToUpper();
                stCheckData.body.queryType = "0";
                stCheckData.body.viewType = "1";
                stCheckData.body.extend1 = "";
                stCheckData.body.extend2 = "";
                stCheckData.body.extend3 = "";

                string strRet = "";
                // Ids that NativeCheck rejects never reach the server, and the line box reverts to
                // its previous text.
                if (!NativeCheck(id))
                {
                    label_scanReturnError.Text = "输入号码非法";
                    panel_line.Text = panel_line.OldText;
                    return;
                }
                strRet = myHttpTransport.CheckCode(stCheckData, ref stReturnData);
                label_scanReturnError.Text = stReturnData.respMessage;

                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();

                if (strRet != "OK")
                {
                    bIsProcessSucess = false;
                    if (string.IsNullOrEmpty(stReturnData.respMessage))
                        label_scanReturnError.Text = "服务器掉线";
                    else
                        label_scanReturnError.Text = stReturnData.respMessage;
                    // When the check fails, the line box also reverts to its previous value.
                    panel_line.Text = panel_line.OldText;
                }
                else if (stReturnData.data.queryNoType == "CODE0004")
                {
                    // A car-sign code replaces the current sign and clears the line and next-point
                    // state, unless the car sign is locked.
                    if (checkBox_carcodelocked.Checked)
                    {
                        label_scanReturnError.Text = "车签已锁定，请先解锁";
                    }

                    else
                    {
                        tbx_carSignNum.Text = stReturnData.data.queryNo;
                        carCode = stReturnData.data.queryNo;
                        panel_line.Text = string.Empty;
                        tbx_nextWebPoint.Text = string.Empty;
                        panelLineName.Text = string.Empty;
                        showDataModel.orgModels = new List<OrgModel>();
                        sC_NextorgSelect.Text = "";
                        sC_NextorgSelect.ContentType = JsonConvert.SerializeObject(showDataModel);
                    }
                }
                else if (stReturnData.data.queryNoType == "CODE0010")//next org
                {
                    if (checkBox_NextCodeLock.Checked == false)
                    {
                        // For routeNextOrgCode "-1" or "0", the scanned point is filled in; for
                        // "1" the next point is cleared; for any other value it is left unchanged.
                        if (routeNextOrgCode == "-1" || routeNextOrgCode == "0")
                        {
                            //给下一站赋值
                            tbx_nextWebPoint.Text = stReturnData.data.queryNo;
                        }
                        else if (routeNextOrgCode == "1")
                        {
                            tbx_nextWebPoint.Text = "";
                        }

                    }
                }
                else if (stReturnData.data.queryNoType == "CODE0021")//line
                {
                    // Fetches the line's stops. A null result skips the list rebuild, but the
                    // frequency request below still runs.
                    string strRet1 = this.myHttpTransport.GetLineDetail(id);
                    if (strRet1 != null)
                    {
                        try
                        {

                            // Parses data.busiDataArray; each item becomes a next-point choice.
                            // The org type is recorded only when the item's text contains
                            // endOrgType.
                            var busiDataArray = JsonConvert.DeserializeObject<JObject>(strRet1).Value<JObject>("data").
                                       Value<JArray>("busiDataArray");
                            showDataModel.FormName = "下一网点";
                            showDataModel.orgModels = new List<OrgModel>();
                            foreach (var item in busiDataArray)
                            {
                                if (item.ToString().Contains("endOrgType"))
                                {
                                    showDataModel.orgModels.Add(new OrgModel()
                                    {
                                        ID = item.Value<string>("endOrgCode"),
                                        Name = item.Value<string>("endOrgName"),
                                        OrgType = item.Value<string>("endOrgType")
                                    });
                                }
                                else
                                {
                                    showDataModel.orgModels.Add(new OrgModel()
                                    {
                                        ID = item.Value<string>("endOrgCode"),
                                        Name = item.Value<string>("endOrgName")
                                    });
                                }
                            }
                            string _json = JsonConvert.SerializeObject(showDataModel);
                            sC_NextorgSelect.ContentType = _json;
                            // For "-1" or "0", the first stop is preselected. If the list is
                            // empty, the name and id become null, the type check sees null, and
                            // nextOrgcodeIsCenterCode becomes false.
                            if (routeNextOrgCode == "-1" || routeNextOrgCode == "0")
                            {
                                sC_NextorgSelect.Text = showDataModel?.orgModels.FirstOrDefault()?.Name;
                                tbx_nextWebPoint.Text = showDataModel?.orgModels.FirstOrDefault()?.ID;
                                if (showDataModel?.orgModels.FirstOrDefault()?.OrgType != "转运中心")
                                {
                                    nextOrgcodeIsCenterCode = false;
                                }
                                else
                                {
                                    // When the first stop is a "转运中心", any 20-character car sign
                                    // is cleared and auto-creation is turned off, so
                                    // GetAutoCarCode below only runs for other stop types.
                                    if (tbx_carSignNum.Text.Length == 20)
                                    {
                                        tbx_carSignNum.Text = string.Empty;
                                    }
                                    nextOrgcodeIsCenterCode = true;
                                    cbx_AutoCreateCarCode.Checked = false;
                                }

                                if (cbx_AutoCreateCarCode.Checked)
                                {
                                    carCode = GetAutoCarCode(tbx_nextWebPoint.Text);
                                }
                            }
                            else if (routeNextOrgCode == "1")
                            {
                                sC_NextorgSelect.Text = "";//只赋予文本框
                                tbx_nextWebPoint.Text = "";
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }

                    HttpTransport.LineFrequencys_Return_Data stLineData;
                    stLineData = default(HttpTransport.LineFrequencys_Return_Data);
                    stCheckData.body.queryType = "1";
                    string strRet2 = myHttpTransport.ChecklineFrequencys(stCheckData, ref stLineData);
                    label_scanReturnError.Text = stReturnData.respMessage;
                    // A failed frequency request leaves the line and name boxes unchanged.
                    if (strRet2 != "OK")
                    {
                        bIsProcessSucess = false;
                        label_scanReturnError.Text = stLineData.respMessage;
                        LogHelper.WriteLog("ScnForGetOn:" + strRet, "");
                    }
                    else
                    {

                        // For "-1" or "0", a non-empty nextOrgCode from the line overrides the
                        // first stop chosen above.
                        if (routeNextOrgCode == "-1" || routeNextOrgCode == "0")
                        {
                            //给下一站赋值
                            if (!string.IsNullOrEmpty(stLineData.data.nextOrgCode))
                                tbx_nextWebPoint.Text = stLineData.data.nextOrgCode;
                        }

                        panelLineName.Text = stLineData.data.extend1;
                        panel_line.Text = stLineData.data.queryNo;

                    }
                }
                if (bIsProcessSucess == true)
                {
                    tbx_scanArea.Clear();
                }

                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("选择线路：" + ex, "");
            }

        }

        /// <summary>
        /// 上车dataGridView控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaintIndexColumnCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells have index -1 and are painted normally.
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;
            if (dataGridView1.Rows[e.RowIndex].DataBoundItem is QueueGetOnEntity data)
            {
                // Rows whose upload failed are drawn in red bold text, including when they are
                // selected.
                if (data.UploadStateCode == Convert.ToInt32(UploadStateEnum.UploadFailed))
                {
                    dataGridView1.Rows[e.RowIndex].DefaultCellStyle.ForeColor = Color.Red;
                    dataGridView1.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = Color.Red;
                    e.CellStyle.Font = new Font("微软雅黑", 10.5F, FontStyle.Bold);
                }

                // The index column is drawn by hand as DataHistory.Count minus the row index,
                // centred in the cell. With 5 records, row 0 shows 5 and row 4 shows 1.
                if (this.dataGridView1.Columns[e.ColumnIndex].Name == "Index_Col")
                {
                    e.PaintBackground(e.ClipBounds, true);
                    e.PaintContent(e.CellBounds);
                    int index = e.RowIndex;
                    int count = this.DataHistory.Count - index;
                    string txt = count.ToString();
                    SizeF strSize = e.Graphics.MeasureString(txt, e.CellStyle.Font);
                    e.Graphics.DrawString(txt, e.CellStyle.Font,
                    new SolidBrush(e.CellStyle.ForeColor),
                    new Point(e.CellBounds.Location.X + (int)(e.CellBounds.Width - strSize.Width) / 2,
                    e.CellBounds.Location.Y + (int)(e.CellBounds.Height - strSize.Height) / 2));
                    // Setting Handled stops the grid from painting the cell's default content over
                    // the number.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 选中编辑单号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGridCellDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1 || e.ColumnIndex == -1)
                {
                    return;
                }
                if (dataGridView1.SelectedRows.Count == 0)
                {
                    return;
                }
                // Bounds check before reading the row; a row not bound to a QueueGetOnEntity
                // yields null.
                if (dataGridView1.Rows.Count > dataGridView1.SelectedRows[0].Index)
                {
                    tbx_packetCode.Text = (dataGridView1.Rows[dataGridView1.SelectedRows[0].Index].DataBoundItem as QueueGetOnEntity)?.code;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("双击表格异常：" + ex.ToString(), "");
            }
        }

        /// <summary>
        /// 显示摄像头图片
        /// </summary>
        /// <param name="image"></param>
        private void ShowCameraImage(Image image)
        {
            Action<Image> action = img =>
            {
                CameraPicture.Image = img;
            };
            // BeginInvoke runs the assignment on the UI thread without waiting, so camera threads
            // can call this safely.
            BeginInvoke(action, image);
        }

        private void SelectNextOrg(string id, string content)
        {
            if (checkBox_NextCodeLock.Checked == false)
            {
                // The stop is looked up by display name, not by id. An unknown name gives a null
                // type, which clears nextOrgcodeIsCenterCode; this method never sets it to true.
                if (showDataModel?.orgModels.Where(t => t.Name == content).FirstOrDefault()?.OrgType != "转运中心")
                    nextOrgcodeIsCenterCode = false;
                sC_NextorgSelect.Text = content;
                tbx_nextWebPoint.Text = id;
            }

        }

        private void ToggleBagWeightControls(object sender, EventArgs e)
        {
            // The weight prompt labels and the temporary weight box are shown only while
            // bag-weight checking is on.
            if (cbIsCheckBagWeight.Checked)
            {
                labelPromot.Show();
                labelPromot2.Show();
                txbTempWeight.Show();
            }
            else
            {
                labelPromot.Hide();
                labelPromot2.Hide();
                txbTempWeight.Hide();
            }
        }


        private void OnWeightKeyPress(object sender, KeyPressEventArgs e)
        {
            // 输入为数字或者小数点,则获取输入字符
            try
            {
                // Only digits, backspace (8) and '.' get through; every other key is refused.
                if (e.KeyChar < '0' || e.KeyChar > '9')
                {
                    if (e.KeyChar != 8 && e.KeyChar != '.')
                    {
                        //表示不接收该输入
                        e.Handled = true;
                    }
                }
                // 不可输入多个小数点
                if (e.KeyChar == '.')
                {
                    if (txbWeight.Text.Length <= 0)
                    {
                        // 第一个输入为小数点时,不接收第一个输入的小数点
                        e.Handled = true;
                    }
                    else
                    {
                        // A '.' is refused when the current text parses but the text with '.'
                        // appended does not. For example, "12.5" followed by '.' gives "12.5.",
                        // which fails to parse, so the key is swallowed.
                        float ftxtLenTemp;
                        float ftxtLen;
                        bool bjudge = false;
                        bjudge = Single.TryParse(txbWeight.Text, out ftxtLenTemp);
                        if (!Single.TryParse(txbWeight.Text + e.KeyChar.ToString(), out ftxtLen))
                        {
                            // 小数点不能输入多个
                            if (bjudge)
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                e.Handled = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WeighWriteLog("上车txbWeight_KeyPress error" + ex.ToString());
            }

        }



        private void OnDigitOnlyKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only backspace and digits are let through. char.IsDigit also accepts other Unicode
            // decimal digits, such as full-width ones.
            if (e.KeyChar != '\b' && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
    }
}
