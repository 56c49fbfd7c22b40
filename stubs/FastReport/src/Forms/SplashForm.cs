// Stand-in for FastReport .NET: SplashForm, the blank window shown while the designer loads; it filters no messages.
using System.Windows.Forms;

namespace FastReport.Forms
{
    public class SplashForm : Form, IMessageFilter
    {
        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }

        public bool PreFilterMessage(ref Message m)
        {
            return false;
        }
    }
}
