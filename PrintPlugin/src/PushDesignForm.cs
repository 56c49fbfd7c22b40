/*
 * Hosts a FastReport designer window for one report and, when the print data names a save
 * callback, sends the saved report back as a script call through an injected async function. Init
 * must run first, because WndProc and SaveFrxVal read the report, data and function it stores.
 * Saves can start from the designer's Save command or from the close prompt. Both go through
 * SaveFrxVal, which runs its follow-up action only when the call does not throw.
 */
using FastReport;
using FastReport.Design;
using FastReport.Design.StandardDesigner;
using FastReport.Utils;
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PrintPlugin
{
    public class PushDesignForm : DesignerForm
    {
        private Report report = null;
        private PrintData data = null;
        /// <summary>
        /// Receives a script string; its returned object is ignored.
        /// </summary>
        private Func<object, Task<object>> func = null;
        public void Init(Report report, PrintData data, Func<object, Task<object>> func)
        {
            Text = data.ReportName;
            this.report = report;
            this.func = func;
            this.data = data;
            Designer.Report = report;
            Designer.RefreshLayout();
            // When a save callback is set, this turns off the designer's own save prompt so that
            // only the prompt in WndProc asks on close.
            Designer.AskSave = string.IsNullOrWhiteSpace(data.SaveCallback);
            ShowInTaskbar = Config.DesignerSettings.ShowInTaskbar;
            MaximizeBox = true;
            if (!string.IsNullOrWhiteSpace(data.SaveCallback))
            {
                // The Save command sends the report through the callback and confirms only when
                // that succeeds.
                Designer.cmdSave.CustomAction += (sender, e) =>
                {
                    SaveFrxVal(() => MessageBox.Show("已保存", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk));
                };
            }
        }
        /// <summary>
        /// 捕捉程序关闭事件并进行保存数据修改
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            const int WM_SYSCOMMAND = 0x0112;
            const int SC_CLOSE = 0xF060;
            // Only close requests from the window's system command are intercepted; every other
            // message goes straight to the base handler.
            if (m.Msg == WM_SYSCOMMAND && (int)m.WParam == SC_CLOSE)
            {
                //修改过数据则提示保存
                if (Designer.cmdSave.Enabled == true && !string.IsNullOrWhiteSpace(data?.SaveCallback))
                {
                    var res = MessageBox.Show("保存数据并退出[Yes]" + Environment.NewLine + "不保存数据并退出[No]" + Environment.NewLine + "取消[Cancel]", "数据已变更", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (res == DialogResult.Yes)
                    {
                        // Returning here keeps the window open. It closes only after a successful
                        // save, so a failed save leaves it open.
                        SaveFrxVal(() => Close());
                        return;
                    }
                    else if (res == DialogResult.Cancel) { return; }
                }
                base.WndProc(ref m);
            }
            else base.WndProc(ref m);
        }
        private async void SaveFrxVal(Action onSaved)
        {
            // The whole report is serialized to Base64 text before the call is built.
            var json_str = report.SaveToStringBase64();
            try
            {
                // For example, a callback named onSave produces window['onSave']('<escaped
                // Base64>').
                await func.Invoke("window['" + EscapeJsString(data.SaveCallback) + "']('" + EscapeJsString(json_str) + "')");
            }
            catch (Exception)
            {
                MessageBox.Show("保存失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            onSaved();
        }
        private static string EscapeJsString(string value)
        {
            var sb = new StringBuilder();
            foreach (char c in value ?? string.Empty)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '.' || c == '+' || c == '/' || c == '=' || c == '-')
                    sb.Append(c);
                else
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            return sb.ToString();
        }
    }
}
