using System.Windows.Forms;
using LannoZo;

namespace Bdfm
{
    /// <summary>
    /// A window showing one page: the web view fills it.
    /// </summary>
    public class WebViewForm : Form
    {
        protected NorrarelWebView _webView;

        public WebViewForm(NorrarelWebView webView)
        {
            _webView = webView;
            _webView.Dock = DockStyle.Fill;
            Controls.Add(_webView);
        }
    }
}
