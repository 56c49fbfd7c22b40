/*
 * Routes incoming scanner messages to the matching scan handler by message type, records error
 * codes and error details, handles websocket scan-result callbacks, and shows the current rank.
 * The two websocket callbacks may arrive off the UI thread, so each re-posts itself onto the UI
 * thread before reading the result. On a successful scan result they take the mail number from the
 * message and mark it in the local database. SetErrorInfo both logs the errors and rewrites the
 * window title, while SetErrorCode logs and keeps the code in a field.
 */
using BizEntity;
using Camera;
using common;
using HttpTransport;
using MyTcpSocket;
using MyWebSocket;
using MyWebSocket.entry;
using MyWebSocket.entry.response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScanForGetOn.ados;
using ScanForGetOn.BLL;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using ThreadState = System.Threading.ThreadState;

namespace ScanForGetOn
{
    /// <summary>
    /// 扫描枪上车扫描主界面
    /// </summary>
    public partial class Form1 : Form, ICameraDisplay
    {
 
        /// <summary>
        /// 接收客户端数据
        /// </summary>
        /// <param name="receiveDataEventArgs"></param>
        public void ReceiveDataEvent(object sender, ReceiveDataEventArgs receiveDataEventArgs)
        {
            // The message type is cast to int so it can be compared with the int values of the
            // MessageType constants.
            switch ((int)receiveDataEventArgs.MsgType)
            {
                case (int)MessageType.InboundSupplyScan:
                    processInboundScanCommandFromScanner(receiveDataEventArgs.ReceiveDataItem);
                    break;
                case (int)MessageType.InboundPackSupplyScan:
                    doProcessInboundPackSupplyScanFromScanner(receiveDataEventArgs.ReceiveDataItem);
                    break;
                case (int)MessageType.FlatBoardScanSupply:
                    processFlatboardScanCommandFromScanner(receiveDataEventArgs.ReceiveDataItem);
                    break;
                case (int)MessageType.BatchMarkPrintScan:
                    processBatchMarkScanCommandFromScanner(receiveDataEventArgs.ReceiveDataItem);
                    break;
                default:
                    // Any other type is answered at once with the ReceiveNoData code and an empty
                    // payload joined by a bar, so the sender still gets a reply.
                    receiveDataEventArgs.ReturnData(
                        string.Format("{0}|{1}", ContFirmData.ReceiveNoData, string.Empty));
                    break;
            }
        }

        private void Form1_ReceiveDataEvent(Data data)
        {
            // Only InboundEntryScan is handled here; unlike ReceiveDataEvent, other types are
            // dropped with no reply sent.
            switch ((int)data.MsgType)
            {
                case (int)MessageType.InboundEntryScan:
                    ProcessInboundEntryScanCommandFromScanner(data.ReceiveDataItem);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置错误码
        /// </summary>
        /// <param name="IntErrorCode"></param>
        public bool SetErrorCode(ErrorCode_Data IntErrorCode)
        {
            // The error is written to the upload error log before it becomes the current error
            // code; the method returns true whatever the log call returned.
            int iRet = this.addUploadDataInfoErrorLog(BaseSys.CollectionStationId, BaseSys.widgetnumber, IntErrorCode);

            m_stErrorCodeData = IntErrorCode;

            return true;
        }


        /// <summary>
        /// 设置详细错误码
        /// </summary>
        /// <param name="stErrorInfo"></param>
        public void SetErrorInfo(ErrorInfo_Data stErrorInfo)
        {
            // Codes and messages are added in the same order, so the nth code in the log entry
            // pairs with the nth message.
            LinkedList<string> errorCode = new LinkedList<string>();
            LinkedList<string> errorMsg = new LinkedList<string>();

            foreach (var item in stErrorInfo.errors)
            {
                errorCode.AddLast(item.code);
                errorMsg.AddLast(item.msg);
            }

            // 记录错误日志
            iErrorLog.WriteException(new LogErrorEntity()
            {
                orgCode = BaseSys.CollectionStationId,
                widgetNumber = BaseSys.widgetnumber,
                errorCode = errorCode,
                errorMsg = errorMsg,
            });

            // The title is cleared and each message appended with no separator, so messages "A"
            // and "B" give the title "AB"; an empty error list leaves the title empty.
            this.Text = string.Empty;

            foreach (var item in stErrorInfo.errors)
            {
                Text += item.msg;
            }
        }

        /// <summary>
        /// 外发上车扫描回调通知
        /// </summary>
        /// <param name="stReturnData"></param>
        public void OutboundGetoffCallBack(Return_Data_Websocket stReturnData)
        {
            // When called from a worker thread, BeginInvoke queues this same method on the UI
            // thread and returns without waiting, so the code below runs only on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MyWebSocket.OutboundGetoffCallBackHandler(this.OutboundGetoffCallBack), new object[]
                {
                    stReturnData
                });
                return;
            }
            switch (stReturnData.requestCode)
            {
                case "20012"://扫描包裹回传
                    string mailno = "";
                    string msgInfo = stReturnData.message;
                    // Only a message starting with the success text is expected to carry a mail
                    // number after a colon; for example "扫描成功:123" splits into two parts and gives
                    // "123".
                    if (msgInfo != null && msgInfo.StartsWith("扫描成功"))
                    {
                        string[] sArray = stReturnData.message.Split(':');
                        mailno = sArray[1];
                        // Runs the configured update statement for that mail number, passing 1 and
                        // an empty string as its values.
                        DB_OperateData.UpdateData(Dravalix.MicroStorage.Entity.LIDBBase.LocalDB, ConfigurationHandler.Instance.UpDateSQLiteMailSQLSourse, 1, string.Empty, mailno);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 外发上车扫描回调通知
        /// </summary>
        /// <param name="stReturnData"></param>
        public void OutboundGetoffPortCallBack(Return_Port_Websocket stReturnData)
        {
            // Same UI-thread hand-off as OutboundGetoffCallBack, for the port form of the
            // websocket result.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MyWebSocket.OutboundGetoffPortCallBackHandler(this.OutboundGetoffPortCallBack), new object[]
                {
                    stReturnData
                });
                return;
            }
            switch (stReturnData.requestCode)
            {
                case "20012"://扫描包裹回传
                    string mailno = "";
                    string msgInfo = stReturnData.message;
                    if (msgInfo != null && msgInfo.StartsWith("扫描成功"))
                    {
                        string[] sArray = stReturnData.message.Split(':');
                        mailno = sArray[1];
                        // Same update as in OutboundGetoffCallBack, reached here through
                        // LIDBBase.LocalDB directly.
                        DB_OperateData.UpdateData(LIDBBase.LocalDB, ConfigurationHandler.Instance.UpDateSQLiteMailSQLSourse, 1, string.Empty, mailno);
                    }
                    break;
                default:
                    break;
            }
        }

     
        /// <summary>
        /// 评级赋值
        /// </summary>
        /// <param name="rankInfo"></param>
        public void SetRank(RankInfo rankInfo)
        {
            // The whole rank object is kept in the field, and only its rank text is shown in the
            // label.
            _rankInfo = rankInfo;

            LblRank.Text = _rankInfo.rank;
        }
    }
}
