using System;
using System.Drawing;
using System.Windows.Forms;

namespace NorrarelControl
{
    /// <summary>
    /// The screens' notice box: shows a message modally; bIsOk/bIsCancel tell which button closed the
    /// last one shown.
    /// </summary>
    public class MessageFrm : Form
    {
        /// <summary>
        /// Static, so one pair is shared by every notice box. They are reset at the start of each
        /// Show and hold only the last box's result.
        /// </summary>
        public static bool bIsOk;
        public static bool bIsCancel;

        private readonly Label MessageLabel;
        private readonly Button OkBtn;
        private readonly Button CancelBtn;

        private MessageFrm(string message, string caption, string okText, string cancelText, bool focusOk, Color foreColor)
        {
            Text = caption ?? "";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(420, 180);
            MessageLabel = new Label { Name = "MessageLabel", Text = message ?? "", ForeColor = foreColor, TextAlign = ContentAlignment.MiddleCenter, Bounds = new Rectangle(10, 10, 400, 110) };
            // A blank okText falls back to 确定.
            OkBtn = new Button { Name = "OkBtn", Text = string.IsNullOrEmpty(okText) ? "确定" : okText, DialogResult = DialogResult.OK, Bounds = new Rectangle(90, 130, 100, 36) };
            CancelBtn = new Button { Name = "CancelBtn", Text = cancelText ?? "", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(230, 130, 100, 36), Visible = !string.IsNullOrEmpty(cancelText) };
            // With no cancel text the Cancel button is hidden and OK is centred: (420 - 100) / 2 =
            // 160.
            if (!CancelBtn.Visible)
            {
                OkBtn.Left = 160;
            }
            // Clicking Cancel or pressing Esc sets bIsCancel. Closing with the title-bar X returns
            // Cancel without setting it.
            CancelBtn.Click += (s, e) => bIsCancel = true;
            Controls.Add(MessageLabel);
            Controls.Add(OkBtn);
            Controls.Add(CancelBtn);
            // Enter presses Cancel only when focusOk is false and Cancel is shown.
            AcceptButton = focusOk || !CancelBtn.Visible ? OkBtn : CancelBtn;
            // With no Cancel button, Esc goes through OK, so the box returns OK.
            CancelButton = CancelBtn.Visible ? CancelBtn : OkBtn;
        }

        private static DialogResult Show(string message, string caption, string okText, string cancelText, bool focusOk, Color foreColor, IWin32Window owner)
        {
            // Cleared before showing so a result from an earlier box does not carry into this one.
            bIsOk = false;
            bIsCancel = false;
            using (var frm = new MessageFrm(message, caption, okText, cancelText, focusOk, foreColor))
            {
                // Without an owner, ShowDialog uses the active window as owner.
                DialogResult result = owner == null ? frm.ShowDialog() : frm.ShowDialog(owner);
                bIsOk = result == DialogResult.OK;
                return result;
            }
        }

        public static DialogResult NoticeFrmShow(string message)
        {
            return Show(message, "", "", "", true, SystemColors.ControlText, null);
        }

        public static DialogResult NoticeFrmShow(string message, Color foreColor)
        {
            return Show(message, "", "", "", true, foreColor, null);
        }

        public static DialogResult NoticeFrmShow(string message, string caption)
        {
            return Show(message, caption, "", "", true, SystemColors.ControlText, null);
        }

        public static DialogResult NoticeFrmShow(string message, string caption, MessageBoxButtons buttons)
        {
            // Any buttons value other than OK gives a two-button box with 取消 as the Cancel text.
            return Show(message, caption, "", buttons == MessageBoxButtons.OK ? "" : "取消", true, SystemColors.ControlText, null);
        }

        /// <summary>
        /// okText/cancelText name the two buttons (blank: one OK button); focusOk makes OK the button Enter presses.
        /// </summary>
        public static DialogResult NoticeFrmShow(string message, string okText, string cancelText, bool focusOk = true, IWin32Window owner = null)
        {
            return Show(message, "", okText, cancelText, focusOk, SystemColors.ControlText, owner);
        }
    }
}
