/*
 * Drives a departure-scan window: pressing Enter in the scan box trims the text, passes it through
 * LOCAL_ENV.YtQrcode and then ParseScanStr, and WebSocket replies are matched back against
 * LOCAL_ENV.listHistoryDatas. A successful order reply can trigger UploadDataToServer, which
 * either posts routing data through ScanFormCommon or sends a request over
 * LOCAL_ENV.webSocketClient, and then logs the outcome locally. m_iScanSystem, set by
 * SetConfigData, picks the path in both the key handler and the upload, so it should be set before
 * scanning starts; until then it holds -1 and the default branches run. setParam stores the login
 * result and MAC/IP strings. Clicking the camera image toggles between the normal layout and an
 * enlarged picture, and the grid edit buttons replace a recorded code by deleting the old one and
 * uploading the new one.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using MyTcpSocket;
using NORRAREL.DataAccess;
using System.Net.NetworkInformation;
using HttpTransport;
using MyWebSocket;
using System.Media;
using BizEntity;
using Common.Business;
using CommonUserControl;
using System.Web.Script.Serialization;
using System.Data.SqlClient;
using ScanForAll;
using NORRAREL.Automation.Model;
using CefSharp;


namespace ScanForDepart
{
    public partial class Form1 : Form
    {
        #region Define

        HttpTransport.MyHttpTransport myHttpTransport = new HttpTransport.MyHttpTransport();
        /// <summary>
        /// Filled in by setParam together with the login result; these stay empty until that call.
        /// </summary>
        public string m_strMacAndIp = "";
        public string m_strMac = "";
        public string m_strIp = "";
        HttpTransport.LoginData_Return m_stLoginReturn = new HttpTransport.LoginData_Return();

        int nTotalScanNum = 0;
        string strOperSuccessVoice = "";
        string strOperFailVoice = "";
        string strRouteFailVoice = "";
        string strWarnVoice = "";
        string strPackFillVoice = "";
        string strWantedPackVoice = "";
        string strPauseVoice = "";
        string strStartByDVoice = "";
        SoundPlayer soundPlayer = new SoundPlayer();
        /// <summary>
        /// A BindingList raises change events, so rows added or removed here show up in the grid
        /// without rebinding.
        /// </summary>
        BindingList<CODE_DATA＿DepartCar> DataHistory = new BindingList<CODE_DATA＿DepartCar>();                 //与DataGridView绑定
        static string[] linePrefixRuleIds = new string[] { "104", "106", "113", "120", "127", "131", "132", "133", "134", "138", "142", "147", "148", "149", "160", "162", "163" };//调出港专用前缀规则
        public static int MAX_LIST_NUM = 9;
        public double m_IntVolumnWeightDenominator = -1;

        #endregion

        #region WebSocket

        /// <summary>
        /// Hands the event args straight on to HKSocket_DataReceived, so all handling happens
        /// there.
        /// </summary>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {

            HKSocket_DataReceived(receiveDataEventArgs);
        }

        #endregion

        #region 界面属性

        /// <summary>
        /// Only stores the four values for later use and always reports success.
        /// </summary>
        public bool setParam(HttpTransport.LoginData_Return stLoginReturn, string strMacAndIp, string strMac, string strIp)
        {

            m_strMacAndIp = strMacAndIp;
            m_strMac = strMac;
            m_strIp = strIp;
            m_stLoginReturn = stLoginReturn;

            return true;
        }

        #endregion

        #region 窗口构造/关闭

        #endregion fomclose

        private string m_strSystemType = "";
        /// <summary>
        /// -1 until SetConfigData runs; compared with ScanFormCommon system constants to choose the
        /// scan path and the upload path.
        /// </summary>
        private int m_iScanSystem = -1;
        /// <summary>
        /// Obtained from MyTcpSocket.HKSocket.GetHKSocket in the constructor rather than created
        /// with new.
        /// </summary>
        MyTcpSocket.HKSocket HKSocket;

        /// <summary>
        /// Layout state for pctbx_imgShow_Click: true while the camera picture fills the table.
        /// </summary>
        bool cameraPictureBigger = false;
        ToolTip labelTooltip = new ToolTip();

        ///构造函数
        public Form1()
        {
            InitializeComponent();
            HKSocket = MyTcpSocket.HKSocket.GetHKSocket();

            // Turned off before DataSource is set, so the grid shows only its designer columns and
            // does not add one per property of CODE_DATA＿DepartCar.
            dataGridView1.AutoGenerateColumns = false;

            dataGridView1.DataSource = DataHistory;
        }

        #region 配置文件

        /// <summary>
        /// Stops any sound still playing, then records the system type and scan system number;
        /// always returns true.
        /// </summary>
        public bool SetConfigData(HttpTransport.SoundPath stSoundPath, int iSysType, string strSystemType)
        {
            this.soundPlayer.Stop();
            m_strSystemType = strSystemType;
            m_iScanSystem = iSysType;
            return true;
        }
        #endregion

        #region 检验数据

        /// <summary>
        /// Gate for scanning: reports false when the device state control has no DeviceState, and
        /// the key handler then ignores Enter.
        /// </summary>
        private bool CheckMainData()
        {
            //验证设备状态

            DeviceState ds = this.deviceStateControl1.DeviceState;
            if (ds == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region 扫描区事件
        private void tbx_scanArea_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter arrives as CR or LF, and any other key falls through to normal typing; because
            // of the short-circuit, the device state is read only when Enter is pressed.
            if ((e.KeyChar == '\r' || e.KeyChar == '\n' || e.KeyChar == '\r') && CheckMainData())
            {
                #region 数据扫描
                // For the EDN_2 and forklift PDA systems nothing is parsed here, yet the box is
                // still cleared below.
                if (m_iScanSystem == ScanFormCommon.CD_EDN_2 || m_iScanSystem == ScanFormCommon.CD_FORKLIFT_PDA)
                {
                }
                else
                {
                    // The trimmed text goes through YtQrcode, with the key args passed by ref,
                    // before parsing; if ParseScanStr returns false, the key is marked handled and
                    // the method returns without clearing the box, so the rejected text stays
                    // visible.
                    if (!ParseScanStr(LOCAL_ENV.YtQrcode(this.tbx_scanArea.Text.Trim(),ref e)))
                    {
                        e.Handled = true;
                        return;
                    }
                }


                // Reached only when parsing succeeded or was skipped, which readies the box for
                // the next scan.
                this.tbx_scanArea.Text = "";
                #endregion
            }
        }

        #endregion

        #region 接收WebSocket返回数据
        /// <summary>
        /// WebSocket出港返回数据
        /// </summary>
        /// <param name="stReturnData"></param>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            string strReturnMsg = "";
            bool bPostData = false;

            // Walks the history from the newest entry back and stops at the first one whose
            // mainOrderCode equals the reply's orderNo, so only the latest matching scan is
            // updated. If no entry matches, nothing is logged and nothing is uploaded.
            for (int i = LOCAL_ENV.listHistoryDatas.Count - 1; i >= 0; i--)
            {
                if (LOCAL_ENV.listHistoryDatas[i].mainOrderCode == stReturnData.body.orderNo)
                {
                    // Sets the flag to true once LOCAL_ENV.count has reached 10, otherwise false,
                    // whatever the reply code was.
                    LOCAL_ENV.listHistoryDatas[i].bScanTime = LOCAL_ENV.count >= 10 ? true : false;
                    if (stReturnData.code == System.Net.HttpStatusCode.OK)
                    {
                        strReturnMsg = String.Format("返回消息=>订单号：{0} 状态：{1} {2}",
                        stReturnData.body.orderNo, stReturnData.code, "成功");
                        bPostData = true;
                    }
                    else
                    {
                        strReturnMsg = String.Format("返回消息=>订单号：{0} 状态：{1} {2}",
                        stReturnData.body.orderNo, stReturnData.code, "失败");
                        // New messages are prepended, so the log box reads newest first; only
                        // failures reach the box and the WebSocket log.
                        this.textBox_log.Text = strReturnMsg + "\r\n" + this.textBox_log.Text;
                        LOCAL_ENV.writeWebSocketLog(strReturnMsg);
                    }
                    break;
                }
            }

            if (bPostData)
            {
                //上报中转出库数据
                if (!LOCAL_ENV.GetCarConf().stPackageInfo.zl_hub_flag || LOCAL_ENV.GetOpCode() == LOCAL_ENV.cKeyOpCode_ScanDelivery)
                {
                    // int.Parse throws on an empty or non-numeric operation code, and nothing in
                    // this method catches that.
                    this.UploadDataToServer(stReturnData.body.orderNo, int.Parse(stReturnData.body.logisticsOperationCode), stReturnData.body.logisticsAuxiliaryOperationCode);
                }
            }

        }

        /// <summary>
        /// WebSocket端口返回数据
        /// </summary>
        /// <param name="stReturnData"></param>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            string strReturnMsg = "";
            bool bPostData = false;

            // Same newest-first search as the order callback, keyed on the port EAN code; this
            // reply only logs failures and never starts an upload.
            for (int i = LOCAL_ENV.listHistoryDatas.Count-1; i >= 0; i--)
            {

                if (LOCAL_ENV.listHistoryDatas[i].garderPortEanCode == stReturnData.body.garderPortEanCode)
                {
                    if (stReturnData.code == System.Net.HttpStatusCode.OK)
                    {
                        strReturnMsg = String.Format("返回消息=>端口编码：{0} 状态：{1} {2}",
                            stReturnData.body.garderPortEanCode, stReturnData.code, "成功");
                    }
                    else
                    {
                        strReturnMsg = String.Format("返回消息=>端口编码：{0} 状态：{1} {2}",
                            stReturnData.body.garderPortEanCode, stReturnData.code, "失败");
                        this.textBox_log.Text = strReturnMsg + "\r\n" + this.textBox_log.Text;
                        LOCAL_ENV.writeWebSocketLog(strReturnMsg);
                    }

                    break;
                }
            }
        }

        #endregion

        #region 鼠标事件
        private void pctbx_imgShow_Click(object sender, EventArgs e)
        {
            if (cameraPictureBigger)
            {
                cameraPictureBigger = false;
                // Restores the normal layout. With both columns in Percent mode, 150 and 100 act
                // as ratios, so column 1 gets 150/250 = 60% and column 2 gets 40% of the space
                // that the auto-sized column 0 leaves.
                this.tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.AutoSize;
                this.tableLayoutPanel1.ColumnStyles[1].SizeType = SizeType.Percent;
                this.tableLayoutPanel1.ColumnStyles[1].Width = 150;
                this.tableLayoutPanel1.ColumnStyles[2].SizeType = SizeType.Percent;
                this.tableLayoutPanel1.ColumnStyles[2].Width = 100;
                this.tableLayoutPanel1.AutoSize = true;

                this.tbx_scanArea.Width = 200;
                this.panel_scanResult.Visible = true;
                this.textBoxReceiveVoiceText.Visible = true;
            }
            else
            {
                cameraPictureBigger = true;
                // The enlarged view gives column 0 all of the percent space and collapses columns
                // 1 and 2 to zero absolute width; the second click reverses this.
                this.tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.Percent;
                this.tableLayoutPanel1.ColumnStyles[0].Width = 100;
                this.tableLayoutPanel1.ColumnStyles[1].SizeType = SizeType.Absolute;
                this.tableLayoutPanel1.ColumnStyles[1].Width = 0;
                this.tableLayoutPanel1.ColumnStyles[2].SizeType = SizeType.Absolute;
                this.tableLayoutPanel1.ColumnStyles[2].Width = 0;
                this.tableLayoutPanel1.AutoSize = false;

                // The scan box is stretched to the table width, and the result panel and voice
                // text are hidden while the picture is enlarged.
                this.tbx_scanArea.Width = this.tableLayoutPanel1.Width;
                this.panel_scanResult.Visible = false;
                this.textBoxReceiveVoiceText.Visible = false;

            }
        }

        #endregion

        #region 将数据保存到服务器
        /// <summary>
        /// 将数据保存到服务器
        /// 根据不同系统确定传输内容
        /// </summary>
        /// <param name="strwaybillNo"></param>
        /// <param name="opCode"></param>
        /// <param name="strauxOpCode"></param>
        /// <returns></returns>
        private int UploadDataToServer(string strwaybillNo, int opCode, string strauxOpCode)
        {
            // Returns 0 once either branch finishes, even if the upload itself failed; -2 means an
            // exception was caught.
            try
            {
                bool uploadflag = false;
                // The two watch systems post routing data through ScanFormCommon; every other
                // system uploads over the WebSocket.
                if (m_iScanSystem == ScanFormCommon.CD_EDN_WATCH || m_iScanSystem == ScanFormCommon.CD_EDN_LARGE_WATCH)
                {
                    #region 道口对接系统直接调用对方的方法
                    ScanFormCommon.DootSecRootReq newrootreq = new ScanFormCommon.DootSecRootReq();

                    // typeflag is "1" for a package task and "2" for a pickers task; if neither
                    // flag is set, it keeps the request's default.
                    if (EDNInfo.getEdnTaskPackageFlag())
                        newrootreq.typeflag = "1";
                    else if (EDNInfo.getEdnTaskPickersFlag())
                        newrootreq.typeflag = "2";

                    newrootreq.bill_code = strwaybillNo.ToString();
                    newrootreq.weight = this.packianshu;                   
                    newrootreq.length = this.packichangdu;
                    newrootreq.width = this.packikuandu;
                    newrootreq.height = this.packigaodu;
                    newrootreq.disabled = 0;
                    newrootreq.antispin = 0;
                    newrootreq.finish = 1;
                    // The full-bag state is sent as the string "1" or "0".
                    newrootreq.bag_flag = LOCAL_ENV.bFullBagFlag == true ? "1" : "0";

                    // This branch keeps the post result in uploadflag but writes no local log for
                    // it.
                    uploadflag = ScanFormCommon.postRoutingInfoToSGZZ(newrootreq);

                    #endregion
                }
                else
                {
                    #region 上传出港分运单数据（WebSocket）
                    Upload_WebSocket_Request_Data stParameter = new Upload_WebSocket_Request_Data();

                    // When the channel is down, nothing is sent: the waybill line and the channel
                    // error both go to the log box, the error goes to the WebSocket log, and the
                    // result counts as failed.
                    if (!LOCAL_ENV.IsWebSocketOK())
                    {
                        string strReturnMsg = String.Format("提交数据=>单号：{0}", strwaybillNo);
                        this.textBox_log.Text = strReturnMsg + "\r\n" + this.textBox_log.Text;

                        strReturnMsg = String.Format("WebSocket通道异常：{0}", strwaybillNo);
                        this.textBox_log.Text = strReturnMsg + "\r\n" + this.textBox_log.Text;

                        LOCAL_ENV.writeWebSocketLog(strReturnMsg);

                        uploadflag = false;
                    }
                    else
                    {
                        // The send result becomes the upload result that is logged below.
                        uploadflag = LOCAL_ENV.webSocketClient.send(stParameter);

                        string strReturnMsg = String.Format("提交数据=>单号：{0}", strwaybillNo);
                        this.textBox_log.Text = strReturnMsg + "\r\n" + this.textBox_log.Text;
                    }
                    #endregion

                    #region 记录上传结果到本地log文件
                    string strUploadResult = "";
                    if (uploadflag == true)
                    {
                        strUploadResult = "成功";

                        //记录本次扫描的运单到list_PackageDone_CurCar中（按车牌分成多组，一个车牌一组）
                        Package stPackageInfo = LOCAL_ENV.GetCarConf().stPackageInfo;
                        // On success, the current car's package is added to
                        // list_PackageDone_CurCar only when its package_code is not already there,
                        // so repeat scans of one package add it once.
                        if (!LOCAL_ENV.IsPackageExist(LOCAL_ENV.list_PackageDone_CurCar, stPackageInfo.package_code))
                            LOCAL_ENV.list_PackageDone_CurCar.Add(stPackageInfo);
                    }
                    else
                    {
                        strUploadResult = "失败";
                    }

                    // The local log line is keyed by the current car's package_code, not by the
                    // waybill number passed in.
                    string strScanLog = LOCAL_ENV.CombinlogString("上传" + strUploadResult, LOCAL_ENV.GetCarConf().stPackageInfo.package_code);
                    LOCAL_ENV.writeCodeAcceptLocalLogFile(strScanLog);

                    #endregion
                }

                return 0;
            }
            catch (Exception e)
            {
                // The exception text is logged under the current package code and the caller gets
                // -2.
                string strScanLog = LOCAL_ENV.CombinlogString("异常" + e.ToString(),
                    LOCAL_ENV.GetCarConf().stPackageInfo.package_code);
                if (LOCAL_ENV.bUsedByGUI == true)
                {
                    LOCAL_ENV.writeCodeAcceptLocalLogFile(strScanLog);
                }
                else
                    LOCAL_ENV.writeCodeAcceptLocalLogFile(strScanLog);

                return -2;

            }
        }
        #endregion

        #region 删除数据至服务器
        /// <summary>
        /// Returns -1 without contacting a server; callers treat any non-zero result as a failed
        /// delete.
        /// </summary>
        private int DeleteData(string code)
        {
            return -1;

        }
        #endregion

        /// <summary>
        /// Replaces a recorded code: column 2 of row index holds the old value and column 3 holds
        /// the edited one. The old value is deleted first and any non-zero result stops everything;
        /// after that, edit mode is closed and the new value is uploaded with the forecast op code
        /// when rbtn_YP is checked, otherwise with OP_IN.
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
           
            string old = dataGridView1.Rows[index].Cells[2].Value.ToString();
            string newValue = dataGridView1.Rows[index].Cells[3].Value.ToString();
            int temp = DeleteData(old);
            if (temp != 0)
            {
                return;
            }
            button_Cancel_Click(null, null);
            if (this.rbtn_YP.Checked)
            {
                temp = UploadDataToServer(newValue, ScanFormCommon.OP_FORECAST,"");
            }
            else
            {
                temp = UploadDataToServer(newValue, ScanFormCommon.OP_IN,"");
            }
        }

        /// <summary>
        /// Enters edit mode: swaps Modify/Delete for Save/Cancel and shows column 3, where the new
        /// value is typed for button_Save_Click to read.
        /// </summary>
        private void button_Modify_Click(object sender, EventArgs e)
        {
            this.button_Modify.Visible = false;
            this.button_Delete.Visible = false;
            this.button_Save.Visible = true;
            this.button_Cancel.Visible = true;
            dataGridView1.Columns[3].Visible = true;
        }

        #region 控件

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Delete;
        private System.Windows.Forms.Button button_Modify;
        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.PictureBox CameraPicture;
        private System.Windows.Forms.CheckBox checkBox_nextOrgcodelocked;
        private System.Windows.Forms.CheckBox checkBox_OverTimeCar;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.ComboBox comboBoxOrgName;
        private System.Windows.Forms.DataGridView dataGridView1;
        private CommonUserControl.DeviceStateControl deviceStateControl1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Index_Col;
        private System.Windows.Forms.Label label_PackageNumInCar;
        private System.Windows.Forms.Label label_scanReturnError;
        private System.Windows.Forms.Label label_totalScanNum;
        private System.Windows.Forms.Label label_WholeWeight;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.Label label5;
        private CommonUserControl.SelectControl LineNo;
        private CommonUserControl.OperationInfoControl operationInfoControl1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel17;
        private System.Windows.Forms.Panel panel18;
        private System.Windows.Forms.Panel panel19;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel20;
        private System.Windows.Forms.Panel panel27;
        private System.Windows.Forms.Panel panel28;
        private System.Windows.Forms.Panel panel29;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel30;
        private System.Windows.Forms.Panel panel31;
        private System.Windows.Forms.Panel panel32;
        private System.Windows.Forms.Panel panel33;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel44;
        private System.Windows.Forms.Panel panel49;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel50;
        private System.Windows.Forms.Panel panel51;
        private System.Windows.Forms.Panel panel52;
        private System.Windows.Forms.Panel panel53;
        private System.Windows.Forms.Panel panel54;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel RankInfoPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox tbx_carSignNum;
        private System.Windows.Forms.TextBox tbx_scanArea;
        private System.Windows.Forms.TextBox textLineName;
        private System.Windows.Forms.TextBox textNextOrgCode;

        #endregion
    }
}
