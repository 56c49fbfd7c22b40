/*
 * A Windows Forms class that prints weighbridge slips. Creating it with a WeighbridgeEntity stores
 * the entity and prints at once through printDocument1, whose PrintPage handler draws a weighing
 * ticket from that entity. Creating it with a DataForm stores that record and prints through
 * printDocument_Tare, which draws a tare-maintenance slip. Both data constructors chain to the
 * parameterless one so the print documents and their handlers exist before printing. Printing
 * exceptions are logged, not rethrown, and the button handler draws a sample ticket with fixed
 * values onto the form itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using NORRAREL.Automation.Model.BusinessModel;

namespace ScanForWeighbridge
{
    /// <summary>
    /// 地磅称重打印小票
    /// </summary>
    public class PrintTicket : Form
    {
        /// <summary>
        /// 地磅称重打印实体
        /// </summary>
        private NORRAREL.Automation.Model.BusinessModel.WeighbridgeEntity _weighbridgeEntity;
          /// <summary>
          /// Builds the controls and attaches both PrintPage handlers; without this, Print() on
          /// either document would have no handler to draw the page.
          /// </summary>
          public PrintTicket()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The entity must be assigned before Print() runs, because printing raises PrintPage
        /// synchronously and the handler reads WeighbridgeEntity. The ticket is sent during
        /// construction, so the form never has to be shown.
        /// </summary>
        public PrintTicket(NORRAREL.Automation.Model.BusinessModel.WeighbridgeEntity weighbridgeEntity)
            : this()
        {
            this.WeighbridgeEntity = weighbridgeEntity;
            this.Print();
        }
          private NORRAREL.Automation.Model.BusinessModel.WeighbridgeEntity WeighbridgeEntity
        {
            get
            {
                return this._weighbridgeEntity;
            }
            set
            {
                this._weighbridgeEntity = value;
            }
        }
          /// <summary>
          /// PrintDocument.Print raises PrintPage on this thread, so an exception thrown while
          /// drawing ends up in this catch too. Such an exception is only logged, and the caller
          /// gets no signal that nothing was printed.
          /// </summary>
          private void Print()
        {
            try
            {
                printDocument1.Print();
            }
            catch(Exception ex)
            {
                common.LogHelper.Error("地磅称重Print打印出现异常",ex);
            }
           
        }
          /// <summary>
        /// 地磅维护皮重打印实体
        /// </summary>
        private DataForm _tareData;
        /// <summary>
        /// As with the weighing ticket, the record is stored first because
        /// printDocument_Tare_PrintPage reads tarePrintDatModel while Print runs inside this
        /// constructor.
        /// </summary>
        public PrintTicket(DataForm _tarePrintDatModel)
            : this()
        {
            this.tarePrintDatModel = _tarePrintDatModel;
            this.PrintTare();
        }
          private DataForm tarePrintDatModel
        {
            get
            {
                return this._tareData;
            }
            set
            {
                this._tareData = value;
            }
        }
          /// <summary>
          /// Any exception from the tare page handler is caught and logged here, and the
          /// constructor still returns normally.
          /// </summary>
          private void PrintTare()
        {
            try
            {
                printDocument_Tare.Print();
            }
            catch (Exception ex)
            {
                common.LogHelper.Error("地磅称重PrintTare打印出现异常", ex);
            }
        }
          /// <summary>
          /// Lays out the ticket at fixed coordinates. Every X offset subtracts nx = 8, shifting
          /// the layout left. For example, startX = 2 is the frame edge, startY = 5 is the left
          /// text column despite its name, and weihaospace = 162 is the right-hand column.
          /// </summary>
          private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Brush brushes = Brushes.Black;
            System.Drawing.Font font1 = new Font("宋体", 9);
            int nx = 8;
            int startX = 10 - nx;
            int startY = 13 - nx;
            int weihaospace = 170 - nx;
            int timespace = 115 - nx;
            int ModelY = 305 - nx;
            int logoy = 20 - nx;
            Pen pen1 = new Pen(Brushes.Black);
            // The outer frame spans 297 by 380 units from (2, 10), and every row below is placed
            // inside it.
            graphics.DrawRectangle(pen1, startX, 10, 297, 380);
            // The logo is read from the Image folder under the application base directory. If the
            // file is absent, new Bitmap throws, and Print logs the error.
            string url1 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "ExpLog.gif");
            graphics.DrawImage(new Bitmap(url1), logoy, 15);
            Pen pen2 = new Pen(Color.Black, 1);
            pen2.DashStyle = DashStyle.Dash;
            pen2.DashPattern = new float[] { 4, 2 };
            graphics.DrawLine(pen2, startX, 72, ModelY, 72);
            // The detail rows are spaced 20 units apart, from y = 85 down to y = 225, between the
            // dashed rules at 72 and 255.
            graphics.DrawString("进出状态：" + this.WeighbridgeEntity.ioStatusText, font1, brushes, startY, 85);
            graphics.DrawString("流水号：" + this.WeighbridgeEntity.serialNumber, font1, brushes, startY, 105);
            graphics.DrawString("车牌号：" + this.WeighbridgeEntity.carNumber, font1, brushes, startY, 125);
            graphics.DrawString("车签号：" + this.WeighbridgeEntity.containerNo, font1, brushes, startY, 145);
            graphics.DrawString("称重部门：" + this.WeighbridgeEntity.opOrgName, font1, brushes, startY, 165);
            graphics.DrawString("称重时间：" + this.WeighbridgeEntity.weighingTimeStr, font1, brushes, startY, 185);
            graphics.DrawString("始发部门：" + this.WeighbridgeEntity.sourceOrgCodeName, font1, brushes, startY, 205);
            graphics.DrawString("线路：" + this.WeighbridgeEntity.lineName, font1, brushes, startY, 225);
            graphics.DrawLine(pen2, startX, 255, ModelY, 255);
            // The weight rows land at 252 + 13 = 265, 285 and 305.
            graphics.DrawString("毛重：" + this.WeighbridgeEntity.roughWeight, font1, brushes, startY, 252 + 13);
            graphics.DrawString("皮重：" + this.WeighbridgeEntity.tareWeight, font1, brushes, startY, 272 + 13);
            graphics.DrawString("净重：" + this.WeighbridgeEntity.suttleWeight, font1, brushes, startY, 292 + 13);
            // ioStatus "2" prints the loading weight and "3" prints the unloading weight, both in
            // the right column on the net-weight row (y = 305). Any other status leaves that slot
            // empty.
            if (this.WeighbridgeEntity.ioStatus == "2")
            {
                graphics.DrawString("装车重量：" + this.WeighbridgeEntity.loadingWeight, font1, brushes, weihaospace, 292 + 13);
            }
            else if (this.WeighbridgeEntity.ioStatus == "3")
            {
                graphics.DrawString("卸车重量：" + this.WeighbridgeEntity.unloadingWeight, font1, brushes, weihaospace, 292 + 13);
            }
            graphics.DrawLine(pen2, startX, 335, ModelY, 335);
            // The operator name comes from the current user in ServiceConfigHelper, not from the
            // entity, so it is the person printing and not the person who weighed.
            graphics.DrawString("打印人：" + HttpTransport.ServiceConfigHelper.CurrentUserInfo.employeeName, font1, brushes, startY, 332 + 8);
            // This is the print time from common.Clock, not the weighing time shown above. It sits
            // at x = 107 on the same footer row, y = 340.
            graphics.DrawString("时间：" + common.Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss"), font1, brushes, timespace, 332 + 8);
            // The disclaimer is drawn in bold 11-point type at y = 360, the last row inside the
            // 390-high frame.
            graphics.DrawString("以上数据仅供参考,以正式结算数据为准", new Font("宋体", 11, FontStyle.Bold), brushes, startY, 322 + 38);
        }
          //触发打印事件
        private void btnPrintTest_Click(object sender, System.EventArgs e)
        {
            // Draws a sample ticket with literal values onto the form surface through
            // CreateGraphics, not to a printer. field_1 = "3" selects the unloading-weight branch.
            // The layout repeats printDocument1_PrintPage, but adds a title beside the logo and
            // places the logo at y = 20.
            string field_1 = "3";
            string inOutState = "串行回磅";
            int tOP = 8;
            int startX = 10 - tOP;
            int startY = 13 - tOP;
            int weihaospace = 170 - tOP;
            int timespace = 115 - tOP;
            int ModelY = 305 - tOP;
            int oupy = 20 - tOP;
            int outx = 110 - tOP;
            Graphics graphics = this.CreateGraphics();
            System.Drawing.Brush brushes = System.Drawing.Brushes.Black;
            System.Drawing.Font font1 = new System.Drawing.Font("宋体", 9);
            Pen pen1 = new Pen(Brushes.Black);
            graphics.DrawRectangle(pen1, startX, 10, 297, 380);
            // The logo here is loaded from a fixed absolute path instead of the application's
            // Image folder.
            graphics.DrawImage(new Bitmap(@"D:\ExpLog.gif"), oupy, 20);
            graphics.DrawString("示例快运", new Font("微软雅黑", 14), brushes, outx, 35);
            Pen pen2 = new Pen(Color.Black, 1);
            pen2.DashStyle = DashStyle.Dash;
            pen2.DashPattern = new float[] { 4, 2 };
            graphics.DrawLine(pen2, startX, 72, ModelY, 72);
            graphics.DrawString("进出状态：" + inOutState, font1, brushes, startY, 85);
            graphics.DrawString("流水号：29090120190903112423760", font1, brushes, startY, 105);
            graphics.DrawString("车牌号：浙A12345", font1, brushes, startY, 125);
            graphics.DrawString("车签号：CQ123456789", font1, brushes, startY, 145);
            graphics.DrawString("称重部门：西安转运中心", font1, brushes, startY, 165);
            graphics.DrawString("称重时间：2019-09-18 12:23:34", font1, brushes, startY, 185);
            graphics.DrawString("始发部门：武汉转运中心", font1, brushes, startY, 205);
            graphics.DrawString("线路：武汉中心-西安中心", font1, brushes, startY, 225);
            graphics.DrawLine(pen2, startX, 255, ModelY, 255);
            // The rows at 265, 285 and 305 match the positions computed as 252 + 13 and so on in
            // the real ticket.
            graphics.DrawString("毛重：29710.0", font1, brushes, startY, 265);
            graphics.DrawString("皮重：18240.0", font1, brushes, startY, 265 + 20);
            graphics.DrawString("净重：11470.00", font1, brushes, startY, 265 + 40);
            if (field_1 == "2")
            {
                graphics.DrawString("装车重量：1000.00", font1, brushes, weihaospace, 265 + 40);
            }
            else if (field_1 == "3")
            {
                graphics.DrawString("卸车重量：2000.00", font1, brushes, weihaospace, 265 + 40);
            }
            graphics.DrawLine(pen2, startX, 335, ModelY, 335);
            graphics.DrawString("打印人：张三", font1, brushes, startY, 332 + 8);
            graphics.DrawString("时间：2019-09-18 12:23:34", font1, brushes, timespace, 332 + 8);
            graphics.DrawString("以上数据仅供参考,以正式结算数据为准", new System.Drawing.Font("宋体", 11, System.Drawing.FontStyle.Bold), brushes, startY, 322 + 38);
        }
        /// <summary>
        /// Draws the tare-maintenance slip in the same frame and footer as the weighing ticket.
        /// Here the six data rows are 40 units apart, from y = 115 to y = 315. weihaospace is 107,
        /// and it only positions the footer time.
        /// </summary>
        private void printDocument_Tare_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Brush brushes = Brushes.Black;
            System.Drawing.Font font1 = new Font("宋体", 9);

            int nx = 8;
            int startX = 10 - nx;//打印X起始点
            int startY = 13 - nx;
            int weihaospace = 115 - nx;
            int ModelY = 305 - nx;
            int logoy = 20 - nx;//logo图标Ｘ轴
            int titlex = 110 - nx;//title标题X轴

            Pen pen1 = new Pen(Brushes.Black);
            graphics.DrawRectangle(pen1, startX, 10, 297, 380);
            string url1 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "ExpLog.gif");
            graphics.DrawImage(new Bitmap(url1), logoy, 20);

            // The title starts at titlex = 102, to the right of the logo drawn at x = 12.
            graphics.DrawString("示例快运", new Font("微软雅黑", 14), brushes, titlex, 35);
            Pen pen2 = new Pen(Color.Black, 1);
            pen2.DashStyle = DashStyle.Dash;
            pen2.DashPattern = new float[] { 4, 2 };

            graphics.DrawLine(pen2, startX, 72, ModelY, 72);
            // A section heading sits just below the first dashed rule and shares the title's X
            // position.
            graphics.DrawString("皮重维护", new Font("微软雅黑", 12), brushes, titlex, 85);

            graphics.DrawString("车牌号码：" + this.tarePrintDatModel.carNumber, font1, brushes, startY, 105 + 10);
            graphics.DrawString("车辆品牌：" + this.tarePrintDatModel.carSign, font1, brushes, startY, 145 + 10);
            graphics.DrawString("车辆类型：" + this.tarePrintDatModel.carType, font1, brushes, startY, 185 + 10);
            graphics.DrawString("操作部门：" + this.tarePrintDatModel.opOrgName, font1, brushes, startY, 225 + 10);
            graphics.DrawString("称重时间：" + this.tarePrintDatModel.weighDate, font1, brushes, startY, 265 + 10);
            // The last row at y = 315 sits just above the dashed rule at 335, so adding a row
            // means moving the footer.
            graphics.DrawString("称入皮重KG：" + this.tarePrintDatModel.tareWeight, font1, brushes, startY, 305 + 10);

            graphics.DrawLine(pen2, startX, 335, ModelY, 335);
            graphics.DrawString("打印人：" + HttpTransport.ServiceConfigHelper.CurrentUserInfo.employeeName, font1, brushes, startY, 332 + 8);
            // The print time is taken at drawing time from common.Clock, not from the record's
            // weighDate.
            graphics.DrawString("时间：" + common.Clock.GetNow().ToString("yyyy-MM-dd HH:mm:ss"), font1, brushes, weihaospace, 332 + 8);
            graphics.DrawString("以上数据仅供参考,以正式结算数据为准", new Font("宋体", 11, FontStyle.Bold), brushes, startY, 322 + 38);
        }

          /// <summary>
          /// This releases components only when disposing from code. The form base class then
          /// releases the window and child controls.
          /// </summary>
          protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnPrintTest = new System.Windows.Forms.Button();
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.printDocument_Tare = new System.Drawing.Printing.PrintDocument();
            this.SuspendLayout();
            // 
            // btnPrintTest
            // 
            this.btnPrintTest.Location = new System.Drawing.Point(38, 433);
            this.btnPrintTest.Name = "btnPrintTest";
            this.btnPrintTest.Size = new System.Drawing.Size(75, 23);
            this.btnPrintTest.TabIndex = 0;
            this.btnPrintTest.Text = "打印测试";
            this.btnPrintTest.UseVisualStyleBackColor = true;
            this.btnPrintTest.Click += new System.EventHandler(this.btnPrintTest_Click);
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            //printDocument_Tare
            // 
            this.printDocument_Tare.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument_Tare_PrintPage);
            // 
            // PrintTicket
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(423, 477);
            this.Controls.Add(this.btnPrintTest);
            this.Name = "PrintTicket";
            this.Text = "PrintTicket";
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// This stays null unless something assigns it, and Dispose checks for that before use.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnPrintTest;
        private System.Windows.Forms.PrintDialog printDialog1;
        /// <summary>
        /// This document is wired to printDocument1_PrintPage and used only by Print().
        /// </summary>
        private System.Drawing.Printing.PrintDocument printDocument1;
        /// <summary>
        /// This document is wired to printDocument_Tare_PrintPage and used only by PrintTare().
        /// </summary>
        private System.Drawing.Printing.PrintDocument printDocument_Tare;
    }
}
