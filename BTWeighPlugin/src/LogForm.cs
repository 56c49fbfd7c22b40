using System;
using System.Windows.Forms;

namespace BTWeighPlugin
{
    /// <summary>
    /// 称重日志：左边按日期列出日志文件（最新在前），右边显示选中文件的内容。
    /// </summary>
    public class LogForm : Form
    {
        private ListBox logfiles = new ListBox();
        private TextBox content = new TextBox();

        public LogForm()
        {
            this.Text = "称重日志";
            this.Size = new System.Drawing.Size(640, 420);
            this.StartPosition = FormStartPosition.CenterParent;
            logfiles.Dock = DockStyle.Left;
            logfiles.Width = 160;
            // Items are WeighLogFile objects; the list shows their FileName.
            logfiles.DisplayMember = "FileName";
            logfiles.Items.AddRange(BTWeighLog.GetLogFiles());
            logfiles.SelectedIndexChanged += logfiles_SelectedIndexChanged;
            content.Dock = DockStyle.Fill;
            content.Multiline = true;
            content.ReadOnly = true;
            content.ScrollBars = ScrollBars.Both;
            // The Fill box is added before the left-docked list so the list docks first and the
            // box takes the remaining width.
            this.Controls.Add(content);
            this.Controls.Add(logfiles);
            // Set after the handler is attached, so the first file's content loads when the form
            // opens.
            if (logfiles.Items.Count > 0) logfiles.SelectedIndex = 0;
        }

        private void logfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            var file = logfiles.SelectedItem as WeighLogFile;
            // No selection, or an item of another type, clears the text.
            content.Text = file == null ? "" : BTWeighLog.GetLogContent(file.FilePath);
        }
    }
}
