using System;

namespace Push.Core
{
    /// <summary>
    /// 推送消息参数
    /// </summary>
    public class MQDeliverEventArgs : EventArgs
    {
        /// <summary>
        /// 消息编号
        /// </summary>
        public ulong DeliveryTag 
        {
            get;
            set;
        }

        /// <summary>
        /// 投递的路由
        /// </summary>
        public string Exchange
        {
            get;
            set;
        }

        /// <summary>
        /// 路由键
        /// </summary>
        public string RoutingKey
        {
            get;
            set;
        }

        /// <summary>
        /// 发布内容
        /// </summary>
        public string Body
        {
            get;
            set;
        }
    }
}
