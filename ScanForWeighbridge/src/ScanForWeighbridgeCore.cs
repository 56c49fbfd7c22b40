/*
 * Stores the name of the active page and turns JSON print requests into PrintTicket objects. Both
 * public methods carry the CallSocketService attribute with the name SocketService.
 */
using System.Windows.Forms;
using BizEntity;
using CefSharp.WinForms;
using Global;
using HttpTransport;
using NORRAREL.Automation.Business;
using NORRAREL.Automation.Model.BusinessModel;
using PostSharp.Aspects;
using NORRAREL.Automation.AcceptData.Service;
using NORRAREL.Automation.AcceptData.Model;
using NORRAREL.Automation.AcceptData;
using Newtonsoft.Json;
using NORRAREL.Automation.Model;

namespace ScanForWeighbridge
{
    public class ScanForWeighbridgeCore
    {
        /// <summary>
        /// Backing field for ActivePage; it stays null until the setter or SendPageIndexToNet
        /// assigns it.
        /// </summary>
        private string m_ActivePage;
        /// <summary>
        /// 活跃界面名称
        /// </summary>
        public string ActivePage
        {
            get
            {
                return this.m_ActivePage;
            }
            set
            {
                this.m_ActivePage = value;
            }
        }

        /// <summary>
        /// 发送页面名称给服务端
        /// </summary>
        [CallSocketService("SocketService")]
        public void SendPageIndexToNet(string ActiveItem)
        {
            // The name is only recorded here; the method body does nothing else with it.
            ActivePage = ActiveItem;
        }

        /// <summary>
        /// 服务器端抄打单据
        /// </summary>
        [CallSocketService("SocketService")]
        public void printTicket(string type, string printDataStr)
        {
            //签收打印
            if (type == "item")
            {
                // For type "item" the JSON is read as a WeighbridgeEntity. The match is exact and
                // case-sensitive, so any other type skips both branches and nothing is built.
                NORRAREL.Automation.Model.BusinessModel.WeighbridgeEntity ent = Newtonsoft.Json.JsonConvert.DeserializeObject<NORRAREL.Automation.Model.BusinessModel.WeighbridgeEntity>(printDataStr);
                PrintTicket pt = new PrintTicket(ent);

            }
            //皮重打印
            else if (type == "tare")
            {
                // For type "tare" the same string is read as a DataForm, which selects the
                // PrintTicket constructor that takes that type.
                DataForm ent = Newtonsoft.Json.JsonConvert.DeserializeObject<DataForm>(printDataStr);
                PrintTicket pt = new PrintTicket(ent);
            }

        }
    }
}
