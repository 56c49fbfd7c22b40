using System.Windows.Forms;
using LannoZo;
using HttpTransport;

namespace PackageRePrint
{
    /// <summary>
    /// 包签补打页面（#/print/reprint）的窗体：绑定补打核心与页面公用对象
    /// </summary>
    public class Form_PackageReprint : Form
    {
        PackageReprintCore packageReprintCore;
        VueCommonFunction vueCommonFunction;
        private HttpRequestCore httpRequestCore;
        private PrinterCore printerCore;
        private SystemCore systemCore;
        private LocalDataCore localDataCore;

        public Form_PackageReprint(NorrarelWebView webView)
        {
            Text = "包签补打";
            Width = 1000;
            Height = 700;
            packageReprintCore = new PackageReprintCore();
            // Page script reaches these objects by the names given to BindObj, so renaming any of
            // them breaks the page.
            webView.BindObj("obj_PackageReprint", packageReprintCore);
            vueCommonFunction = new VueCommonFunction();
            webView.BindObj("obj_Common", vueCommonFunction);
            systemCore = new SystemCore();
            webView.BindObj("obj_System_Core", systemCore);
            httpRequestCore = new HttpRequestCore();
            webView.BindObj("obj_HttpRequest_Core", httpRequestCore);
            printerCore = new PrinterCore();
            webView.BindObj("obj_Printer_Core", printerCore);
            localDataCore = new LocalDataCore();
            webView.BindObj("obj_LocalData_Core", localDataCore);
            // The web view becomes a child of this form, so it is disposed along with the form's
            // controls.
            this.Controls.Add(webView);
        }
    }
}
