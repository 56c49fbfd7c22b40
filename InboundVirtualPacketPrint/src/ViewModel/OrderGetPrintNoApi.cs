/*
 * Models a JSON reply for Newtonsoft.Json: GetPrintNoRes carries a response code, a message and a
 * data node whose listNos array maps to ListNos.
 */
using CommonUserControl.Http;
using CommonUserControl.Script.HttpRequestEntity;
using Newtonsoft.Json;
using System.Net.Http;
using System.Windows;

namespace InboundVirtualPacketPrint.ViewModel
{
    /// <summary>
    /// ordergetprintno接口消息的data model
    /// </summary>
    public class Data
    {
        /// <summary>
        /// If a reply has no listNos key, this stays null rather than an empty array.
        /// </summary>
        [JsonProperty("listNos")]
        public ListNo[] ListNos { get; set; }
    }

    /// <summary>
    /// Root object of the reply, with the code, message and data node at the top level.
    /// </summary>
    public class GetPrintNoRes
    {
        /// <summary>
        /// 返回码
        /// </summary>
        [JsonProperty("respcode")]
        public string Respcode { get; set; }

        /// <summary>
        /// 返回消息
        /// </summary>
        [JsonProperty("respMessage")]
        public string RespMessage { get; set; }

        /// <summary>
        /// 消息根
        /// </summary>
        [JsonProperty("data")]
        public Data Data { get; set; }
    }
}
