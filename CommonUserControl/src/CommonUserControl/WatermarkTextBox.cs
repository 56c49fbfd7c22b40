using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonUserControl
{
    /// <summary>
    /// A text box that shows EmptyTextTip in grey while it is empty and not focused.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        /// <summary>
        /// Docked to fill the box as a child control, with an I-beam cursor like the text area
        /// under it.
        /// </summary>
        private readonly Label tipLabel = new Label { ForeColor = Color.Gray, BackColor = Color.Transparent, AutoSize = false, Dock = DockStyle.Fill, Cursor = Cursors.IBeam };

        public WatermarkTextBox()
        {
            // Clicks land on the label, not the box, so they are passed on as focus.
            tipLabel.Click += (s, e) => Focus();
            Controls.Add(tipLabel);
        }

        public string EmptyTextTip
        {
            get { return tipLabel.Text; }
            set { tipLabel.Text = value; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ShowTip();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ShowTip();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            ShowTip();
        }

        private void ShowTip()
        {
            // Hidden while focused even when empty, and whenever there is text, including text set
            // from code, since that raises OnTextChanged.
            tipLabel.Visible = TextLength == 0 && !Focused;
        }
    }
}
