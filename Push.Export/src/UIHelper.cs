using Push.Core;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Push.Export
{
    /// <summary>
    /// Message boxes and UI-thread calls of the export form; boxes asked for from a worker thread open on the UI thread
    /// of the open form.
    /// </summary>
    public static class UIHelper
    {
        public static void ShowException(Exception e)
        {
            Show(GetInnerError(e).Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string text)
        {
            Show(text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowInformation(string text)
        {
            Show(text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowQuestion(string text)
        {
            return Show(text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static void Invoke(Control control, Action action)
        {
            if (control.InvokeRequired) control.Invoke(action);
            else action();
        }

        /// <summary>
        /// The exception a wrapper (ShellException, TargetInvocationException, AggregateException) stands for.
        /// </summary>
        public static Exception GetInnerError(Exception e)
        {
            while ((e is ShellException || e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            return e;
        }

        static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (owner != null && owner.InvokeRequired)
                return (DialogResult)owner.Invoke(new Func<DialogResult>(() => MessageBox.Show(text, owner.Text, buttons, icon)));
            return MessageBox.Show(text, owner?.Text ?? "", buttons, icon);
        }
    }
}
