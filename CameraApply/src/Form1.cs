/*
 * Borderless, maximized main window that hosts the supplied web view. The constructor builds the
 * designer controls, creates a CameraApplyCore for that view, registers the core with the view
 * under the name "obj_CameraApplyCore", and adds the view to the form's controls.
 */
using System;
using System.Windows.Forms;

namespace CameraApply
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public partial class Form1 : Form
    {
        public CameraApplyCore core;
        System.Collections.Generic.List<BizEntity.HK_DEVICE_INFO> dEVICE_INFOs = new System.Collections.Generic.List<BizEntity.HK_DEVICE_INFO>();

        /// <summary>
        /// 主窗口构造
        /// </summary>
        /// <param name="webView"></param>
        public Form1(LannoZo.NorrarelWebView webView)
        {
            InitializeComponent();

            core = new CameraApplyCore(webView);
            // The core is bound to the view before the view is added to the form.
            webView.BindObj("obj_CameraApplyCore", core);
            this.Controls.Add(webView);

        }
        /// <summary>
        /// 读取文件二进制数据。
        /// </summary>
        /// <param name="fileUrl">文件路径</param>
        /// <returns></returns>
        private byte[] AuthGetFileData(String fileUrl)
        {
            // Reads the whole file into memory at once; a missing or unreadable path throws rather
            // than returning null.
            return System.IO.File.ReadAllBytes(fileUrl);
        }



        private void Form1_Load(object sender, EventArgs e)
        {
           
        }
    }
}
