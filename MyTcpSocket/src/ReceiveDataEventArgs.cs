using BizEntity;
using Newtonsoft.Json.Linq;
using System;

namespace MyTcpSocket
{
    /// <summary>
    /// 底层（DWS/相机服务）上送的一条消息
    /// </summary>
    public class ReceiveDataEventArgs : EventArgs
    {
        public ReceiveDataEventArgs(ReceiveDataType receiveDataType, string receiveContentText, JObject jsonObj)
        {
            ReceiveDataType = receiveDataType;
            ReceiveContentText = receiveContentText;
            JsonObj = jsonObj;
            // The compact form of data; null when data is missing or is not an object.
            JsonData = jsonObj?.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 消息类型
        /// </summary>
        public ReceiveDataType ReceiveDataType { get; private set; }

        /// <summary>
        /// 消息体（data）的JSON文本
        /// </summary>
        public string JsonData { get; private set; }

        /// <summary>
        /// 消息体（data）
        /// </summary>
        public JObject JsonObj { get; private set; }

        /// <summary>
        /// 收到的整条报文
        /// </summary>
        public string ReceiveContentText { get; private set; }

        /// <summary>
        /// 处理方改写消息体后写回，后续读JsonData的一方拿到改写后的内容
        /// </summary>
        public void SetJsonData(string jsonData)
        {
            // Only JsonData changes. JsonObj and ReceiveContentText keep the values as received.
            JsonData = jsonData;
        }
    }
}
