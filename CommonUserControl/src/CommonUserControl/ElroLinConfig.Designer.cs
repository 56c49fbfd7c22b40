using System;
using System.Windows.Forms;

namespace CommonUserControl
{
    public partial class ElroLinConfig : UserControl
    {
        /// <summary>
        /// Click handler forwards to EnumDeviceAcq.
        /// </summary>
        void btn_enum_device_Click(object sender, EventArgs e)
        {
            EnumDeviceAcq();
        }

        void EnumDeviceAcq()
        {
        }
        protected override void Dispose(bool disposing)
        {
            // The base call releases the control's window handle and its child controls; skipping
            // it leaks them.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
        }

        #endregion
    }
}
