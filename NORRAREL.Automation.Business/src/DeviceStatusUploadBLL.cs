/*
 * Device status records are always saved to SQLite, and are also put on a shared static queue when
 * the monitor is connected. DeviceStatusFacade starts a background loop that takes records from
 * that queue and sends each one over the websocket. After a successful send, the loop passes the
 * record's formatted time to ExpWayBillCheckDAL.UpdateDeviceStatusStatus. Queued records are only
 * sent after DeviceStatusFacade has been started.
 */
using common;
using Global;
using System;
using System.Threading;
using System.Threading.Tasks;
using MyWebSocket;
using HttpTransport;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.DAL;

namespace NORRAREL.Automation.Business
{
    /// <summary>
    /// 设备数据上传业务
    /// </summary>
    public class DeviceStatusUploadBLL
    {
       
        /// <summary>
        /// webSocket连接状态
        /// </summary>
        public static bool bIsWebsocket = false ;
        /// <summary>
        /// 设备状态队列
        /// </summary>
        public static QueueHelp<CameraInfoRequest> QueueDeviceStatus = new QueueHelp<CameraInfoRequest>();
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="cameraInfoRequest"></param>
        public static void DeviceStatusInfoEnqueue(CameraInfoRequest cameraInfoRequest)
        {
            // The status is queued for upload only while the monitor is connected, but it is
            // always written to SQLite.
            if (GlobalConfig.bIsMonitorConnect)
                QueueDeviceStatus.Enqueue(cameraInfoRequest);

            //保存设备状态信息数据
            InsertDeviceStatusToSqlite(cameraInfoRequest);
           
        }
        /// <summary>
        /// 设备状态上传
        /// </summary>
        public static void DeviceStatusFacade()
        {
            // This try only guards starting the task; errors inside the loop are caught by the
            // inner handler.
            try
            {
                // StartNew returns at once, so the caller is not blocked while the loop polls the
                // queue.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // There is no exit condition, so the loop runs for as long as the process
                    // does.
                    while (true)
                    {
                        try
                        {
                            var model = QueueDeviceStatus.Dequeue();
                            // A null result is treated as an empty queue.
                            if (model == null)
                            {
                                // Waiting 500 ms keeps an empty queue from spinning the CPU.
                                Thread.Sleep(500);
                                continue;
                            }


                            //设备状态信息数据上传
                            if (MyWebSocketClass.MonitorDeviceDataUpload(model))
                            {
                                // curTime is taken as Unix milliseconds: multiplying by 10000 gives
                                // .NET ticks, and 621355968000000000 is the tick count of
                                // 1970-01-01. For example, 0 gives 1970-01-01 00:00:00. The result
                                // is formatted as UTC, not local time.
                                ExpWayBillCheckDAL.UpdateDeviceStatusStatus("0", new DateTime(model.body.curTime*10000+621355968000000000).ToString("yyyy-MM-dd HH:mm:ss"));
                            }
                            else
                            {
                                // The failed record is not queued again and no update call is made
                                // for it.
                                LogHelper.WriteLog("设备状态上传失败！");
                            }

                            // A 10 ms pause separates consecutive uploads.
                            Thread.Sleep(10);

                        }
                        catch (Exception ex)
                        {
                            // ToString logs the exception type, message and stack trace.
                            LogHelper.WriteLog(ex.ToString());


                            // The exception is logged and the loop goes on with the next status.
                            Thread.Sleep(500);
                        }
                    }
                });
               
            }
            catch (Exception)
            {
               
            }
        }
        /// <summary>
        /// 插入到现场表中
        /// </summary>
        public static void InsertDeviceStatusToSqlite(CameraInfoRequest request)
        {
            // Insert errors are swallowed, so DeviceStatusInfoEnqueue still returns normally and
            // any queued upload still goes ahead.
            try
            {
                // SaveTime uses the same curTime conversion and format as the update after an
                // upload. A row gets a new GUID, Status 1 and the serialized request, with the
                // response and extend fields empty.
                ExpWayBillCheckDAL.InsertDeviceStatusData(new NORRAREL.Automation.Model.DBModel.ExpDeviceStatusModel() 
                                                                        { 
                                                                        Id=Guid.NewGuid().ToString(),                                                                         
                                                                        SaveTime=new DateTime(request.body.curTime * 10000+621355968000000000).ToString("yyyy-MM-dd HH:mm:ss"),
                                                                        Status=1,
                                                                        Request=DataConvertHelper.SerializeObject(request),
                                                                        Response="",
                                                                        EXTEND1="",
                                                                        EXTEND2="",
                                                                        EXTEND3=""
                                                                        });
            }
            catch (Exception)
            {
              
            }
        }
    }
}
