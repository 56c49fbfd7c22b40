/*
 * Hosts a web view for the inbound virtual packet print page. The constructor creates one object
 * per feature area and registers each with the web view under a fixed name, then adds the web view
 * to the form.
 */
using System.Windows.Forms;
using LannoZo;
using HttpTransport;
using common;

namespace InboundVirtualPacketPrint
{
    public partial class Form_InboundVirtualPacketPrint : Form
    {
        InboundVirtualPacketPrintCore inboundVirtualPacketPrintCore;
        VueCommonFunction vueCommonFunction;
        private HttpRequestCore httpRequestCore;
        private PrinterCore printerCore;
        private SystemCore systemCore;
        private LocalDataCore localDataCore;
        public Form_InboundVirtualPacketPrint(NorrarelWebView webView, LoginData_Return loginData)
        {
            InitializeComponent();
            inboundVirtualPacketPrintCore = new InboundVirtualPacketPrintCore();
            webView.BindObj("obj_InboundVirtualPacketPrint", inboundVirtualPacketPrintCore);
            vueCommonFunction = new VueCommonFunction();
            webView.BindObj("obj_Common", vueCommonFunction);
            // Set after binding, but on the same instance the web view already holds, so the bound
            // object sees it.
            inboundVirtualPacketPrintCore.loginData_Return = loginData;
            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);
            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            printerCore = new PrinterCore();
            webView.BindObj("obj_Printer_Core", printerCore);
            localDataCore = new LocalDataCore();
            webView.BindObj("obj_LocalData_Core", localDataCore);
            
            this.Controls.Add(webView);
        }

        public void SetParam(LoginData_Return stLoginReturn)
        {
        }
    }
}
