using System.Collections.Generic;
using CefSharp;
using LannoZo;

namespace ScanForSixScan
{
    public class QueueSixScanEntity
    {
        public string strCode { get; set; }
        public string ScanTime { get; set; }
    }

    public class CODE_DATA_SixScan
    {
    }

    public class CommonSearch : WebCore
    {
        /// <summary>
        /// This is public and mutable, so any holder can add or replace page callbacks by key.
        /// </summary>
        public Dictionary<string, IJavascriptCallback> callbackdic = new Dictionary<string, IJavascriptCallback>();
    }

    /// <summary>
    /// 推送给页面websocket的消息
    /// </summary>
    public class WebSocketAction
    {
        public string ActionName { get; set; }
        /// <summary>
        /// This holds JSON text, so the payload sent by SendDataToVue arrives encoded twice.
        /// </summary>
        public string Parameter { get; set; }
    }

    /// <summary>
    /// 页面设备状态列表的一项
    /// </summary>
    public class StateModel
    {
        public string title { get; set; }
        public string name { get; set; }
        public string status { get; set; }
    }
}
