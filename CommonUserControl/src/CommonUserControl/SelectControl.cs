using System;
using System.Windows.Forms;

namespace CommonUserControl
{
    /// <summary>
    /// A text box with a pick button: the button opens SelectForm for ContentType ("Line", "OrgCode",
    /// ...); the row picked becomes ChildInfo (its code) and Text (its name), and ValueChanged is raised.
    /// </summary>
    public class SelectControl : TextBox
    {
        public delegate void ValueChangedHandler(string id, string content);

        public event ValueChangedHandler ValueChanged;

        private readonly Button pickButton = new Button { Text = "...", Dock = DockStyle.Right, Width = 28, Cursor = Cursors.Hand };

        public SelectControl()
        {
            pickButton.Click += (s, e) => Pick();
            Controls.Add(pickButton);
        }

        public string ContentType { get; set; }

        /// <summary>The code of the row picked.</summary>
        public string ChildInfo { get; set; }

        /// <summary>The text before the last pick, for the screens to put back.</summary>
        public string OldText { get; set; }

        public void Pick()
        {
            using (var form = new SelectForm(ChildInfo, ContentType))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    OldText = Text;
                    ChildInfo = form.ID;
                    Text = form.Content;
                    ValueChanged?.Invoke(form.ID, form.Content);
                }
            }
        }
    }
}
