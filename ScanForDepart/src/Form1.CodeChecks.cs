/*
 * Part of the departure-scanning form: it validates scanned codes, fills the line and destination
 * fields from server lookups, submits car signs, and keeps a scan history. CheckCodeForLine and
 * CheckCodeForDeparture share a flow. Each checks the code locally first, then asks the server
 * what kind of code it is. For a line code it loads the destination list into the combo box, then
 * runs a second lookup for line details. SubmitScannedCode uploads the current car sign and, when
 * accepted, records it and resets the inputs. The other handlers paint grid row numbers, show
 * label tooltips, keep the destination code field in step with the combo box, and start the queue
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using common;
using CommonUserControl;
using HttpTransport;
using System.Media;
using Newtonsoft.Json.Linq;
using NORRAREL.Automation.AcceptData;

namespace ScanForDepart
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns true only when the upload result is neither 1 nor 2. Any other value, including
        /// 0 or the initial -1, counts as accepted. Callers can use the false result to keep the
        /// current input on screen.
        /// </summary>
        private bool SubmitScannedCode()
        {
            int result = -1;

            result = UploadDataToServer(tbx_carSignNum.Text, 140, "NEW");

            // Result 2 selects the grid row already holding this car sign. Result 1 plays the
            // failure sound. Both return false without adding to the list or counter.
            if (result == 1 || result == 2)
            {
                if (result == 2)
                {
                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        // Only column 0 is compared, and the loop stops at the first match, so
                        // only one row is selected even if the sign appears twice.
                        if (dataGridView1.Rows[i].Cells[0].Value.ToString() == tbx_carSignNum.Text)
                        {
                            dataGridView1.Rows[i].Selected = true;
                            break;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // The sound file path is loaded on every failure. A missing or unreadable
                        // file is caught, and the error label tells the operator instead.
                        this.soundPlayer.SoundLocation = this.strOperFailVoice;
                        this.soundPlayer.Load();
                        this.soundPlayer.Play();

                    }
                    catch (Exception ex)
                    {
                        this.label_scanReturnError.Text = "失败提示音不存在";
                    }
                }
                return false;
            }

            // The scan is added to the list before clearData runs, so it still sees the current
            // field values.
            this.InsertDataToList();
            this.clearData();

            nTotalScanNum++;
            label_totalScanNum.Text = nTotalScanNum.ToString();

            // Selecting all the text in the focused scan box means the next scan replaces it
            // rather than appending to it.
            tbx_scanArea.Focus();
            tbx_scanArea.SelectAll();
            return true;
        }

        private void OnFormShown(object sender, EventArgs e)
        {
            tbx_scanArea.Focus();

            // ProcessQueue runs on a separate thread only in the brCarScan mode. In other modes no
            // queue thread is started.
            if (ToolsSystemConfig.GetConfig(null).ModeInfo.Mode_Type == BizEntity.ModeType.brCarScan)
            {
                Thread thread = new Thread(ProcessQueue);
                thread.Start();
            }
        }

        /// <summary>
        /// 获取当前的扫描记录，加入到历史记录集合的# 会自动刷新UI
        /// </summary>
        private void AddHistoryFromInterface()
        {
            //显示到记录栏
            HttpTransport.CODE_DATA＿DepartCar myCodeData = new HttpTransport.CODE_DATA＿DepartCar();
            // The new entry goes in at index 0, so the history runs newest first.
            this.GetDataFromInterface(ref myCodeData);
            DataHistory.Insert(0, myCodeData);

            // keep only the latest 50
            while (DataHistory.Count > 50)
            {
                DataHistory.RemoveAt(DataHistory.Count - 1);
            }
        }

        private void ShowLabelTooltip(object sender, EventArgs e)
        {
            // The tooltip is set to the label's own text, so hovering shows that text in full.
            Label lb = sender as Label;

            labelTooltip.SetToolTip(lb, lb.Text);
        }

        private void HideLabelTooltip(object sender, EventArgs e)
        {
            labelTooltip.ShowAlways = false;
        }

        private void PaintRowHeader(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //保证(将行头要显示行索引的单元格必须不为列)  
            if (e.ColumnIndex == -1 || e.RowIndex == -1) 
                return;

            if ("Index_Col".Equals(dataGridView1.Columns[e.ColumnIndex].Name))
            {
                e.PaintBackground(e.ClipBounds, true);
                e.PaintContent(e.CellBounds);

                // The displayed number is DataHistory.Count - RowIndex, so the top row gets the
                // highest number. With 50 entries, row 0 shows 50 and row 49 shows 1. The text is
                // centred in the cell: a cell 60 wide with text 20 wide starts 20 in from the
                // left.
                SizeF sf = e.Graphics.MeasureString((DataHistory.Count - e.RowIndex).ToString(), e.CellStyle.Font);
                e.Graphics.DrawString((DataHistory.Count - e.RowIndex).ToString(), e.CellStyle.Font, new SolidBrush(e.CellStyle.ForeColor),
                    new Point(e.CellBounds.Location.X + (int)(e.CellBounds.Width - sf.Width) / 2, e.CellBounds.Location.Y + (int)(e.CellBounds.Height - sf.Height) / 2));

                // Handled stops the grid from painting over the custom number.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 校验车签
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private bool IsValidLineCode(string id)
        {
            // When LineCodePreFixCollect has entries, its prefixes decide the match. Otherwise
            // linePrefixRuleIds is used. For example, id "AB123" with prefix "AB" is valid with no
            // network call.
            var res = linePrefixRuleIds.Any(t => id.StartsWith(t));
            if (LineCodePrefix.LineCodePreFixCollect.Count == 0)
            {
                res = linePrefixRuleIds.Any(t => id.StartsWith(t));
            }
            else
            {
                res = LineCodePrefix.LineCodePreFixCollect.Any(t => id.StartsWith(t));
            }
            if (!res)
            {
                // If no prefix matches, the server checks the single code. The code is valid only
                // if the returned dictionary's first key is "200". An empty dictionary means
                // invalid.
                Dictionary<string, string> codeCheckRes = NORRARELHttpTransport.CheckCodes(new List<string> { id }.ToArray());
                return codeCheckRes.Count > 0 && "200".Equals(codeCheckRes.Keys.FirstOrDefault());
            }
            return true;
        }

        /// <summary>
        /// 实现 扫描线路传票 功能
        /// </summary>
        /// <param name="id">车签</param>
        /// <param name="content"></param>
        private void CheckCodeForLine(string id, string content)
        {
            //清空显示错误信息
            label_scanReturnError.Text = "";

            // Any exception in the lookups or UI updates is logged and swallowed, so a scan never
            // crashes the form.
            try
            {
                //设置成操作成功
                bool bOperSuccess = true;

                HttpTransport.Code_Check_Input code_check_Input = new HttpTransport.Code_Check_Input();
                HttpTransport.Code_Check_Return_Data code_Check_Return_Data = new HttpTransport.Code_Check_Return_Data();

                code_check_Input.devMac = m_strMac;
                code_check_Input.devType = "0";
                // queryType "0" is the first lookup, which asks what kind of code was scanned. The
                // same input object is reused later with queryType "1".
                code_check_Input.body.queryValue = id.ToUpper();
                code_check_Input.body.queryType = "0";
                code_check_Input.body.viewType = "1";
                code_check_Input.body.extend1 = "";
                code_check_Input.body.extend2 = "";
                code_check_Input.body.extend3 = "";
                // NativeCheck runs before any server call. Rejected input restores LineNo to its
                // previous text and leaves the scan box untouched.
                if (!NativeCheck(id))
                {
                    this.label_scanReturnError.Text = "输入号码非法";
                    ((Control)this.LineNo).Text = this.LineNo.OldText;
                    return;
                }
                string str = myHttpTransport.CheckCode(code_check_Input, ref code_Check_Return_Data);

                // The server message is shown even on success, so the label can carry
                // informational text.
                this.label_scanReturnError.Text = code_Check_Return_Data.respMessage;
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
                if (str != "OK")//有错
                {
                    bOperSuccess = false;
                    // An empty response message on failure is reported as the server being
                    // offline. On this path LineNo reverts to OldText.
                    if (code_Check_Return_Data.respMessage == "")
                    {
                        this.label_scanReturnError.Text = "服务器掉线";
                    }
                    else
                    {
                        this.label_scanReturnError.Text = code_Check_Return_Data.respMessage;
                    }
                    ((Control)this.LineNo).Text = this.LineNo.OldText;
                }
                else  //如果是车签
                {
                    // CODE0004 sets the car sign, CODE0021 loads line data, and any other type
                    // only clears the scan box.
                    if (code_Check_Return_Data.data.queryNoType == "CODE0004")
                    {
                        // While the lock checkbox is ticked, a scanned car sign cannot replace the
                        // current one. The scan box is still cleared, because bOperSuccess stays
                        // true.
                        if (this.checkBox_nextOrgcodelocked.Checked)
                        {
                            this.label_scanReturnError.Text = "车签已锁定，请先解锁";
                        }
                        else
                        {
                            // A new car sign clears the line number, destination code, line name
                            // and destination list, so no line data from the previous sign carries
                            // over.
                            this.tbx_carSignNum.Text = code_Check_Return_Data.data.queryNo;
                            ((Control)this.LineNo).Text = string.Empty;
                            this.textNextOrgCode.Text = string.Empty;
                            this.textLineName.Text = string.Empty;
                            this.comboBoxOrgName.DataSource = new List<OrgModel>();
                        }
                    }
                    else if (code_Check_Return_Data.data.queryNoType == "CODE0021")
                    {
                        string jsonLineDetail = myHttpTransport.GetLineDetail(id);
                        if (jsonLineDetail != null)
                        {
                            try
                            {
                                List<OrgModel> orgModels = new List<OrgModel>();
                                // Builds one OrgModel per entry of data.busiDataArray, from
                                // endOrgCode and endOrgName. Missing or malformed JSON is caught
                                // silently, and the combo keeps its old list.
                                JObject lineDetail = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(jsonLineDetail);
                                foreach (JToken data in lineDetail.Value<JObject>("data").Value<JArray>("busiDataArray"))
                                {
                                    orgModels.Add(new OrgModel()
                                    {
                                        ID = data.Value<string>("endOrgCode"),
                                        Name = data.Value<string>("endOrgName")
                                    });
                                }
                                this.comboBoxOrgName.DisplayMember = "Name";
                                this.comboBoxOrgName.DataSource = orgModels;
                            }
                            catch (Exception) { }
                        }
                        HttpTransport.LineFrequencys_Return_Data lineFrequencys_Return_Data = new HttpTransport.LineFrequencys_Return_Data();
                        // queryType "1" requests line frequency details for the same scanned
                        // value.
                        code_check_Input.body.queryType = "1";
                        string str2 = myHttpTransport.ChecklineFrequencys(code_check_Input, ref lineFrequencys_Return_Data);

                        this.label_scanReturnError.Text = code_Check_Return_Data.respMessage;

                        if (str2 != "OK")//有错
                        {
                            bOperSuccess = false;
                            this.label_scanReturnError.Text = lineFrequencys_Return_Data.respMessage;
                        }
                        else
                        {
                            // The next-organisation code comes from the frequency data here, and
                            // extend1 is used as the line name.
                            this.textNextOrgCode.Text = lineFrequencys_Return_Data.data.nextOrgCode;
                            this.textLineName.Text = lineFrequencys_Return_Data.data.extend1;
                            ((Control)this.LineNo).Text = lineFrequencys_Return_Data.data.queryNo;
                        }
                    }
                    // The scan box is cleared only after a fully successful lookup. After a
                    // failure the scanned text stays selected for a rescan.
                    if (bOperSuccess == true)
                    {
                        tbx_scanArea.Clear();
                    }
                }
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
            }
            catch (Exception err)
            {
                LogHelper.WriteLog("选择线路：" + err, "");
            }
        }

        //出发地改变
        private void OnOrgSelectionChanged(object sender, EventArgs e)
        {
            // A null selection or an item that is not an OrgModel empties the destination code
            // field.
            if(this.comboBoxOrgName.SelectedItem is OrgModel orgModel)
            {
                this.textNextOrgCode.Text = orgModel.ID;
            }
            else
            {
                this.textNextOrgCode.Text = "";
            }
        }

        /// <summary>
        /// 发车时校验扫描的线路号码
        /// </summary>
        /// <param name="id">扫描的号码</param>
        /// <param name="content"></param>
        private void CheckCodeForDeparture(string id, string content)
        {
            //清空显示错误信息
            label_scanReturnError.Text = "";

            try
            {
                // A null or empty id returns before the error label is touched again, leaving it
                // blank.
                if (string.IsNullOrEmpty(id))
                {
                    return;
                }

                //设置成操作成功
                bool bOperSuccess = true;

                HttpTransport.Code_Check_Input code_check_Input = new HttpTransport.Code_Check_Input();
                HttpTransport.Code_Check_Return_Data code_Check_Return_Data = new HttpTransport.Code_Check_Return_Data();

                code_check_Input.devMac = m_strMac;
                code_check_Input.devType = "0";
                code_check_Input.body.queryValue = id.ToUpper();
                code_check_Input.body.queryType = "0";
                code_check_Input.body.viewType = "1";
                code_check_Input.body.extend1 = "";
                code_check_Input.body.extend2 = "";
                code_check_Input.body.extend3 = "";
                string checkResult = "";
                if (!NativeCheck(id))
                {
                    this.label_scanReturnError.Text = "输入号码非法";
                    ((Control)this.LineNo).Text = this.LineNo.OldText;
                    return;
                }
                checkResult = myHttpTransport.CheckCode(code_check_Input, ref code_Check_Return_Data);

                this.label_scanReturnError.Text = code_Check_Return_Data.respMessage;
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
                if (checkResult != "OK")//有错
                {
                    bOperSuccess = false;
                    if (code_Check_Return_Data.respMessage == "")
                    {
                        this.label_scanReturnError.Text = "服务器掉线";
                    }
                    else
                    {
                        this.label_scanReturnError.Text = code_Check_Return_Data.respMessage;
                    }
                    ((Control)this.LineNo).Text = this.LineNo.OldText;
                }
                else if (code_Check_Return_Data.data.queryNoType == "CODE0021")
                {
                    string jsonLineDetail = myHttpTransport.GetLineDetail(id);
                    if (jsonLineDetail != null)
                    {
                        try
                        {
                            List<OrgModel> orgModels = new List<OrgModel>();
                            JObject lineDetail = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(jsonLineDetail);
                            foreach (JToken data in lineDetail.Value<JObject>("data").Value<JArray>("busiDataArray"))
                            {
                                orgModels.Add(new OrgModel()
                                {
                                    ID = data.Value<string>("endOrgCode"),
                                    Name = data.Value<string>("endOrgName")
                                });
                            }
                            this.comboBoxOrgName.DisplayMember = "Name";
                            this.comboBoxOrgName.DataSource = orgModels;
                        }
                        catch (Exception) { }
                    }
                    HttpTransport.LineFrequencys_Return_Data lineFrequencys_Return_Data = new HttpTransport.LineFrequencys_Return_Data();
                    code_check_Input.body.queryType = "1";
                    string frequencyResult = myHttpTransport.ChecklineFrequencys(code_check_Input, ref lineFrequencys_Return_Data);

                    this.label_scanReturnError.Text = code_Check_Return_Data.respMessage;

                    if (frequencyResult != "OK")//有错
                    {
                        bOperSuccess = false;
                        this.label_scanReturnError.Text = lineFrequencys_Return_Data.respMessage;
                        LogHelper.WriteLog("ScnForGetOn:" + checkResult, "");
                    }
                    else
                    {
                        // Only the line name and line number come from the frequency data. The
                        // destination code is left to the combo box selection.
                        this.textLineName.Text = lineFrequencys_Return_Data.data.extend1;
                        ((Control)this.LineNo).Text = lineFrequencys_Return_Data.data.queryNo;
                    }
                }
                // bOperSuccess is false after either lookup fails, which keeps the scanned text in
                // place.
                if (bOperSuccess == true)
                {
                    tbx_scanArea.Clear();
                }
                tbx_scanArea.Focus();
                tbx_scanArea.SelectAll();
            }
            catch (Exception err)
            {
                LogHelper.WriteLog("选择线路：" + err, "");
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        private void DisposeManaged(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not from a
            // finalizer. The base form's Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
