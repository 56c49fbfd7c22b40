/*
 * Runs the departure-handover screen. Scanned waybills are shown in dataGridView1 and mirrored in
 * the WaybilldataGridViewDataSource table, while handover headers are kept in
 * DepartCardataGridViewDataSource. SetRank adds one waybill's route info to both and saves them
 * locally through SaveAllInfoDatatoDataLocal. SendDataToServer builds a CODE_DATA＿DepartCar from
 * the grid via GetDataFromInterface and posts it as JSON. button_Delete_Click posts a delete for
 * the scanned handover, and its transport-error path reaches ProcessQueue and CrazyGetOff, which
 * parse a package label and post a loading scan. Server replies are read as an integer before the
 * first '|', and every user, station and session value comes from row 0 of
 * FormMain.userDataSource's dtUserAttribute table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using System.Web.Script.Serialization;

using System.Xml.Serialization;


using System.Collections.Specialized;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.ServiceModel.Configuration;

using System.ServiceModel.Web;


using System.IO.Ports;


using HttpTransport;

using BizEntity;

using System.Security.Cryptography;
using System.Data.SqlClient;


using System.Net.NetworkInformation;

using System.Media;

using NorrarelControl;


namespace ScanForDepart
{
    public partial class Form1 : Form
    {
     
        /// <summary>
        /// Asks the server to delete the handover whose number is in txt_DepartCar. It rejects an
        /// empty number or one not found in DepartCardataGridViewDataSource, asks for confirmation,
        /// then posts asynchronously and returns at once. The reply is handled later on the UI
        /// thread: code 10 clears the grid and local rows, 20 reports success, and the others show
        /// a message.
        /// </summary>
        private void button_Delete_Click(object sender, EventArgs e)
        {
           
            FillDataFormInterface();
            
            string srtDepartCarNumber = txt_DepartCar.Text;

            // An empty number stops here with a prompt, and no request is built.
            if (srtDepartCarNumber == "")
            {
                MessageBoxEx.Show("请扫描要删除的发车交接清单", "信息提示");
                return;

            }

            // Matching is exact string equality on srtDepartCarNumber, so a number that differs
            // only in case or spacing is not found.
            var departCarNumber = from gg in DepartCardataGridViewDataSource.AsEnumerable()
                                  where gg.Field<string>("srtDepartCarNumber") == srtDepartCarNumber
                                  select gg;

            // Zero matches means the handover is no longer in the local table, so nothing is sent
            // to the server.
            if (departCarNumber.Count<DataRow>() == 0)
            {
                MessageBoxEx.Show("要删除的发车交接信息在表中不存在了", "信息提示");
                return;
            }


            DialogResult result; 

            // Any answer other than Yes, including closing the box, cancels the delete.
            result = MessageBoxEx.Show("要删除【发车交接】信息吗，请确认？", "询问提示", MessageBoxButtons.YesNo);
            if (result != DialogResult.Yes)
            {
                return;
            }

            HttpTransport.HttpTransport vHttpTransport;

            // This uses the same page as InsertDataToList's label request, but with text=delete
            // and the handover number passed as sendno.
            vHttpTransport = new HttpTransport.HttpTransport(ClsServiceConfig.GISIP + "ForApp/ByWeiXin/ForScanDeliverNewDepartCarMobile.aspx",
                HttpTransport.HttpTransport.POSTMETHOD);

            
            vHttpTransport.AddParams("text", "delete"); 

            vHttpTransport.AddParams("sendno", srtDepartCarNumber);

            vHttpTransport.AddParams("carno", label_carnumber.Text);


            // Station, user and session are read from row 0 of dtUserAttribute. An empty table
            // throws here, before any request is sent.
            vHttpTransport.AddParams("StationID", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());

            vHttpTransport.AddParams("uno", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString());

            vHttpTransport.AddParams("SessionID", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["SessionID"].ToString());

            // The busy label is hidden again in both the error handler and the completed handler
            // below.
            label_busy.Visible = true;

            this.label_busy.Text = "正在提交数据，请稍等...";

            #region 异步请求

            //异步中进行界面的相应的修改，使用代理实现
            vHttpTransport.HttpTransportErrorEvent += new EventHandler<HttpTransportErrorEventArgs>(delegate(object api_sender, HttpTransportErrorEventArgs api_e)
            {
                // The transport events are raised away from the UI thread, so UI changes go
                // through Invoke. They run only while the window handle exists, so a closed form
                // drops the result.
                if (this.IsHandleCreated)
                {
                    this.Invoke((EventHandler)delegate
                    {
                        this.label_busy.Visible = false;

                        // After a transport error the busy label is cleared and ProcessQueue runs.
                        // If the barcode queue is empty, that hands its last label to CrazyGetOff.
                        ProcessQueue();

                        return;
                    });
                }
            });


            vHttpTransport.HttpTransportCompletedEvent += new EventHandler<HttpTransportEventArgs>(delegate(object api_sender, HttpTransportEventArgs api_e)
            {

                if (this.IsHandleCreated)
                {
                    this.Invoke((EventHandler)delegate
                    {
                        this.label_busy.Visible = false;

                        string _strScanReturn = api_e.HttpTransport.ResponseContent;

                        string _strScanReturntemp = _strScanReturn;

                        int _iScanReturn = 0;

                        // The reply's status code is the text before the first '|'. For example,
                        // "10|..." gives 10. An empty reply stays 0 and goes to the network-error
                        // branch. Any other non-numeric prefix goes to the default branch.
                        if (_strScanReturn != "" && !int.TryParse(_strScanReturn.Split('|')[0], out _iScanReturn))
                            _iScanReturn = -1;


                        // Codes 1 to 4 only show a message and keep the scanned rows so the user
                        // can retry. Code 0 (empty reply) and the default branch also wipe the
                        // form through clearData.
                        switch (_iScanReturn)
                        {
                            case 0://如果失败               

                                MessageBoxEx.Show("网络异常，请稍后再试", "错误提示");

                                clearData();


                                break;
                            case 1:

                                MessageBoxEx.Show("业务处理失败", "错误提示");

                                break;
                            case 2:

                                MessageBoxEx.Show("用户验证失败", "错误提示");



                                break;
                            case 3:

                                MessageBoxEx.Show("验证码不正确", "错误提示");


                                break;
                            case 4:

                                MessageBoxEx.Show("正在处理中，请稍等...", "提示");

                                break;
                            case 10:


                                // Rows are walked from the last index down so that RemoveAt(i)
                                // does not shift rows still waiting to be visited. Each row's
                                // waybill is also dropped from WaybilldataGridViewDataSource when
                                // it is found there.
                                for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
                                {
                                    // ToString is called on the cell value, so a row with an empty
                                    // waybill cell throws here.
                                    string strWaybillNO = dataGridView1.Rows[i].Cells["srtExceptionPackageData"].Value.ToString();

                                    var srtWaybillNO = from gg in WaybilldataGridViewDataSource.AsEnumerable()
                                                       where gg.Field<string>("srtWaybillNO") == strWaybillNO
                                                       select gg;

                                    if (srtWaybillNO.Count<DataRow>() != 0)
                                    {
                                        // Only the first matching table row is removed. SetRank
                                        // inserts a waybill only when it is absent, so there is
                                        // normally one.
                                        WaybilldataGridViewDataSource.Rows.Remove(srtWaybillNO.First<DataRow>());

                                    }

                                    dataGridView1.Rows.RemoveAt(i);

                                }

                                // The loop has removed every grid row, so this shows 0.
                                label_WaybillTotal.Text = dataGridView1.RowCount.ToString();



                                // The lookup uses the current txt_DepartCar text, not the
                                // srtDepartCarNumber captured before the request. The matching
                                // handover row is removed and the table is written back through
                                // ReturnTableSaveToXML under the name "DepartCard".
                                var departCarRows = from gg in DepartCardataGridViewDataSource.AsEnumerable()
                                                    where gg.Field<string>("srtDepartCarNumber") == txt_DepartCar.Text
                                                    select gg;

                                if (departCarRows.Count<DataRow>() != 0)
                                {
                                    DepartCardataGridViewDataSource.Rows.Remove(departCarRows.First<DataRow>());

                                    ReturnTableSaveToXML("DepartCard", DepartCardataGridViewDataSource);

                                }

                                var sourceEnumerableWaybill = from gg in WaybilldataGridViewDataSource.AsEnumerable()
                                                              where gg.Field<string>("DepartCarNumber") == txt_DepartCar.Text
                                                              select gg;


                                // Waybill rows still tied to this handover are unlinked by
                                // blanking DepartCarNumber rather than deleted.
                                if (sourceEnumerableWaybill.Count<DataRow>() != 0)
                                {

                                    foreach (DataRow itemRow in sourceEnumerableWaybill)
                                    {

                                        // Only a field changes, not the row collection, so setting
                                        // it while the query is enumerated does not add or remove
                                        // rows.
                                        itemRow.SetField<string>("DepartCarNumber", "");
                                    }

                                }


                                label_DepartTotal.Text = dataGridView1.RowCount.ToString();

                                listView1.Clear();

                                // The grid was emptied above, so SendDataToServer stops at its
                                // row-count check and returns false.
                                SendDataToServer();

                                break;

                            case 20:


                                // Code 20 confirms the deletion and resets the form with
                                // clearData.
                                MessageBoxEx.Show("发车交接单删除成功", "正确提示", MessageBoxButtons.OK, MessageBoxIcon.Information);


                                clearData();



                                break;

                            case 30:


                                // Code 30 only sets strExceptionMsg. Nothing is shown and the form
                                // is not reset.
                                strExceptionMsg = "异常件取消操作成功！";




                                break;

                            // This branch handles -1, set when the reply prefix is not a number,
                            // and any number not listed above.
                            default:

                                MessageBoxEx.Show("返回值错误", "错误提示");

                                clearData();

                                break;

                        }


                    });
                }
            });

            // The request starts and the method returns. Everything after it happens in the two
            // handlers.
            vHttpTransport.ExecuteAsync();

            #endregion

        }




        //清除数据
        private void clearData()
        {


            txt_DepartCar.Text = "";

            dataGridView1.DataSource = null;

            label_WaybillTotal.Text = "0";

            label_DepartTotal.Text = "0";

            label_taskContent.Text = "";

            listView1.Clear();

        }


        //取消按钮
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Cancel simply resets the visible form through clearData.
            clearData();
        }


        //查看
        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a left double-click on a data row opens the viewer. The header row has index -1
            // and is skipped.
            if ((e.Button == MouseButtons.Left) && (e.RowIndex >= 0))
            {
                // The key is the srtExceptionPackageData column, the same waybill number that
                // SetRank puts in the first grid position.
                string strWaybillNO = dataGridView1.Rows[e.RowIndex].Cells["srtExceptionPackageData"].Value.ToString();


                var srtWaybillNO = from gg in WaybilldataGridViewDataSource.AsEnumerable()
                                   where gg.Field<string>("srtWaybillNO") == strWaybillNO
                                   select gg;



                // The viewer opens modally only when the waybill also exists in
                // WaybilldataGridViewDataSource, because Frm_WaybillView is given that table and
                // the number. Otherwise a "no info" message is shown.
                if (srtWaybillNO.Count<DataRow>() != 0)
                {
                    Frm_WaybillView frm_WaybillView = new Frm_WaybillView(WaybilldataGridViewDataSource, strWaybillNO);

                    frm_WaybillView.StartPosition = FormStartPosition.CenterScreen;

                    frm_WaybillView.ShowDialog();


                }
                else
                {
                    MessageBoxEx.Show("没有该运单的信息");

                    return;

                }

            }


        }


        //从界面获取数据
        private bool GetDataFromInterface(ref HttpTransport.CODE_DATA＿DepartCar stDepartCarCodeData)
        {          

            // The three lists get one entry per grid row in grid order, so index i in each
            // resulting array refers to the same row.
            StringCollection _selectWaybillList = new StringCollection();

            StringCollection _selectDeliveyerList = new StringCollection();

            StringCollection _selectValuableList = new StringCollection();

            foreach (DataGridViewRow dataGridViewRow in dataGridView1.Rows)
            {
                _selectWaybillList.Add(dataGridViewRow.Cells["srtExceptionPackageData"].Value.ToString());

                _selectDeliveyerList.Add(dataGridViewRow.Cells["Column1"].Value.ToString());

                _selectValuableList.Add(dataGridViewRow.Cells["Column"].Value.ToString());

            }


        

            // pExceptionMsg is sized like the other arrays but nothing is copied into it, so its
            // elements stay null.
            stDepartCarCodeData.pWaybillCount = new string[_selectWaybillList.Count];

            stDepartCarCodeData.Deliveyer = new string[_selectWaybillList.Count];

            stDepartCarCodeData.pExceptionMsg = new string[_selectWaybillList.Count];

            stDepartCarCodeData.Valuable = new string[_selectWaybillList.Count];

            // StringCollection.CopyTo writes into the arrays sized just above, starting at index
            // 0.
            _selectWaybillList.CopyTo(stDepartCarCodeData.pWaybillCount, 0);

            _selectDeliveyerList.CopyTo(stDepartCarCodeData.Deliveyer, 0);

            _selectValuableList.CopyTo(stDepartCarCodeData.Valuable, 0);


            // Row 0 is the most recent scan, because SetRank inserts new rows at index 0.
            stDepartCarCodeData.pDepartedtime = dataGridView1.Rows[0].Cells["srtDepartedTime"].Value.ToString();

            stDepartCarCodeData.uno = FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString();

            // pSwitch is set to "0" here and set to the same value again further down.
            stDepartCarCodeData.pCodeData = "";

            stDepartCarCodeData.pSwitch = "0";


            stDepartCarCodeData.pWaybillState = dataGridView1.Rows[0].Cells["isWaybillState"].Value.ToString();


            stDepartCarCodeData.srtExceptionMsgTextbox = "";


            // strBarcode carries the handover number currently in txt_DepartCar.
            stDepartCarCodeData.strBarcode = txt_DepartCar.Text;

            // This PC's machine name is sent in the PDA code field.
            stDepartCarCodeData.PDAPolicingCode = System.Environment.MachineName;

            stDepartCarCodeData.faceSheetUrl = ""; //取号后进行设置


            // Only the part before the first '-' is kept. For example, "123-North" becomes "123",
            // and a value with no '-' is kept whole.
            stDepartCarCodeData.matchingOrg = dataGridView1.Rows[0].Cells["matchingOrg"].Value.ToString().Split('-')[0];//匹配部门编号

            stDepartCarCodeData.sendStandardName = dataGridView1.Rows[0].Cells["matchingOrgStandardName"].Value.ToString();//匹配部门的配送类别名称
        

            // A type "0" site sends its own site id as the origin and the matched org from row 0
            // as the destination.
            if (FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteType"].ToString() == "0")//流向站点类型,0为正常网点，1为虚网点，2为临时虚网点，3为停用
            {
                // A normal site sends its own site id as the origin org code.
                stDepartCarCodeData.pOrgcode = FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString();

                stDepartCarCodeData.DestOrgCode = stDepartCarCodeData.matchingOrg;//目的部门编号（若为虚体网点，则为指定的实体网点部门编号）
  
            }
            else
            {
                // Any other type needs WorkSiteType to be exactly "1" and a non-empty
                // destWorkSiteId, which is then used as both origin and destination. Types "2" and
                // "3", or type "1" without destWorkSiteId, show an error and return false, leaving
                // the struct only partly filled.
                if ((FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["destWorkSiteId"].ToString() != "")
                    && (FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteType"].ToString() == "1"))//流向站点类型,0为正常网点，1为虚网点，2为临时虚网点，3为停用
                {
                    stDepartCarCodeData.pOrgcode = FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["destWorkSiteId"].ToString(); //虚网点机构编码

                    stDepartCarCodeData.DestOrgCode = FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["destWorkSiteId"].ToString(); //虚网点机构编码
                }
                else
                {
                    MessageBox.Show("当前部门是临时网点，没有设置指定部门信息，请检查", "错误提示");
                    return false;//设置指定部门信息
                }

            }


            stDepartCarCodeData.pIsFLAG = "1";//标识，数据由网点上传，标识是否可以取消 0/1

            stDepartCarCodeData.pSwitch = "0";        

            stDepartCarCodeData.strCheckResult = "0";//是否验证未交接 0是 1否

            stDepartCarCodeData.strTruncationPackage = "0";//是否验证截件包 0是 1否

            stDepartCarCodeData.strCutPackageCode = "";//截包号

            stDepartCarCodeData.strAwbPackageCode = "";//总包号

            stDepartCarCodeData.strAwbPackageEndNumber = "";//包内结束号

            stDepartCarCodeData.strPackageCode = "";//包号

            stDepartCarCodeData.strPackageType = "";//大客户专线

            stDepartCarCodeData.strPackageTypeCode = "";//大客户专线编码

            stDepartCarCodeData.strRecipient = "";//领取人

            stDepartCarCodeData.strRecommendedPerson = "";//推荐人
          
            stDepartCarCodeData.strEquipmentOnOff = "0";//设备开启状态，默认0：NUll 1：开启

            stDepartCarCodeData.pPrintFlag = "0"; //是否可以打印 0可以  1 不可以

            // strNumber is the grid row count as text. For example, three scanned rows send "3".
            stDepartCarCodeData.strNumber = dataGridView1.Rows.Count.ToString();//通知单总
          
       
            stDepartCarCodeData.strVerfycoll = "0";//验证到件

            // BOXWEIGHT is also taken from row 0 only.
            stDepartCarCodeData.BOXWEIGHT = dataGridView1.Rows[0].Cells["BOXWEIGHT"].Value.ToString();
        
      
            return true;

        }

        //设置路由信息
        public void SetRank(BizEntity.RankInfo rankInfo)
        {
            // Convert.ToInt32 throws on non-numeric text, while null converts to 0, so an unset
            // field skips the warning.
            if (Convert.ToInt32(rankInfo.FirstTimeDeliverRank) > 0)//是否首次配送   FirstTimeDeliverRank
            {
                //部分件
                MessageBoxEx.Show("峰火提醒:本件为部分配送件,请放入操作框中!", "温馨提示");

            }
 
            //显示当前扫描次数标记
            if (Convert.ToInt16(rankInfo.LateArriveOrg) > 0)
            {
                // LateArriveOrg is parsed as Int16. For example, "2" shows 第2次 in red, and values
                // above 32767 throw.
                label_scanReturnError.Text = "第" + rankInfo.LateArriveOrg + "次";

                label_scanReturnError.ForeColor = Color.Red;

                label_scanReturnError.Visible = true;

            }


            label_翻译.Text = rankInfo.stateStringMobile;

            //如果已经是发车交接状态信息，则需要直接进行解决

            if  (rankInfo.isOnTruck == "1")
            {
               // When the item is already on a truck, a plate matching label_carnumber counts as a
               // repeat scan: a blue 0 is shown and processing continues. A different plate shows
               // the assigned vehicle and returns before any table or grid change.
               if (rankInfo.carCode == label_carnumber.Text)//判断车牌号一致，则直接按重复扫描处理
                {
                    label_scanReturnError.Text = "0";

                    label_scanReturnError.ForeColor = Color.Blue;

                    label_scanReturnError.Visible = true;

                }
                else
                {
                    MessageBoxEx.Show("张晓明提示：该件已经交接给【" + rankInfo.sendcar + "】,请放入错发间");

                    return;
                }

            }


            #region 在界面通知部门列表新增记录

            // A new row is inserted only when the waybill is not already in the table.

            var searchDepartKey = from gg in this.WaybilldataGridViewDataSource.AsEnumerable()
                                  where gg.Field<string>("srtWaybillNO") == rankInfo.billNo
                                  select gg;

            // A waybill already in the table is not added again, which keeps one table row per
            // number.
            if (searchDepartKey.Count<DataRow>() == 0)
            {
                // The new row goes to index 0 of the table.
                DataRow row = WaybilldataGridViewDataSource.NewRow();

                row["srtWaybillNO"] = rankInfo.billNo;

                // Dashes are stripped and letters upper-cased. For example, "ab-12" becomes
                // "AB12". The same is done for orgCode below and for both codes in the grid row.
                row["Column1"] = rankInfo.deliveryCode.Replace("-", "").ToUpper();

                row["Column"] = rankInfo.commodityProperty;

                row["Column2"] = rankInfo.titile;

                row["Column3"] = rankInfo.transmode;

                row["Column4"] = rankInfo.needSendDate;

                row["Column5"] = rankInfo.transportOrg;

                row["Column6"] = rankInfo.billingInformation;

                row["Column7"] = rankInfo.orgCode.Replace("-", "").ToUpper();

                row["Column8"] = rankInfo.deliveryInfo;

                row["Column9"] = rankInfo.destLaunchInfo;

                row["Column10"] = rankInfo.matchingOrg;

                row["Column11"] = rankInfo.deliveryName;

                row["Column12"] = rankInfo.finallyOrg;

                row["Column13"] = rankInfo.line;

                row["Column14"] = rankInfo.credentialsCode;

                row["Column15"] = rankInfo.totalBillNO;

                row["Column16"] = rankInfo.deliveryPointTime;

                row["Column17"] = rankInfo.lateArriveOrg;

                row["Column18"] = rankInfo.scanState;

                row["Column19"] = rankInfo.isTimely;

                row["Column20"] = rankInfo.isOutCity;

                row["Column21"] = rankInfo.isAto;

                row["Column22"] = rankInfo.id;

                row["Column23"] = rankInfo.isStateSaleFlag;

                row["Column24"] = rankInfo.KTFHJohnno;

                row["Column25"] = rankInfo.billCodePacketNo;

                row["Column26"] = rankInfo.bigCustomerId;

                row["Column27"] = rankInfo.bigCustomerTypeId;

                ////////////////运单总量及金额////////////////////

                row["TOTAL_WEIGHT"] = rankInfo.TOTAL_WEIGHT;

                row["TOTAL_PRICE"] = rankInfo.TOTAL_PRICE;


                row["rankInfo"] = rankInfo.rankInfo;

                row["contractMobile"] = rankInfo.contractMobile;

                row["NONSTANDARD_TYPE"] = rankInfo.NONSTANDARD_TYPE;

                row["sendWayBillLableType"] = rankInfo.sendWayBillLableType;

                row["OrdersourceState"] = rankInfo.ordersourceState;

                row["codAmount"] = rankInfo.COD_AMOUNT;
                

                WaybilldataGridViewDataSource.Rows.InsertAt(row, 0);


            }


            #endregion


            #region 在界面增加一行，如果已经存在先删除原来的，然后再增加

            // Grid rows are matched by the text in srtExceptionPackageData, and a null cell value
            // throws on ToString.
            var searchKey = from gg in this.dataGridView1.Rows.Cast<DataGridViewRow>()
                            where gg.Cells["srtExceptionPackageData"].Value.ToString() == rankInfo.billNo
                            select gg;


            if (searchKey.Count<DataGridViewRow>() != 0)
            {



                // Removing the existing row makes a rescan move the waybill to the top instead of
                // adding a duplicate. The four columns are hidden only on this path.
                dataGridView1.Rows.Remove(searchKey.First<DataGridViewRow>());

                dataGridView1.Columns["OrderSourceState1"].Visible = false;

                dataGridView1.Columns["srtCodDate"].Visible = false;

                dataGridView1.Columns["srtCreateDateTime"].Visible = false;


                dataGridView1.Columns["srtDepartedTime"].Visible = false;


            }

            // Values are positional and must follow the grid's column order. Three copies of the
            // current time text fill the slots after COD_AMOUNT.
            dataGridView1.Rows.Insert(0, rankInfo.billNo, rankInfo.deliveryCode.Replace("-", "").ToUpper(), rankInfo.commodityProperty, rankInfo.titile,
                rankInfo.transmode, rankInfo.needSendDate, rankInfo.transportOrg, rankInfo.billingInformation, rankInfo.orgCode.Replace("-", "").ToUpper(), rankInfo.deliveryInfo,
                rankInfo.destLaunchInfo, rankInfo.matchingOrg, rankInfo.deliveryName, rankInfo.finallyOrg, rankInfo.line, rankInfo.credentialsCode, rankInfo.totalBillNO,
                rankInfo.deliveryPointTime, rankInfo.lateArriveOrg, rankInfo.scanState, rankInfo.isTimely, rankInfo.isOutCity, rankInfo.isAto,
                rankInfo.isOutCity, rankInfo.KTFHJohnno, rankInfo.destationprint, rankInfo.dviRule, rankInfo.sendWayBillLableType, rankInfo.ordersourceState, rankInfo.ordersourceState, rankInfo.COD_AMOUNT,
                DateTime.Now.ToString(), DateTime.Now.ToString(),DateTime.Now.ToString(),
                rankInfo.contractMobile, rankInfo.NONSTANDARD_TYPE,rankInfo.TOTAL_WEIGHT,rankInfo.TOTAL_PRICE);


            // Row 0 is the row just inserted, so only it gets the 1-pixel padding on the waybill
            // and checkbox cells.
            this.dataGridView1.Rows[0].Cells["srtExceptionPackageData"].Style.Padding = new Padding(1, 1, 1, 1);

            this.dataGridView1.Rows[0].Cells["isSelect"].Style.Padding = new Padding(1, 1, 1, 1);     

            // The count now includes the newly inserted row.
            label_WaybillTotal.Text = dataGridView1.RowCount.ToString();

            #endregion


            #region 自动生成发车交接号

            String strDepartCarNumber;


            // A false return shows a save error and stops before label_DepartTotal is refreshed.
            // The handover number returned through strDepartCarNumber is not used afterwards.
            if (SaveAllInfoDatatoDataLocal(ref this.DepartCardataGridViewDataSource,
                     ref this.WaybilldataGridViewDataSource, out strDepartCarNumber) == false)
            {
                MessageBoxEx.Show("数据保存错误", "错误提示");

                return;
            }

            #endregion

            label_DepartTotal.Text = dataGridView1.RowCount.ToString();



            return;


        }


        //处理队列
        private void ProcessQueue()
        {

            if (myCustonControl.BarcodeWaitQueue.QueueLength > 0)
            {

            }
            else
            {

                CrazyGetOff(myCustonControl.BarcodeWaitQueue.lastData);

            }

        }


        //疯狂下车功能要完成的任务
        private void CrazyGetOff(object strPackageData)
        {
         
            //如果是缓存中的标签则直接返回       
            if (strPackageData.ToString().Length < 16)
            {
                // Labels shorter than 16 characters are ignored.
                return;
            }
            else
            {          

                // goodsType starts as "N". Only the 16, 18 and 19 character cases set it to "Y",
                // so longer labels keep "N".
                string waybillCode = "", destCode = "", goodsType = "N", packageCode = "";

   
                if (strPackageData.ToString().Length == 16)//运单号.四位流水号
                {
                    goodsType = "Y";

                    // At exactly 16 characters, the whole label is the waybill and there is no
                    // package code.
                    waybillCode = strPackageData.ToString();
                }
                else if (strPackageData.ToString().Length == 18)//运单号.包牌号
                {
                    //运单号.包牌号
                    goodsType = "Y";

                    // At 18 characters, the waybill is the first 16 characters and the package
                    // code is the 3 characters starting at index 15.
                    waybillCode = strPackageData.ToString().Substring(0, 16);

                    packageCode = strPackageData.ToString().Substring(18 - 3, 3);
                }
                else if (strPackageData.ToString().Length == 19)//始发地.目的地.运单号.包牌号
                {
                    //始发地.目的地.运单号.流水号
                    goodsType = "Y";

                    // At 19 characters, destCode is the 6 characters from index 4, the waybill is
                    // the first 16, and the package code is the last 3. For example, characters 4
                    // to 9 of the label form destCode.
                    destCode = strPackageData.ToString().Substring(10 - 6, 6);//真实的目的网点编码

                    waybillCode = strPackageData.ToString().Substring(0, 16);

                    packageCode = strPackageData.ToString().Substring(strPackageData.ToString().Length - 3);
                }
                else if (strPackageData.ToString().Length > 19)//[省份简码].[二段地址].始发地.目的地.运单号.包牌号                
                {
                 //   WayBillNumber.[省份简码].[二段地址].始发地.目的地.运单号.包牌号
                 //   WayBillNumber.[快递外发].[普通快递].CN.010.0000000049.001
                    waybillCode = strPackageData.ToString().Replace("WayBillNumber.", "").Split('.')[strPackageData.ToString().Replace("WayBillNumber.", "").Split('.').Length - 2];

                    // The package code is always the last 3 characters of the raw label.
                    packageCode = strPackageData.ToString().Substring(strPackageData.ToString().Length - 3);


                    destCode = strPackageData.ToString().Replace("WayBillNumber.", "").Split('.')[strPackageData.ToString().Replace("WayBillNumber.", "").Split('.').Length - 3];





                    if (116446 == FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString().ToString().GetHashCode())//测试用
                    {
                        destCode = "116446";
                    }
             
                }


                // The lookup key joins waybill and package. For example, "0000000049" and "001"
                // give "0000000049001". Null means the label is not in the buffer.
                string strCode = myCustonControl.BarcodeWaitQueue.FindDataFromBufferItem(waybillCode + packageCode);

                if (strCode == null)//如果没有找到，则报警提示
                {
                  
                  
                    // The alert plays only when the strWaybillProtectPlay app setting is "true"
                    // (in any case). A missing setting gives false, and other text such as "yes"
                    // throws.
                    if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings.Get("strWaybillProtectPlay")))
                    {


                        // Any pending "playWord" task is removed before the new one is added, so
                        // repeated misses do not queue several alerts.
                        myCustonControl.BarcodePlayManager.removeTask("playWord");

                        System.Windows.Media.MediaPlayer pp = new System.Windows.Media.MediaPlayer();

                        pp.Open(new Uri(ClsServiceConfig.ExePath + @"\NotifySound\work219.wma", System.UriKind.Absolute));

                        myCustonControl.BarcodePlayManager.AddTask(new NorrarelControl.PlayItemWMA(pp, "playWord"));

                    }
                   

                
                    // BeginInvoke posts the UI update without waiting. The return inside the
                    // delegate only leaves the delegate, and the method then returns through the
                    // return below.
                    this.BeginInvoke((EventHandler)delegate
                    {


                        toolStripStatusLabel_prompt.Text = "提示：运单号没有对应的客户信息";

                        // Waybill_Insert receives the waybill's hash code as text, together with
                        // the parsed destCode.
                        Waybill_Insert(new string[] { waybillCode.GetHashCode().ToString(), destCode });

                        // label1 shows how many barcodes are still waiting in the queue.
                        this.label1.Text = myCustonControl.BarcodeWaitQueue.QueueLength.ToString();
                
                        return;
                    });




                    return;

              

                }




                //开始提交货物装车系统
                HttpTransport.HttpTransport vHttpTransport;

                // Uses a 60-second timeout and a form-encoded body. Both event handlers are empty,
                // so the outcome of this post is not checked.
                vHttpTransport = new HttpTransport.HttpTransport(ClsServiceConfig.GISIP + "ForApp/ByWeiXin/ForOutScanMobile.aspx",
                    HttpTransport.HttpTransport.POSTMETHOD,
                    60,
                    "application/x-www-form-urlencoded");

                vHttpTransport.AddParams("text", waybillCode); //运单编号

                vHttpTransport.AddParams("sgm", destCode); // 目的网点



                // sgm carries the parsed destCode, while destCode carries the code found in the
                // barcode buffer.
                vHttpTransport.AddParams("destCode", strCode); //转运到网点              
                vHttpTransport.AddParams("trackimeino", 2); // 无IMEI号 //扫描装车类型 Imei=2 或  scanNumeber=1

                // 30 marks loading, per the flag comment, so this call always sends a loading
                // scan.
                vHttpTransport.AddParams("type", 30); //出入库标志 30：装车，40：下车

                vHttpTransport.AddParams("StationID", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());//当前部门信息   

                vHttpTransport.AddParams("eid", goodsType);
             
                vHttpTransport.AddParams("carNo", this.label_carnumber.Text);
        

                #region 异步请求

                //异步中进行界面的相应的修改，使用代理实现
                vHttpTransport.HttpTransportCompletedEvent += new EventHandler<HttpTransportEventArgs>(delegate(object api_sender, HttpTransportEventArgs api_e)
                {
                    
                });

                vHttpTransport.HttpTransportErrorEvent += new EventHandler<HttpTransportErrorEventArgs>(delegate(object api_sender, HttpTransportErrorEventArgs api_e)
                {
                  

                });


                vHttpTransport.ExecuteAsync();

                #endregion
            }





            return;
        

        }


        /// <summary>
        /// 点击提交数据
        /// </summary>
        /// <returns></returns>
        public bool SendDataToServer()
        {
            // An empty grid stops here. This is also where the repeat call made after a code-10
            // reply ends.
            if (dataGridView1.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("请选择要交接的集包");
                return false;
            }

            //开始提交货物装车系统

            if (!(CheckCodeOrUsePDAScan("check", label_carnumber.Text)))
            {
                return false;
            }

            // A new struct is filled by GetDataFromInterface, which reads row 0, so the row-count
            // check above must run first.
            HttpTransport.CODE_DATA＿DepartCar stDepartCarCodeData =
                new HttpTransport.CODE_DATA＿DepartCar();


            if (!(GetDataFromInterface(ref stDepartCarCodeData)))
            {
                return false;

            }
            //scanNumeber扫描单号，无IMEI=2 , 有IMEI=1    

            HttpTransport.HttpTransport vHttpTransport;
            

            // Uses a 285-second timeout because the server handles every row in one call.
            vHttpTransport = new HttpTransport.HttpTransport(ClsServiceConfig.GISIP + "ForApp/ByWeiXin/ScanIt.aspx",
                HttpTransport.HttpTransport.POSTMETHOD,
                285,//时间设置长点
                "application/x-www-form-urlencoded");

        

            // The whole struct is serialized to JSON and sent as the pView form field.
            vHttpTransport.AddParams("pView", JsonHelper.Json<CODE_DATA＿DepartCar>(stDepartCarCodeData));

            vHttpTransport.AddParams("text", "DepartCar");//文本扫描

            vHttpTransport.AddParams("StationID", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());


            vHttpTransport.AddParams("uno", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString());

            vHttpTransport.AddParams("sessionid", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["SessionID"].ToString());

            vHttpTransport.AddParams("carNo", label_carnumber.Text);
            // The label is hidden, given its new text, then shown again.
            label_busy.Visible = false;

            label_busy.Text = "正在处理中，请稍等...";
            label_busy.Visible = true;

            #region 异步请求

            //异步中进行界面的相应的修改，使用代理实现
            vHttpTransport.HttpTransportCompletedEvent += new EventHandler<HttpTransportEventArgs>(delegate(object api_sender, HttpTransportEventArgs api_e)
            {
                label_busy.Visible = false;
                string _strScanReturn = api_e.HttpTransport.ResponseContent;

                string _strScanReturntemp = _strScanReturn;


                int _iScanReturn = 0;

                if (_strScanReturn != "" && !int.TryParse(_strScanReturn.Split('|')[0], out _iScanReturn))
                    _iScanReturn = -1;


                switch (_iScanReturn)
                {
                    case 0://如果失败               


                        SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                      FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                      "2");


                        MessageBoxEx.Show("网络异常，请稍后再试", "错误提示");



                        break;
                    case 1:

                        SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                   FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                   "2");

                        MessageBoxEx.Show("业务处理失败", "错误提示");

                        break;
                    case 2:
                        SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                   FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                   "2");

                        MessageBoxEx.Show("用户验证失败", "错误提示");



                        break;
                    case 3:

                        SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                   FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                   "2");

                        MessageBoxEx.Show("验证码不正确", "错误提示");


                        break;
                    case 4:

                        SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                   FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                   "2");

                        MessageBoxEx.Show("正在处理中，请稍等...", "提示");

                        break;
                    // Code 10 runs the same row-removal loop as the delete reply. Here, though,
                    // the handover row is kept and marked srtIsSynch=true instead of removed.
                    case 10:
                        //所有标签都做了处理，所以可以全部删除




                        for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
                        {
                            string strWaybillNO = dataGridView1.Rows[i].Cells["srtExceptionPackageData"].Value.ToString();

                            var srtWaybillNO = from gg in WaybilldataGridViewDataSource.AsEnumerable()
                                               where gg.Field<string>("srtWaybillNO") == strWaybillNO
                                               select gg;

                            if (srtWaybillNO.Count<DataRow>() != 0)
                            {
                                WaybilldataGridViewDataSource.Rows.Remove(srtWaybillNO.First<DataRow>());

                            }

                            dataGridView1.Rows.RemoveAt(i);

                        }

                        label_WaybillTotal.Text = dataGridView1.RowCount.ToString();



                        var srtDepartCarNumber = from gg in DepartCardataGridViewDataSource.AsEnumerable()
                                                 where gg.Field<string>("srtDepartCarNumber") == txt_DepartCar.Text
                                                 select gg;

                        if (srtDepartCarNumber.Count<DataRow>() != 0)
                        {

                            // AcceptChanges runs before SetField, so after this the srtIsSynch
                            // edit is the only pending change in the table when it is saved to
                            // XML.
                            DepartCardataGridViewDataSource.AcceptChanges();

                            srtDepartCarNumber.First<DataRow>().SetField<Boolean>("srtIsSynch", true);

                            ReturnTableSaveToXML("DepartCard", DepartCardataGridViewDataSource);

                        }

                        var sourceEnumerableWaybill = from gg in WaybilldataGridViewDataSource.AsEnumerable()
                                                      where gg.Field<string>("DepartCarNumber") == txt_DepartCar.Text
                                                      select gg;


                        if (sourceEnumerableWaybill.Count<DataRow>() != 0)
                        {

                            foreach (DataRow itemRow in sourceEnumerableWaybill)
                            {

                                // Waybill rows linked to this handover are unlinked by blanking
                                // DepartCarNumber, not deleted.
                                itemRow.SetField<string>("DepartCarNumber", "");
                            }

                        }


                        label_DepartTotal.Text = dataGridView1.RowCount.ToString();

                        listView1.Clear();

                        // Calls itself again. With the grid cleared above, it returns false at the
                        // row-count check.
                        SendDataToServer();

                        break;

                    case 20:


                        // Code 20 reports success and resets the visible form through clearData.
                        MessageBoxEx.Show("发车交接单操作成功", "正确提示", MessageBoxButtons.OK, MessageBoxIcon.Information);


                        clearData();



                        break;

                    case 30:


                        // Code 30 only sets strExceptionMsg and leaves the form as it is.
                        strExceptionMsg = "异常件取消操作成功！";


               

                        break;

                    default:

                        // Covers -1 (a non-numeric prefix) and any number not listed, then resets
                        // the form.
                        MessageBoxEx.Show("返回值错误", "错误提示");

                        clearData();

                        break;

                }


            });

            // A transport error only calls SaveWebApiCodeByDate. The busy label is not changed
            // here.
            vHttpTransport.HttpTransportErrorEvent += new EventHandler<HttpTransportErrorEventArgs>(delegate(object api_sender, HttpTransportErrorEventArgs api_e)
            {


                SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                 FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                 "2");

            });


            //临时使用WebApi程序集处理

            SaveWebApiCodeByDate(ref DepartCardataGridViewDataSource,
                                 FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString(),
                                 "2");

            // SaveWebApiCodeByDate has already run once just before this, so a failing reply calls
            // it a second time.
            vHttpTransport.ExecuteAsync();

            #endregion
            return true;

        }


        /// <summary>
        /// On load, both backing tables are emptied before SaveDepartCardataGridViewDataToLocal
        /// runs. The plate label is then read from the TermianlNO app setting, which gives null
        /// text when the key is missing.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
          
            DepartCardataGridViewDataSource.Clear();

            WaybilldataGridViewDataSource.Clear();
   
            SaveDepartCardataGridViewDataToLocal();

            txt_DepartCar.Focus();


            this.label_carnumber.Text = System.Configuration.ConfigurationManager.AppSettings["TermianlNO"];

       
        }

        
        /// <summary>
        /// Adds one waybill to the handover. It refuses when the grid already holds 50 rows, uses a
        /// fixed literal waybill number, and may send a fire-and-forget label request. It then
        /// passes a minimal RankInfo to SetRank and clears the input box.
        /// </summary>
        public void InsertDataToList()
        {

            // The limit check is inclusive. For example, 49 rows still accept one more, and 50
            // rows block further scans.
            if (dataGridView1.Rows.Count >= 50)
            {
                label_busy.Visible = false;
                toolStripStatusLabel_prompt.Text = "提示：交接单允许最多交接50张通知单";

                txt_DepartCar.Text = "";
                return;

            }
          
            string waybillNumber = "";

            waybillNumber = "B2022576638842";//运单编

                                               
            //判断网点是否配置有图片打印参数
           
            string _匹配部门打印截包标签开关 = Global.DataFlow.getStationDestinationPrintByCode(FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());

            // Only the exact text "1" for this station enables the label request. Any other value
            // skips it.
            if (_匹配部门打印截包标签开关 == "1")
            {
      

               HttpTransport.HttpTransport vHttpTransport;

                // Uses a 285-second timeout. The completed and error handlers below are empty, so
                // the reply is not examined.
                vHttpTransport = new HttpTransport.HttpTransport(ClsServiceConfig.GISIP + "ForApp/ByWeiXin/ForScanDeliverNewDepartCarMobile.aspx",
                    HttpTransport.HttpTransport.POSTMETHOD,
                    285);



                vHttpTransport.AddParams("codeCrossorgcode", "scan");

                vHttpTransport.AddParams("sendno", txt_DepartCar.Text);

                vHttpTransport.AddParams("appCode", "<APP_CODE>");

                vHttpTransport.AddParams("MachineName", Environment.MachineName);

                vHttpTransport.AddParams("typesidss", "B"); // 运单类型标识

                // orderCode gets "B" prefixed to waybillNumber, the same value later used for
                // rankInfo.billNo.
                vHttpTransport.AddParams("orderCode", "B" + waybillNumber); //运单编 

                vHttpTransport.AddParams("OperationUserUserCode", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString());//标签打印工号               

                vHttpTransport.AddParams("UNO", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserId"].ToString());//标签打印工号                

                vHttpTransport.AddParams("orgCode", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());//部门                

                vHttpTransport.AddParams("deliveryorgCode", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());  //部门编码                

                vHttpTransport.AddParams("StationID", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());//部门                

                vHttpTransport.AddParams("departorgCode", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());  //部门编码                

                vHttpTransport.AddParams("OperationUserUserName", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["UserName"].ToString()); // 操作员姓名

                vHttpTransport.AddParams("DestorgName", "");                

                vHttpTransport.AddParams("matchingOrg", "010010007");

                vHttpTransport.AddParams("orderSourceState", "N");

                vHttpTransport.AddParams("zcear", "0.0");

                vHttpTransport.AddParams("codAmount", "0");

                vHttpTransport.AddParams("billingStateSale", "N");

                vHttpTransport.AddParams("zchigh", "");

                vHttpTransport.AddParams("zclength", "");

                vHttpTransport.AddParams("zcwidth", "");

                vHttpTransport.AddParams("zcweighting", "1.0");

                vHttpTransport.AddParams("zccompany", "");

                vHttpTransport.AddParams("agentFee", "0.0");

                vHttpTransport.AddParams("taxChargesFee", "0");

                vHttpTransport.AddParams("cargoSourceVasFee", "0");

                vHttpTransport.AddParams("actualFee", "0.0");

                vHttpTransport.AddParams("checkCharges", "0");

                vHttpTransport.AddParams("cargoInsuranceFee", "0");

                vHttpTransport.AddParams("insuranceFee", "0");

                vHttpTransport.AddParams("valuationCharge", "0");

                vHttpTransport.AddParams("collectionAgentCharge", "0");

                vHttpTransport.AddParams("threeAgentCharge", "0");

                vHttpTransport.AddParams("receiveCharge", "0");

                vHttpTransport.AddParams("sendAgentStandardName", "普通快递");

                vHttpTransport.AddParams("agentOrgCode", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteId"].ToString());

                vHttpTransport.AddParams("agentOrgName", FormMain.userDataSource.Tables["dtUserAttribute"].Rows[0]["WorkSiteName"].ToString());              



                #region 异步请求

                //异步中进行界面的相应的修改，使用代理实现
                vHttpTransport.HttpTransportCompletedEvent += new EventHandler<HttpTransportEventArgs>(delegate(object api_sender, HttpTransportEventArgs api_e)
                {

                });

                vHttpTransport.HttpTransportErrorEvent += new EventHandler<HttpTransportErrorEventArgs>(delegate(object api_sender, HttpTransportErrorEventArgs api_e)
                {


                });


                vHttpTransport.ExecuteAsync();           

                #endregion
            }

          
            // Only billNo and credentialsCode are set. Every other field keeps whatever default
            // RankInfo gives it before SetRank reads it.
            RankInfo rankInfo = new RankInfo();

                rankInfo.billNo = "B" + waybillNumber;

            // credentialsCode is set equal to billNo.
            rankInfo.credentialsCode = rankInfo.billNo;//运单没有驻留在，只有截包号驻留

            
            SetRank(rankInfo);


            // The status bar shows rankInfo.destinfo after SetRank has run.
            toolStripStatusLabel_目的地信息.Text = rankInfo.destinfo;


            txt_DepartCar.Text = "";

            // Refreshes the waybill counter with the grid row count after SetRank.
            label_WaybillTotal.Text = dataGridView1.Rows.Count.ToString();


            txt_DepartCar.Focus();


        }

        /// <summary>
        /// Hovering highlights the label in pale green and shows a hand cursor.
        /// </summary>
        private void label_scanReturnError_MouseHover(object sender, EventArgs e)
        {
            this.label_scanReturnError.BackColor = Color.PaleGreen;
            Cursor = Cursors.Hand;
        }

        private void label_scanReturnError_MouseLeave(object sender, EventArgs e)
        {
            // Leaving restores the RGB(79,103,255) background and the default cursor.
            this.label_scanReturnError.BackColor = Color.FromArgb(79, 103, 255);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Custom-paints the checkbox in column 0 of data rows. A true value draws a blue "√" and a
        /// false value draws a red "×". Setting Handled stops the default checkbox from being drawn
        /// over the text.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

            #region 选择框CheckBox绑定

            #region 选择框
            if (e.RowIndex >= 0)
            {


                if (e.ColumnIndex == 0 && e.RowIndex > -1)//选择框
                {

                    DataGridViewCheckBoxCell checkCell = (DataGridViewCheckBoxCell)dataGridView1.Rows[e.RowIndex].Cells[0];

                    // Convert.ToBoolean turns a null value into false, so an unset cell is drawn
                    // as a red "×".
                    if (Convert.ToBoolean(checkCell.Value) == true)
                    {

                        checkCell.FlatStyle = FlatStyle.Flat;

                        e.PaintBackground(e.CellBounds, true);

                        TextRenderer.DrawText(e.Graphics, "√", e.CellStyle.Font, e.CellBounds, Color.Blue, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

                        e.Handled = true;

                        checkCell.Style.ForeColor = Color.Blue;
                    }
                    else if (Convert.ToBoolean(checkCell.Value) == false)
                    {
                        e.PaintBackground(e.CellBounds, true);

                        TextRenderer.DrawText(e.Graphics, "×", e.CellStyle.Font, e.CellBounds, Color.Red, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);

                        e.Handled = true;

                        checkCell.Style.ForeColor = Color.Red;

                    }

                }
            }

            #endregion

            #endregion

        }

        /// <summary>
        /// Returns true when DataDao.GetOrgNodeInfoById finds at least one row for the id, and
        /// false when it finds none.
        /// </summary>
        private bool NativeCheck(String id)
        {
            DataRow[] orgRows = DataDao.GetOrgNodeInfoById(id);

            if (orgRows.Length == 0)
            {
                return false;
            }

            return true;
        }

        //处理设置目的部门编码
        private void DestOrgcodeChange(String id, String content)
        {

            if (content == "")
            {

                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    // The match is exact. Rows whose Column1 holds anything but "YQ" keep their
                    // value.
                    if (dataGridView1.Rows[i].Cells["Column1"].Value.ToString() == "YQ")
                    {
                        dataGridView1.Rows[i].Cells["Column1"].Value = id;

                    }

                }


                label_ydmcwarning.Visible = false;

                toolStripStatusLabel_prompt.Text = "提示：您成功选择了目的部门编码，请扫描运单条码！";

            }
            else
            {
                if (NativeCheck(id) == true) // Native 代表不用验证内容是否正确，只验证ORGID
                {

                    // When the id equals the comboBox_yqcar text, a note is shown, but the
                    // replacement still goes ahead.
                    if (id == comboBox_yqcar.Text)
                    {
                        MessageBoxEx.Show("当前是虚网点信息");
                    }

                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        if (dataGridView1.Rows[i].Cells["Column1"].Value.ToString() == "YQ")
                        {
                            dataGridView1.Rows[i].Cells["Column1"].Value = id;

                        }

                    }


                    label_ydmcwarning.Visible = false;

                    toolStripStatusLabel_prompt.Text = "提示：您成功选择了目的部门编码，请扫描运单条码！";


                    return;

                }
                else
                {
                    // A failed check shows the warning label and a status prompt and leaves the
                    // grid unchanged.
                    label_ydmcwarning.Visible = true;



                    toolStripStatusLabel_prompt.Text = "提示：当前没有正确输入目的部门编码！";
                }



                return;
            }

        }

        //目的网点选择提醒提示项
        private void comboBoxOrgCode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }




    }
}
