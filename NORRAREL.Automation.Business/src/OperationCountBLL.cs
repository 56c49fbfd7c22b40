/*
 * Collects operation-count records and uploads them, using the ExpWayBillCheck table as a fallback
 * store. EnqueueFacade queues a record when the execute subject is 1 or the monitor is connected.
 * Otherwise it writes the record as a waiting row instead of queueing it. OperationCountFacade
 * starts an endless background loop that dequeues records and posts them. On success, the loop
 * deletes the waybill's row, but only inside a process whose file name ends in TASK.EXE. On a
 * "-999" failure it writes a waiting row, and on any other failure it deletes the row.
 */
using common;
using Global;
using HttpTransport;
using NORRAREL.Automation.DAL;
using NORRAREL.Automation.Model.DBModel;
using NORRAREL.Automation.Model.HttpModel;
using System;
namespace NORRAREL.Automation.Business
{
    public class OperationCountBLL
    {
        /// <summary>
        /// This queue is shared by EnqueueFacade, which adds records, and the upload loop, which
        /// removes them.
        /// </summary>
        public static QueueHelp<BaseOperationCountEntity> QueueOperation = new QueueHelp<BaseOperationCountEntity>();
        /// <summary>
        /// When ExecuteSubject is 1 the entity is queued once and nothing else is done with it.
        /// </summary>
        public static void EnqueueFacade(BaseOperationCountEntity baseOperationCountEntity)
        {
            // Any value other than 1, for example 2, falls through to the monitor connection check
            // below.
            int ExecuteSubject = Convert.ToInt32(CommonBLL.GetExecuteSubject());
            if (ExecuteSubject.Equals(1))
            {
                QueueOperation.Enqueue(baseOperationCountEntity);
                return;
            }

            // When the monitor is not connected, the record never enters the queue. It is only
            // stored as a row with Status Wait.
            if (GlobalConfig.bIsMonitorConnect)
            {
                QueueOperation.Enqueue(baseOperationCountEntity);
            }
            else
            {
                // CreateTime and ModifyTime share this one timestamp, so a new row starts with
                // equal values.
                var date = Clock.GetNow().ToStringByDateTimeFFF();
                // The row's Id is the entity ID and the request is stored serialized. The org
                // codes and lattice number go into EXTEND2 to EXTEND4, while EXTEND1 "0" marks the
                // row as non-test data.
                ExpWayBillCheckDAL.InsertExpWayBillCheck(new ExpWayBillCheckModel()
                {
                    CreateTime = date,//参数：对象类型：{xsd:dateTime} 记录创建时间
                    ExecuteSubject = 1,//参数：对象类型：{xsd:byte} 执行主体类型（1 客户端 2 服务端）
                    Id = baseOperationCountEntity.ID,//参数：对象类型：{xsd:string} 异常业务ID（唯一）
                    ModifyTime = date,//参数：对象类型：{xsd:dateTime} 修改时间
                    Request = DataConvertHelper.SerializeObject(baseOperationCountEntity.request),//参数：对象类型：{xsd:string} 请求内容
                    WaybillNo = baseOperationCountEntity.request.waybillNo,//参数：对象类型：{xsd:string} 订单号
                    Response = "",//参数：对象类型：{xsd:string} 响应内容
                    Status = (int)UploadStateEnum.Wait,//参数：对象类型：{xsd:byte} 任务状态（0 等待上报 1 上报成功 2 任务异常 3 异常达到上限）
                    OpCode = baseOperationCountEntity.request.opCode,//参数：对象类型：{xsd:int} 操作码
                    DeviceType = baseOperationCountEntity.request.devType,//参数：对象类型：{xsd:byte} 设备类型（0pc 1pad）
                    protocolType = 0,//参数：对象类型：{xsd:int unbounded} 协议类型
                    EXTEND1 = "0",//参数：对象类型：{xsd:string} 扩展字段1：测试使用。0：非测试数据
                    EXTEND2 = baseOperationCountEntity.request.sourceOrgCode,//参数：对象类型：{xsd:string} 扩展字段2：始发网点code
                    EXTEND3 = baseOperationCountEntity.request.destOrgCode,//参数：对象类型：{xsd:string} 扩展字段3：目的网点code
                    EXTEND4 = baseOperationCountEntity.request.latticeNo,//参数：对象类型：{xsd:string} 扩展字段4：格口号
                    EXTEND5 = "",//参数：对象类型：{xsd:string} 扩展字段5：备用字段
                    EXTEND6 = "",//参数：对象类型：{xsd:string} 扩展字段6：备用字段
                });
            }

        }
        public  static void OperationCountFacade()
        {
            try
            {
                // The outer try only guards the start of the task. Errors inside the loop are
                // handled by its own catch.
                var oprTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        try
                        {
                            //节省CPU资源
                            var baseOperationCountEntity = QueueOperation.Dequeue();
                            if (baseOperationCountEntity == null)
                            {
                                System.Threading.Thread.Sleep(500);
                                continue;
                            }
                            // The queued request is sent exactly as it was built, with nothing
                            // added here.
                            var response = new HttpFacade().OperationCountExpress(baseOperationCountEntity.request);
                            if (response.isSuccess)
                            {
                                LogHelper.WriteLog("操作量数据上传成功", "");
                                // The file-name check is made case-insensitive with ToUpper.
                                // Processes whose file name does not end in TASK.EXE upload the
                                // record but leave any stored row in place.
                                if (System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.ToUpper().EndsWith("TASK.EXE"))
                                {
                                    ExpWayBillCheckDAL.DeleteRecordByWaybillNo(baseOperationCountEntity.request.waybillNo);
                                }
                                
                            }
                            else
                            {
                                LogHelper.WriteLog("操作量数据上传失败，" + response.respMessage, "");
                                // Only "-999" keeps the record, writing a new waiting row with the
                                // same field mapping EnqueueFacade uses.
                                if (response.respcode =="-999")
                                {
                                    var date = Clock.GetNow().ToStringByDateTimeFFF();
                                    ExpWayBillCheckDAL.InsertExpWayBillCheck(new ExpWayBillCheckModel()
                                    {
                                        CreateTime = date,//参数：对象类型：{xsd:dateTime} 记录创建时间
                                        ExecuteSubject = 1,//参数：对象类型：{xsd:byte} 执行主体类型（1 客户端 2 服务端）
                                        Id = baseOperationCountEntity.ID,//参数：对象类型：{xsd:string} 异常业务ID（唯一）
                                        ModifyTime = date,//参数：对象类型：{xsd:dateTime} 修改时间
                                        Request = DataConvertHelper.SerializeObject(baseOperationCountEntity.request),//参数：对象类型：{xsd:string} 请求内容
                                        WaybillNo = baseOperationCountEntity.request.waybillNo,//参数：对象类型：{xsd:string} 订单号
                                        Response = "",//参数：对象类型：{xsd:string} 响应内容
                                        Status = (int)UploadStateEnum.Wait,//参数：对象类型：{xsd:byte} 任务状态（0 等待上报 1 上报成功 2 任务异常 3 异常达到上限）
                                        OpCode = baseOperationCountEntity.request.opCode,//参数：对象类型：{xsd:int} 操作码
                                        DeviceType = baseOperationCountEntity.request.devType,//参数：对象类型：{xsd:byte} 设备类型（0pc 1pad）
                                        protocolType = 0,//参数：对象类型：{xsd:int unbounded} 协议类型
                                        EXTEND1 = "0",//参数：对象类型：{xsd:string} 扩展字段1：测试使用。0：非测试数据
                                        EXTEND2 = baseOperationCountEntity.request.sourceOrgCode,//参数：对象类型：{xsd:string} 扩展字段2：始发网点code
                                        EXTEND3 = baseOperationCountEntity.request.destOrgCode,//参数：对象类型：{xsd:string} 扩展字段3：目的网点code
                                        EXTEND4 = baseOperationCountEntity.request.latticeNo,//参数：对象类型：{xsd:string} 扩展字段4：格口号
                                        EXTEND5 = "",//参数：对象类型：{xsd:string} 扩展字段5：备用字段
                                        EXTEND6 = "",//参数：对象类型：{xsd:string} 扩展字段6：备用字段
                                    });
                                }
                                else
                                {
                                    // Failure codes other than "-999" delete the stored row for
                                    // this waybill number, so the record is not kept.
                                    ExpWayBillCheckDAL.DeleteRecordByWaybillNo(baseOperationCountEntity.request.waybillNo);
                                }
                            }
                            // A 30 ms pause after every upload limits how often requests are sent
                            // while the queue is not empty.
                            System.Threading.Thread.Sleep(30);
                        }
                        catch (Exception ex)
                        {

                            LogHelper.WriteLog(ex.ToString(),"");
                            // The exception is logged and the loop goes on with the next
                            // queued entry.
                            continue;
                        }


                    }
                });
            }
            catch (Exception)
            {

            }

        }
    }
}
