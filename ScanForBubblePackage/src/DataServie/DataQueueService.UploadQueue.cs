/*
 * Queues add and delete requests for bubble package records and sends them from one background
 * task, started in the constructor, that polls the queue and calls the injected HTTP service. An
 * add's outcome is written back into the queued item's PackageModel target. A "000" or "101" reply
 * also builds an operation-count record from the request JSON, using GetNestJsonValue to read its
 * fields. The queue is the only state shared between callers of Add and the worker.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using Unity;
using System.Threading;
using System.Collections;
using HttpTransport;
using ScanForBubblePackage.DataServie;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScanForBubblePackage.Model;
using NORRAREL.Automation.Model.HttpModel;
using NORRAREL.Automation.Business;
using Global;
using MyTcpSocket;
using System.Windows.Forms;
using System.Linq;
using common;

namespace ScanForBubblePackage.DataServie
{
    /// <summary>
    /// 队列数据服务，进行增删改查操作
    /// </summary>
    [LogMethod]
    public class DataQueueService
    {
        /// <summary>
        /// Unity sets this after construction. The worker only reads it once an item is dequeued,
        /// so it must be assigned before the first Add.
        /// </summary>
        [Dependency]
        public MyHttpTransport HttpService
        {
            get;
            set;
        }

        /// <summary>
        /// The worker loop is the only consumer of this queue.
        /// </summary>
        private readonly ConcurrentQueue<QueueDataModel> queue;

        public DataQueueService()
        {
            queue = new ConcurrentQueue<QueueDataModel>();

            //任务方式，监视队列变化
            Task.Run(() =>
            {
                while (true)
                {
                    QueueDataModel model;
                    if (queue.TryDequeue(out model))
                    {
                        // Items whose type is neither "DEL" nor "NEW" are dropped with no action.
                        // The delete reply is not inspected.
                        if ("DEL".Equals(model.OperationType))
                        {
                            HttpService.DeleteBubblePackage(model.Content);
                        }
                        else if ("NEW".Equals(model.OperationType))
                        {
                            string ret = HttpService.AddBubblePackage(model.Content);
                            // A null or empty reply leaves the target's State and Info unchanged.
                            if (!string.IsNullOrEmpty(ret))
                            {
                                // This continue skips the 100 ms sleep, and no operation count is
                                // sent for such items.
                                if (!(model.Data.Target is PackageModel target)) continue;
                                try
                                {
                                    JObject resp = JsonConvert.DeserializeObject<JObject>(ret);
                                    // A respcode of "000" is the success path. The record id is
                                    // read from data.opRecord.id and stored as the target's Key.
                                    if (resp != null && resp.Value<string>("respcode").Equals("000"))
                                    {
                                        UploadOperationCountForBubblePackage(model.Content);
                                        target.Key = resp.Value<JObject>("data").Value<JObject>("opRecord").Value<string>("id");
                                        target.State = "上传成功！";
                                        target.Info = resp.Value<string>("respMessage");
                                    }
                                    else
                                    {
                                        // A respcode of "101" still marks the upload as failed,
                                        // but the operation count is sent as for "000".
                                        if (resp.Value<string>("respcode").Equals("101"))
                                        {
                                            UploadOperationCountForBubblePackage(model.Content);
                                        }
                                        target.State = "上传失败！";
                                        target.Info = resp.Value<string>("respMessage");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Parse errors and missing fields land here. Info then holds
                                    // the raw reply, which is non-empty at this point.
                                    target.State = "上传失败！";
                                    target.Info =
                                        string.IsNullOrEmpty(ret) ? ex.Message : ret;
                                }
                            }
                        }
                    }
                    // Every pass that reaches this line sleeps, whether or not an item was taken.
                    Thread.Sleep(100);
                }
            });
        }

        /// <summary>
        /// 递归获取嵌套json节点value值
        /// </summary>
        /// <param name="jToken"></param>
        /// <param name="key"></param>
        /// <returns></returns>

        public string GetNestJsonValue(JEnumerable<JToken> jToken, string key)

        {
            // Children are walked in order. The first one that is an object, or a property holding
            // an object, is descended into, and its result is returned whatever it is, so later
            // siblings are not checked. Otherwise a property named key yields its value as text.
            // For {"a":1,"b":{"createTime":5}} and the key "createTime", "a" is skipped, "b" is
            // entered, and "5" is returned.
            try
            {
                IEnumerator enumerator = jToken.GetEnumerator();

                while (enumerator.MoveNext())

                {

                    JToken child = (JToken)enumerator.Current;

                    // Children that are neither a JObject nor a JProperty, such as array items,
                    // fail this cast and end in the catch, which returns null.
                    if (child is JObject || ((JProperty)child).Value is JObject)

                    {

                        return GetNestJsonValue(child.Children(), key);

                    }

                    else

                    {

                        if (((JProperty)child).Name == key)

                            return ((JProperty)child).Value.ToString();

                    }

                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("单计泡 GetNestJsonValue" + ex.ToString(), "");
                return null;
            }
        }

        private void UploadOperationCountForBubblePackage(string strJson)
        {

            try
            {
                var jo = JsonConvert.DeserializeObject<JObject>(strJson);
                // If createTime or extend2 is missing, the lookup returns null and long.Parse or
                // int.Parse throws. The catch logs it and no record is enqueued. containerNo is
                // read only from the top level, once the raw text contains that word.
                var opCount = new BaseOperationCountEntity()
                {
                    ID = Guid.NewGuid().ToString(),
                    request = new BaseOperationCountRequest
                    {
                        optTime = long.Parse(GetNestJsonValue(jo.Children(), "createTime")),
                        compMac = Global.GlobalConfig.LocalMac,
                        compIP = Global.GlobalConfig.LocalIPv4,
                        devType = GlobalConfig.CurrentDeviceType.ToString(),
                        containerNo = strJson.Contains("containerNo") ? jo.Value<string>("containerNo").ToString() : "",
                        waybillNo = GetNestJsonValue(jo.Children(), "waybillNo"),
                        opCode = 179,
                        userCode = GetNestJsonValue(jo.Children(), "createUserCode"),
                        userName = GetNestJsonValue(jo.Children(), "createUserName"),
                        orgCode = GetNestJsonValue(jo.Children(), "orgCode"),
                        orgName = GetNestJsonValue(jo.Children(), "orgCode"),
                        prevOrgCode = "",
                        nextOrgCode = "",
                        destOrgCode = "",
                        sourceOrgCode = "",
                        ioType = "01",
                        expType = int.Parse(GetNestJsonValue(jo.Children(), "extend2")),//是否到件
                        optArea = "",
                        latticeNo = "",
                        effectiveTypeCode = "",
                        volume = $"{GetNestJsonValue(jo.Children(), "pkgLength")};{GetNestJsonValue(jo.Children(), "pkgWidth")};{GetNestJsonValue(jo.Children(), "pkgHeight")}",
                        weighWeight = "",
                        inputWeight = "",
                        extend1 = "",
                        extend2 = "",
                        extend3 = ""
                    }
                };
                OperationCountBLL.EnqueueFacade(opCount);
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller still sets the target's state afterwards.
                LogHelper.WriteLog($"单计泡：UploadOperationCountForBubblePackage失败{ex.ToString()}", "");
            }
        }

        /// <summary>
        /// Always returns true. The item is handled later on the worker task, so the result reaches
        /// the caller only through the target model.
        /// </summary>
        public bool Add(QueueDataModel data)
        {
            queue.Enqueue(data);
            return true;
        }

        public void RemoveByKey()
        {
        }
    }

}
