using System.Windows.Forms;

namespace NorrarelControl
{
    /// <summary>
    /// 两个按钮的提示框：左键返回OK，右键返回Cancel
    /// </summary>
    public class CustomDialogButton2
    {
        /// <summary>
        /// Always passes focusOk true, so Enter presses OK; a blank cancelText leaves only the OK
        /// button.
        /// </summary>
        public DialogResult ShowMsg(string message, string okText, string cancelText, int width, int height)
        {
            return MessageFrm.NoticeFrmShow(message, okText, cancelText, true);
        }
    }
}
