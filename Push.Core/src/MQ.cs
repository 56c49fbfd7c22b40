/*
 * Builds the names of message exchanges, exchange types, routing keys and queues that the Push
 * services use. Most names are derived from the running service's ServiceName in
 * AppConfig.Environment, so each service gets its own set. Others are fixed strings that every
 * service shares. Where a routing key and a queue both come from GetMQ or GetTask, they produce
 * identical strings, so a queue and the key that feeds it stay paired only if both are changed
 * together.
 */
using System;
using System.Collections.Generic;

namespace Push.Core
{
    public class MQ
    {
        /// <summary>
        /// Exchange names: the constants are shared by all services, while GetNotify is per
        /// service.
        /// </summary>
        public class Exchange
        {
            /// <summary>
            /// 路由消息交换机
            /// </summary>
            public const string Direct = "Push.Direct";

            /// <summary>
            /// 推送消息
            /// </summary>
            public const string Message = "Push.Message";

            public const string IotMessage = "Push.IotMessage";

            public const string AIStopOutput = "Push.AIStopOutput";

            /// <summary>
            /// 获取通知，每个服务，都有自己的Nofity Ex。
            /// </summary>
            /// <returns></returns>
            public static string GetNotify()
            {
                string sID = AppConfig.Environment.ServiceName;
                return sID + ".Notify";
            }
        }


        /// <summary>
        /// These match the standard AMQP exchange type names and must stay lowercase as written.
        /// </summary>
        public class ExchangeType
        {
            public const string Direct = "direct";
            public const string Fanout = "fanout";
            public const string Headers = "headers";
            public const string Topic = "topic";
        }

        /// <summary>
        /// Routing keys used when binding or publishing; several mirror a Queue method of the same
        /// name.
        /// </summary>
        public class RoutingKey
        {
            /// <summary>
            /// 轮流，服务接收到消息。
            /// </summary>
            /// <returns></returns>
            public static string GetMQ()
            {
                string sID = AppConfig.Environment.ServiceName;
                return sID + ".MQ";
            }

            /// <summary>
            /// 版本号将影响，所有服务处理同样的消息。
            /// 1.2.5.5555 轮流处理。
            /// 1.2.5.7777 轮流处理
            /// 1.2.5.6666 轮流处理
            /// </summary>
            /// <returns></returns>
            public static string GetTask()
            {
                string sID = AppConfig.Environment.ServiceName;
                // The key carries the build version: ServiceName "Svc" and version "1.2" give
                // "Svc.Task.1.2", so instances of one version share a key apart from other
                // versions.
                return sID + ".Task." + Push.BRAVEREN.Dravelio.AppVersion;
            }

            /// <summary>
            /// Uses the version from the passed Env instead of the build version; a null or empty
            /// AppVersion drops the suffix, giving "Svc.Task".
            /// </summary>
            public static string GetEnvTask(Env env)
            {
                string sID = AppConfig.Environment.ServiceName;
                if (!string.IsNullOrEmpty(env.AppVersion))
                {
                    return sID + ".Task." + env.AppVersion;
                }
                else
                    return sID + ".Task";
            }

            /// <summary>
            /// DIrect:AIO.Message.Alert，RoutingKey:AIO.Message.Alert
            /// 报警
            /// </summary>
            /// <returns></returns>
            public static string GetAlert()
            {
                // The prefix is fixed, not ServiceName, so every service yields the same alert
                // key.
                string sID = "Push.BRAVEREN.Message";
                return sID + ".Alert";
            }


            /// <summary>
            /// 打印模板
            /// </summary>
            /// <returns></returns>
            public static string GetPrint()
            {
                string sID = "Push.BRAVEREN.Message";
                return sID + ".Print";
            }

            /// <summary>
            /// Fixed key, also returned by Queue.GetIotMsg, so that queue name and key match.
            /// </summary>
            public static string GetIotMsg()
            {
                string sID = "Push.BRAVEREN.IotMessage";
                return sID + ".IotMsg";
            }
        }

        /// <summary>
        /// Queue names; GetMQ, GetTask, GetAlert and GetIotMsg return the same strings as their
        /// RoutingKey counterparts.
        /// </summary>
        public class Queue
        {
            /// <summary>
            /// 轮询，请求队列
            /// </summary>
            /// <returns></returns>
            public static string GetMQ()
            {
                string sID = AppConfig.Environment.ServiceName;
                return sID + ".MQ";
            }


            /// <summary>
            /// 广播
            /// 任务队列
            /// </summary>
            /// <returns></returns>
            public static string GetTask()
            {
                string sID = AppConfig.Environment.ServiceName;
                return sID + ".Task." + Push.BRAVEREN.Dravelio.AppVersion;
            }

            /// <summary>
            /// 通知队列
            /// 
            /// </summary>
            /// <returns></returns>
            public static string GetNotify()
            {
                // The queue name adds the instance's IP and port to the service name, so each
                // running instance gets its own notify queue. For example, "Svc" at host h1 and
                // port 8080 gives "Svc.Notify.h1.8080", while Exchange.GetNotify gives only
                // "Svc.Notify".
                string sID = AppConfig.Environment.ServiceName;
                string sIp = AppConfig.Environment.ServiceIp;
                int port = AppConfig.Environment.ServicePort;

                //固定
                return string.Format("{0}.Notify.{1}.{2}", sID, sIp, port);
            }

            /// <summary>
            /// 报警消息
            /// </summary>
            /// <returns></returns>
            public static string GetAlert()
            {
                string sID = "Push.BRAVEREN.Message";
                return sID + ".Alert";
            }


            public static string GetIotMsg()
            {
                string sID = "Push.BRAVEREN.IotMessage";
                return sID + ".IotMsg";
            }


            /// <summary>
            /// The suffix ".AIStop" differs from the exchange constant Exchange.AIStopOutput, which
            /// is "Push.AIStopOutput".
            /// </summary>
            public static string GetAIStopOutput()
            {
                string sID = "Push.BRAVEREN.AIStopOutput";
                return sID + ".AIStop";
            }

        }
    }


}
