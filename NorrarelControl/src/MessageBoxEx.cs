using System.Windows.Forms;

namespace NorrarelControl
{
    /// <summary>
    /// The screens' message box.
    /// </summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// Passes straight to MessageBox.Show; with the defaults it shows one OK button, an empty
        /// caption and no icon.
        /// </summary>
        public static DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
