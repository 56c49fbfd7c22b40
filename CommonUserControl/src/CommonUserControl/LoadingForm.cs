using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CommonUserControl
{
    /// <summary>
    /// The "please wait" window shown while a screen waits on the gateway; it runs on its own thread, so
    /// ShowForm returns at once and HideForm closes it from any thread.
    /// </summary>
    public class LoadingForm : Form
    {
        private static readonly object locker = new object();
        private static LoadingForm current;
        private static bool hiddenBeforeShown;

        private LoadingForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(200, 60);
            Controls.Add(new Label { Text = "...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }

        public static void ShowForm()
        {
            lock (locker)
            {
                // The callers start ShowForm on a thread of its own and then call HideForm: a hide that came first cancels it.
                if (current != null || hiddenBeforeShown)
                {
                    hiddenBeforeShown = false;
                    return;
                }
                current = new LoadingForm();
            }
            var form = current;
            var thread = new Thread(() => Application.Run(form)) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void HideForm()
        {
            LoadingForm form;
            lock (locker)
            {
                form = current;
                current = null;
                hiddenBeforeShown = form == null;
            }
            if (form == null)
            {
                return;
            }
            // The form may not be up yet: it closes as soon as it is.
            form.closeRequested = true;
            try
            {
                if (form.IsHandleCreated)
                {
                    form.BeginInvoke(new Action(form.Close));
                }
            }
            catch (InvalidOperationException)
            {
                // The handle is still being made on the form's thread: OnShown sees the request and closes it.
            }
        }

        private volatile bool closeRequested;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (closeRequested)
            {
                Close();
            }
        }
    }
}
